using System.Collections.Generic;

namespace NortaZo.TC
{
	public class AlarmsDismissedEventArgs : AlarmEventsArgs
	{
      /// <summary>
      /// Initializes a new instance of the <see cref="AlarmsDismissedEventArgs"/> class.
      /// </summary>
      /// <param name="alarmIDs">The alarm ids.</param>
		public AlarmsDismissedEventArgs(HashSet<int> alarmIDs) : base(alarmIDs)
		{
		}
	}
}
