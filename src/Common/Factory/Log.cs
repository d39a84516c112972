/*
 * Appends one line per call to a single log file, each with a local timestamp and an INFO, WARN or
 * ERROR level. All three public methods go through Write.
 */
using System;
using System.IO;

namespace Docu_Generator.Common.Factory
{
    /// <summary>
    /// Writes the program's log lines to a file in the user's local application data.
    /// </summary>
    public static class Log
    {
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// The path is resolved once, when the class is first used.
        /// </summary>
        private static readonly string LogFile = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Docu Generator", "Docu Generator.log");

        public static void Info(string message)
        {
            Write("INFO", message, null);
        }

        public static void Warn(string message, Exception exception)
        {
            Write("WARN", message, exception);
        }

        public static void ErrorException(string message, Exception exception)
        {
            Write("ERROR", message, exception);
        }

        private static void Write(string level, string message, Exception exception)
        {
            // The lock orders writers within this process only.
            lock (SyncRoot)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
                // The folder is created on every write. A null exception interpolates as empty
                // text; otherwise its ToString, with the stack trace, ends the line.
                File.AppendAllText(LogFile, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {level} {message} {exception}{Environment.NewLine}");
            }
        }
    }
}
