namespace Docu_Generator.Common.Enums
{
    /// <summary>
    /// The kind of file a save dialog offers.
    /// </summary>
    public enum SaveDialogType
    {
        Word,
        Html,
        Dscn
    }
}
