using System.Collections.Generic;
using System.Linq;

namespace Torlafen.Networking
{
    /// <summary>
    /// A collection of multiple IpRanges.
    /// </summary>
    public class IpAddressCollection
    {
        /// <summary>
        /// Constructs IpAddressCollection instances using the collection of IpRange instances to be included
        /// </summary>
        /// <param name="segments">An enumerable collection of the IpRange instances that should be included in the collection</param>
        public IpAddressCollection(IEnumerable<IpRange> segments)
        {
            // The sequence is stored as given and is not copied or materialised.
            Segments = segments;
        }

        /// <summary>
        /// The collection of IpRanges associated with the IpAddressCollection
        /// </summary>
        public IEnumerable<IpRange> Segments { get; }


        /// <summary>
        /// Parses the string representation of an IpAddressCollection and returns the corresponding
        /// IpAddressCollection instance
        /// </summary>
        /// <param name="source">A string representing an IpAddressCollection, where each IpRange is separated
        /// by a ',' character - e.g. "10.1.1-5.8,203.0.113.100-200,192.168.0-150.1-254"</param>
        public static IpAddressCollection Parse(string source)
        {
            // Select is lazy, so no IpRange is parsed here. Parse errors surface only when
            // Segments is enumerated, and each enumeration parses the string again.
            return new IpAddressCollection(source.Split(',').Select(seg => IpRange.Parse(seg)));
        }
    }
}
