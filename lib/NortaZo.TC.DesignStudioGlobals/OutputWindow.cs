using System;

namespace NortaZo.TC.DesignStudioGlobals
{
    /// <summary>
    /// The output window of the program: the messages its components leave for the user, one line each on the
    /// program's error output, with their kind and the component they come from.
    /// </summary>
    public static class OutputWindow
    {
        public enum _OutputType
        {
            ERROR_MSG,
            WARNING_MSG
        }

        public static void addMessage(_OutputType outputType, string message, string source)
        {
            Console.Error.WriteLine((outputType == _OutputType.ERROR_MSG ? "Error" : "Warning") + " (" + source + "): " + message);
        }
    }
}
