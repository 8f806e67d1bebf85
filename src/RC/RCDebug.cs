using System;
using System.IO;
using UnityEngine;

namespace RC
{
    // Copies every Debug log message (from any thread) to RCDebug.log in
    // Application.persistentDataPath, one line per message with time and type; errors and
    // exceptions are followed by their stack trace. The file is started anew on each launch.
    public static class RCDebug
    {
        private const string LOG_FILE_NAME = "RCDebug.log";

        private static readonly object writerLock = new object();
        private static StreamWriter writer;

        public static void StartLogWriter()
        {
            lock (writerLock)
            {
                if (writer != null)
                {
                    return;
                }
                string path = Path.Combine(Application.persistentDataPath, LOG_FILE_NAME);
                writer = new StreamWriter(new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite));
                writer.AutoFlush = true;
            }
            Application.logMessageReceivedThreaded += writeLogMessage;
        }

        private static void writeLogMessage(string condition, string stackTrace, LogType type)
        {
            lock (writerLock)
            {
                writer.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + type + "] " + condition);
                if ((type == LogType.Error || type == LogType.Exception || type == LogType.Assert) && !string.IsNullOrEmpty(stackTrace))
                {
                    writer.WriteLine(stackTrace.TrimEnd());
                }
            }
        }
    }
}
