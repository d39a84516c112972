/*
 * Keeps two recent-template lists in GeneralConfiguration, chosen by isHtml. Adding reuses
 * RecentFilesManager's rule: newest first, duplicates dropped ignoring case, at most MaxCount
 * entries, settings saved.
 */
using System.Collections.Generic;
using Docu_Generator.Common.Configuration;

namespace Docu_Generator.Common
{
    /// <summary>
    /// The recently used Word and HTML templates, each list newest first.
    /// </summary>
    public static class RecentTemplateManager
    {
        public static void Add(string path, bool isHtml)
        {
            RecentFilesManager.AddTo(GetList(isHtml), path);
        }

        public static List<string> GetRecentFiles(bool isHtml)
        {
            // Callers get a copy, so changing it leaves the stored list alone.
            return new List<string>(GetList(isHtml));
        }

        private static List<string> GetList(bool isHtml)
        {
            return isHtml ? GeneralConfiguration.RecentHtmlTemplates : GeneralConfiguration.RecentWordTemplates;
        }
    }
}
