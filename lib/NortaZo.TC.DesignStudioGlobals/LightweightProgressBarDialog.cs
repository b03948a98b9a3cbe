using System;
using System.Threading;

namespace NortaZo.TC.DesignStudioGlobals
{
    /// <summary>
    /// Tells the user to wait while something runs on another thread: <see cref="ShowDialog"/> shows the message, then a
    /// dot each half second, and returns once <see cref="Finish"/> was called (from any thread, before or after).
    /// </summary>
    public class LightweightProgressBarDialog
    {
        private readonly string m_Message;
        private readonly ManualResetEvent m_Finished = new ManualResetEvent(false);

        public LightweightProgressBarDialog(string message)
        {
            m_Message = message;
        }

        public void ShowDialog()
        {
            Console.Write(m_Message);
            while (!m_Finished.WaitOne(500))
            {
                Console.Write(".");
            }
            Console.WriteLine();
        }

        public void Finish()
        {
            m_Finished.Set();
        }
    }
}
