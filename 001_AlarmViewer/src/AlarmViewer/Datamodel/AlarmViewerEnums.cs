namespace NortaZo.TC.AlarmViewer
{
   /// <summary>
   /// alarm filtering types: 
   /// ProtocolType = 0,
   /// Device = 1,
   /// Network = 2,
   /// MessageText = 3,
   /// SystemDefaultAlarms = 4,
   /// None = 5
   /// </summary>
   public enum AlarmFilterType
   {        
      ProtocolType,
      Device,
      Network,
      MessageText,
      SystemDefaultAlarms,
      None
   }
}
