using System.Collections.Generic;

namespace NortaZo.TC
{
	public class AlarmsNoLongerPresentEventsArgs : AlarmEventsArgs
	{
      /// <summary>
      /// Initializes a new instance of the <see cref="AlarmsNoLongerPresentEventsArgs"/> class.
      /// </summary>
      /// <param name="alarmIDs">The alarm ids.</param>
		public AlarmsNoLongerPresentEventsArgs(HashSet<int> alarmIDs) : base(alarmIDs)
		{
		}
	}
}
