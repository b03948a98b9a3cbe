/*
 * Renders TCScheduleControl1 to a string through an HtmlTextWriter and checks the emitted script.
 * The three properties must become addVariable calls with upper-case keys, and the quote in MID
 * must come out backslash-escaped.
 */
using System.IO;
using System.Web.UI;
using TCScheduleControlLibrary;
using Xunit;

public class TCScheduleControlTests
{
    [Fact]
    public void RendersScheduleAppBlockWithTheThreeValuesJavaScriptEncoded()
    {
        TCScheduleControl1 control = new TCScheduleControl1 { MID = "12\"x", MaxTV = "6", MaxEx = "4" };
        StringWriter text = new StringWriter();
        control.RenderControl(new HtmlTextWriter(text));
        string html = text.ToString();

        Assert.Contains("<div id=\"flashpage\">", html);
        Assert.Contains("so.addVariable(\"MID\", \"12\\\"x\");", html);
        Assert.Contains("so.addVariable(\"MAXTV\", \"6\");", html);
        Assert.Contains("so.addVariable(\"MAXEX\", \"4\");", html);
        Assert.Contains("so.write(\"flashpage\");", html);
    }
}
