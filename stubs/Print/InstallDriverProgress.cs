// Replacement for the maker's Torlafen.Print library: what its driver installer reports.
using System;

namespace Torlafen.Print
{
    /// <summary>
    /// One driver install event with the driver's version, or its error.
    /// </summary>
    public class InstallDriverProgress
    {
        public InstallDriverProgress(InstallDriverEvent installEvent, Version driverVersion = null, string errorMessage = null)
        {
            InstallEvent = installEvent;
            DriverVersion = driverVersion;
            ErrorMessage = errorMessage;
        }

        public Version DriverVersion { get; }

        public string ErrorMessage { get; }

        public InstallDriverEvent InstallEvent { get; }
    }
}
