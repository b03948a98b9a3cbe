/*
 * Event data wrapping one alarm quick-view table reference, set by the constructor and read-only
 * to callers.
 */
using System;
using NortaZo.TC.DAL;

namespace NortaZo.TC
{
	public class AllAlarmsDataRefreshedEventArgs : EventArgs
	{
		public AllAlarmsDataRefreshedEventArgs(AlarmViewerDataSet.AlarmQuickViewDataTable allAlarmsData)
		{
			AlarmsData = allAlarmsData;
		}

		public AlarmViewerDataSet.AlarmQuickViewDataTable AlarmsData { get; private set; }
	}
}
