using System;

namespace Docu_Generator.Common
{
    /// <summary>
    /// Tells whether Microsoft Word is installed.
    /// </summary>
    public class MsWordInspector
    {
        private MsWordInspector()
        {
        }

        public static MsWordInspector Instance { get; } = new MsWordInspector();

        /// <summary>
        /// True when Word's ProgID resolves; false on any failure.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                try
                {
                    return Type.GetTypeFromProgID("Word.Application") != null;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }
}
