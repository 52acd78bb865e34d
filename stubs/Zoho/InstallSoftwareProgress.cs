// Replacement for the maker's Torlafen.Zoho library: what its software installer reports.
using System;

namespace Torlafen.Zoho
{
    /// <summary>
    /// One software install event with its versions, or its error.
    /// </summary>
    public class InstallSoftwareProgress
    {
        public InstallSoftwareProgress(InstallSoftwareEvent installEvent, Version installedVersion = null, Version targetVersion = null, string errorMessage = null)
        {
            InstallEvent = installEvent;
            InstalledVersion = installedVersion;
            TargetVersion = targetVersion;
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }

        public Version InstalledVersion { get; }

        public InstallSoftwareEvent InstallEvent { get; }

        public Version TargetVersion { get; }
    }
}
