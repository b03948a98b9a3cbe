using System.Collections.Generic;

namespace NortaZo.TC
{
	/// <summary>
	/// Event data for alarms that are no longer active.
	/// </summary>
	public class AlarmsNoLongerActiveChangeEventArgs : AlarmEventsArgs
	{	
      /// <summary>
      /// Initializes a new instance of the <see cref="AlarmsNoLongerActiveChangeEventArgs"/> class.
      /// </summary>
      /// <param name="alarmIDs">The alarm ids.</param>
		public AlarmsNoLongerActiveChangeEventArgs(HashSet<int> alarmIDs)
         : base(alarmIDs)
		{
		}
	}
}
