/*
 * Carries one sweep result: the address that was checked and whether it was online.
 */
using System.Net;

namespace Torlafen.Networking
{
    internal class PingSweepProgressArgs
    {
        public PingSweepProgressArgs (IPAddress ipChecked, bool isOnline)
        {
            IpChecked = ipChecked;
            IsOnline = isOnline;
        }

        public IPAddress IpChecked { get; }
        public bool IsOnline { get;  }
    }
}
