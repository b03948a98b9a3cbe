/*
 * Flattens one schedule object's stored properties into an ordered list of "Key=Value" text lines.
 * getBacStageScheduleProperty first walks BacStageOutputPropertyList once and copies each
 * recognised property into a local. It then writes keys in a fixed order: header fields, effective
 * dates, data type, four object slots, default and out-of-service values, six time/value pairs per
 * weekday, up to four exception blocks with their dates and toggles, and STATUSFLAGS last. Missing
 * data is padded with fixed placeholder values so the slots keep their keys. Any exception is
 * swallowed, and the lines added so far are returned.
 */
using System;
using System.Collections;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.BACnetObjects;
using NortaZo.TC.CodeCompiler;
using NortaZo.TC.Globals;
namespace NortaZo.TC.Storage
{
/// <summary>
/// Summary description for BACStageDeviceObject.
/// </summary>
public partial class BACStageDeviceObject : IComparable
{
/// <summary>
/// Returns an ArrayList of strings and does not throw, because the whole body sits inside a
/// catch-all. A caller can only tell a complete result from a partial one by its length or by
/// looking for the trailing STATUSFLAGS line.
/// </summary>
public ArrayList getBacStageScheduleProperty()
{
ArrayList schedule = new ArrayList();
// If anything in the property scan throws, no line has been added yet, so the result is an empty
// list. A failure during writing leaves only a leading part of the layout.
try
{
string description = "";
string objname = "";
// Defaults to a today-to-today range, so StartDate and EndDate still get a date when
// EFFECTIVE_PERIOD is missing or arrives as an empty array.
BACGlobals.BACnetDateRange effectivePeriod = new BACnetDateRange(DateTime.Today, DateTime.Today);
BACGlobals.BACnetDeviceAndObjectPropertyReference[] listOfObjectPropertyReferences = null;
string priorityForWriting = "";
string scheduleDefault = "";
string outOfService = "";
// Starts as "4" but can change twice: first through the ref argument of getBacStageScheduleDefault
// for the property with id 174, then through getBacStageScheduleDataType when an object reference
// exists. The later write wins.
string DataType = "4"; //Required Property
// Written unchanged when no STATUS_FLAGS property is present.
string statusFlags = "0000"; //Required Property
// The writer below reads seven entries, Monday at index 0 through Sunday at index 6. A
// WEEKLY_SCHEDULE value replaces this array wholesale. Because the writer indexes 0 to 6 directly,
// a shorter array throws and cuts the result short.
BACGlobals.BACnetDailySchedule[] weeklySchedule = new BACnetDailySchedule[7];
// Stays null when no EXCEPTION_SCHEDULE property exists, which selects the all-placeholder branch
// near the end.
BACGlobals.BACnetSpecialEvent[] exceptionSchedule = null;
//Get the property data for the appropriate object
foreach (BACStageObjectProperty bacProp in BacStageOutputPropertyList)
{
//Object properties
if ((bacProp.TheTORDAVEXPropertyId is BACGlobals.BACstac_Property_ID) && ((BACstac_Property_ID)bacProp.TheTORDAVEXPropertyId == BACstac_Property_ID.OBJECT_DESCRIPTION))
{
// This cast and the ones below assume the stored value has exactly the expected boxed type. A
// mismatch throws InvalidCastException before any line is added, which yields an empty list.
description = (string)bacProp.ThePropertyValue;
}
else if ((bacProp.TheTORDAVEXPropertyId is BACGlobals.BACstac_Property_ID) && ((BACstac_Property_ID)bacProp.TheTORDAVEXPropertyId == BACstac_Property_ID.OBJECT_NAME))
{
objname = (string)bacProp.ThePropertyValue;
}
else if ((bacProp.TheTORDAVEXPropertyId is BACGlobals.BACstac_Property_ID) && ((BACstac_Property_ID)bacProp.TheTORDAVEXPropertyId == BACstac_Property_ID.EFFECTIVE_PERIOD))
{
// Accepts either a single range or an array of ranges. Only the first element of an array is used,
// and an empty array keeps the today-to-today default.
if (bacProp.ThePropertyValue is BACnetDateRange)
{
effectivePeriod = (BACnetDateRange)bacProp.ThePropertyValue;
}
else if (bacProp.ThePropertyValue is BACnetDateRange[])
{
BACnetDateRange[] additionalRanges = (BACnetDateRange[])bacProp.ThePropertyValue;
if (additionalRanges.Length > 0)
effectivePeriod = additionalRanges[0];
}
}
else if ((bacProp.TheTORDAVEXPropertyId is BACGlobals.BACstac_Property_ID) && ((BACstac_Property_ID)bacProp.TheTORDAVEXPropertyId == BACstac_Property_ID.PRIORITY_FOR_WRITING))
{
// The unboxing only succeeds for a boxed uint, so for example 8u becomes "8".
uint tempPriority = (uint)bacProp.ThePropertyValue;
priorityForWriting = tempPriority.ToString();
}
else if ((bacProp.TheTORDAVEXPropertyId is BACGlobals.BACstac_Property_ID) && ((BACstac_Property_ID)bacProp.TheTORDAVEXPropertyId == BACstac_Property_ID.LIST_OF_OBJECT_PROPERTY_REFERENCES))
{
// A single reference is wrapped in a one-element array so the writer below can treat both shapes
// the same way.
if (bacProp.ThePropertyValue is BACnetDeviceAndObjectPropertyReference)
{
listOfObjectPropertyReferences = new BACnetDeviceAndObjectPropertyReference[1];
listOfObjectPropertyReferences[0] = (BACnetDeviceAndObjectPropertyReference)bacProp.ThePropertyValue;
}
else
listOfObjectPropertyReferences = (BACnetDeviceAndObjectPropertyReference[])bacProp.ThePropertyValue;
}
else if ((bacProp.TheTORDAVEXPropertyId is BACGlobals.BACstac_Property_ID) && ((int)(BACstac_Property_ID)bacProp.TheTORDAVEXPropertyId == 174))
{
// The property with numeric id 174 supplies ScheduleDefault. A null value or null data type is
// written as the literal NULL. Otherwise getBacStageScheduleDefault formats the value and may also
// update DataType through its ref argument.
if (bacProp.ThePropertyValue == null || bacProp.TheDataType == null)
{
scheduleDefault = "NULL";
}
else
{
scheduleDefault = getBacStageScheduleDefault(bacProp.ThePropertyValue, (BACstac_Data_Type)bacProp.TheDataType, ref DataType);
}
}
else if ((bacProp.TheTORDAVEXPropertyId is BACGlobals.BACstac_Property_ID) && ((BACstac_Property_ID)bacProp.TheTORDAVEXPropertyId == BACstac_Property_ID.OUT_OF_SERVICE))
{
// ConvertBoolToBacStageData turns the flag into an integer, which is stored as text for the
// OutOfService line.
int tempOutOfService = ConvertBoolToBacStageData((bool)bacProp.ThePropertyValue);
outOfService = tempOutOfService.ToString();
}
else if ((bacProp.TheTORDAVEXPropertyId is BACGlobals.BACstac_Property_ID) && ((BACstac_Property_ID)bacProp.TheTORDAVEXPropertyId == BACstac_Property_ID.WEEKLY_SCHEDULE))
{
weeklySchedule = (BACGlobals.BACnetDailySchedule[])bacProp.ThePropertyValue;
}
else if ((bacProp.TheTORDAVEXPropertyId is BACGlobals.BACstac_Property_ID) && ((BACstac_Property_ID)bacProp.TheTORDAVEXPropertyId == BACstac_Property_ID.EXCEPTION_SCHEDULE))
{
exceptionSchedule = (BACGlobals.BACnetSpecialEvent[])bacProp.ThePropertyValue;
}
else if ((bacProp.TheTORDAVEXPropertyId is BACGlobals.BACstac_Property_ID) && ((BACstac_Property_ID)bacProp.TheTORDAVEXPropertyId == BACstac_Property_ID.STATUS_FLAGS))
{
// Unlike the other properties, the flags come from the stored BacStage data value string, not from
// ThePropertyValue.
statusFlags = bacProp.MyBacStageDataValue.Value;
}
}
//Write the basic schedule object properties
schedule.Add("ObjectVersion=1");
// The same keys are emitted in the same order whether or not data was found, so the line layout
// does not vary between objects.
schedule.Add("Description=" + description);
schedule.Add("Name=" + objname);
//Write the effective date
try
{
// ToShortDateString uses the current culture's date format. If reading Date throws, getDate builds
// the DateTime instead and the same format is applied.
schedule.Add("StartDate=" + effectivePeriod.startDate.Date.ToShortDateString());
}
catch (Exception)
{
schedule.Add("StartDate=" + getDate(effectivePeriod.startDate).ToShortDateString());
}
try
{
schedule.Add("EndDate=" + effectivePeriod.endDate.Date.ToShortDateString());
}
catch (Exception)
{
schedule.Add("EndDate=" + getDate(effectivePeriod.endDate).ToShortDateString());
}
// This is empty when PRIORITY_FOR_WRITING was not found.
schedule.Add("PriorityForWriting=" + priorityForWriting);
//Write the list of object references
//After the app refs are written
if (listOfObjectPropertyReferences != null)
{
if (listOfObjectPropertyReferences.Length > 0)
{
// The data type follows the object type of the first reference only, and later references do not
// affect it.
DataType = getBacStageScheduleDataType(listOfObjectPropertyReferences[0].ObjectID.ObjectType);
}
}
//Write data type
schedule.Add("DataType=" + DataType);
//Object1 - Object4
if (listOfObjectPropertyReferences != null)
{
// Writes one ObjectN line per reference. With five references Object5 is also written, and the
// padding loop then does nothing.
for (int i = 0; i < listOfObjectPropertyReferences.Length; i++)
{
schedule.Add("Object" + (i + 1) + "=" + listOfObjectPropertyReferences[i].ObjectID.ToMnemonic());
}
// Pads the empty slots up to Object4; for example, two references give empty Object3= and Object4=
// lines.
for (int i = listOfObjectPropertyReferences.Length; i < 4; i++)
{
schedule.Add("Object" + (i + 1) + "=");
}
}
else
{
for (int i = 0; i < 4; i++)
{
schedule.Add("Object" + (i + 1) + "=");
}
}
//Write Schedule Default
schedule.Add("ScheduleDefault=" + scheduleDefault);
//Write the Out of Service Property
schedule.Add("OutOfService=" + outOfService);
//Write the Weekly Schedule in BacStage format
string DefaultSchedData = "";
//Monday
for (int i = 0; i < weeklySchedule[0].ScheduleItems.Length; i++)
{
// Each day uses the keys TimeNDay and ValueNDay, with N starting at 1. Times use a 12-hour clock
// with an AM/PM designator, so 13:30:00 becomes 01:30:00 PM. DefaultSchedData only receives the
// ref data type from getBacStageScheduleDefault and is never written to the list.
schedule.Add("Time" + (i + 1) + "Monday=" + weeklySchedule[0].ScheduleItems[i].Time.Time.ToString("hh:mm:ss tt"));
schedule.Add("Value" + (i + 1) + "Monday=" + getBacStageScheduleDefault(weeklySchedule[0].ScheduleItems[i].DataValue, weeklySchedule[0].ScheduleItems[i].DataType, ref DefaultSchedData));
}
// Pads each day to six pairs using the --:--:-- AM time and NULL value. A day with three items
// gets pairs 4 to 6 padded. A day with more than six items writes all of them and gets no padding.
for (int i = weeklySchedule[0].ScheduleItems.Length; i < 6; i++)
{
schedule.Add("Time" + (i + 1) + "Monday=--:--:-- AM");
schedule.Add("Value" + (i + 1) + "Monday=NULL");
}
//Tuesday
for (int i = 0; i < weeklySchedule[1].ScheduleItems.Length; i++)
{
schedule.Add("Time" + (i + 1) + "Tuesday=" + weeklySchedule[1].ScheduleItems[i].Time.Time.ToString("hh:mm:ss tt"));
schedule.Add("Value" + (i + 1) + "Tuesday=" + getBacStageScheduleDefault(weeklySchedule[1].ScheduleItems[i].DataValue, weeklySchedule[1].ScheduleItems[i].DataType, ref DefaultSchedData));
}
for (int i = weeklySchedule[1].ScheduleItems.Length; i < 6; i++)
{
schedule.Add("Time" + (i + 1) + "Tuesday=--:--:-- AM");
schedule.Add("Value" + (i + 1) + "Tuesday=NULL");
}
//Wednesday
for (int i = 0; i < weeklySchedule[2].ScheduleItems.Length; i++)
{
schedule.Add("Time" + (i + 1) + "Wednesday=" + weeklySchedule[2].ScheduleItems[i].Time.Time.ToString("hh:mm:ss tt"));
schedule.Add("Value" + (i + 1) + "Wednesday=" + getBacStageScheduleDefault(weeklySchedule[2].ScheduleItems[i].DataValue, weeklySchedule[2].ScheduleItems[i].DataType, ref DefaultSchedData));
}
for (int i = weeklySchedule[2].ScheduleItems.Length; i < 6; i++)
{
schedule.Add("Time" + (i + 1) + "Wednesday=--:--:-- AM");
schedule.Add("Value" + (i + 1) + "Wednesday=NULL");
}
//Thursday
for (int i = 0; i < weeklySchedule[3].ScheduleItems.Length; i++)
{
schedule.Add("Time" + (i + 1) + "Thursday=" + weeklySchedule[3].ScheduleItems[i].Time.Time.ToString("hh:mm:ss tt"));
schedule.Add("Value" + (i + 1) + "Thursday=" + getBacStageScheduleDefault(weeklySchedule[3].ScheduleItems[i].DataValue, weeklySchedule[3].ScheduleItems[i].DataType, ref DefaultSchedData));
}
for (int i = weeklySchedule[3].ScheduleItems.Length; i < 6; i++)
{
schedule.Add("Time" + (i + 1) + "Thursday=--:--:-- AM");
schedule.Add("Value" + (i + 1) + "Thursday=NULL");
}
//Friday
for (int i = 0; i < weeklySchedule[4].ScheduleItems.Length; i++)
{
schedule.Add("Time" + (i + 1) + "Friday=" + weeklySchedule[4].ScheduleItems[i].Time.Time.ToString("hh:mm:ss tt"));
schedule.Add("Value" + (i + 1) + "Friday=" + getBacStageScheduleDefault(weeklySchedule[4].ScheduleItems[i].DataValue, weeklySchedule[4].ScheduleItems[i].DataType, ref DefaultSchedData));
}
for (int i = weeklySchedule[4].ScheduleItems.Length; i < 6; i++)
{
schedule.Add("Time" + (i + 1) + "Friday=--:--:-- AM");
schedule.Add("Value" + (i + 1) + "Friday=NULL");
}
//Saturday
for (int i = 0; i < weeklySchedule[5].ScheduleItems.Length; i++)
{
schedule.Add("Time" + (i + 1) + "Saturday=" + weeklySchedule[5].ScheduleItems[i].Time.Time.ToString("hh:mm:ss tt"));
schedule.Add("Value" + (i + 1) + "Saturday=" + getBacStageScheduleDefault(weeklySchedule[5].ScheduleItems[i].DataValue, weeklySchedule[5].ScheduleItems[i].DataType, ref DefaultSchedData));
}
for (int i = weeklySchedule[5].ScheduleItems.Length; i < 6; i++)
{
schedule.Add("Time" + (i + 1) + "Saturday=--:--:-- AM");
schedule.Add("Value" + (i + 1) + "Saturday=NULL");
}
//Sunday
for (int i = 0; i < weeklySchedule[6].ScheduleItems.Length; i++)
{
// Index 6 is Sunday, in line with the Monday-first order used for the other days.
schedule.Add("Time" + (i + 1) + "Sunday=" + weeklySchedule[6].ScheduleItems[i].Time.Time.ToString("hh:mm:ss tt"));
schedule.Add("Value" + (i + 1) + "Sunday=" + getBacStageScheduleDefault(weeklySchedule[6].ScheduleItems[i].DataValue, weeklySchedule[6].ScheduleItems[i].DataType, ref DefaultSchedData));
}
for (int i = weeklySchedule[6].ScheduleItems.Length; i < 6; i++)
{
schedule.Add("Time" + (i + 1) + "Sunday=--:--:-- AM");
schedule.Add("Value" + (i + 1) + "Sunday=NULL");
}
//Write the Excepctions
if (exceptionSchedule != null)
{
//List item 1 is Exception 1
if (exceptionSchedule.Length > 0)
{
//Times - 6 Max can create
for (int i = 0; i < exceptionSchedule[0].ScheduleItems.Length; i++)
{
// Only the first four exceptions get Time/Value blocks. Each block follows the same six-pair
// padding rule as the weekdays, with the exception number placed before Time and Value in the key.
schedule.Add("Exception1Time" + (i + 1) + "=" + exceptionSchedule[0].ScheduleItems[i].Time.Time.ToString("hh:mm:ss tt"));
schedule.Add("Exception1Value" + (i + 1) + "=" + getBacStageScheduleDefault(exceptionSchedule[0].ScheduleItems[i].DataValue, exceptionSchedule[0].ScheduleItems[i].DataType, ref DefaultSchedData));
}
for (int i = exceptionSchedule[0].ScheduleItems.Length; i < 6; i++)
{
schedule.Add("Exception1Time" + (i + 1) + "=--:--:-- AM");
schedule.Add("Exception1Value" + (i + 1) + "=NULL");
}
}
//List item 2 is Exception 2
if (exceptionSchedule.Length > 1)
{
//Times - 6 Max can create
for (int i = 0; i < exceptionSchedule[1].ScheduleItems.Length; i++)
{
schedule.Add("Exception2Time" + (i + 1) + "=" + exceptionSchedule[1].ScheduleItems[i].Time.Time.ToString("hh:mm:ss tt"));
schedule.Add("Exception2Value" + (i + 1) + "=" + getBacStageScheduleDefault(exceptionSchedule[1].ScheduleItems[i].DataValue, exceptionSchedule[1].ScheduleItems[i].DataType, ref DefaultSchedData));
}
for (int i = exceptionSchedule[1].ScheduleItems.Length; i < 6; i++)
{
schedule.Add("Exception2Time" + (i + 1) + "=--:--:-- AM");
schedule.Add("Exception2Value" + (i + 1) + "=NULL");
}
}
//List item 3 is Exception 3
if (exceptionSchedule.Length > 2)
{
//Times - 6 Max can create
for (int i = 0; i < exceptionSchedule[2].ScheduleItems.Length; i++)
{
schedule.Add("Exception3Time" + (i + 1) + "=" + exceptionSchedule[2].ScheduleItems[i].Time.Time.ToString("hh:mm:ss tt"));
schedule.Add("Exception3Value" + (i + 1) + "=" + getBacStageScheduleDefault(exceptionSchedule[2].ScheduleItems[i].DataValue, exceptionSchedule[2].ScheduleItems[i].DataType, ref DefaultSchedData));
}
for (int i = exceptionSchedule[2].ScheduleItems.Length; i < 6; i++)
{
schedule.Add("Exception3Time" + (i + 1) + "=--:--:-- AM");
schedule.Add("Exception3Value" + (i + 1) + "=NULL");
}
}
//List item 4 is Exception 4
if (exceptionSchedule.Length > 3)
{
//Times - 6 Max can create
for (int i = 0; i < exceptionSchedule[3].ScheduleItems.Length; i++)
{
schedule.Add("Exception4Time" + (i + 1) + "=" + exceptionSchedule[3].ScheduleItems[i].Time.Time.ToString("hh:mm:ss tt"));
schedule.Add("Exception4Value" + (i + 1) + "=" + getBacStageScheduleDefault(exceptionSchedule[3].ScheduleItems[i].DataValue, exceptionSchedule[3].ScheduleItems[i].DataType, ref DefaultSchedData));
}
for (int i = exceptionSchedule[3].ScheduleItems.Length; i < 6; i++)
{
schedule.Add("Exception4Time" + (i + 1) + "=--:--:-- AM");
schedule.Add("Exception4Value" + (i + 1) + "=NULL");
}
}
// Records which period form matched for the current exception. It is reset for each slot and set
// by the type checks below; if more than one matched, the last one would win.
TORDAVEXLocalCalendarEntrySelection CalendarChoice = TORDAVEXLocalCalendarEntrySelection.None;
//Write the Dates
for (int i = 0; i < 4; i++)
{
// In this branch only slots below the array length get date lines. With two exceptions, for
// example, slots 3 and 4 get no date lines here.
if (i < exceptionSchedule.Length)
{
CalendarChoice = TORDAVEXLocalCalendarEntrySelection.None;
// Each of the four period forms is checked separately. Every form that does not match still writes
// its keys with fixed placeholders (1/1/2000, Week=1, Day=1, Month=12, empty Object), so each
// written slot carries the full key set.
if (exceptionSchedule[i].PeriodEntry is BACGlobals.BACDate)
{
try
{
schedule.Add("Exception" + (i + 1) + "Date=" + ((BACDate)exceptionSchedule[i].PeriodEntry).Date.ToShortDateString());
}
catch (Exception)
{
schedule.Add("Exception" + (i + 1) + "Date=" + getDate((BACDate)exceptionSchedule[i].PeriodEntry).ToShortDateString());
}
CalendarChoice = TORDAVEXLocalCalendarEntrySelection.SingleDate;
}
else
schedule.Add("Exception" + (i + 1) + "Date=1/1/2000");
if (exceptionSchedule[i].PeriodEntry is BACGlobals.BACnetDateRange)
{
try
{
schedule.Add("Exception" + (i + 1) + "StartDate=" + ((BACnetDateRange)exceptionSchedule[i].PeriodEntry).startDate.Date.ToShortDateString());
schedule.Add("Exception" + (i + 1) + "EndDate=" + ((BACnetDateRange)exceptionSchedule[i].PeriodEntry).endDate.Date.ToShortDateString());
}
catch (Exception)
{
schedule.Add("Exception" + (i + 1) + "StartDate=" + getDate(((BACnetDateRange)exceptionSchedule[i].PeriodEntry).startDate).ToShortDateString());
schedule.Add("Exception" + (i + 1) + "EndDate=" + getDate(((BACnetDateRange)exceptionSchedule[i].PeriodEntry).endDate).ToShortDateString());
}
CalendarChoice = TORDAVEXLocalCalendarEntrySelection.RangeDate;
}
else
{
schedule.Add("Exception" + (i + 1) + "StartDate=1/1/2000");
schedule.Add("Exception" + (i + 1) + "EndDate=1/1/2000");
}
if (exceptionSchedule[i].PeriodEntry is BACGlobals.BACnetWeekNDay)
{
// The week number is mapped before writing: -1 becomes 7, values of 1 or more pass through, and
// anything else below 1, such as 0, is written as 1.
int TheWeek = (int)((BACnetWeekNDay)exceptionSchedule[i].PeriodEntry).weekOfMonth;
if (TheWeek == -1)
TheWeek = 7;
if (TheWeek >= 1)
schedule.Add("Exception" + (i + 1) + "Week=" + TheWeek.ToString());
else
schedule.Add("Exception" + (i + 1) + "Week=1");
// A day of week of 0 is written as 8, and any other value passes through; for example, 3 stays 3.
uint TheDayOfWeek = (uint)(int)((BACnetWeekNDay)exceptionSchedule[i].PeriodEntry).dayOfWeek;
if (TheDayOfWeek == 0)
TheDayOfWeek = 8;
if (TheDayOfWeek > 0)
schedule.Add("Exception" + (i + 1) + "Day=" + TheDayOfWeek.ToString());
else
schedule.Add("Exception" + (i + 1) + "Day=1");
// A month of 0 is written as 15, and any other value passes through unchanged.
uint TheMonth = (uint)(int)((BACnetWeekNDay)exceptionSchedule[i].PeriodEntry).month;
if (TheMonth == 0)
TheMonth = 15;
if (TheMonth >= 1)
schedule.Add("Exception" + (i + 1) + "Month=" + TheMonth.ToString());
else
schedule.Add("Exception" + (i + 1) + "Month=12");
CalendarChoice = TORDAVEXLocalCalendarEntrySelection.WeekDay;
}
else
{
schedule.Add("Exception" + (i + 1) + "Week=1");
schedule.Add("Exception" + (i + 1) + "Day=1");
schedule.Add("Exception" + (i + 1) + "Month=12");
}
// An object identifier entry is written as its mnemonic in the ExceptionNObject line.
if (exceptionSchedule[i].PeriodEntry is BACGlobals.BACObjectIdentifier)
{
schedule.Add("Exception" + (i + 1) + "Object=" + ((BACObjectIdentifier)exceptionSchedule[i].PeriodEntry).ToMnemonic());
CalendarChoice = TORDAVEXLocalCalendarEntrySelection.Calendar;
}
else
schedule.Add("Exception" + (i + 1) + "Object=");
// The matched form maps to these numbers: -1 when none matched, 0 for a single date, 1 for a date
// range, 2 for week-and-day, and 3 for an object identifier.
if (CalendarChoice == TORDAVEXLocalCalendarEntrySelection.None)
{
schedule.Add("Exception" + (i + 1) + "CalendarChoice=-1");
}
else if (CalendarChoice == TORDAVEXLocalCalendarEntrySelection.SingleDate)
{
schedule.Add("Exception" + (i + 1) + "CalendarChoice=0");
}
else if (CalendarChoice == TORDAVEXLocalCalendarEntrySelection.RangeDate)
{
schedule.Add("Exception" + (i + 1) + "CalendarChoice=1");
}
else if (CalendarChoice == TORDAVEXLocalCalendarEntrySelection.WeekDay)
{
schedule.Add("Exception" + (i + 1) + "CalendarChoice=2");
}
else if (CalendarChoice == TORDAVEXLocalCalendarEntrySelection.Calendar)
{
schedule.Add("Exception" + (i + 1) + "CalendarChoice=3");
}
// Priority comes straight from the exception's EventPriority, whereas the null branch below writes
// 16 for every slot.
schedule.Add("Exception" + (i + 1) + "Priority=" + exceptionSchedule[i].EventPriority.ToString());
}
}
//Write the Calendar Entry Selection Toggles
for (int i = 0; i < 4; i++)
{
// The suffix 1 toggles describe either a single date or the start of a range. Any other period
// form writes all six of them as 0.
if (i < exceptionSchedule.Length)
{
if (exceptionSchedule[i].PeriodEntry is BACGlobals.BACDate)
{
BACDate TheDate = (BACDate)exceptionSchedule[i].PeriodEntry;
if (TheDate.BACMonth == BACstac_Month.ANY)
schedule.Add("ExAny" + (i + 1) + "Month1=1");
else
schedule.Add("ExAny" + (i + 1) + "Month1=0");
if (TheDate.BACMonth == BACstac_Month.ODD_MONTH)
schedule.Add("ExAny" + (i + 1) + "OddMonth1=1");
else
schedule.Add("ExAny" + (i + 1) + "OddMonth1=0");
if (TheDate.BACMonth == BACstac_Month.EVEN_MONTH)
schedule.Add("ExAny" + (i + 1) + "EvenMonth1=1");
else
schedule.Add("ExAny" + (i + 1) + "EvenMonth1=0");
// The toggles compare raw fields: BACDay 255 sets Day1, BACDay 32 sets LastDoM1, and BACYear 65535
// sets Year1. The month toggles follow the ANY, ODD_MONTH and EVEN_MONTH month values.
if (TheDate.BACDay == 255)
schedule.Add("ExAny" + (i + 1) + "Day1=1");
else
schedule.Add("ExAny" + (i + 1) + "Day1=0");
if (TheDate.BACDay == 32)
schedule.Add("ExAny" + (i + 1) + "LastDoM1=1");
else
schedule.Add("ExAny" + (i + 1) + "LastDoM1=0");
if (TheDate.BACYear == 65535)
schedule.Add("ExAny" + (i + 1) + "Year1=1");
else
schedule.Add("ExAny" + (i + 1) + "Year1=0");
}
else if (exceptionSchedule[i].PeriodEntry is BACGlobals.BACnetDateRange)
{
// For a range, only the start date feeds the suffix 1 toggles; the end date is handled in the next
// loop.
BACDate TheDate = ((BACnetDateRange)exceptionSchedule[i].PeriodEntry).startDate;
if (TheDate.BACMonth == BACstac_Month.ANY)
schedule.Add("ExAny" + (i + 1) + "Month1=1");
else
schedule.Add("ExAny" + (i + 1) + "Month1=0");
if (TheDate.BACMonth == BACstac_Month.ODD_MONTH)
schedule.Add("ExAny" + (i + 1) + "OddMonth1=1");
else
schedule.Add("ExAny" + (i + 1) + "OddMonth1=0");
if (TheDate.BACMonth == BACstac_Month.EVEN_MONTH)
schedule.Add("ExAny" + (i + 1) + "EvenMonth1=1");
else
schedule.Add("ExAny" + (i + 1) + "EvenMonth1=0");
if (TheDate.BACDay == 255)
schedule.Add("ExAny" + (i + 1) + "Day1=1");
else
schedule.Add("ExAny" + (i + 1) + "Day1=0");
if (TheDate.BACDay == 32)
schedule.Add("ExAny" + (i + 1) + "LastDoM1=1");
else
schedule.Add("ExAny" + (i + 1) + "LastDoM1=0");
if (TheDate.BACYear == 65535)
schedule.Add("ExAny" + (i + 1) + "Year1=1");
else
schedule.Add("ExAny" + (i + 1) + "Year1=0");
}
else
{
schedule.Add("ExAny" + (i + 1) + "Month1=0");
schedule.Add("ExAny" + (i + 1) + "OddMonth1=0");
schedule.Add("ExAny" + (i + 1) + "EvenMonth1=0");
schedule.Add("ExAny" + (i + 1) + "Day1=0");
schedule.Add("ExAny" + (i + 1) + "LastDoM1=0");
schedule.Add("ExAny" + (i + 1) + "Year1=0");
}
}
}
// The suffix 2 toggles apply only to a range's end date. A single date or any other form writes
// zeros, so the six suffix 2 keys are present for every slot below the array length.
for (int i = 0; i < 4; i++)
{
if (i < exceptionSchedule.Length)
{
if (exceptionSchedule[i].PeriodEntry is BACGlobals.BACnetDateRange)
{
BACDate TheDate = ((BACnetDateRange)exceptionSchedule[i].PeriodEntry).endDate;
if (TheDate.BACMonth == BACstac_Month.ANY)
schedule.Add("ExAny" + (i + 1) + "Month2=1");
else
schedule.Add("ExAny" + (i + 1) + "Month2=0");
if (TheDate.BACMonth == BACstac_Month.ODD_MONTH)
schedule.Add("ExAny" + (i + 1) + "OddMonth2=1");
else
schedule.Add("ExAny" + (i + 1) + "OddMonth2=0");
if (TheDate.BACMonth == BACstac_Month.EVEN_MONTH)
schedule.Add("ExAny" + (i + 1) + "EvenMonth2=1");
else
schedule.Add("ExAny" + (i + 1) + "EvenMonth2=0");
if (TheDate.BACDay == 255)
schedule.Add("ExAny" + (i + 1) + "Day2=1");
else
schedule.Add("ExAny" + (i + 1) + "Day2=0");
if (TheDate.BACDay == 32)
schedule.Add("ExAny" + (i + 1) + "LastDoM2=1");
else
schedule.Add("ExAny" + (i + 1) + "LastDoM2=0");
if (TheDate.BACYear == 65535)
schedule.Add("ExAny" + (i + 1) + "Year2=1");
else
schedule.Add("ExAny" + (i + 1) + "Year2=0");
}
else
{
schedule.Add("ExAny" + (i + 1) + "Month2=0");
schedule.Add("ExAny" + (i + 1) + "OddMonth2=0");
schedule.Add("ExAny" + (i + 1) + "EvenMonth2=0");
schedule.Add("ExAny" + (i + 1) + "Day2=0");
schedule.Add("ExAny" + (i + 1) + "LastDoM2=0");
schedule.Add("ExAny" + (i + 1) + "Year2=0");
}
}
}
}
else
{
//Times
for (int i = 0; i < 6; i++)
{
// With no exception schedule, all four exception blocks are written entirely with placeholders, so
// every exception key still appears.
schedule.Add("Exception1Time" + (i + 1) + "=--:--:-- AM");
schedule.Add("Exception1Value" + (i + 1) + "=NULL");
}
for (int i = 0; i < 6; i++)
{
schedule.Add("Exception2Time" + (i + 1) + "=--:--:-- AM");
schedule.Add("Exception2Value" + (i + 1) + "=NULL");
}
for (int i = 0; i < 6; i++)
{
schedule.Add("Exception3Time" + (i + 1) + "=--:--:-- AM");
schedule.Add("Exception3Value" + (i + 1) + "=NULL");
}
for (int i = 0; i < 6; i++)
{
schedule.Add("Exception4Time" + (i + 1) + "=--:--:-- AM");
schedule.Add("Exception4Value" + (i + 1) + "=NULL");
}
//Dates
for (int i = 0; i < 4; i++)
{
//Specific Date
schedule.Add("Exception" + (i + 1) + "Date=1/1/2000");
schedule.Add("Exception" + (i + 1) + "StartDate=1/1/2000");
schedule.Add("Exception" + (i + 1) + "EndDate=1/1/2000");
schedule.Add("Exception" + (i + 1) + "Week=1");
schedule.Add("Exception" + (i + 1) + "Day=1");
schedule.Add("Exception" + (i + 1) + "Month=12");
schedule.Add("Exception" + (i + 1) + "Object=");
schedule.Add("Exception" + (i + 1) + "CalendarChoice=-1");
// Priority 16 is the fixed placeholder here, and CalendarChoice -1 marks that no period form is
// set.
schedule.Add("Exception" + (i + 1) + "Priority=16");
}
//Toggles
for (int i = 0; i < 4; i++)
{
// Each slot gets all twelve toggles, start and end, set to zero.
schedule.Add("ExAny" + (i + 1) + "Month1=0");
schedule.Add("ExAny" + (i + 1) + "OddMonth1=0");
schedule.Add("ExAny" + (i + 1) + "EvenMonth1=0");
schedule.Add("ExAny" + (i + 1) + "Day1=0");
schedule.Add("ExAny" + (i + 1) + "LastDoM1=0");
schedule.Add("ExAny" + (i + 1) + "Year1=0");
schedule.Add("ExAny" + (i + 1) + "Month2=0");
schedule.Add("ExAny" + (i + 1) + "OddMonth2=0");
schedule.Add("ExAny" + (i + 1) + "EvenMonth2=0");
schedule.Add("ExAny" + (i + 1) + "Day2=0");
schedule.Add("ExAny" + (i + 1) + "LastDoM2=0");
schedule.Add("ExAny" + (i + 1) + "Year2=0");
}
}
//Add Status Flags at the very end
schedule.Add("STATUSFLAGS=" + statusFlags);
}
catch (Exception)
{
}
// This list is also returned after a caught exception, in which case it holds only the lines added
// before the failure.
return (schedule);
}
}
}
