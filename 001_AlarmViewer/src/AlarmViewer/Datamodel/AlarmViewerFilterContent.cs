/*
 * Value-type record pairing a filter kind with its text and argument strings.
 */
namespace NortaZo.TC.AlarmViewer
{
   public struct AlarmFilterContent
   {
      public AlarmFilterType FilterType { get; set; }
      public string AlarmFilterText { get; set; }
      public string AlarmFilterArgs { get; set; }
   }

}
