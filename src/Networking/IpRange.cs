using System;
using System.Net;

namespace Torlafen.Networking
{
    /// <summary>
    /// Represents a range of valid IPv4 addresses, where each individual octet is represented by its own ByteRange
    /// </summary>
    public class IpRange
    {
        /// <summary>
        /// Serialises GetNext so concurrent callers never read and write LastAddress at the same
        /// time.
        /// </summary>
        private object EnumLock { get; } = new object();

        /// <summary>
        /// Constructs an IpRange instance from up to four ByteRange objects that cover each individual octet of the IP range.
        /// </summary>
        /// <param name="range1">The first ByteRange of the IpRange</param>
        /// <param name="range2">The second ByteRange of the IpRange</param>
        /// <param name="range3">The third ByteRange of the IpRange</param>
        /// <param name="range4">The final ByteRange of the IpRange</param>
        public IpRange(ByteRange range1, ByteRange range2, ByteRange range3, ByteRange range4)
        {
            Range1 = range1;
            Range2 = range2;
            Range3 = range3;
            Range4 = range4;
        }

        /// <summary>
        /// The first ByteRange of the IpRange
        /// </summary>
        public ByteRange Range1 { get; }

        /// <summary>
        /// The second ByteRange of the IpRange
        /// </summary>
        public ByteRange Range2 { get; }

        /// <summary>
        /// The third ByteRange of the IpRange
        /// </summary>
        public ByteRange Range3 { get; }

        /// <summary>
        /// The final ByteRange of the IpRange
        /// </summary>
        public ByteRange Range4 { get; }

        /// <summary>
        /// Holds the enumeration cursor. Null means nothing has been returned yet.
        /// </summary>
        private IPAddress LastAddress { get; set; }

        /// <summary>
        /// Parses a host id and subnet mask of the IP4 address to determine the valid IPv4 addresses
        /// available on that subnet
        /// </summary>
        /// <param name="hostId">A IPAddress instance representing the specific IP address/host we are interested
        /// in gathering adjacent IP addresses for</param>
        /// <param name="subnetMask">A IPAddress instance representing the subnet that hostId belongs to</param>
        public static IpRange FromSubnet(IPAddress hostId, IPAddress subnetMask)
        {
            var hostBytes = hostId.GetAddressBytes();
            var maskBytes = subnetMask.GetAddressBytes();

            var range1 = GetByteRange(hostBytes[0], maskBytes[0], false);
            var range2 = GetByteRange(hostBytes[1], maskBytes[1], false);
            var range3 = GetByteRange(hostBytes[2], maskBytes[2], false);
            // Only the last octet drops the network and broadcast values.
            var range4 = GetByteRange(hostBytes[3], maskBytes[3], true);

            return new IpRange(range1, range2, range3, range4);
        }

        /// <summary>
        /// Parses a string representation of an IP range, along with its delimiters between each octet,
        /// to return the corresponding IpRange object instance
        /// </summary>
        /// <param name="ipString">A string representation of an IP range - e.g. "10.19-25.5.1-254"</param>
        public static IpRange Parse(string ipString)
        {
            // Exactly four dot-separated parts are read. Each part may be a single byte or a
            // min-max range.
            var bytes = ipString.Split('.');
            var r1 = ByteRange.Parse(bytes[0]);
            var r2 = ByteRange.Parse(bytes[1]);
            var r3 = ByteRange.Parse(bytes[2]);
            var r4 = ByteRange.Parse(bytes[3]);

            return new IpRange(r1, r2, r3, r4);
        }

        /// <summary>
        /// Gets the next address in the range of valid IPv4 addresses
        /// </summary>
        public IPAddress GetNext ()
        {
            lock (EnumLock)
            {
                if (LastAddress == null)
                {
                    // The first call returns the lowest address in every octet.
                    LastAddress = new IPAddress(new byte[] { Range1.Min, Range2.Min, Range3.Min, Range4.Min });
                    return LastAddress;
                }

                var lastBytes = LastAddress.GetAddressBytes();
                byte r1, r2, r3, r4;
                bool incrementr3 = false, incrementr2 = false, incrementr1 = false;

                //Calculate r4 byte
                if (Range4.IsSingleValue)
                {
                    // A fixed octet cannot move, so it always passes the carry on.
                    r4 = lastBytes[3];
                    incrementr3 = true;
                }
                else
                {
                    //Update dynamic 4th byte
                    if (lastBytes[3] == Range4.Max)
                    {
                        r4 = Range4.Min;
                        incrementr3 = true;
                    }
                    else
                    {
                        r4 = (byte)(lastBytes[3] + 1);
                    }
                }

                //Calculate r3 byte using updated incrementr3 flag
                if (incrementr3)
                {
                    if (Range3.IsSingleValue)
                    {
                        r3 = lastBytes[2];
                        incrementr2 = true;
                    }
                    else
                    {
                        if (lastBytes[2] == Range3.Max)
                        {
                            r3 = Range3.Min;
                            incrementr2 = true;
                        }
                        else
                        {
                            r3 = (byte)(lastBytes[2] + 1);
                        }
                    }
                }
                else
                {
                    r3 = lastBytes[2];
                }

                //Calculate r2 byte using updated incrementr2 flag
                if (incrementr2)
                {
                    if (Range2.IsSingleValue)
                    {
                        r2 = lastBytes[1];
                        incrementr1 = true;
                    }
                    else
                    {
                        if (lastBytes[1] == Range2.Max)
                        {
                            r2 = Range2.Min;
                            incrementr1 = true;
                        }
                        else
                        {
                            r2 = (byte)(lastBytes[1] + 1);
                        }
                    }
                }
                else
                {
                    r2 = lastBytes[1];
                }

                //Calculate r1 byte using updated incrementr1 flag
                if (incrementr1)
                {
                    // The first octet has no octet to carry into. At its maximum it wraps back to
                    // its minimum.
                    if (Range1.IsSingleValue)
                    {
                        r1 = lastBytes[0];
                    }
                    else
                    {
                        if (lastBytes[0] == Range1.Max)
                        {
                            r1 = Range1.Min;
                        }
                        else
                        {
                            r1 = (byte)(lastBytes[0] + 1);
                        }
                    }
                }
                else
                {
                    r1 = lastBytes[0];
                }

                // The new address becomes the cursor for the next call.
                LastAddress = new IPAddress(new byte[] { r1, r2, r3, r4 });
                return LastAddress;
            }
        }

        /// <summary>
        /// Determines whether another address exists within the IpRange instance
        /// </summary>
        public bool HasNext()
        {
            if (LastAddress == null) return true;

            var lastBytes = LastAddress.GetAddressBytes();
            return lastBytes[0] < Range1.Max || lastBytes[1] < Range2.Max || lastBytes[2] < Range3.Max || lastBytes[3] < Range4.Max;
        }

        /// <summary>
        /// Calculates the number of total IPv4 addresses represented by this IpRange instance
        /// </summary>
        public long RangeCount()
        {
            // The count is held in long because a full range is 256^4, which exceeds int.
            long count = Range1.ByteCount();
            count *= Range2.ByteCount();
            count *= Range3.ByteCount();
            count *= Range4.ByteCount();

            return count;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"{Range1}.{Range2}.{Range3}.{Range4}";
        }

        //Creates a ByteRange from a single host byte and a subnet mask byte (a single octet/byte from the host IP address and Subnet Mask)
        private static ByteRange GetByteRange(byte hostByte, byte maskByte, bool restrictBroadcast)
        {
            // Bits set in the mask keep the host's value. Bits clear in the mask span from all
            // zeros (minimum) to all ones (maximum).
            var minByte = (byte)(hostByte & maskByte);
            var maxByte = (byte)(hostByte | ~maskByte);
            if (restrictBroadcast)
            {
                // Excludes the all-zeros network value and the all-ones broadcast value of the
                // octet.
                minByte++;
                maxByte--;
            }
            return new ByteRange(minByte, maxByte);
        }
    }
}
