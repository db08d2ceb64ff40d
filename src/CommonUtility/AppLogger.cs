/*
 * Appends one line per call to a single file in the temp folder, creating the file on first write;
 * each line holds the local time to the second, the level and the message.
 */
using System;
using System.IO;

namespace CommonUtility
{
    /// <summary>
    /// Appends timestamped lines to CommonService.log in the system temp folder.
    /// </summary>
    public static class AppLogger
    {
        private static readonly string LogPath = Path.Combine(Path.GetTempPath(), "CommonService.log");
        private static readonly object Sync = new object();

        public static void Info(string message)
        {
            Write("INFO", message);
        }

        public static void Error(string message, Exception ex)
        {
            Write("ERROR", message + ": " + ex);
        }

        private static void Write(string level, string message)
        {
            // Keeps lines from threads in this process from interleaving; writes from other
            // processes are not covered.
            lock (Sync)
            {
                File.AppendAllText(LogPath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + level + " " + message + Environment.NewLine);
            }
        }
    }
}
