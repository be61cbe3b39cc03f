/*
 * Describes sort keys as compiled XPath expressions, each with a direction. It compares rows of
 * already evaluated sort values, which hold one string per criterion in the order of
 * SortingCriteria.
 */
using System.Collections.Generic;
using System.Xml.XPath;

namespace IxleRen.CCM
{
    public struct SortingCriterion
    {
        public XPathExpression XPath
        {
            get;
            private set;
        }

        public SortingOrder Order
        {
            get;
            private set;
        }

        public SortingCriterion(string xpath, SortingOrder order)
            : this()
        {
            XPath = CcmNamespaces.XPathCompile(xpath);
            Order = order;
        }
    }

    public class CompareSortingValues : IComparer<IReadOnlyList<string>>
    {
        public IList<SortingCriterion> SortingCriteria
        {
            get;
            private set;
        }

        public CompareSortingValues(IList<SortingCriterion> sortingCriteria)
        {
            SortingCriteria = sortingCriteria;
        }

        public int Compare(IReadOnlyList<string> sortingValues1, IReadOnlyList<string> sortingValues2)
        {
            for (int index = 0; index < sortingValues1.Count; index++)
            {
                // Values compare ordinally, so "10" sorts before "9". The first differing position
                // decides, and Descending flips the sign: ["a","x"] against ["a","y"], with the
                // second criterion Descending, returns a positive value.
                int result = string.Compare(sortingValues1[index], sortingValues2[index], System.StringComparison.Ordinal);
                if (result != 0)
                {
                    return (SortingCriteria[index].Order == SortingOrder.Descending) ? -result : result;
                }
            }

            return 0;
        }
    }
}
