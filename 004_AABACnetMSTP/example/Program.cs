using System;
using System.IO;
using System.Web.UI;
using TCScheduleControlLibrary;

// Prints the schedule-app block that TCScheduleControl1 renders for the MID, MaxTV and MaxEx given.
// Usage: mono TCScheduleControlExample.exe MID MaxTV MaxEx
class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 3)
        {
            Console.Error.WriteLine("usage: TCScheduleControlExample MID MaxTV MaxEx");
            return 1;
        }
        TCScheduleControl1 control = new TCScheduleControl1 { MID = args[0], MaxTV = args[1], MaxEx = args[2] };
        StringWriter text = new StringWriter();
        control.RenderControl(new HtmlTextWriter(text));
        Console.WriteLine(text);
        return 0;
    }
}
