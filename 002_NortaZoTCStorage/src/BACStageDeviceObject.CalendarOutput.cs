/*
 * Turns one stage object's output properties into a flat list of Key=value strings, and maps the
 * object's type to a small integer sequence number. getBacStageCalendarOutput first scans
 * BacStageOutputPropertyList for the description, name and date-list values. It then writes a
 * fixed header followed by one group of lines per field, each group covering every date-list entry
 * in order and padded with default lines up to four slots. Each date-list element is classified by
 * runtime type (BACDate, BACnetDateRange, BACnetWeekNDay) and contributes real values only to the
 * groups matching its type, with defaults elsewhere. getObjectTypeSeq reads only
 * BACStacObjectType, localObjectType and InstanceNumber and shares no state with the list builder.
 */
using System;
using System.Collections;
using NortaZo.TC.BACGlobals;

namespace NortaZo.TC.Storage
{
    public partial class BACStageDeviceObject : IComparable
    {
        /// <summary>
        /// Builds the list in a strict order: three header lines, then the Date, StartDate,
        /// EndDate, Week, Day, Month and CalendarChoice groups, then the Any...1 and Any...2 flag
        /// groups, each numbered by date-list position starting at 1. A reader that consumes lines
        /// by position depends on this order, so new keys belong at the end. With two entries the
        /// seven field groups hold four lines each and the two flag groups six lines per slot,
        /// giving 3 + 7*4 + 2*24 = 79 lines.
        /// </summary>
        public ArrayList getBacStageCalendarOutput()
        {
            // Holds plain strings only; each element has the form Key=value.
            ArrayList retval = new ArrayList();
            // Stays null when no DateList property is found, which selects the all-defaults branch
            // further down.
            Object[] dateList = null;
            // Empty defaults mean a missing description or name still produces the lines
            // "Description=" and "Name=".
            String desc = "";
            String name = "";


            // A later property with the same ID overwrites an earlier one, so the last match wins;
            // entries whose ID is not a BACstac_Property_ID fail the type test in every branch and
            // are skipped.
            foreach (BACStageObjectProperty bsop in BacStageOutputPropertyList)
            {
                if (bsop.TheTORDAVEXPropertyId is BACstac_Property_ID && ((BACstac_Property_ID)bsop.TheTORDAVEXPropertyId) == BACstac_Property_ID.ObjectDescription)
                {
                    // A null value leaves desc null, which the later concatenation renders as an
                    // empty value; a non-string value makes the cast throw out of the method.
                    desc = (String)bsop.ThePropertyValue;
                }
                else if (bsop.TheTORDAVEXPropertyId is BACstac_Property_ID && ((BACstac_Property_ID)bsop.TheTORDAVEXPropertyId) == BACstac_Property_ID.ObjectName)
                {
                    name = (String)bsop.ThePropertyValue;
                }
                else if (bsop.TheTORDAVEXPropertyId is BACstac_Property_ID && ((BACstac_Property_ID)bsop.TheTORDAVEXPropertyId) == BACstac_Property_ID.DateList)
                {
                    // Only the array itself is cast here; its elements may be of mixed types and
                    // are inspected one by one below.
                    dateList = (Object[])bsop.ThePropertyValue;
                }

            }
            // The header lines are written before anything else, whether or not a date list was
            // found.
            retval.Add("ObjectVersion=1");
            retval.Add("Description=" + desc);
            retval.Add("Name=" + name);

            int i;
            if (dateList != null)
            {
                // Date group: only BACDate entries supply their own date, formatted with the
                // current culture's short date pattern; any other entry gets today's date.
                for (i = 0; i < dateList.Length; i++)
                {
                    if (dateList[i] is BACDate)
                    {
                        try
                        {
                            retval.Add("DateList" + (i + 1) + "Date=" + (((BACDate)dateList[i]).Date).ToShortDateString());
                        }
                        catch (Exception ex)
                        {
                            // Any exception while reading or formatting the date is swallowed and
                            // today's date is written in its place, so the slot is never skipped.
                            retval.Add("DateList" + (i + 1) + "Date=" + DateTime.Today.ToShortDateString());
                        }
                    }
                    else
                    {
                        retval.Add("DateList" + (i + 1) + "Date=" + DateTime.Today.ToShortDateString());
                    }
                }
                // Pads the group to four slots. With four or more entries this loop does not run,
                // and entries past the fourth still get their own numbered lines, such as
                // DateList5Date, so the line count grows with the list.
                for (i = dateList.Length; i < 4; i++)
                {
                    retval.Add("DateList" + (i + 1) + "Date=" + DateTime.Today.ToShortDateString());
                }
                // StartDate group: only a BACnetDateRange supplies a value, taken from its
                // startDate; any exception while reading it falls back to today.
                for (i = 0; i < dateList.Length; i++)
                {
                    if (dateList[i] is BACnetDateRange)
                    {
                        try
                        {
                            retval.Add("DateList" + (i + 1) + "StartDate=" + (((BACnetDateRange)dateList[i]).startDate.Date).ToShortDateString());
                        }
                        catch (Exception ex)
                        {
                            retval.Add("DateList" + (i + 1) + "StartDate=" + DateTime.Today.ToShortDateString());
                        }
                    }
                    else
                    {
                        retval.Add("DateList" + (i + 1) + "StartDate=" + DateTime.Today.ToShortDateString());
                    }
                }
                for (i = dateList.Length; i < 4; i++)
                {
                    retval.Add("DateList" + (i + 1) + "StartDate=" + DateTime.Today.ToShortDateString());
                }
                // EndDate group follows the StartDate group exactly, reading endDate instead.
                for (i = 0; i < dateList.Length; i++)
                {
                    if (dateList[i] is BACnetDateRange)
                    {
                        try
                        {
                            retval.Add("DateList" + (i + 1) + "EndDate=" + (((BACnetDateRange)dateList[i]).endDate.Date).ToShortDateString());
                        }
                        catch (Exception ex)
                        {
                            retval.Add("DateList" + (i + 1) + "EndDate=" + DateTime.Today.ToShortDateString());
                        }
                    }
                    else
                    {
                        retval.Add("DateList" + (i + 1) + "EndDate=" + DateTime.Today.ToShortDateString());
                    }
                }
                for (i = dateList.Length; i < 4; i++)
                {
                    retval.Add("DateList" + (i + 1) + "EndDate=" + DateTime.Today.ToShortDateString());
                }
                // Week group: only BACnetWeekNDay entries supply a value; every other entry and
                // every padding slot is written as Week=1.
                for (i = 0; i < dateList.Length; i++)
                {
                    if (dateList[i] is BACnetWeekNDay)
                    {
                        // weekOfMonth is remapped before output: -1 becomes 7, values of 1 or more
                        // pass unchanged, and 0 or anything else below 1 is written as 1. For
                        // example -1 gives Week=7, 3 gives Week=3 and 0 gives Week=1.
                        int weekOfMonth = (int)((BACnetWeekNDay)dateList[i]).weekOfMonth;
                        if (weekOfMonth == -1)
                        {
                            weekOfMonth = 7;
                        }
                        if (weekOfMonth >= 1)
                        {
                            retval.Add("DateList" + (i + 1) + "Week=" + weekOfMonth.ToString());
                        }
                        else
                        {
                            retval.Add("DateList" + (i + 1) + "Week=1" );
                        }
                    }
                    else
                    {
                        retval.Add("DateList" + (i + 1) + "Week=1");
                    }
                }
                for (i = dateList.Length; i < 4; i++)
                {
                    retval.Add("DateList" + (i + 1) + "Week=1");
                }
                for (i = 0; i < dateList.Length; i++)
                {
                    if (dateList[i] is BACnetWeekNDay)
                    {
                        // The enum is cast through int to UInt32 before the tests. A dayOfWeek of
                        // 0 is written as 8 and any other value as its unsigned number, so 3 gives
                        // Day=3; other entry types and padding get Day=1.
                        UInt32 dayOfWeek = (UInt32)(int)((BACnetWeekNDay)dateList[i]).dayOfWeek;

                        if (dayOfWeek == 0)
                        {
                            dayOfWeek = 8;
                        }
                        if (dayOfWeek > 0)
                        {
                            retval.Add("DateList" + (i + 1) + "Day=" + dayOfWeek.ToString());
                        }
                        else
                        {
                            retval.Add("DateList" + (i + 1) + "Day=1");
                        }
                    }
                    else
                    {
                        retval.Add("DateList" + (i + 1) + "Day=1");
                    }
                }
                for (i = dateList.Length; i < 4; i++)
                {
                    retval.Add("DateList" + (i + 1) + "Day=1");
                }
                for (i = 0; i < dateList.Length; i++)
                {
                    if (dateList[i] is BACnetWeekNDay)
                    {
                        // Month uses the same pattern: 0 becomes 15, other values pass unchanged
                        // so 5 gives Month=5, and entries that are not BACnetWeekNDay plus padding
                        // slots get Month=12.
                        UInt32 month = (UInt32)(int)((BACnetWeekNDay)dateList[i]).month;

                        if (month == 0)
                        {
                            month = 15;
                        }
                        if ( month >= 1)
                        {
                            retval.Add("DateList" + (i + 1) + "Month=" + month.ToString());
                        }
                        else
                        {
                            retval.Add("DateList" + (i + 1) + "Month=12");
                        }
                    }
                    else
                    {
                        retval.Add("DateList" + (i + 1) + "Month=12");
                    }
                }
                for (i = dateList.Length; i < 4; i++)
                {
                    retval.Add("DateList" + (i + 1) + "Month=12");
                }
                // CalendarChoice records which type each slot held: 2 for BACnetWeekNDay, 1 for
                // BACnetDateRange, 0 for BACDate, and -1 for anything else and for padding.
                for (i = 0; i < dateList.Length; i++)
                {
                    if (dateList[i] is BACnetWeekNDay)
                    {
                        retval.Add("DateList" + (i + 1) + "CalendarChoice=2");
                    }
                    else if (dateList[i] is BACnetDateRange)
                    {
                        retval.Add("DateList" + (i + 1) + "CalendarChoice=1");
                    }
                    else if (dateList[i] is BACDate)
                    {
                        retval.Add("DateList" + (i + 1) + "CalendarChoice=0");
                    }
                    else
                    {
                        retval.Add("DateList" + (i + 1) + "CalendarChoice=-1");
                    }
                }
                for (i = dateList.Length; i < 4; i++)
                {
                    retval.Add("DateList" + (i + 1) + "CalendarChoice=-1");
                }
                // First flag group: for a BACnetDateRange the flags describe its startDate, for a
                // single BACDate the date itself, so both kinds share the Any{n}...1 keys. Each of
                // the six flags is written as 1 or 0.
                for (i = 0; i < dateList.Length; i++)
                {
                    if (dateList[i] is BACnetDateRange)
                    {
                        BACDate date = ((BACnetDateRange)dateList[i]).startDate;

                        // Each month flag comes from its own equality test on BACMonth against
                        // ANY, ODD or EVEN.
                        if (date.BACMonth == BACstac_Month.ANY)
                        {
                            retval.Add("Any" + (i + 1) + "Month1=1");
                        }
                        else
                        {
                            retval.Add("Any" + (i + 1) + "Month1=0");
                        }
                        if (date.BACMonth == BACstac_Month.ODD)
                        {
                            retval.Add("Any" + (i + 1) + "OddMonth1=1");
                        }
                        else
                        {
                            retval.Add("Any" + (i + 1) + "OddMonth1=0");
                        }
                        if (date.BACMonth == BACstac_Month.EVEN)
                        {
                            retval.Add("Any" + (i + 1) + "EvenMonth1=1");
                        }
                        else
                        {
                            retval.Add("Any" + (i + 1) + "EvenMonth1=0");
                        }

                        // Day flags are tested on the raw BACDay value: 255 sets Day1, 32 sets
                        // LastDoM1, and an ordinary day such as 15 leaves both at 0.
                        if (date.BACDay == 255)
                        {
                            retval.Add("Any" + (i + 1) + "Day1=1");
                        }
                        else
                        {
                            retval.Add("Any" + (i + 1) + "Day1=0");
                        }
                        if (date.BACDay == 32)
                        {
                            retval.Add("Any" + (i + 1) + "LastDoM1=1");
                        }
                        else
                        {
                            retval.Add("Any" + (i + 1) + "LastDoM1=0");
                        }

                        // A BACYear of exactly 65535 sets Year1; any other year gives 0.
                        if (date.BACYear == 65535)
                        {
                            retval.Add("Any" + (i + 1) + "Year1=1");
                        }
                        else
                        {
                            retval.Add("Any" + (i + 1) + "Year1=0");
                        }
                    }
                    else if (dateList[i] is BACDate)
                    {
                        // Same six tests as the range branch, applied to the single date and
                        // emitted in the same key order, so both branches yield identical key
                        // sequences.
                        BACDate date = (BACDate)dateList[i];

                        if (date.BACMonth == BACstac_Month.ANY)
                        {
                            retval.Add("Any" + (i + 1) + "Month1=1");
                        }
                        else
                        {
                            retval.Add("Any" + (i + 1) + "Month1=0");
                        }
                        if (date.BACMonth == BACstac_Month.ODD)
                        {
                            retval.Add("Any" + (i + 1) + "OddMonth1=1");
                        }
                        else
                        {
                            retval.Add("Any" + (i + 1) + "OddMonth1=0");
                        }
                        if (date.BACMonth == BACstac_Month.EVEN)
                        {
                            retval.Add("Any" + (i + 1) + "EvenMonth1=1");
                        }
                        else
                        {
                            retval.Add("Any" + (i + 1) + "EvenMonth1=0");
                        }

                        if (date.BACDay == 255)
                        {
                            retval.Add("Any" + (i + 1) + "Day1=1");
                        }
                        else
                        {
                            retval.Add("Any" + (i + 1) + "Day1=0");
                        }
                        if (date.BACDay == 32)
                        {
                            retval.Add("Any" + (i + 1) + "LastDoM1=1");
                        }
                        else
                        {
                            retval.Add("Any" + (i + 1) + "LastDoM1=0");
                        }

                        if (date.BACYear == 65535)
                        {
                            retval.Add("Any" + (i + 1) + "Year1=1");
                        }
                        else
                        {
                            retval.Add("Any" + (i + 1) + "Year1=0");
                        }
                    }
                    else
                    {
                        // BACnetWeekNDay and unrecognised entries carry no date to test, so all
                        // six flags are written as 0.
                        retval.Add("Any" + (i + 1) + "Month1=0");
                        retval.Add("Any" + (i + 1) + "OddMonth1=0");
                        retval.Add("Any" + (i + 1) + "EvenMonth1=0");
                        retval.Add("Any" + (i + 1) + "Day1=0");
                        retval.Add("Any" + (i + 1) + "LastDoM1=0");
                        retval.Add("Any" + (i + 1) + "Year1=0");
                    }
                }
                // Pads the first flag group to four slots, six zero lines per slot.
                for (i = dateList.Length; i < 4; i++)
                {
                    retval.Add("Any" + (i + 1) + "Month1=0");
                    retval.Add("Any" + (i + 1) + "OddMonth1=0");
                    retval.Add("Any" + (i + 1) + "EvenMonth1=0");
                    retval.Add("Any" + (i + 1) + "Day1=0");
                    retval.Add("Any" + (i + 1) + "LastDoM1=0");
                    retval.Add("Any" + (i + 1) + "Year1=0");
                }
                // Second flag group: only a BACnetDateRange contributes, with the same six tests
                // applied to its endDate. A single BACDate has no end date, so it gets zeros here
                // even when its first-group flags are 1.
                for (i = 0; i < dateList.Length; i++)
                {
                    if (dateList[i] is BACnetDateRange)
                    {
                        // Value semantics match the first group: BACDay 255 sets Day2, 32 sets
                        // LastDoM2, and BACYear 65535 sets Year2.
                        BACDate date = ((BACnetDateRange)dateList[i]).endDate;

                        if (date.BACMonth == BACstac_Month.ANY)
                        {
                            retval.Add("Any" + (i + 1) + "Month2=1");
                        }
                        else
                        {
                            retval.Add("Any" + (i + 1) + "Month2=0");
                        }
                        if (date.BACMonth == BACstac_Month.ODD)
                        {
                            retval.Add("Any" + (i + 1) + "OddMonth2=1");
                        }
                        else
                        {
                            retval.Add("Any" + (i + 1) + "OddMonth2=0");
                        }
                        if (date.BACMonth == BACstac_Month.EVEN)
                        {
                            retval.Add("Any" + (i + 1) + "EvenMonth2=1");
                        }
                        else
                        {
                            retval.Add("Any" + (i + 1) + "EvenMonth2=0");
                        }

                        if (date.BACDay == 255)
                        {
                            retval.Add("Any" + (i + 1) + "Day2=1");
                        }
                        else
                        {
                            retval.Add("Any" + (i + 1) + "Day2=0");
                        }
                        if (date.BACDay == 32)
                        {
                            retval.Add("Any" + (i + 1) + "LastDoM2=1");
                        }
                        else
                        {
                            retval.Add("Any" + (i + 1) + "LastDoM2=0");
                        }

                        if (date.BACYear == 65535)
                        {
                            retval.Add("Any" + (i + 1) + "Year2=1");
                        }
                        else
                        {
                            retval.Add("Any" + (i + 1) + "Year2=0");
                        }
                    }
                    else
                    {
                        // Every entry that is not a date range gets six zero lines in this group.
                        retval.Add("Any" + (i + 1) + "Month2=0");
                        retval.Add("Any" + (i + 1) + "OddMonth2=0");
                        retval.Add("Any" + (i + 1) + "EvenMonth2=0");
                        retval.Add("Any" + (i + 1) + "Day2=0");
                        retval.Add("Any" + (i + 1) + "LastDoM2=0");
                        retval.Add("Any" + (i + 1) + "Year2=0");
                    }
                }
                // Pads the second flag group to four slots, again six zero lines per slot.
                for (i = dateList.Length; i < 4; i++)
                {
                    retval.Add("Any" + (i + 1) + "Month2=0");
                    retval.Add("Any" + (i + 1) + "OddMonth2=0");
                    retval.Add("Any" + (i + 1) + "EvenMonth2=0");
                    retval.Add("Any" + (i + 1) + "Day2=0");
                    retval.Add("Any" + (i + 1) + "LastDoM2=0");
                    retval.Add("Any" + (i + 1) + "Year2=0");
                }
            }
            else
            {
                // With no date list, every group gets exactly four default slots in the same key
                // order as the populated branch, so the result here is always 3 + 7*4 + 48 = 79
                // lines.
                for (i = 0; i < 4; i++)
                {
                    retval.Add("DateList" + (i + 1) + "Date=" + DateTime.Today.ToShortDateString());
                }
                for (i = 0; i < 4; i++)
                {
                    retval.Add("DateList" + (i + 1) + "StartDate=" + DateTime.Today.ToShortDateString());
                }
                for (i = 0; i < 4; i++)
                {
                    retval.Add("DateList" + (i + 1) + "EndDate=" + DateTime.Today.ToShortDateString());
                }
                for (i = 0; i < 4; i++)
                {
                    retval.Add("DateList" + (i + 1) + "Week=1");
                }
                for (i = 0; i < 4; i++)
                {
                    retval.Add("DateList" + (i + 1) + "Day=1");
                }
                for (i = 0; i < 4; i++)
                {
                    retval.Add("DateList" + (i + 1) + "Month=12");
                }
                for (i = 0; i < 4; i++)
                {
                    retval.Add("DateList" + (i + 1) + "CalendarChoice=-1");
                }
                for (i = 0; i < 4; i++)
                {
                    retval.Add("Any" + (i + 1) + "Month1=0");
                    retval.Add("Any" + (i + 1) + "OddMonth1=0");
                    retval.Add("Any" + (i + 1) + "EvenMonth1=0");
                    retval.Add("Any" + (i + 1) + "Day1=0");
                    retval.Add("Any" + (i + 1) + "LastDoM1=0");
                    retval.Add("Any" + (i + 1) + "Year1=0");
                }
                for (i = 0; i < 4; i++)
                {
                    retval.Add("Any" + (i + 1) + "Month2=0");
                    retval.Add("Any" + (i + 1) + "OddMonth2=0");
                    retval.Add("Any" + (i + 1) + "EvenMonth2=0");
                    retval.Add("Any" + (i + 1) + "Day2=0");
                    retval.Add("Any" + (i + 1) + "LastDoM2=0");
                    retval.Add("Any" + (i + 1) + "Year2=0");
                }
            }


            // A new list is built on each call and nothing in this method keeps a reference to it.
            return retval;
        }

        /// <summary>
        /// Maps the object's type to a fixed sequence number. Several types share a value: analog
        /// input, binary input and accumulator give 1, and analog and binary output give 2. A type
        /// not listed keeps the initial 0, the same value as a device.
        /// </summary>
        protected int getObjectTypeSeq()
        {
            int retval = 0;

            if (this.BACStacObjectType == BACstac_Object_Type.OBJECT_DEVICE )
            {
                retval = 0;
            }
            else if (this.BACStacObjectType == BACstac_Object_Type.OBJECT_ANALOG_INPUT)
            {
                retval = 1;
            }
            else if (this.BACStacObjectType == BACstac_Object_Type.OBJECT_BINARY_INPUT)
            {
                retval = 1;
            }
            else if (this.BACStacObjectType == BACstac_Object_Type.OBJECT_ACCUMULATOR)
            {
                retval = 1;
            }
            else if (this.BACStacObjectType == BACstac_Object_Type.OBJECT_ANALOG_OUTPUT)
            {
                retval = 2;
            }
            else if (this.BACStacObjectType == BACstac_Object_Type.OBJECT_BINARY_OUTPUT)
            {
                retval = 2;
            }
            else if (this.BACStacObjectType == BACstac_Object_Type.OBJECT_ANALOG_VALUE)
            {
                retval = 3;
            }
            else if (this.BACStacObjectType == BACstac_Object_Type.OBJECT_BINARY_VALUE)
            {
                retval = 4;
            }
            else if (this.BACStacObjectType == BACstac_Object_Type.OBJECT_LOOP)
            {
                retval = 5;
            }
            else if (this.BACStacObjectType == BACstac_Object_Type.OBJECT_PROGRAM)
            {
                retval = 6;
            }
            else if (this.BACStacObjectType == BACstac_Object_Type.OBJECT_FILE)
            {
                // File objects are split further by localObjectType; a file with any other local
                // type keeps the initial 0.
                if (localObjectType == TORDAVEXLocalObjectType.ControlPoint)
                {
                    retval = 7;
                }
                else if (localObjectType == TORDAVEXLocalObjectType.InputTable)
                {
                    // Instance-based values: an InputTable with InstanceNumber 3 gives 20, and a
                    // ControlBasic or ProgramSource with InstanceNumber 2 gives 9. The ranges
                    // overlap, so the result alone does not identify the kind: ControlPoint and
                    // ControlBasic instance 0 both give 7, and ControlBasic instance 10 equals
                    // InputTable instance 0 at 17.
                    retval = 17 + (int)this.InstanceNumber;
                }
                else if (localObjectType == TORDAVEXLocalObjectType.ControlBasic)
                {
                    retval = 7 + (int)this.InstanceNumber;
                }
                else if (localObjectType == TORDAVEXLocalObjectType.ProgramSource)
                {
                    retval = 7 + (int)this.InstanceNumber;
                }
            }
            else if (this.BACStacObjectType == BACstac_Object_Type.OBJECT_NOTIFICATION_CLASS)
            {
                // The remaining types map to the fixed numbers 26 through 29.
                retval = 26;
            }
            else if (this.BACStacObjectType == BACstac_Object_Type.OBJECT_SCHEDULE)
            {
                retval = 27;
            }
            else if (this.BACStacObjectType == BACstac_Object_Type.OBJECT_CALENDAR)
            {
                retval = 28;
            }
            else if (this.BACStacObjectType == BACstac_Object_Type.OBJECT_TREND_LOG)
            {
                retval = 29;
            }
            // The single return point means a type matching no branch returns 0 unchanged.
            return retval;
        }
    }
}
