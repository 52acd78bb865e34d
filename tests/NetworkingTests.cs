/*
 * Checks the IPv4 range parsing types of Torlafen.Networking through their public API, with xUnit
 * facts and one theory. Each test parses text, then compares the enumerated bytes or addresses,
 * the counts and the ToString round trip against fixed expectations, and no test shares state with
 * another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Torlafen.Networking;
using Xunit;

namespace Torlafen.Tests
{
    /// <summary>
    /// The IPv4 range library's jobs, through its public API.
    /// </summary>
    public class NetworkingTests
    {
        [Fact]
        public void ByteRangeParsesARangeAndASingleValue()
        {
            // Both ends are inclusive, so 25 through 27 gives three bytes.
            var range = ByteRange.Parse("25-27");
            Assert.Equal(3, range.ByteCount());
            Assert.Equal(new byte[] { 25, 26, 27 }, range.EnumBytes());
            Assert.Equal("25-27", range.ToString());

            var single = ByteRange.Parse("7");
            Assert.Equal(new byte[] { 7 }, single.EnumBytes());
            Assert.Equal("7", single.ToString());
        }

        /// <summary>
        /// The three inputs are a non-number, an upper end of 256 that does not fit a byte, and a
        /// minimum above its maximum.
        /// </summary>
        [Theory]
        [InlineData("x")]
        [InlineData("1-256")]
        [InlineData("9-3")]
        public void ByteRangeRejectsWhatIsNotAByteAndAMinAboveItsMax(string text)
        {
            Assert.Throws<FormatException>(() => ByteRange.Parse(text));
        }

        [Fact]
        public void IpRangeEnumeratesCarryingIntoTheNextRangedOctet()
        {
            // The last octet varies fastest: after .255 it wraps back to 254 and the third octet
            // steps from 1 to 2, so 2 × 2 ranged values give four addresses. ToString still prints
            // the parsed text after the loop has drained the range.
            var range = IpRange.Parse("10.0.1-2.254-255");
            var addresses = new List<string>();
            while (range.HasNext())
            {
                addresses.Add(range.GetNext().ToString());
            }

            Assert.Equal(new[] { "10.0.1.254", "10.0.1.255", "10.0.2.254", "10.0.2.255" }, addresses);
            Assert.Equal(4, range.RangeCount());
            Assert.Equal("10.0.1-2.254-255", range.ToString());
        }

        [Fact]
        public void FromSubnetLeavesOutTheNetworkAndBroadcastValues()
        {
            // The /29 mask makes blocks of 8, so 77 lies in 72 to 79; 72 (network) and 79
            // (broadcast) are dropped, leaving 73-78.
            var range = IpRange.FromSubnet(IPAddress.Parse("192.0.2.77"), IPAddress.Parse("255.255.255.248"));

            Assert.Equal("192.0.2.73-78", range.ToString());
        }

        [Fact]
        public void IpAddressCollectionParsesEachRangeAndThrowsOnlyWhenEnumerated()
        {
            var collection = IpAddressCollection.Parse("10.0.0.1-2,10.0.1.5");
            Assert.Equal(new[] { "10.0.0.1-2", "10.0.1.5" }, collection.Segments.Select(s => s.ToString()));

            // Parse accepts the bad segment; only forcing Segments with ToList is expected to
            // throw.
            var bad = IpAddressCollection.Parse("10.0.0.1,10.0.0.x");
            Assert.Throws<FormatException>(() => bad.Segments.ToList());
        }
    }
}
