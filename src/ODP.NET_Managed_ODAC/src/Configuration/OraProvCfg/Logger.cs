using System.IO;

namespace odp.net.config
{
    // Appends the tool's messages to the file given with /log
    internal static class Logger
    {
        static private StreamWriter m_writer = null;

        static public string LogfileName { get; set; }

        static public void Log(string text)
        {
            if (m_writer == null)
                m_writer = new StreamWriter(LogfileName, true);

            m_writer.Write(text);
        }

        // Main calls it last, whether or not /log was given
        static public void Dispose()
        {
            if (m_writer != null)
            {
                m_writer.Close();
                m_writer = null;
            }
        }
    }
}
