/*
 * Intersects several metadata dictionaries. Every key of the first dictionary is kept, with its
 * value when all the others hold that same value under that key, and with an empty string
 * otherwise.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxleRen.CCM
{
    public static class OrganisationalMetadataUtil
    {
        public static IReadOnlyDictionary<string, string> Intersect(IEnumerable<IReadOnlyDictionary<string, string>> metadatas, int count)
        {
            IReadOnlyDictionary<string, string> first = null;
            var seqNum = 0;
            // count should equal the number of dictionaries the sequence yields; every dictionary
            // after the first goes into this array of count-1 slots.
            var others = new IReadOnlyDictionary<string, string>[System.Math.Max(count - 1, 0)];
            foreach (var metadata in metadatas)
            {
                if (seqNum == 0)
                {
                    first = metadata;
                }
                else
                {
                    others[seqNum - 1] = metadata;
                }
                ++seqNum;
            }
            if (count == 0 || first == null)
            {
                return new Dictionary<string, string>();
            }
            if (count == 1)
            {
                // A single dictionary is returned as the same instance.
                return first;
            }

            var result = new Dictionary<string, string>();
            foreach (var meta in first)
            {
                // Example: first {A:1,B:2}, other {A:1,B:3,C:4} gives {A:1,B:""}; keys that are
                // absent from the first dictionary are dropped.
                result.Add(meta.Key, OccursInAll(meta.Key, meta.Value, others) ? meta.Value : string.Empty);
            }

            return result;
        }

        private static bool OccursInAll(string key, string value, IEnumerable<IReadOnlyDictionary<string, string>> metadatas)
        {
            foreach (var metadata in metadatas)
            {
                string otherValue;
                // A key missing from any dictionary, or a value that differs under ordinal
                // comparison, rules the value out.
                if (!metadata.TryGetValue(key, out otherValue) || string.Compare(value, otherValue, System.StringComparison.Ordinal) != 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
