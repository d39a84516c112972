using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Docu_Generator.Common.Configuration
{
    /// <summary>
    /// Settings of this run only, given on the command line.
    /// </summary>
    public class SessionConfiguration
    {
        private SessionConfiguration()
        {
        }

        public static SessionConfiguration Instance { get; } = new SessionConfiguration();

        /// <summary>
        /// The template of the saved document: null asks with the options window, an empty text
        /// uses none, a path uses that file.
        /// </summary>
        public string DefaultTempalte { get; set; }

        /// <summary>The file name, without extension, that a save takes without asking.</summary>
        public string PackageName { get; set; }

        /// <summary>The folder that a save writes to.</summary>
        public string ResultPath { get; set; }

        /// <summary>When this file appears, the recording is saved and the program exits.</summary>
        public string AutoCloseFilePath { get; set; }

        /// <summary>Screenshots are removed without asking.</summary>
        public bool IsDeleteScreenshotQuite { get; set; }

        /// <summary>
        /// Sets a property for each switch "/Name=value" that names one; other arguments are
        /// passed over.
        /// </summary>
        public void ParseArguments(IEnumerable<string> args)
        {
            foreach (var arg in args)
            {
                int separator = arg.IndexOf('=');
                if (!arg.StartsWith("/") || separator < 0)
                {
                    continue;
                }

                var property = this.GetType().GetProperty(
                    arg.Substring(1, separator - 1), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                property?.SetValue(this, Convert.ChangeType(arg.Substring(separator + 1), property.PropertyType, CultureInfo.InvariantCulture));
            }
        }
    }
}
