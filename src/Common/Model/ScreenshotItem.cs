using System.Drawing;

namespace Docu_Generator.Common.Model
{
    /// <summary>
    /// One recorded screenshot: the picture file and what was recorded with it.
    /// </summary>
    public class ScreenshotItem
    {
        /// <summary>Absolute path of the PNG picture.</summary>
        public string Source { get; set; }

        /// <summary>The annotation as RTF.</summary>
        public string Annotation { get; set; }

        public bool HasAnnotation => !string.IsNullOrEmpty(this.Annotation);

        /// <summary>The mouse position on the picture, in its pixels.</summary>
        public Point MousePosition { get; set; }

        /// <summary>What the user did, e.g. a left click or the screenshot key.</summary>
        public string UserAction { get; set; }

        public string ApplicationName { get; set; }

        public string ApplicationPath { get; set; }

        /// <summary>The text of the edit field that had the focus.</summary>
        public string EditFieldContent { get; set; }
    }
}
