/*
 * Round-trips a small BACnet device through the BAC file formats and checks that objects, plain
 * properties and structured values come back with the same content. The structured values are
 * weekly and exception schedules, object references and calendar date ranges. Each test starts
 * from the base class's MakeDevice and adds objects with AddProperty. It then writes into the
 * per-test scratch folder, reads that file into a fresh data set, and finds rows by instance and
 * object type.
 */
using System;
using System.IO;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.Globals;
using Xunit;

namespace NortaZo.TC.Storage.Tests
{
    public class BacFileTests : StorageTestBase
    {
        /// <summary>
        /// The schedule points at AV1, so the reference list must come back as a typed array. The
        /// calendar's end date uses the ANY month rather than a real one, and the reader has to
        /// keep it.
        /// </summary>
        [Fact]
        public void BacFileImportsBackWithTheEntriesOfItsSchedule()
        {
            BACnetDeviceDS ds = MakeDevice();
            ds.ObjectList.AddObjectListRow(1, (uint)BACstac_Object_Type.SCHEDULE, "Occupancy");
            // One entry per weekday, where day + 1 gives the enum value (day 0 becomes 1). All
            // seven start empty, so only week[0] carries items and week[1] can be checked to come
            // back empty.
            BACnetDailySchedule[] week = new BACnetDailySchedule[7];
            for (int day = 0; day < 7; day++)
            {
                week[day] = new BACnetDailySchedule((BACstac_Day_Of_Week)(day + 1), new BACnetTimeValue[0]);
            }
            // There are two time-value pairs, and the second is read back for both its hour (18)
            // and its value (16.0), so their order has to survive the round trip.
            week[0].ScheduleItems = new[] { new BACnetTimeValue(new BACTime(7, 30, 0, 0), BACstac_Data_Type.BAC_REAL, 21.5), new BACnetTimeValue(new BACTime(18, 0, 0, 0), BACstac_Data_Type.BAC_REAL, 16.0) };
            // The exception entry is keyed by a single date with priority 10. The read-back casts
            // PeriodEntry to BACDate, so the single-date form must be kept.
            BACnetSpecialEvent holiday = new BACnetSpecialEvent(new BACDate(new DateTime(2024, 12, 25)), new[] { new BACnetTimeValue(new BACTime(0, 0, 0, 0), BACstac_Data_Type.BAC_REAL, 12.0) }, 10);
            AddProperty(ds, BACstac_Object_Type.SCHEDULE, 1, BACstac_Property_ID.OBJECT_NAME, BACstac_Data_Type.BACNET_CHARACTER_STRING, "Occupancy");
            AddProperty(ds, BACstac_Object_Type.SCHEDULE, 1, BACstac_Property_ID.WEEKLY_SCHEDULE, BACstac_Data_Type.DATATYPE_ARRAY, week);
            AddProperty(ds, BACstac_Object_Type.SCHEDULE, 1, BACstac_Property_ID.EXCEPTION_SCHEDULE, BACstac_Data_Type.DATATYPE_ARRAY, new[] { holiday });
            AddProperty(ds, BACstac_Object_Type.SCHEDULE, 1, BACstac_Property_ID.LIST_OF_OBJECT_PROPERTY_REFERENCES, BACstac_Data_Type.DATATYPE_ARRAY,
                new[] { new BACnetDeviceAndObjectPropertyReference { ObjectID = new BACObjectIdentifier(BACstac_Object_Type.ANALOG_VALUE, 1) } });
            // This is a second property on AV1, added after MakeDevice listed the object. The
            // read-back finds it among AV1's rows with the value 21.5f.
            AddProperty(ds, BACstac_Object_Type.ANALOG_VALUE, 1, BACstac_Property_ID.RELINQUISH_DEFAULT, BACstac_Data_Type.BACNET_REAL, 21.5f);
            ds.ObjectList.AddObjectListRow(1, (uint)BACstac_Object_Type.CALENDAR, "Holidays");
            AddProperty(ds, BACstac_Object_Type.CALENDAR, 1, BACstac_Property_ID.OBJECT_NAME, BACstac_Data_Type.BACNET_CHARACTER_STRING, "Holidays");
            AddProperty(ds, BACstac_Object_Type.CALENDAR, 1, BACstac_Property_ID.DateList, BACstac_Data_Type.BACNETDATETIMEDATERANGE,
                new object[] { new BACnetDateRange(new BACDate(new DateTime(2024, 1, 1)), new BACDate(new DateTime(2024, 1, 7)) { BACMonth = BACstac_Month.ANY }) });
            string path = PathOf("device.BAC");
            string error;
            // Archive's result is asserted with the error text as the failure message, so a failed
            // write shows why.
            Assert.True(TCStorage.Archive(ds, true, path, StorageMethod.BAC, out error), error);
            // The written text has a section headed by the object type and instance, here
            // [SCHEDULE_1].
            Assert.Contains("[SCHEDULE_1]", File.ReadAllText(path));

            BACnetDeviceDS read;
            Assert.True(TCStorage.RetrieveObjectsAndPropertiesFromBACFileExtension(path, out read, out error), error);
            // Device 1001 comes from MakeDevice, not from this test, so this checks that the base
            // device survives alongside the added objects.
            Assert.NotNull(read.ObjectList.FindByObjectInstanceObjectType(1001, (uint)BACstac_Object_Type.DEVICE));
            Assert.Equal("Setpoint", read.ObjectList.FindByObjectInstanceObjectType(1, (uint)BACstac_Object_Type.ANALOG_VALUE).ObjectName);
            BACnetDeviceDS.ObjectPropertyRow[] av = read.ObjectProperty.FindByObjectInstanceObjectType(1, (uint)BACstac_Object_Type.ANALOG_VALUE);
            Assert.Equal(21.5f, Array.Find(av, r => r.PropertyID.Equals(BACstac_Property_ID.RELINQUISH_DEFAULT)).PropertyValue);
            BACnetDeviceDS.ObjectPropertyRow[] calendar = read.ObjectProperty.FindByObjectInstanceObjectType(1, (uint)BACstac_Object_Type.CALENDAR);
            // Assert.Single checks there is exactly one range and returns it for the field checks
            // below.
            BACnetDateRange range = (BACnetDateRange)Assert.Single((object[])Array.Find(calendar, r => r.PropertyID.Equals(BACstac_Property_ID.DateList)).PropertyValue);
            Assert.Equal(BACstac_Month.ANY, range.endDate.BACMonth);
            Assert.Equal(new DateTime(2024, 1, 1), range.startDate.Date);
            BACnetDeviceDS.ObjectPropertyRow[] schedule = read.ObjectProperty.FindByObjectInstanceObjectType(1, (uint)BACstac_Object_Type.SCHEDULE);
            BACnetDailySchedule[] weekRead = (BACnetDailySchedule[])Array.Find(schedule, r => r.PropertyID.Equals(BACstac_Property_ID.WEEKLY_SCHEDULE)).PropertyValue;
            Assert.Equal(2, weekRead[0].ScheduleItems.Length);
            Assert.Equal(18, weekRead[0].ScheduleItems[1].Time.Hour);
            Assert.Equal(16.0, weekRead[0].ScheduleItems[1].DataValue);
            // A day with no entries comes back as an empty array. Assert.Empty would fail on null.
            Assert.Empty(weekRead[1].ScheduleItems);
            BACnetSpecialEvent[] exceptions = (BACnetSpecialEvent[])Array.Find(schedule, r => r.PropertyID.Equals(BACstac_Property_ID.EXCEPTION_SCHEDULE)).PropertyValue;
            BACnetSpecialEvent exception = Assert.Single(exceptions);
            Assert.Equal(new DateTime(2024, 12, 25), ((BACDate)exception.PeriodEntry).Date);
            Assert.Equal(10u, exception.EventPriority);
            BACnetDeviceAndObjectPropertyReference[] refs = (BACnetDeviceAndObjectPropertyReference[])Array.Find(schedule, r => r.PropertyID.Equals(BACstac_Property_ID.LIST_OF_OBJECT_PROPERTY_REFERENCES)).PropertyValue;
            Assert.Equal(new BACObjectIdentifier(BACstac_Object_Type.ANALOG_VALUE, 1), Assert.Single(refs).ObjectID);
        }

        /// <summary>
        /// Program code is written with line numbers stepping by 10, so the second line is stored
        /// under key Line2 as "20 B = A + 2". Reading it back yields the numbered text, not the
        /// text that went in.
        /// </summary>
        [Fact]
        public void BacStageStorageWritesProgramCodeAndReadsItBackNumbered()
        {
            BACnetDeviceDS ds = MakeDevice();
            ds.ObjectList.AddObjectListRow(1, (uint)BACstac_Object_Type.PROGRAM, "PROG_1");
            AddProperty(ds, BACstac_Object_Type.PROGRAM, 1, BACstac_Property_ID.OBJECT_NAME, BACstac_Data_Type.BACNET_CHARACTER_STRING, "PROG_1");
            AddProperty(ds, BACstac_Object_Type.PROGRAM, 1, TORDAVEXPropertyIdentifier.PROPRIETARY_PROPERTY_CONTROL_BASIC, BACstac_Data_Type.BDT_EDITOR_TEXT, "A = 1\nB = A + 2\n");
            string path = PathOf("program.bac");
            string error;
            BACStageStorage writer = new BACStageStorage(ds, path);
            Assert.True(writer.WriteBACFile(out error), error);
            string text = File.ReadAllText(path);
            Assert.Contains("Line2=20 B = A + 2", text);

            // Only FilePath is set on the reader. The model name and object list checked below
            // come from the file alone.
            BACStageStorage reader = new BACStageStorage { FilePath = path };
            reader.getData();
            reader.getProgramCodeForProgram();
            Assert.Equal("BAC-5901", reader.ModelName);
            BACStageDeviceObject program = null;
            // If there were several PROGRAM objects the last would win; this device has exactly
            // one.
            foreach (BACStageDeviceObject obj in reader.DeviceObjectList)
            {
                if (obj.BACStacObjectType == BACstac_Object_Type.PROGRAM)
                {
                    program = obj;
                }
            }
            Assert.NotNull(program);
            BACStageObjectProperty code = program.findAProperty(TORDAVEXPropertyIdentifier.PROPRIETARY_PROPERTY_CONTROL_BASIC);
            // Each source line gains its number (10 and 20 for the two lines), and the trailing
            // newline is kept.
            Assert.Equal("10 A = 1\n20 B = A + 2\n", code.ThePropertyValue);
        }

        /// <summary>
        /// The extension check rejects the path before any read, so the file need not exist. The
        /// message quotes the extension with its dot.
        /// </summary>
        [Fact]
        public void BacImportRefusesOtherExtensions()
        {
            BACnetDeviceDS ds;
            string error;
            Assert.False(TCStorage.RetrieveObjectsAndPropertiesFromBACFileExtension(PathOf("device.bnd"), out ds, out error));
            Assert.Equal("File extension is not bac. It is: .bnd", error);
        }
    }
}
