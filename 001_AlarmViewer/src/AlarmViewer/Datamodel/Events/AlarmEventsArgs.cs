using System;
using System.Collections.Generic;

namespace NortaZo.TC
{
	/// <summary>
	/// Event data naming the alarms an event is about.
	/// </summary>
	public class AlarmEventsArgs : EventArgs
	{
		public AlarmEventsArgs(HashSet<int> alarmIDs)
		{
			AlarmIDs = alarmIDs;
		}

		public HashSet<int> AlarmIDs { get; private set; }
	}
}
