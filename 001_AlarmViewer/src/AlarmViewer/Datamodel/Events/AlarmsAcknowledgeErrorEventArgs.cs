/*
 * Event data that hands its set of alarm IDs straight to AlarmEventsArgs.
 */
using System.Collections.Generic;

namespace NortaZo.TC
{
	public class AlarmsAcknowledgeErrorEventArgs : AlarmEventsArgs
	{
		public AlarmsAcknowledgeErrorEventArgs(HashSet<int> alarmIDs) : base(alarmIDs)
		{
		}
	}
}
