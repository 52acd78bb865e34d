// Replacement for the maker's Torlafen.Print library: the stages of setting a static IP.
namespace Torlafen.Print
{
    /// <summary>
    /// The stages ConfigureForStaticIpAction reports.
    /// </summary>
    public enum SetStaticIpStates
    {
        None,
        WritingSettings,
        RestartingNetwork,
        ConnectingOverNetwork,
        Complete
    }
}
