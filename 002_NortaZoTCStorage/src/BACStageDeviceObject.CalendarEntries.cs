/*
 * Builds one date-list property for a calendar object from a flat list of staged properties that
 * describe up to four calendar entries. getCalendarEntryProperty walks the list once and copies
 * each recognised value into one of four scratch entries, where index 0 to 3 stand for date lists
 * 1 to 4. The values are plain dates, range start and end dates, week-of-month, day and month
 * parts, wildcard flags, and the choice that marks each entry as a single date, a date range or a
 * weekday pattern. Only after the walk does it pack the chosen part of each selected entry, in
 * list order, into an object array. It wraps that array in a PROP_DATE_LIST property, appends it
 * to the same list it was given and returns that list. Any exception along the way is logged and
 * swallowed, so the caller gets the list back with no date-list property added.
 */
using System;
using System.Collections;
using System.Diagnostics;
using NortaZo.TC.Globals;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.KMDGlobals;
using NortaZo.TC.CodeCompiler;

namespace NortaZo.TC.Storage
{
    public partial class BACStageDeviceObject : IComparable
    {
        /// <summary>
        /// defines the calendar entries for weekday or range or single date entries for calendar records
        /// </summary>
        protected ArrayList getCalendarEntryProperty(ArrayList inArrayList)
        {
            // Everything, including the final append, runs inside this try, so any failure below
            // abandons the whole date list. A null inArrayList fails at the foreach, an element
            // that is not a BACStageObjectProperty fails the foreach's implicit cast, and a
            // property value boxed as the wrong type fails its unboxing cast.
            try
            {
                //bacnetCalendarDateEntries[0] is for date list1
                //bacnetCalendarDateEntries[1] is for date list2
                //bacnetCalendarDateEntries[2] is for date list3
                //bacnetCalendarDateEntries[3] is for date list4
                BacnetCalendarDateEntry[] bacnetCalendarDateEntries = new BacnetCalendarDateEntry[4];

                //initialize all the entries
                for (int i = 0; i < 4; i++)
                {
                    // Each of the four slots gets its own instance, so values routed to index 0
                    // never show up in index 1. A slot that no incoming property touches keeps
                    // whatever the constructor set, and it reaches the output only if its
                    // selection is one of the three kinds handled at assembly.
                    BacnetCalendarDateEntry myCalendarDateEntry = new BacnetCalendarDateEntry();
                    bacnetCalendarDateEntries[i] = myCalendarDateEntry;
                }

                //counter to maintain the number of Calendar entries assigned
                int count = 0;
                // These four locals are scratch values only. Each is assigned from
                // getCalendarSelection inside its own branch and read right after, so none carries
                // state between loop iterations or between date lists.
                TORDAVEXLocalCalendarEntrySelection dateList1CalendarChoice, dateList2CalendarChoice, dateList3CalendarChoice, dateList4CalendarChoice;

                //loop through array list and assign BacnetCalendarDateEntry properties  
                foreach (BACStageObjectProperty myBacStageObjectProperty in inArrayList)
                {
                    //date Lists
                    if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList1Date)
                    {
                        // Date list 1 single date. The cast unboxes, so the value must be a boxed
                        // DateTime; a string or null here throws and jumps to the catch, and then
                        // no date-list property is appended at all.
                        bacnetCalendarDateEntries[0].MyBacDate.Date = (DateTime)myBacStageObjectProperty.ThePropertyValue;
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList2Date)
                    {
                        // The date is stored even if date list 2 is later chosen as a range or a
                        // weekday pattern. Values for kinds that end up unselected are simply left
                        // unused at assembly time.
                        bacnetCalendarDateEntries[1].MyBacDate.Date = (DateTime)myBacStageObjectProperty.ThePropertyValue;
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList3Date)
                    {
                        // Because the branches form one if/else-if chain, each property lands in
                        // at most one slot field. If the same id appears twice, the later property
                        // in the list overwrites the earlier value.
                        bacnetCalendarDateEntries[2].MyBacDate.Date = (DateTime)myBacStageObjectProperty.ThePropertyValue;
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList4Date)
                    {
                        // Every branch repeats the is-test before the enum cast. Properties whose
                        // id is some other type, such as a BACstac_Property_ID, fail every test,
                        // fall through the chain and are ignored rather than throwing on the cast.
                        bacnetCalendarDateEntries[3].MyBacDate.Date = (DateTime)myBacStageObjectProperty.ThePropertyValue;
                    }

                    //date range start date
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList1StartDate)
                    {
                        // Range start dates go into MyBacDateRange.startDate, a separate field
                        // from MyBacDate, so a single date and a range start held for the same
                        // list do not overwrite each other.
                        bacnetCalendarDateEntries[0].MyBacDateRange.startDate.Date = (DateTime)myBacStageObjectProperty.ThePropertyValue;
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList2StartDate)
                    {
                        // Index 1 always corresponds to date list 2. The same rule, list number
                        // minus one, holds for every group in this chain, including the Any1 to
                        // Any4 flags further down.
                        bacnetCalendarDateEntries[1].MyBacDateRange.startDate.Date = (DateTime)myBacStageObjectProperty.ThePropertyValue;
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList3StartDate)
                    {
                        // Example: a DateList3StartDate property updates only the range start of
                        // slot 2. MyBacDate and BacWeekDay of that slot, and every field of the
                        // other three slots, stay untouched.
                        bacnetCalendarDateEntries[2].MyBacDateRange.startDate.Date = (DateTime)myBacStageObjectProperty.ThePropertyValue;
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList4StartDate)
                    {
                        bacnetCalendarDateEntries[3].MyBacDateRange.startDate.Date = (DateTime)myBacStageObjectProperty.ThePropertyValue;
                    }

                    //date range end date
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList1EndDate)
                    {
                        // End dates mirror the start-date group. An entry chosen as RangeDate
                        // whose end-date property never arrives keeps the endDate the constructor
                        // produced.
                        bacnetCalendarDateEntries[0].MyBacDateRange.endDate.Date = (DateTime)myBacStageObjectProperty.ThePropertyValue;
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList2EndDate)
                    {
                        bacnetCalendarDateEntries[1].MyBacDateRange.endDate.Date = (DateTime)myBacStageObjectProperty.ThePropertyValue;
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList3EndDate)
                    {
                        // A range end is stored without being compared to the start, and this
                        // method checks no ordering between the start and end dates of a range.
                        bacnetCalendarDateEntries[2].MyBacDateRange.endDate.Date = (DateTime)myBacStageObjectProperty.ThePropertyValue;
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList4EndDate)
                    {
                        bacnetCalendarDateEntries[3].MyBacDateRange.endDate.Date = (DateTime)myBacStageObjectProperty.ThePropertyValue;
                    }

                    //weeks of month selected in week days
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList1Week)
                    {
                        // Week-of-month comes in as a raw int and is converted by
                        // getBacWeekOfMonth. The (int) cast unboxes, so the value must be a boxed
                        // Int32; a boxed long or short throws here even though it is numeric.
                        bacnetCalendarDateEntries[0].BacWeekDay.weekOfMonth = getBacWeekOfMonth((int)myBacStageObjectProperty.ThePropertyValue);
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList2Week)
                    {
                        bacnetCalendarDateEntries[1].BacWeekDay.weekOfMonth = getBacWeekOfMonth((int)myBacStageObjectProperty.ThePropertyValue);
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList3Week)
                    {
                        // getBacWeekOfMonth is applied to each property on its own, so each raw
                        // value is converted independently of the day and month parts of the same
                        // weekday pattern.
                        bacnetCalendarDateEntries[2].BacWeekDay.weekOfMonth = getBacWeekOfMonth((int)myBacStageObjectProperty.ThePropertyValue);
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList4Week)
                    {
                        bacnetCalendarDateEntries[3].BacWeekDay.weekOfMonth = getBacWeekOfMonth((int)myBacStageObjectProperty.ThePropertyValue);
                    }

                    //weekdays selected in week days
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList1Day)
                    {
                        // The weekday pattern is assembled from three separate properties:
                        // week-of-month, day-of-week and month. All three are written into the
                        // same BacWeekDay of this slot, and any part that never arrives stays at
                        // its default.
                        bacnetCalendarDateEntries[0].BacWeekDay.dayOfWeek = getBacDayOfWeek((int)myBacStageObjectProperty.ThePropertyValue);
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList2Day)
                    {
                        bacnetCalendarDateEntries[1].BacWeekDay.dayOfWeek = getBacDayOfWeek((int)myBacStageObjectProperty.ThePropertyValue);
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList3Day)
                    {
                        bacnetCalendarDateEntries[2].BacWeekDay.dayOfWeek = getBacDayOfWeek((int)myBacStageObjectProperty.ThePropertyValue);
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList4Day)
                    {
                        bacnetCalendarDateEntries[3].BacWeekDay.dayOfWeek = getBacDayOfWeek((int)myBacStageObjectProperty.ThePropertyValue);
                    }

                    //month selected in week days
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList1Month)
                    {
                        // This month belongs to the weekday pattern and goes through getBacMonth.
                        // It is unrelated to the Any month flags below, which write BACMonth on
                        // the single date and the range instead of on BacWeekDay.
                        bacnetCalendarDateEntries[0].BacWeekDay.month = getBacMonth((int)myBacStageObjectProperty.ThePropertyValue);
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList2Month)
                    {
                        bacnetCalendarDateEntries[1].BacWeekDay.month = getBacMonth((int)myBacStageObjectProperty.ThePropertyValue);
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList3Month)
                    {
                        // Each of the four lists has its own week, day and month parts, so two
                        // lists can hold different weekday patterns at the same time.
                        bacnetCalendarDateEntries[2].BacWeekDay.month = getBacMonth((int)myBacStageObjectProperty.ThePropertyValue);
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList4Month)
                    {
                        bacnetCalendarDateEntries[3].BacWeekDay.month = getBacMonth((int)myBacStageObjectProperty.ThePropertyValue);
                    }

                    //month
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any1Month1)
                    {
                        // Wildcard flags act only when the value is exactly 1; 0 or any other int
                        // leaves the field as it was. A flag of 0 later in the list therefore
                        // cannot undo a wildcard set by an earlier duplicate of the same flag.
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            // Flags ending in 1 write the wildcard into both the single date and
                            // the range start. That way the wildcard holds whichever of SingleDate
                            // or RangeDate the choice for this list selects, and assembly later
                            // takes only one of the two.
                            bacnetCalendarDateEntries[0].MyBacDate.BACMonth = BACstac_Month.ANYMONTH;
                            bacnetCalendarDateEntries[0].MyBacDateRange.startDate.BACMonth = BACstac_Month.ANYMONTH;
                        }
                    }

                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any1OddMonth1)
                    {
                        // ANYMONTH, ODD_MONTHS and EVEN_MONTHS all write the same BACMonth field.
                        // If more than one month flag for list 1 is 1, the one that comes last in
                        // inArrayList wins.
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            // Both fields receive the wildcard in the same step, so they stay in
                            // step when a flag is set; a flag value other than 1 writes neither of
                            // them.
                            bacnetCalendarDateEntries[0].MyBacDate.BACMonth = BACstac_Month.ODD_MONTHS;
                            bacnetCalendarDateEntries[0].MyBacDateRange.startDate.BACMonth = BACstac_Month.ODD_MONTHS;
                        }
                    }

                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any1EvenMonth1)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[0].MyBacDate.BACMonth = BACstac_Month.EVEN_MONTHS;
                            bacnetCalendarDateEntries[0].MyBacDateRange.startDate.BACMonth = BACstac_Month.EVEN_MONTHS;
                        }
                    }

                    //day
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any1Day1)
                    {
                        // Day wildcards are converted to byte because BACDay holds a byte, while
                        // the month flags above assign their enum directly.
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[0].MyBacDate.BACDay = (byte)BACstac_DayNumber.ANYDAY;
                            bacnetCalendarDateEntries[0].MyBacDateRange.startDate.BACDay = (byte)BACstac_DayNumber.ANYDAY;
                        }
                    }

                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any1LastDoM1)
                    {
                        // ANYDAY and LASTDAYOFMONTH share the BACDay field, so setting both for
                        // list 1 leaves whichever was processed last.
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[0].MyBacDate.BACDay = (byte)BACstac_DayNumber.LASTDAYOFMONTH;
                            bacnetCalendarDateEntries[0].MyBacDateRange.startDate.BACDay = (byte)BACstac_DayNumber.LASTDAYOFMONTH;
                        }
                    }
                    //year
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any1Year1)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            // The year wildcard is cast to UInt16 to fit BACYear. As with the
                            // other flags, it is applied only when the value is 1.
                            bacnetCalendarDateEntries[0].MyBacDate.BACYear = (UInt16)BACstac_Year.ANYYEAR;
                            bacnetCalendarDateEntries[0].MyBacDateRange.startDate.BACYear = (UInt16)BACstac_Year.ANYYEAR;
                        }
                    }

                    //month
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any2Month1)
                    {
                        // The Any2 flags repeat the list 1 flag logic against index 1. The digit
                        // after Any picks the date list, a trailing 1 picks the single date plus
                        // the range start, and a trailing 2 picks the range end.
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[1].MyBacDate.BACMonth = BACstac_Month.ANYMONTH;
                            bacnetCalendarDateEntries[1].MyBacDateRange.startDate.BACMonth = BACstac_Month.ANYMONTH;
                        }
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any2OddMonth1)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[1].MyBacDate.BACMonth = BACstac_Month.ODD_MONTHS;
                            bacnetCalendarDateEntries[1].MyBacDateRange.startDate.BACMonth = BACstac_Month.ODD_MONTHS;
                        }
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any2EvenMonth1)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[1].MyBacDate.BACMonth = BACstac_Month.EVEN_MONTHS;
                            bacnetCalendarDateEntries[1].MyBacDateRange.startDate.BACMonth = BACstac_Month.EVEN_MONTHS;
                        }
                    }
                    //day
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any2Day1)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[1].MyBacDate.BACDay = (byte)BACstac_DayNumber.ANYDAY;
                            // Flags for different lists never share fields, so setting Any2Day1
                            // cannot change anything on list 1 or list 3.
                            bacnetCalendarDateEntries[1].MyBacDateRange.startDate.BACDay = (byte)BACstac_DayNumber.ANYDAY;
                        }
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any2LastDoM1)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[1].MyBacDate.BACDay = (byte)BACstac_DayNumber.LASTDAYOFMONTH;
                            bacnetCalendarDateEntries[1].MyBacDateRange.startDate.BACDay = (byte)BACstac_DayNumber.LASTDAYOFMONTH;
                        }
                    }
                    //year
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any2Year1)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[1].MyBacDate.BACYear = (UInt16)BACstac_Year.ANYYEAR;
                            bacnetCalendarDateEntries[1].MyBacDateRange.startDate.BACYear = (UInt16)BACstac_Year.ANYYEAR;
                        }
                    }

                    //month
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any3Month1)
                    {
                        // The Any3 flags target index 2, date list 3, with the same rule of acting
                        // only on 1 and of the last write winning within each field.
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[2].MyBacDate.BACMonth = BACstac_Month.ANYMONTH;
                            bacnetCalendarDateEntries[2].MyBacDateRange.startDate.BACMonth = BACstac_Month.ANYMONTH;
                        }
                    }

                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any3OddMonth1)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[2].MyBacDate.BACMonth = BACstac_Month.ODD_MONTHS;
                            bacnetCalendarDateEntries[2].MyBacDateRange.startDate.BACMonth = BACstac_Month.ODD_MONTHS;
                        }
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any3EvenMonth1)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[2].MyBacDate.BACMonth = BACstac_Month.EVEN_MONTHS;
                            bacnetCalendarDateEntries[2].MyBacDateRange.startDate.BACMonth = BACstac_Month.EVEN_MONTHS;
                        }
                    }
                    //day
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any3Day1)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[2].MyBacDate.BACDay = (byte)BACstac_DayNumber.ANYDAY;
                            bacnetCalendarDateEntries[2].MyBacDateRange.startDate.BACDay = (byte)BACstac_DayNumber.ANYDAY;
                        }
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any3LastDoM1)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[2].MyBacDate.BACDay = (byte)BACstac_DayNumber.LASTDAYOFMONTH;
                            bacnetCalendarDateEntries[2].MyBacDateRange.startDate.BACDay = (byte)BACstac_DayNumber.LASTDAYOFMONTH;
                        }
                    }

                    //year
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any3Year1)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[2].MyBacDate.BACYear = (UInt16)BACstac_Year.ANYYEAR;
                            bacnetCalendarDateEntries[2].MyBacDateRange.startDate.BACYear = (UInt16)BACstac_Year.ANYYEAR;
                        }
                    }

                    //month
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any4Month1)
                    {
                        // The Any4 flags target index 3, the last of the four scratch slots.
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[3].MyBacDate.BACMonth = BACstac_Month.ANYMONTH;
                            bacnetCalendarDateEntries[3].MyBacDateRange.startDate.BACMonth = BACstac_Month.ANYMONTH;
                        }
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any4OddMonth1)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[3].MyBacDate.BACMonth = BACstac_Month.ODD_MONTHS;
                            bacnetCalendarDateEntries[3].MyBacDateRange.startDate.BACMonth = BACstac_Month.ODD_MONTHS;
                        }
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any4EvenMonth1)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[3].MyBacDate.BACMonth = BACstac_Month.EVEN_MONTHS;
                            bacnetCalendarDateEntries[3].MyBacDateRange.startDate.BACMonth = BACstac_Month.EVEN_MONTHS;
                        }
                    }
                    //day
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any4Day1)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[3].MyBacDate.BACDay = (byte)BACstac_DayNumber.ANYDAY;
                            bacnetCalendarDateEntries[3].MyBacDateRange.startDate.BACDay = (byte)BACstac_DayNumber.ANYDAY;
                        }
                    }

                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any4LastDoM1)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[3].MyBacDate.BACDay = (byte)BACstac_DayNumber.LASTDAYOFMONTH;
                            bacnetCalendarDateEntries[3].MyBacDateRange.startDate.BACDay = (byte)BACstac_DayNumber.LASTDAYOFMONTH;
                        }
                    }

                    //year
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any4Year1)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[3].MyBacDate.BACYear = (UInt16)BACstac_Year.ANYYEAR;
                            bacnetCalendarDateEntries[3].MyBacDateRange.startDate.BACYear = (UInt16)BACstac_Year.ANYYEAR;
                        }
                    }

                    //month
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any1Month2)
                    {
                        // Flags ending in 2 touch only the range endDate, because a single date
                        // has no second part. Month2, Day2 and Year2 therefore change the output
                        // only when this list's choice is RangeDate.
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            // Example: with date list 1 chosen as RangeDate and both Any1Month1
                            // and Any1Month2 set to 1, the range's startDate and endDate both
                            // carry ANYMONTH.
                            bacnetCalendarDateEntries[0].MyBacDateRange.endDate.BACMonth = BACstac_Month.ANYMONTH;
                        }

                    }

                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any1OddMonth2)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[0].MyBacDateRange.endDate.BACMonth = BACstac_Month.ODD_MONTHS;
                        }
                    }

                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any1EvenMonth2)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[0].MyBacDateRange.endDate.BACMonth = BACstac_Month.EVEN_MONTHS;
                        }
                    }

                    //day
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any1Day2)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[0].MyBacDateRange.endDate.BACDay = (byte)BACstac_DayNumber.ANYDAY;
                        }
                    }

                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any1LastDoM2)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[0].MyBacDateRange.endDate.BACDay = (byte)BACstac_DayNumber.LASTDAYOFMONTH;
                        }
                    }
                    //year
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any1Year2)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            // Year2 reaches only the range end, and the range start gets its year
                            // wildcard only from Any1Year1. Either end of a range can therefore be
                            // made wildcard in year without the other.
                            bacnetCalendarDateEntries[0].MyBacDateRange.endDate.BACYear = (UInt16)BACstac_Year.ANYYEAR;
                        }
                    }

                    //month
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any2Month2)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[1].MyBacDateRange.endDate.BACMonth = BACstac_Month.ANYMONTH;
                        }
                    }

                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any2OddMonth2)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[1].MyBacDateRange.endDate.BACMonth = BACstac_Month.ODD_MONTHS;
                        }
                    }

                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any2EvenMonth2)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[1].MyBacDateRange.endDate.BACMonth = BACstac_Month.EVEN_MONTHS;
                        }
                    }
                    //day
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any2Day2)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[1].MyBacDateRange.endDate.BACDay = (byte)BACstac_DayNumber.ANYDAY;
                        }
                    }

                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any2LastDoM2)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[1].MyBacDateRange.endDate.BACDay = (byte)BACstac_DayNumber.LASTDAYOFMONTH;
                        }
                    }
                    //year
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any2Year2)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[1].MyBacDateRange.endDate.BACYear = (UInt16)BACstac_Year.ANYYEAR;
                        }
                    }

                    //month
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any3Month2)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[2].MyBacDateRange.endDate.BACMonth = BACstac_Month.ANYMONTH;
                        }
                    }

                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any3OddMonth2)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[2].MyBacDateRange.endDate.BACMonth = BACstac_Month.ODD_MONTHS;
                        }
                    }

                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any3EvenMonth2)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[2].MyBacDateRange.endDate.BACMonth = BACstac_Month.EVEN_MONTHS;
                        }
                    }
                    //day
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any3Day2)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[2].MyBacDateRange.endDate.BACDay = (byte)BACstac_DayNumber.ANYDAY;
                        }
                    }

                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any3LastDoM2)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[2].MyBacDateRange.endDate.BACDay = (byte)BACstac_DayNumber.LASTDAYOFMONTH;
                        }
                    }
                    //year
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any3Year2)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[2].MyBacDateRange.endDate.BACYear = (UInt16)BACstac_Year.ANYYEAR;
                        }
                    }

                    //month
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any4Month2)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[3].MyBacDateRange.endDate.BACMonth = BACstac_Month.ANYMONTH;
                        }
                    }

                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any4OddMonth2)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[3].MyBacDateRange.endDate.BACMonth = BACstac_Month.ODD_MONTHS;
                        }
                    }

                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any4EvenMonth2)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[3].MyBacDateRange.endDate.BACMonth = BACstac_Month.EVEN_MONTHS;
                        }
                    }
                    //day
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any4Day2)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[3].MyBacDateRange.endDate.BACDay = (byte)BACstac_DayNumber.ANYDAY;
                        }
                    }

                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any4LastDoM2)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            bacnetCalendarDateEntries[3].MyBacDateRange.endDate.BACDay = (byte)BACstac_DayNumber.LASTDAYOFMONTH;
                        }
                    }
                    //year
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.Any4Year2)
                    {
                        if ((int)myBacStageObjectProperty.ThePropertyValue == 1)
                        {
                            // This is the last flag branch; after it only the four choice ids
                            // remain. Any TORDAVEXLocalCalendarChoice value not listed anywhere in
                            // the chain is ignored.
                            bacnetCalendarDateEntries[3].MyBacDateRange.endDate.BACYear = (UInt16)BACstac_Year.ANYYEAR;
                        }
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList1CalendarChoice)
                    {
                        // getCalendarSelection maps the choice value. A result of NONE means list
                        // 1 is not used; any other result records the kind on the slot and counts
                        // toward the output size.
                        dateList1CalendarChoice = getCalendarSelection((int)(myBacStageObjectProperty.ThePropertyValue));
                        // When the mapped choice is NONE, the slot's selection is left as it was
                        // rather than reset. It keeps its constructor value, or a value set by an
                        // earlier duplicate choice property.
                        if (dateList1CalendarChoice != TORDAVEXLocalCalendarEntrySelection.NONE)
                        {
                            bacnetCalendarDateEntries[0].CalendarEntrySelection = dateList1CalendarChoice;
                            // count counts non-NONE choice properties, not distinct lists, so a
                            // repeated DateList1CalendarChoice adds to it again. That is the only
                            // way count can pass 4.
                            count++;
                        }
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList2CalendarChoice)
                    {
                        dateList2CalendarChoice = getCalendarSelection((int)(myBacStageObjectProperty.ThePropertyValue));
                        if (dateList2CalendarChoice != TORDAVEXLocalCalendarEntrySelection.NONE)
                        {
                            bacnetCalendarDateEntries[1].CalendarEntrySelection = dateList2CalendarChoice;
                            // Choices for different lists are counted independently. Choosing
                            // lists 2 and 4 but not 1 and 3 gives count 2, and assembly packs them
                            // into places 0 and 1, provided slots 0 and 2 were left with a
                            // selection outside the three handled kinds.
                            count++;
                        }

                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList3CalendarChoice)
                    {
                        dateList3CalendarChoice = getCalendarSelection((int)(myBacStageObjectProperty.ThePropertyValue));
                        if (dateList3CalendarChoice != TORDAVEXLocalCalendarEntrySelection.NONE)
                        {
                            bacnetCalendarDateEntries[2].CalendarEntrySelection = dateList3CalendarChoice;
                            count++;
                        }
                    }
                    else if (myBacStageObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalCalendarChoice && (TORDAVEXLocalCalendarChoice)(myBacStageObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalCalendarChoice.DateList4CalendarChoice)
                    {
                        dateList4CalendarChoice = getCalendarSelection((int)(myBacStageObjectProperty.ThePropertyValue));
                        if (dateList4CalendarChoice != TORDAVEXLocalCalendarEntrySelection.NONE)
                        {
                            bacnetCalendarDateEntries[3].CalendarEntrySelection = dateList4CalendarChoice;
                            // Properties are processed in list order, but the output is built only
                            // after the loop. A choice property may therefore come before or after
                            // the dates and flags for its list.
                            count++;
                        }
                    }
                }
                // count decides between a filled date list and an empty one. The values gathered
                // above reach the output only if at least one choice mapped to something other
                // than NONE.
                if (count > 0)
                {
                    //number of datelists cannot exceed 4
                    if (count > 4)
                    {
                        // Only four slots exist, so the output array never needs more than four
                        // places; count can exceed 4 only when choice properties repeat.
                        count = 4;
                    }

                    //create an object of the property now
                    object[] myBacnetCalendarDateEntries = new object[count];

                    //since we had to go through all the TORDAVEXPropertyValues, there are fixed number of Date Lists i.e 4, so loop through it and 
                    //put the info on to BacnetCalendarDateEntries Object
                    int j = 0;
                    // Assembly walks the slots in index order, so the array follows the list
                    // numbers with unselected lists skipped. Example: list 1 RangeDate and list 2
                    // WeekDay give count 2; i=0 puts MyBacDateRange in place 0, i=1 puts
                    // BacWeekDay in place 1, and i=2 and i=3 are ignored because j has reached 2.
                    for (int i = 0; i < bacnetCalendarDateEntries.Length; i++)
                    {
                        // The j < count check keeps j inside the array's bounds, however many
                        // slots still carry one of the three handled selections.
                        if (j < count)
                        {
                            // A slot contributes exactly one object, the part that matches its
                            // selection. For SingleDate that is MyBacDate, and the slot's range
                            // and weekday fields are dropped even if they were filled.
                            if (bacnetCalendarDateEntries[i].CalendarEntrySelection == TORDAVEXLocalCalendarEntrySelection.SingleDate)
                            {
                                myBacnetCalendarDateEntries[j] = bacnetCalendarDateEntries[i].MyBacDate;
                                // j advances only when an element is written, which is what closes
                                // the gaps left by unselected lists.
                                j++;
                            }
                            else if (bacnetCalendarDateEntries[i].CalendarEntrySelection == TORDAVEXLocalCalendarEntrySelection.RangeDate)
                            {
                                // RangeDate contributes the whole MyBacDateRange, start and end
                                // together, as a single element.
                                myBacnetCalendarDateEntries[j] = bacnetCalendarDateEntries[i].MyBacDateRange;
                                j++;
                            }
                            else if (bacnetCalendarDateEntries[i].CalendarEntrySelection == TORDAVEXLocalCalendarEntrySelection.WeekDay)
                            {
                                // WeekDay contributes BacWeekDay. A selection other than these
                                // three kinds adds nothing and leaves j where it was.
                                myBacnetCalendarDateEntries[j] = bacnetCalendarDateEntries[i].BacWeekDay;
                                j++;
                            }
                        }
                    }


                    //Create instance of BACStageObjectProperty to hold the Bacnet object property
                    BACStageObjectProperty myBACStageObjectProperty = new BACStageObjectProperty();
                    // The id is a BACstac_Property_ID rather than a TORDAVEXLocalCalendarChoice.
                    // If the returned list is passed through this method again, every branch
                    // ignores the appended property and another one is added after it.
                    myBACStageObjectProperty.TheTORDAVEXPropertyId = BACstac_Property_ID.PROP_DATE_LIST;
                    // One data type tag covers the whole array, even though its elements can be a
                    // mix of single dates, ranges and weekday patterns.
                    myBACStageObjectProperty.TheDataType = BACstac_Data_Type.BACNETDATETIMEDATERANGE;
                    // The value is the object array built above, holding one element per selected
                    // list in slot order.
                    myBACStageObjectProperty.ThePropertyValue = myBacnetCalendarDateEntries;
                    // The write mode is VALUE in both branches, so the filled case and the empty
                    // case produce properties of the same shape that differ only in the array
                    // length.
                    myBACStageObjectProperty.ThePropertyWriteMode = PropertyWriteMode.VALUE;

                    //insert the myBacStagedProperty object into  inArrayList
                    inArrayList.Add(myBACStageObjectProperty);

                }
                else
                {
                    // When no list is selected, including when inArrayList is empty, a date-list
                    // property is still appended, carrying a zero-length array instead of being
                    // left out.
                    object[] myBacnetCalendarDateEntries = new object[0];

                    //Create instance of BACStageObjectProperty to hold the Bacnet object property
                    BACStageObjectProperty myBACStageObjectProperty = new BACStageObjectProperty();
                    myBACStageObjectProperty.TheTORDAVEXPropertyId = BACstac_Property_ID.PROP_DATE_LIST;
                    myBACStageObjectProperty.TheDataType = BACstac_Data_Type.BACNETDATETIMEDATERANGE;
                    myBACStageObjectProperty.ThePropertyValue = myBacnetCalendarDateEntries;
                    myBACStageObjectProperty.ThePropertyWriteMode = PropertyWriteMode.VALUE;

                    //insert the myBacStagedProperty object into  inArrayList
                    inArrayList.Add(myBACStageObjectProperty);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with its message and stack trace and then swallowed;
                // nothing is rethrown. From the return value alone, a caller can tell this
                // happened only by the missing date-list property.
                TCLogger.Write(ex.Message + " " + ex.StackTrace, "Error", 1, 1, TraceEventType.Error,
                       "BACStageDeviceObject.getCalendarEntryProperty(); Failed to get Object Instance Number from: ", null);
            }
            // The same list object that came in is returned, with the date-list property at its
            // end on success. The incoming calendar-choice properties stay in it, and a null input
            // comes back as null.
            return inArrayList;
        }
    }
}
