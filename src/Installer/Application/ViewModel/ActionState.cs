namespace Torlafen.Installer.Application.ViewModel
{
    /// <summary>
    /// Where an installer step stands. NotStarted comes first, so the first InProgress is a change.
    /// </summary>
    public enum ActionState
    {
        NotStarted,
        InProgress,
        Finished,
        Failed,
        Cancelled
    }
}
