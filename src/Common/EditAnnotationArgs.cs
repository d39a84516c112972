using System;

namespace Docu_Generator.Common
{
    /// <summary>
    /// Tells a dialog's window whether the dialog was cancelled.
    /// </summary>
    public class EditAnnotationArgs : EventArgs
    {
        public bool IsCancel { get; set; }
    }
}
