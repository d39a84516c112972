using System.Windows;
using Docu_Generator.Common.Configuration;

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
        }
    }
}
