using System;
using System.IO;

namespace Docu_Generator.Common
{
    /// <summary>
    /// Keeps the pictures of the current scenario in a folder of the user's temp folder.
    /// </summary>
    public static class StorageManager
    {
        public static string ScreenshotFolder { get; } = Path.Combine(Path.GetTempPath(), "Docu Generator", "Screenshots");

        /// <summary>
        /// Returns a new, unused path for a PNG picture in the folder, creating the folder.
        /// </summary>
        public static string GetNewScreenshotPath()
        {
            Directory.CreateDirectory(ScreenshotFolder);
            return Path.Combine(ScreenshotFolder, Guid.NewGuid() + ".png");
        }

        /// <summary>
        /// Deletes the pictures of earlier scenarios; one still in use stays.
        /// </summary>
        public static void ClearCache()
        {
            if (!Directory.Exists(ScreenshotFolder))
            {
                return;
            }

            foreach (var file in Directory.GetFiles(ScreenshotFolder))
            {
                try
                {
                    File.Delete(file);
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
