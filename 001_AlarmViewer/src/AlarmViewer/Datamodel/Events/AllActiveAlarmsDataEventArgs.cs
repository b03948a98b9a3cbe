/*
 * Event data pairing an alarm quick-view table with an active alarm count, both fixed at
 * construction.
 */
using System;
using NortaZo.TC.DAL;

namespace NortaZo.TC
{
	public class AllActiveAlarmsDataEventArgs : EventArgs
	{
		public AllActiveAlarmsDataEventArgs(AlarmViewerDataSet.AlarmQuickViewDataTable alarmsTable, int activeAlarmCount)
		{
			// The table reference is kept as given, so later edits to it show through here.
			AlarmsTable = alarmsTable;
			ActiveAlarmCount = activeAlarmCount;
		}

		public AlarmViewerDataSet.AlarmQuickViewDataTable AlarmsTable { get; private set; }
      public int ActiveAlarmCount { get; private set; }
   }

}
