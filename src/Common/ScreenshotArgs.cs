using System;
using Docu_Generator.Common.Model;

namespace Docu_Generator.Common
{
    /// <summary>
    /// Names the screenshot that was added to or removed from the repository.
    /// </summary>
    public class ScreenshotArgs : EventArgs
    {
        public ScreenshotArgs(ScreenshotItem item)
        {
            this.Item = item;
        }

        public ScreenshotItem Item { get; }
    }
}
