using System;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.Globals;
using NortaZo.TC.Storage;

namespace StorageExample
{
    /// <summary>
    /// Archives a small BACnet device to the .bnd file named on the command line, reads it back and prints what it read.
    /// With --read it only reads the file.
    /// </summary>
    public static class Program
    {
        private static void add(BACnetDeviceDS ds, BACstac_Object_Type type, uint instance, BACstac_Property_ID id, BACstac_Data_Type dataType, object value)
        {
            ds.ObjectProperty.AddObjectPropertyRow(instance, (uint)type, id, dataType, value, (byte)PropertySupport.Included, (byte)PropertyWriteMode.ReadWrite);
        }

        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: StorageExample.exe FILE.bnd [--read]");
                return 2;
            }
            string path = args[0];
            string error;
            if (args.Length < 2 || args[1] != "--read")
            {
                BACnetDeviceDS device = new BACnetDeviceDS();
                device.ObjectList.VendorID = 28;
                device.ObjectList.ModelName = "BAC-5901";
                device.ObjectList.FirmwareRevision = "E1.2";
                device.ObjectList.AddObjectListRow(1001, (uint)BACstac_Object_Type.DEVICE, "Boiler room");
                add(device, BACstac_Object_Type.DEVICE, 1001, BACstac_Property_ID.VENDOR_IDENTIFIER, BACstac_Data_Type.BACNET_UNSIGNED_INTEGER, 28u);
                add(device, BACstac_Object_Type.DEVICE, 1001, BACstac_Property_ID.MODEL_NAME, BACstac_Data_Type.BACNET_CHARACTER_STRING, "BAC-5901");
                device.ObjectList.AddObjectListRow(1, (uint)BACstac_Object_Type.ANALOG_VALUE, "Supply setpoint");
                add(device, BACstac_Object_Type.ANALOG_VALUE, 1, BACstac_Property_ID.PRESENT_VALUE, BACstac_Data_Type.BACNET_REAL, 21.5f);
                device.ObjectList.AddObjectListRow(2, (uint)BACstac_Object_Type.BINARY_VALUE, "Pump enable");
                add(device, BACstac_Object_Type.BINARY_VALUE, 2, BACstac_Property_ID.PRESENT_VALUE, BACstac_Data_Type.BACNET_ENUMERATED, 1u);
                if (!TCStorage.Archive(device, true, path, StorageMethod.Binary, out error))
                {
                    Console.Error.WriteLine(error);
                    return 1;
                }
                Console.WriteLine("Archived 3 objects to " + path);
            }

            BACnetDeviceDS read;
            if (!TCStorage.RetrieveObjectsAndProperties(path, out read, out error))
            {
                Console.Error.WriteLine(error);
                return 1;
            }
            Console.WriteLine("Model " + read.ObjectList.ModelName + ", firmware " + read.ObjectList.FirmwareRevision + ", vendor " + read.ObjectList.VendorID);
            foreach (BACnetDeviceDS.ObjectListRow row in read.ObjectList)
            {
                Console.WriteLine(new BACObjectIdentifier(row.ObjectType, row.ObjectInstance).ToMnemonic() + " " + row.ObjectName);
                foreach (BACnetDeviceDS.ObjectPropertyRow property in read.ObjectProperty.FindByObjectInstanceObjectType(row.ObjectInstance, row.ObjectType))
                {
                    Console.WriteLine("    " + property.PropertyID + " = " + property.PropertyValue);
                }
            }
            return 0;
        }
    }
}
