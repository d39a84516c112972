using System;
using System.Collections.Generic;
using Docu_Generator.Common.Configuration;

namespace Docu_Generator.Common
{
    /// <summary>
    /// The recently saved or opened scenario files, newest first, kept in the user's settings.
    /// </summary>
    public static class RecentFilesManager
    {
        /// <summary>How many files a recent list keeps.</summary>
        public const int MaxCount = 10;

        public static void Add(string path)
        {
            AddTo(GeneralConfiguration.RecentFiles, path);
        }

        public static List<string> GetRecentFiles()
        {
            return new List<string>(GeneralConfiguration.RecentFiles);
        }

        /// <summary>
        /// Puts the path first in the list, drops its earlier place and what passes MaxCount, and
        /// saves the settings.
        /// </summary>
        internal static void AddTo(List<string> list, string path)
        {
            list.RemoveAll(item => string.Equals(item, path, StringComparison.OrdinalIgnoreCase));
            list.Insert(0, path);
            if (list.Count > MaxCount)
            {
                list.RemoveRange(MaxCount, list.Count - MaxCount);
            }

            GeneralConfiguration.Save();
        }
    }
}
