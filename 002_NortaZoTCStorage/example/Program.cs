/*
 * Builds a BACnet device with two objects in memory, archives them to a binary file through
 * TCStorage, then reads the file back. It prints the device's model, firmware and vendor and each
 * object's properties. FieldObject holds its properties in a dictionary and answers the library's
 * property reads from it; FieldDevice is a FieldObject that serves as its own device. With --read
 * only the reading half runs.
 */
using System;
using System.Collections.Generic;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.Globals;
using NortaZo.TC.Storage;

namespace StorageExample
{
    /// <summary>
    /// An object as the program that uses the library (Design Studio) hands it in: its properties as read from the device.
    /// </summary>
    internal class FieldObject : IBACnetObject
    {
        /// <summary>
        /// Keys are boxed BACstac_Property_ID values, and a boxed enum never equals a boxed int of
        /// the same number, so lookups must pass the enum type.
        /// </summary>
        private readonly Dictionary<ValueType, TORDAVEXPropertyEntry> m_Properties = new Dictionary<ValueType, TORDAVEXPropertyEntry>();

        public FieldObject(IBACnetDeviceObject device, BACstac_Object_Type type, uint instance, string name)
        {
            // A null device means the object is itself the device; the cast then throws unless
            // this is a FieldDevice.
            DeviceObject = device ?? (IBACnetDeviceObject)this;
            ObjectType = type;
            ObjectInstance = instance;
            ObjectName = name;
            Set(BACstac_Property_ID.OBJECT_NAME, BACstac_Data_Type.BACNET_CHARACTER_STRING, name);
            // Objects copy the device's vendor, model and firmware; the device sets its own in
            // FieldDevice's constructor after this one runs.
            if (device != null)
            {
                VendorID = device.VendorID;
                ModelName = device.ModelName;
                FirmwareRevision = device.FirmwareRevision;
            }
        }

        public void Set(BACstac_Property_ID id, BACstac_Data_Type dataType, object value)
        {
            // A later Set for the same ID replaces the entry; every entry is marked included,
            // read-write and valid.
            m_Properties[id] = new TORDAVEXPropertyEntry(PropertySupport.Included, PropertyWriteMode.ReadWrite, PropertyState.Valid, value, dataType);
        }

        public BACObjectIdentifier ObjectIdentifier => new BACObjectIdentifier(ObjectType, ObjectInstance);
        public BACstac_Object_Type ObjectType { get; }
        public uint ObjectInstance { get; set; }
        public string ObjectName { get; set; }
        public IBACnetDeviceObject DeviceObject { get; }
        public uint VendorID { get; set; }
        public string ModelName { get; set; }
        public string FirmwareRevision { get; set; }

        public bool GetPropertyValue(ValueType propertyID, out TORDAVEXPropertyEntry propertyValue, out string errorMessage)
        {
            errorMessage = string.Empty;
            // The error text stays empty even when the property is missing, so only the false
            // return shows that case.
            return m_Properties.TryGetValue(propertyID, out propertyValue);
        }

        public bool GetPropertyValues(int timeout, out Dictionary<ValueType, TORDAVEXPropertyEntry> propertyValues, out string errorMessage)
        {
            errorMessage = string.Empty;
            // Returns a copy, so the caller's changes don't reach the object; the timeout is not
            // used.
            propertyValues = new Dictionary<ValueType, TORDAVEXPropertyEntry>(m_Properties);
            return true;
        }

        public override string ToString()
        {
            return ObjectIdentifier.ToMnemonic();
        }
    }

    internal class FieldDevice : FieldObject, IBACnetDeviceObject
    {
        public FieldDevice(uint instance, string name, uint vendorID, string modelName, string firmwareRevision) : base(null, BACstac_Object_Type.DEVICE, instance, name)
        {
            VendorID = vendorID;
            ModelName = modelName;
            FirmwareRevision = firmwareRevision;
            // Vendor and model are also stored as properties readable through GetPropertyValue,
            // while the firmware is kept only as a field.
            Set(BACstac_Property_ID.VENDOR_IDENTIFIER, BACstac_Data_Type.BACNET_UNSIGNED_INTEGER, vendorID);
            Set(BACstac_Property_ID.MODEL_NAME, BACstac_Data_Type.BACNET_CHARACTER_STRING, modelName);
        }

        /// <summary>
        /// An alias of ObjectInstance, so setting either one changes both.
        /// </summary>
        public uint DeviceInstance { get => ObjectInstance; set => ObjectInstance = value; }
        public bool PropertiesMatchFileData => true;
    }

    /// <summary>Prints the library's progress.</summary>
    internal class ConsoleProgress : IProgressIndicator
    {
        public bool Canceled => false;

        public void Step(int steps, string message)
        {
            // Empty messages are skipped, and the step count is never shown.
            if (message.Length > 0)
            {
                Console.WriteLine(message);
            }
        }
    }

    /// <summary>
    /// Archives a small BACnet device to the .bnd file named on the command line, reads it back and prints what it read.
    /// With --read it only reads the file.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Exit codes are 2 for wrong usage, 1 when archiving or reading fails and 0 otherwise.
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: StorageExample.exe FILE.bnd [--read]");
                return 2;
            }
            string path = args[0];
            string error;
            // With no second argument, or any second argument other than --read, the program
            // archives first; further arguments are ignored.
            if (args.Length < 2 || args[1] != "--read")
            {
                FieldDevice device = new FieldDevice(1001, "Boiler room", 28, "BAC-5901", "E1.2");
                FieldObject setpoint = new FieldObject(device, BACstac_Object_Type.ANALOG_VALUE, 1, "Supply setpoint");
                setpoint.Set(BACstac_Property_ID.PRESENT_VALUE, BACstac_Data_Type.BACNET_REAL, 21.5f);
                FieldObject pump = new FieldObject(device, BACstac_Object_Type.BINARY_VALUE, 2, "Pump enable");
                pump.Set(BACstac_Property_ID.PRESENT_VALUE, BACstac_Data_Type.BACNET_ENUMERATED, 1u);
                if (!TCStorage.Archive(new List<IBACnetObject> { device, setpoint, pump }, false, path, StorageMethod.Binary, new ConsoleProgress(), out error))
                {
                    Console.Error.WriteLine(error);
                    return 1;
                }
                Console.WriteLine("Archived 3 objects to " + path);
            }

            BACnetDeviceDS read;
            // Reading runs in both modes, so a new archive is checked by reading it straight back.
            if (!TCStorage.RetrieveObjectsAndProperties(path, out read, out error))
            {
                Console.Error.WriteLine(error);
                return 1;
            }
            Console.WriteLine("Model " + read.ObjectList.ModelName + ", firmware " + read.ObjectList.FirmwareRevision + ", vendor " + read.ObjectList.VendorID);
            foreach (BACnetDeviceDS.ObjectListRow row in read.ObjectList)
            {
                Console.WriteLine(new BACObjectIdentifier(row.ObjectType, row.ObjectInstance).ToMnemonic() + " " + row.ObjectName);
                // Property rows are matched to the object by its instance and type together.
                foreach (BACnetDeviceDS.ObjectPropertyRow property in read.ObjectProperty.FindByObjectInstanceObjectType(row.ObjectInstance, row.ObjectType))
                {
                    Console.WriteLine("    " + property.PropertyID + " = " + property.PropertyValue);
                }
            }
            return 0;
        }
    }
}
