/*
 * Base class that gives view models PropertyChanged for data binding and RequestClose for asking
 * the owning window to close.
 */
using System.ComponentModel;

namespace Docu_Generator.ViewModel
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public ViewModelBase()
        {
            this.RequestClose = null;
            this.PropertyChanged = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event System.EventHandler RequestClose;

        public void RaisePropertyChanged(string propertyName)
        {
            // Copying the handler to a local before the null check keeps a concurrent unsubscribe
            // from causing a call on null.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public void RaiseRequestClose(object sender, System.EventArgs args)
        {
            System.EventHandler handler = this.RequestClose;
            // Sender and args pass through unchanged; callers may send null args, as
            // SelectModeViewModel does.
            if (handler != null)
                handler(sender, args);
        }
    }
}
