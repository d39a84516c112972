using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Resources;

namespace Docu_Generator.Tools
{
    /// <summary>
    /// Provides access to user-defined mouse cursors.
    /// </summary>
    public class CustomCursors
    {
        /// <summary>
        /// Each cursor is loaded from application resources on first access, and the same instance
        /// is returned afterwards.
        /// </summary>
        private static Cursor closeHand;

        private static Cursor openHand;

        /// <summary>
        /// Gets a new Cursor instance for the closed hand cursor.
        /// </summary>
        /// <value>A closed hand cursor.</value>
        public static Cursor CloseHand
        {
            get
            {
                if (closeHand == null)
                {
                    // The relative URI resolves against the application's resources, so the .cur
                    // file must be built into them.
                    string uriPath = @"/Images/hand-close.cur";
                    Uri curUri = new Uri(uriPath, UriKind.Relative);
                    StreamResourceInfo sri = Application.GetResourceStream(curUri);

                    // Disposing the stream right after construction relies on Cursor reading all
                    // its data in the constructor.
                    using (Stream resourceStream = sri.Stream)
                    {
                        closeHand = new Cursor(resourceStream);
                    }
                }

                return closeHand;
            }
        }

        /// <summary>
        /// Gets a new Cursor instance for the opened hand cursor.
        /// </summary>
        /// <value>An open hand cursor.</value>
        public static Cursor OpenHand
        {
            get
            {
                if (openHand == null)
                {
                    // Same loading scheme as CloseHand, using the open-hand cursor file.
                    string uriPath = @"/Images/hand-open.cur";
                    Uri curUri = new Uri(uriPath, UriKind.Relative);
                    StreamResourceInfo sri = Application.GetResourceStream(curUri);

                    using (Stream resourceStream = sri.Stream)
                    {
                        openHand = new Cursor(resourceStream);
                    }
                }

                return openHand;
            }
        }
    }
}
