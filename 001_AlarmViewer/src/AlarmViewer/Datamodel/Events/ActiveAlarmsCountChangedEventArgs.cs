/*
 * Event data carrying an active and a current alarm count, both fixed at construction.
 */
using System;

namespace NortaZo.TC
{
   public class ActiveAlarmsCountChangedEventArgs : EventArgs
   {
      public ActiveAlarmsCountChangedEventArgs(int activeAlarmCount, int currentAlarmCount)
      {
         ActiveAlarmsCount=activeAlarmCount;
         CurrentAlarmCount=currentAlarmCount;
      }

      /// <summary>
      /// Private setters keep both counts unchangeable from outside the class.
      /// </summary>
      public int ActiveAlarmsCount { get; private set; }
      public int CurrentAlarmCount { get; private set; }
   }

}
