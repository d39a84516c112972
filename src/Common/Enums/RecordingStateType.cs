namespace Docu_Generator.Common.Enums
{
    /// <summary>
    /// The state of a recording.
    /// </summary>
    public enum RecordingStateType
    {
        Recording,
        Paused,
        Stoped
    }
}
