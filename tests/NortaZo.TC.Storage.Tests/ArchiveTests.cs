/*
 * Writes device files with TCStorage and reads them back through its retrieve and parse calls, for
 * BACnet .bnd files and KMD .kmd files. The BACnet binary file begins with a version string, then
 * the vendor, model, firmware, a flag and the two data tables, written one after another by
 * BinaryFormatter; FilesOfAnOlderVersionAreConvertedByTheBinders builds such a file by hand.
 * Readers check the version first, refuse files from a newer version, and map type names from
 * older versions through serialization binders. A property value of a type the library does not
 * write is archived but refused on reading, with an error naming the type. The Progress and Device
 * classes let the test watch what Archive reports and choose what it reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.BACGlobals.Enocean;
using NortaZo.TC.Globals;
using NortaZo.TC.KMDGlobals;
using Xunit;

namespace NortaZo.TC.Storage.Tests
{
    public class ArchiveTests : StorageTestBase
    {
        [Fact]
        public void BndArchiveReadsBackAsDeviceWithItsObjectsAndProperties()
        {
            string path = PathOf("device.bnd");
            string error;
            // Passing error as the assertion message makes a failure show the library's reason.
            Assert.True(TCStorage.Archive(MakeDevice(), true, path, StorageMethod.Binary, out error), error);

            BACnetDeviceDS ds;
            bool propertiesMatchFileData;
            Assert.True(TCStorage.RetrieveObjectsAndProperties(path, out ds, out propertiesMatchFileData, out error), error);
            // A file written from a data set reports that its properties match the file data.
            Assert.True(propertiesMatchFileData);
            Assert.Equal(3, ds.ObjectList.Count);
            Assert.Equal("BAC-5901", ds.ObjectList.ModelName);
            // Properties are found by instance and object type; the expected value is the present
            // value that MakeDevice gives analog value 1.
            BACnetDeviceDS.ObjectPropertyRow[] av = ds.ObjectProperty.FindByObjectInstanceObjectType(1, (uint)BACstac_Object_Type.ANALOG_VALUE);
            Assert.Equal(21.5f, Array.Find(av, r => r.PropertyID.Equals(BACstac_Property_ID.PRESENT_VALUE)).PropertyValue);

            object value;
            // ParseObjects picks the reader from the .bnd extension and returns a live device
            // object, not a data set.
            Assert.True(TCStorage.ParseObjects(path, out value, out error), error);
            IBACnetDeviceObject device = Assert.IsAssignableFrom<IBACnetDeviceObject>(value);
            Assert.Equal(1001u, device.DeviceInstance);
            Assert.Equal(28u, device.VendorID);
            TORDAVEXPropertyEntry name;
            Assert.True(device.GetPropertyValue(BACstac_Property_ID.OBJECT_NAME, out name, out error), error);
            Assert.Equal("Boiler room", name.PropValue);

            // A value of a type the library does not write is refused.
            ds = MakeDevice();
            // DESCRIPTION is declared a character string, but the value is a Uri, a type the
            // reader does not accept.
            AddProperty(ds, BACstac_Object_Type.ANALOG_VALUE, 1, BACstac_Property_ID.DESCRIPTION, BACstac_Data_Type.BACNET_CHARACTER_STRING, new Uri("http://example.com/"));
            // Archiving succeeds anyway, so the check happens only on reading.
            Assert.True(TCStorage.Archive(ds, true, path, StorageMethod.Binary, out error), error);
            Assert.False(TCStorage.RetrieveObjectsAndProperties(path, out ds, out propertiesMatchFileData, out error));
            Assert.Contains("Unexpected type in file: System.Uri", error);
        }

        /// <summary>
        /// Records each Step call as its count and message, and lets the test set Canceled in the
        /// middle of a series of Archive calls.
        /// </summary>
        private class Progress : IProgressIndicator
        {
            public readonly List<string> Steps = new List<string>();
            public bool Canceled { get; set; }
            /// <summary>
            /// Steps keeps growing across calls on the same instance, so it is checked only after
            /// the first Archive that uses it.
            /// </summary>
            public void Step(int steps, string message) { Steps.Add(steps + " " + message); }
        }

        /// <summary>A device as the library's caller hands it in, with the properties it read.</summary>
        private class Device : IBACnetDeviceObject
        {
            /// <summary>
            /// Property ids are boxed enums stored as ValueType keys, so BACnet and TORDAVEX
            /// property enums can share one dictionary.
            /// </summary>
            public Dictionary<ValueType, TORDAVEXPropertyEntry> Properties = new Dictionary<ValueType, TORDAVEXPropertyEntry>
            {
                { BACstac_Property_ID.OBJECT_NAME, new TORDAVEXPropertyEntry(PropertySupport.Included, PropertyWriteMode.ReadWrite, PropertyState.Valid, "Boiler room", BACstac_Data_Type.BACNET_CHARACTER_STRING) },
            };
            public BACObjectIdentifier ObjectIdentifier => new BACObjectIdentifier(ObjectType, ObjectInstance);
            public BACstac_Object_Type ObjectType => BACstac_Object_Type.DEVICE;
            public uint ObjectInstance { get; set; } = 1001;
            public string ObjectName { get; set; } = "Boiler room";
            public uint DeviceInstance { get; set; }
            public bool PropertiesMatchFileData => true;
            public IBACnetDeviceObject DeviceObject => this;
            public uint VendorID { get; set; } = 28;
            public string ModelName { get; set; } = "BAC-5901";
            public string FirmwareRevision { get; set; } = "E1.2";
            /// <summary>
            /// A missing property returns false with an empty error message, following TryGetValue.
            /// </summary>
            public bool GetPropertyValue(ValueType propertyID, out TORDAVEXPropertyEntry propertyValue, out string errorMessage) { errorMessage = ""; return Properties.TryGetValue(propertyID, out propertyValue); }
            /// <summary>
            /// This hands out the live dictionary, so a property the test adds later shows up in
            /// the next Archive.
            /// </summary>
            public bool GetPropertyValues(int timeout, out Dictionary<ValueType, TORDAVEXPropertyEntry> propertyValues, out string errorMessage) { errorMessage = ""; propertyValues = Properties; return true; }
            /// <summary>
            /// Archive builds its progress and error texts from this name, as in "DEV1001.DEV1001".
            /// </summary>
            public override string ToString() => "DEV1001";
        }

        [Fact]
        public void ObjectsArchiveWithOrWithoutTheCallersProgressUntilCanceledOrAPropertyFails()
        {
            Device device = new Device();
            string path = PathOf("device.bnd");
            string error;
            // A null progress indicator is allowed.
            Assert.True(TCStorage.Archive(new List<IBACnetObject> { device }, false, path, StorageMethod.Binary, null, out error), error);
            BACnetDeviceDS.ObjectListDataTable list;
            Version version;
            bool propertiesMatchFileData;
            // RetrieveObjects reads only the object list and its header fields, not the
            // properties.
            Assert.True(TCStorage.RetrieveObjects(path, out list, out version, out propertiesMatchFileData, out error), error);
            Assert.Equal(1, list.Count);
            Assert.Equal(28u, list.VendorID);
            Assert.True(propertiesMatchFileData);

            Progress progress = new Progress();
            Assert.True(TCStorage.Archive(new List<IBACnetObject> { device }, false, path, StorageMethod.Binary, progress, out error), error);
            // One reading step, a step of 1 with an empty message, then the writing step, which
            // names the object twice and the target path.
            Assert.Equal(new[] { "0 Retrieving properties from DEV1001", "1 ", "0 Writing DEV1001.DEV1001 to " + path }, progress.Steps);
            BACnetDeviceDS read;
            Assert.True(TCStorage.RetrieveObjectsAndProperties(path, out read, out error), error);
            Assert.Equal("BAC-5901", read.ObjectList.ModelName);
            Assert.Equal("Boiler room", read.ObjectList.FindByObjectInstanceObjectType(1001, (uint)BACstac_Object_Type.DEVICE).ObjectName);

            // A property in the Error state makes Archive fail with the device name, the property
            // name and that property's error message.
            device.Properties[BACstac_Property_ID.PRESENT_VALUE] = new TORDAVEXPropertyEntry(PropertySupport.Included, PropertyWriteMode.ReadWrite, PropertyState.Error, null, null) { ErrorMessage = "timed out" };
            Assert.False(TCStorage.Archive(new List<IBACnetObject> { device }, false, path, StorageMethod.Binary, progress, out error));
            Assert.Equal("DEV1001: PROP_PRESENT_VALUE: timed out", error);

            progress.Canceled = true;
            // The failing property is still present, yet the result is the cancel message, so
            // cancellation wins over the property error.
            Assert.False(TCStorage.Archive(new List<IBACnetObject> { device }, false, path, StorageMethod.Binary, progress, out error));
            Assert.Equal("Export DEV1001.DEV1001 was canceled", error);
        }

        [Fact]
        public void ParseObjectsOfObjectsWithoutTheirDeviceGivesAGroup()
        {
            BACnetDeviceDS ds = MakeDevice();
            // With the device and the binary value removed, only analog values 1 and 7 remain.
            ds.ObjectList.FindByObjectInstanceObjectType(1001, (uint)BACstac_Object_Type.DEVICE).Delete();
            ds.ObjectList.FindByObjectInstanceObjectType(2, (uint)BACstac_Object_Type.BINARY_VALUE).Delete();
            ds.ObjectList.AddObjectListRow(7, (uint)BACstac_Object_Type.ANALOG_VALUE, "Offset");
            // The upper-case extension still selects the BACnet reader.
            string path = PathOf("values.BND");
            string error;
            Assert.True(TCStorage.Archive(ds, false, path, StorageMethod.Binary, out error), error);

            object value;
            Assert.True(TCStorage.ParseObjects(path, out value, out error), error);
            // Without a device object the result is a group of analog value objects, which still
            // carries the vendor id from the file header.
            Assert.IsAssignableFrom<IBACnetAnalogValueObjectsGroup>(value);
            Assert.Equal(28u, ((IBACnetDeviceObjectChild)value).VendorID);
        }

        [Fact]
        public void KmdArchiveReadsBackAsControllerWithItsObjects()
        {
            KMDDeviceDS ds = new KMDDeviceDS();
            ds.ObjectList.ModelName = "KMD-5801";
            ds.ObjectList.FirmwareRevision = "2.1";
            // Rows hold the instance and the object type; the device object has instance 0.
            ds.ObjectList.Rows.Add(0u, (uint)KMDObjectType.DEVICE);
            ds.ObjectList.Rows.Add(3u, (uint)KMDObjectType.VARIABLE);
            ds.ObjectProperty.AddObjectPropertyRow((uint)KMDObjectType.DEVICE, 0, KMDPropertyID.PROP_OBJECT_NAME, KMDDataType.CHARACTER_STRING, "Main panel", 0, 0);
            ds.ObjectProperty.AddObjectPropertyRow((uint)KMDObjectType.VARIABLE, 3, KMDPropertyID.PROP_OBJECT_NAME, KMDDataType.CHARACTER_STRING, "Occupied", 0, 0);
            string path = PathOf("panel.kmd");
            // This overload for KMD returns only a bool, with no error text.
            Assert.True(TCStorage.Archive(ds, path, StorageMethod.Binary));

            KMDDeviceDS.ObjectListDataTable list;
            string error;
            Assert.True(TCStorage.RetrieveKMDObjects(path, out list, out error), error);
            Assert.Equal(2, list.Count);
            Assert.Equal("KMD-5801", list.ModelName);

            object value;
            Assert.True(TCStorage.ParseObjects(path, out value, out error), error);
            IKMDDeviceObject device = Assert.IsAssignableFrom<IKMDDeviceObject>(value);
            // The file is read back as a main panel, with the firmware revision written in the
            // header.
            Assert.True(device.IsMainPanel);
            Assert.Equal("2.1", device.FirmwareRevision);
            TORDAVEXPropertyEntry name;
            Assert.True(device.GetPropertyValue(KMDPropertyID.PROP_OBJECT_NAME, out name, out error), error);
            Assert.Equal("Main panel", name.PropValue);

            // A value of a type the library does not write is refused.
            ds.ObjectProperty.AddObjectPropertyRow((uint)KMDObjectType.VARIABLE, 3, KMDPropertyID.PROP_DESCRIPTION, KMDDataType.CHARACTER_STRING, new Uri("http://example.com/"), 0, 0);
            Assert.True(TCStorage.Archive(ds, path, StorageMethod.Binary));
            KMDDeviceDS read;
            Assert.False(TCStorage.RetrieveKMDObjectsAndProperties(path, out read, out error));
            Assert.Contains("Unexpected type in file: System.Uri", error);
        }

        [Fact]
        public void FilesOfANewerVersionAreRefused()
        {
            string path = PathOf("newer.bnd");
            using (FileStream fs = File.Create(path))
            {
                // Only a version string is written; the readers stop at the version, so the rest
                // of the file is never needed.
                new BinaryFormatter().Serialize(fs, "99.0.0.0");
            }
            BACnetDeviceDS ds;
            string error;
            Assert.False(TCStorage.RetrieveObjectsAndProperties(path, out ds, out error));
            Assert.Contains("newer version (99.0.0.0)", error);
            KMDDeviceDS.ObjectListDataTable list;
            // The KMD reader applies the same version check to a .bnd path.
            Assert.False(TCStorage.RetrieveKMDObjects(path, out list, out error));
            Assert.Contains("newer version (99.0.0.0)", error);
        }

        [Fact]
        public void UnreadableAndUnknownFilesTellWhy()
        {
            string garbage = PathOf("garbage.bnd");
            // The extension is known, but the content is plain text that BinaryFormatter cannot
            // read, so the error text comes from the failed read.
            File.WriteAllText(garbage, "not a device");
            object value;
            string error;
            Assert.False(TCStorage.ParseObjects(garbage, out value, out error));
            Assert.NotEmpty(error);
            // The .txt file is never created, so the extension alone decides the outcome.
            Assert.False(TCStorage.ParseObjects(PathOf("notes.txt"), out value, out error));
            Assert.Equal("'notes.txt' is not a recognized file type.", error);
            // The .bndx extension is known, but ParseObjects does not read it and says so.
            Assert.False(TCStorage.ParseObjects(PathOf("device.bndx"), out value, out error));
            Assert.Equal("Need to parse the file as XML instead of using a BinaryFormatter", error);
        }

        /// <summary>
        /// Writes a file as version 4.5.1.19 wrote it: its EnOcean point configuration under the old type name.
        /// </summary>
        private class OldNames : SerializationBinder
        {
            /// <summary>
            /// Only EnoceanPointConfiguration45119 is renamed, to the EnoceanPointConfiguration
            /// name in the BACGlobals assembly; null for any other type leaves the formatter's own
            /// names in place.
            /// </summary>
            public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
            {
                assemblyName = null;
                typeName = null;
                if (serializedType == typeof(EnoceanPointConfiguration45119))
                {
                    assemblyName = typeof(BACObjectIdentifier).Assembly.FullName;
                    typeName = "NortaZo.TC.BACGlobals.Enocean.EnoceanPointConfiguration";
                }
            }

            /// <summary>
            /// Used only for writing, so reading never passes through this binder and null is the
            /// default answer.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                return null;
            }
        }

        [Fact]
        public void FilesOfAnOlderVersionAreConvertedByTheBinders()
        {
            BACnetDeviceDS ds = MakeDevice();
            // The value is the older configuration class, which OldNames writes under the old type
            // name.
            AddProperty(ds, BACstac_Object_Type.ANALOG_VALUE, 1, TORDAVEXPropertyIdentifier.PROP_OFFSET, BACstac_Data_Type.BACNET_REAL, new EnoceanPointConfiguration45119());
            // The data tables are written in binary remoting format, as the library writes them.
            ds.RemotingFormat = System.Data.SerializationFormat.Binary;
            string path = PathOf("old.bnd");
            using (FileStream fs = File.Create(path))
            {
                BinaryFormatter bf = new BinaryFormatter { Binder = new OldNames() };
                // The parts are written in the library's own order: version, vendor, model,
                // firmware, a flag, then the object list and the property table.
                foreach (object part in new object[] { "4.5.1.19", 28u, "BAC-5901", "E1.2", false, ds.ObjectList, ds.ObjectProperty })
                {
                    bf.Serialize(fs, part);
                }
            }

            BACnetDeviceDS read;
            string error;
            Assert.True(TCStorage.RetrieveObjectsAndProperties(path, out read, out error), error);
            BACnetDeviceDS.ObjectPropertyRow[] av = read.ObjectProperty.FindByObjectInstanceObjectType(1, (uint)BACstac_Object_Type.ANALOG_VALUE);
            object converted = Array.Find(av, r => r.PropertyID.Equals(TORDAVEXPropertyIdentifier.PROP_OFFSET)).PropertyValue;
            // Reading through the library's binders turns the old payload into today's
            // EnoceanPointConfiguration.
            Assert.IsType<EnoceanPointConfiguration>(converted);
        }
    }
}
