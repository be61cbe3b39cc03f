/*
 * Compares and orders (name, version) string pairs without regard to case, using ordinal rules.
 * Sorting goes by the first item and only then by the second. Equality needs both items to match,
 * and the hash lowercases the joined pair so that case differences do not change it.
 */
using System;
using System.Collections.Generic;

namespace ManageCM
{
    public class CMObjectComparer : Comparer<Tuple<String, String>>
    {
        public override int Compare( Tuple<string, string> x, Tuple<string, string> y )
        {
            // Names decide the order first. For example, ("a","V2") sorts before ("B","V1"). The
            // second item is compared only on a tie, and it is compared as text, so "V10" sorts
            // before "V2".
            var nameCompare = String.Compare(x.Item1, y.Item1, StringComparison.OrdinalIgnoreCase);
            if ( nameCompare == 0 )
                return String.Compare(x.Item2, y.Item2, StringComparison.OrdinalIgnoreCase);
            return nameCompare;
        }
    }

    public class CMObjectEqualityComparer : EqualityComparer<Tuple<String, String>>
    {
        public override bool Equals( Tuple<string, string> x, Tuple<string, string> y )
        {
            if ( !String.Equals( x.Item1, y.Item1, StringComparison.OrdinalIgnoreCase ) )
                return false;
            return String.Equals( x.Item2, y.Item2, StringComparison.OrdinalIgnoreCase );
        }

        public override int GetHashCode( Tuple<string, string> obj )
        {
            // Joining the two items means ("ab","c") and ("a","bc") get the same hash. That is
            // allowed, because Equals still tells them apart.
            return ( obj.Item1 + obj.Item2 ).ToLowerInvariant().GetHashCode();
        }
    }
}
