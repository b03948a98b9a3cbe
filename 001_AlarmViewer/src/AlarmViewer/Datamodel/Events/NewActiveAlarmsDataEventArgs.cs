using System;
using NortaZo.TC.DAL;

namespace NortaZo.TC
{
	/// <summary>
	/// Event data for newly active alarms.
	/// </summary>
	public class NewActiveAlarmsDataEventArgs : EventArgs
	{
      /// <summary>
      /// Initializes a new instance of the <see cref="NewActiveAlarmsDataEventArgs"/> class.
      /// </summary>
      /// <param name="newAlarms">The alarms.</param>
		public NewActiveAlarmsDataEventArgs(AlarmViewerDataSet.AlarmQuickViewRow[] newAlarms)
		{
			NewAlarms = newAlarms;
		}

      /// <summary>
      /// Gets the alarms.
      /// </summary>
      /// <value>The alarms.</value>
		public AlarmViewerDataSet.AlarmQuickViewRow[] NewAlarms { get; private set; }
   }

}
