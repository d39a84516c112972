/*
 * Holds the current scenario's screenshots in one shared list. Add and Remove raise their events
 * with a ScreenshotArgs naming the item, so handlers cast the EventArgs they get. Changes made
 * straight through Items raise no event.
 */
using System;
using System.Collections.Generic;
using Docu_Generator.Common.Model;

namespace Docu_Generator.Common
{
    /// <summary>
    /// Holds the screenshots of the current scenario, in the order they were taken.
    /// </summary>
    public class ScreenshotRepository
    {
        private ScreenshotRepository()
        {
        }

        public static ScreenshotRepository Instance { get; } = new ScreenshotRepository();

        public event EventHandler ScreenshotAdded;

        public event EventHandler ScreenshotRemoved;

        public List<ScreenshotItem> Items { get; } = new List<ScreenshotItem>();

        public int Count => this.Items.Count;

        public void Add(ScreenshotItem item)
        {
            this.Items.Add(item);
            this.ScreenshotAdded?.Invoke(this, new ScreenshotArgs(item));
        }

        public void Remove(ScreenshotItem item)
        {
            // The event fires only when the item was in the list, matched by reference since
            // ScreenshotItem does not override Equals.
            if (this.Items.Remove(item))
            {
                this.ScreenshotRemoved?.Invoke(this, new ScreenshotArgs(item));
            }
        }

        /// <summary>
        /// Removes every screenshot, raising ScreenshotRemoved for each.
        /// </summary>
        public void Clear()
        {
            // The loop walks a snapshot, because Remove changes the list and enumerating it
            // directly would throw.
            foreach (var item in this.Items.ToArray())
            {
                this.Remove(item);
            }
        }
    }
}
