/*
 * Normalises one day's time/value schedule entries. The array is copied into a list, entries that
 * share a time are dropped, and the rest are sorted by time. Leading null-typed entries are then
 * stripped, and adjacent entries with equal type and value are merged. The list comes back through
 * an out parameter, and the bool plus errorMessage report whether an exception occurred.
 */
using System;
using System.Collections.Generic;

namespace NortaZo.TC.BACGlobals
{
   public static class ScheduleProcessingHelper
   {
      /// <summary>
      /// Sorts Time Value pairs and makes sure that there are no duplicated time values in the
      /// time/value pair list.
      /// </summary>
      public static bool sortAndCleanTimeValuePairs(BACnetDailyScheduleItem[] dailyScheduleItems, out List<BACnetDailyScheduleItem> scheduleItems,
                                                               out string errorMessage)
      {
	         // The copy is made before the try block, so the caller's array is left untouched and
	         // a failure still returns the partly processed list.
	         scheduleItems = new List<BACnetDailyScheduleItem>(dailyScheduleItems);
	         try
	         {
	            int counter = 0;
	            bool matchFound;
	            int matchCounter;
	               //first get rid of any duplicate time stamps
	            while (counter < scheduleItems.Count - 1)
	            {
	               matchFound = false;
	               for (matchCounter = counter + 1; matchCounter < scheduleItems.Count; matchCounter++)
	               {
	                  // The earlier entry is removed and counter stays put, so the last entry for
	                  // a time wins. For example, 8:00 A, 9:00 B, 8:00 C becomes 9:00 B, 8:00 C.
	                  if (scheduleItems[counter].Time.Equals(scheduleItems[matchCounter].Time))
	                  {
	                     scheduleItems.RemoveAt(counter);
	                     matchFound = true;
	                     break;
	                  }
	               }

	               if (matchFound == false)
	               {
	                  counter++;
	               }
	            }


	            scheduleItems.Sort(delegate(BACnetDailyScheduleItem tv1, BACnetDailyScheduleItem tv2)
	                  {
	                     // This sorts in ascending time order; the earlier step makes ties
	                     // unlikely.
	                     return tv1.Time.Time > tv2.Time.Time ? 1 : tv1.Time.Time == tv2.Time.Time ? 0 : -1;
	                  });

	            if (scheduleItems.Count > 0)
	            {
	               BACnetDailyScheduleItem firstTvp = scheduleItems[0];
	               // Null-typed entries at the start of the day are dropped until a typed entry
	               // leads or the list empties.
	               while ((firstTvp.DataType == BACstac_Data_Type.BACstac_Data_Type_Null) && (scheduleItems.Count > 0))
	               {
		               scheduleItems.RemoveAt(0);
		               if (scheduleItems.Count > 0)
		               {
			               firstTvp = scheduleItems[0];
		               }
	               }
	            }

	               //get rid of any duplicate values following each other
	            counter = 0;
	            while (counter < scheduleItems.Count - 1)
	            {
	               // The later entry of a repeated pair is removed and counter is not advanced, so
	               // a whole run collapses to its earliest time. For example, 8:00 on, 9:00 on,
	               // 10:00 off becomes 8:00 on, 10:00 off.
	               if (scheduleItems[counter].DataType == scheduleItems[counter + 1].DataType
	                  && scheduleItems[counter].SingleDataValue.Equals(scheduleItems[counter + 1].SingleDataValue))
	               {
	                  scheduleItems.RemoveAt(counter + 1);
	               }
	               else
	               {
	                  counter++;
	               }
	            }

	            errorMessage = String.Empty;
	            return true;
	         }
	         catch (Exception ex)
	         {
	            // The full exception text is returned instead of being rethrown.
	            errorMessage = ex.ToString();
	            return false;
	         }
	      }
   }
}
