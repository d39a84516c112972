using System;
using System.IO;
using System.Threading;
using Docu_Generator.Common.Configuration;

namespace Docu_Generator.Common
{
    /// <summary>
    /// Waits for the session's auto-close file to appear and then raises Close once, on the thread
    /// that first used the monitor where that thread has a synchronization context.
    /// </summary>
    public class AutoCloseMonitor
    {
        private readonly SynchronizationContext context = SynchronizationContext.Current;

        private AutoCloseMonitor()
        {
        }

        public static AutoCloseMonitor Instance { get; } = new AutoCloseMonitor();

        public event Action Close;

        /// <summary>
        /// Blocks until the file SessionConfiguration.AutoCloseFilePath exists, then raises Close.
        /// </summary>
        public void Start()
        {
            while (!File.Exists(SessionConfiguration.Instance.AutoCloseFilePath))
            {
                Thread.Sleep(500);
            }

            if (this.context == null)
            {
                this.Close?.Invoke();
            }
            else
            {
                this.context.Send(state => this.Close?.Invoke(), null);
            }
        }
    }
}
