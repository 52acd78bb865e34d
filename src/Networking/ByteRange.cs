using System;
using System.Collections.Generic;
using System.Linq;

namespace Torlafen.Networking
{
    /// <summary>
    /// Represents an inclusive range of bytes
    /// </summary>
    public class ByteRange
    {
        /// <summary>
        /// Constructs ByteRange instances from the min and max bounds
        /// </summary>
        /// <param name="min">The smallest value in the byte range</param>
        /// <param name="max">The largest value in the byte range</param>
        /// <exception cref="ArgumentException">When the min paramater exceeds the max parameter</exception>
        public ByteRange(byte min, byte max)
        {
            // Both bounds are inclusive, so equal values are allowed and describe a single byte.
            if (min > max)
            {
                throw new ArgumentException($"Minimum value cannot exceed maximum. Min={min}, Max={max}");
            }

            Min = min;
            Max = max;
        }

        /// <summary>
        /// A boolean value that represents whether the ByteRange represents a single value (the minimum is identical
        /// to the maximum)
        /// </summary>
        public bool IsSingleValue => Min == Max;

        /// <summary>
        /// The largest value represented in the ByteRange instance
        /// </summary>
        public byte Max { get; }

        /// <summary>
        /// The smallest value represented in the ByteRange instance
        /// </summary>
        public byte Min { get; }

        /// <summary>
        /// Parses a string representation of a ByteRange and creates the corresponding object instance
        /// </summary>
        /// <param name="byteString">A string representing a ByteRange, containing the min and max bounds of a byte
        /// range separated by a '-' character - e.g. "25-50", or just the byte to be used as the single value - e.g. "25"</param>
        /// <exception cref="FormatException">When the byteString parameter cannot be parsed into a valid ByteRange object</exception>
        public static ByteRange Parse(string byteString)
        {
            // Any '-' marks a range. Only the first two pieces of the split are read.
            if (byteString.IndexOf('-') >= 0)
            {
                //The byte string value is a Byte Range (as opposed to a single byte value)
                try
                {
                    var bytes = byteString.Split('-');
                    // byte.Parse accepts only 0 to 255. Anything outside that range, or any
                    // non-numeric text, throws and is rewrapped below.
                    var minByte = byte.Parse(bytes[0]);
                    var maxByte = byte.Parse(bytes[1]);
                    if (minByte > maxByte)
                    {
                        throw new FormatException($"Minimum value cannot exceed maximum. Min={minByte}, Max={maxByte}");
                    }

                    return new ByteRange(minByte, maxByte);
                }
                catch (Exception ex)
                {
                    // Every failure in the range branch is rewrapped into this FormatException,
                    // including the min > max check above. Callers see only FormatException, with
                    // the cause kept as the inner exception.
                    throw new FormatException("Could not parse bytes from string.", ex);
                }
            }

            //The byte string value is a single byte value
            try
            {
                var octet = byte.Parse(byteString);
                return new ByteRange(octet, octet);
            }
            catch (Exception ex)
            {
                throw new FormatException("Byte string was not in proper format", ex);
            }
        }

        /// <summary>
        /// Calculates the number of individual byte values represented by the ByteRange instance
        /// </summary>
        public int ByteCount()
        {
            // The sum is computed in int, so the full range 0-255 gives 256 without wrapping a
            // byte. For example, 25-50 gives 26.
            return Max - Min + 1;
        }

        /// <summary>
        /// Enumerates through the individual byte values represented by the ByteRange instance one-by-one
        /// </summary>
        public IEnumerable<byte> EnumBytes()
        {
            // Enumerable.Range works on ints, so each value is converted back to a byte. For
            // example, 25-27 yields 25, 26, 27.
            return Enumerable.Range(Min, ByteCount()).Select(i => Convert.ToByte(i));
        }

        /// <inheritdoc />
        public override string ToString()
        {
            if (IsSingleValue)
            {
                return $"{Min}";
            }

            return $"{Min}-{Max}";
        }
    }
}
