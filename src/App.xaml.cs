using System.Linq;
using System.Windows;
using Docu_Generator.Common.Configuration;
using Docu_Generator.Localization;

namespace Docu_Generator
{
    /// <summary>
    /// The program: takes the command-line switches into the session settings and starts on the
    /// start screen (StartupUri).
    /// </summary>
    public partial class App
    {
        private void ApplicationStartup(object sender, StartupEventArgs e)
        {
            SessionConfiguration.Instance.ParseArguments(e.Args);

            foreach (var key in this.Resources.Keys.OfType<string>().Where(key => this.Resources[key] is string).ToList())
            {
                this.Resources[key] = TranslationManager.Instance["App." + key];
            }
        }
    }
}
