/*
 * Gives each test instance its own uniquely named temp folder, created in the constructor and
 * deleted recursively in Dispose. It also provides helpers that build a BACnet device data set.
 * Because xUnit creates a new instance per test and disposes it afterwards, files from one test
 * never reach another. Tests call MakeDevice for the base device and then add objects and
 * properties through AddProperty.
 */
using System;
using System.IO;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.Globals;

namespace NortaZo.TC.Storage.Tests
{
    /// <summary>
    /// A scratch folder and the small BACnet device the tests archive.
    /// </summary>
    public abstract class StorageTestBase : IDisposable
    {
        /// <summary>
        /// The GUID in "N" form (32 hex digits, no dashes) keeps folders from colliding when tests
        /// run in parallel.
        /// </summary>
        protected readonly string folder = Path.Combine(Path.GetTempPath(), "tcstorage-" + Guid.NewGuid().ToString("N"));

        protected StorageTestBase()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The recursive delete removes every file a test wrote. A file still held open would
            // make it throw.
            Directory.Delete(folder, true);
        }

        protected string PathOf(string name)
        {
            return Path.Combine(folder, name);
        }

        /// <summary>
        /// Every property is marked Included and ReadWrite. The id is a ValueType so that both
        /// BACstac_Property_ID values and the vendor property identifiers fit.
        /// </summary>
        protected static void AddProperty(BACnetDeviceDS ds, BACstac_Object_Type type, uint instance, ValueType id, BACstac_Data_Type dataType, object value)
        {
            ds.ObjectProperty.AddObjectPropertyRow(instance, (uint)type, id, dataType, value, (byte)PropertySupport.Included, (byte)PropertyWriteMode.ReadWrite);
        }

        /// <summary>
        /// Device 1001 (with the properties every BACnet device holds) of a TORDAVEX BAC-5901 with an analog value (AV1 = 21.5) and a binary value (BV2).
        /// </summary>
        protected static BACnetDeviceDS MakeDevice()
        {
            BACnetDeviceDS ds = new BACnetDeviceDS();
            // The same vendor, model and firmware values are added again below as DEVICE
            // properties. The stage reader's ModelName check relies on one of them.
            ds.ObjectList.VendorID = 28;
            ds.ObjectList.ModelName = "BAC-5901";
            ds.ObjectList.FirmwareRevision = "E1.2";
            ds.ObjectList.AddObjectListRow(1001, (uint)BACstac_Object_Type.DEVICE, "Boiler room");
            AddProperty(ds, BACstac_Object_Type.DEVICE, 1001, BACstac_Property_ID.OBJECT_IDENTIFIER, BACstac_Data_Type.BACNET_OBJECT_IDENTIFIER, new BACObjectIdentifier(BACstac_Object_Type.DEVICE, 1001));
            AddProperty(ds, BACstac_Object_Type.DEVICE, 1001, BACstac_Property_ID.OBJECT_NAME, BACstac_Data_Type.BACNET_CHARACTER_STRING, "Boiler room");
            AddProperty(ds, BACstac_Object_Type.DEVICE, 1001, BACstac_Property_ID.VENDOR_IDENTIFIER, BACstac_Data_Type.BACNET_UNSIGNED_INTEGER, 28u);
            AddProperty(ds, BACstac_Object_Type.DEVICE, 1001, BACstac_Property_ID.MODEL_NAME, BACstac_Data_Type.BACNET_CHARACTER_STRING, "BAC-5901");
            AddProperty(ds, BACstac_Object_Type.DEVICE, 1001, BACstac_Property_ID.FIRMWARE_REVISION, BACstac_Data_Type.BACNET_CHARACTER_STRING, "E1.2");
            ds.ObjectList.AddObjectListRow(1, (uint)BACstac_Object_Type.ANALOG_VALUE, "Setpoint");
            AddProperty(ds, BACstac_Object_Type.ANALOG_VALUE, 1, BACstac_Property_ID.OBJECT_NAME, BACstac_Data_Type.BACNET_CHARACTER_STRING, "Setpoint");
            AddProperty(ds, BACstac_Object_Type.ANALOG_VALUE, 1, BACstac_Property_ID.PRESENT_VALUE, BACstac_Data_Type.BACNET_REAL, 21.5f);
            ds.ObjectList.AddObjectListRow(2, (uint)BACstac_Object_Type.BINARY_VALUE, "Pump");
            AddProperty(ds, BACstac_Object_Type.BINARY_VALUE, 2, BACstac_Property_ID.OBJECT_NAME, BACstac_Data_Type.BACNET_CHARACTER_STRING, "Pump");
            return ds;
        }
    }
}
