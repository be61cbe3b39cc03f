using IxleRen.Common.Types;

namespace IxleRen.CCM
{
    /// <summary>
    /// Stores metrics related to the printing of of an odin job or of a list of odin jobs. Currently
    /// weight, paper count, and pagecount are computed. 
    /// </summary>
    public class PrintMetrics
    {
        /// <summary>
        /// Number of printed pages; in duplex a sheet carries two pages.
        /// </summary>
        public int PageCount { get; private set; }

        public int PaperCount { get; private set; }

        public decimal Weight { get; private set; }

        public PrintMetrics(int pageCount, decimal paperWeight, OdinDuplexSetting duplex)
        {
            PageCount = pageCount;
            // Duplex rounds up to whole sheets. For example, 5 pages give (5-1)/2+1 = 3 sheets,
            // and 4 pages give 2.
            PaperCount = duplex == OdinDuplexSetting.ccSimplex ? PageCount : (PageCount - 1) / 2 + 1;
            // Weight depends on sheets, not pages. For example, 3 sheets at 5 each weigh 15.
            Weight = PaperCount * paperWeight;
        }

        /// <summary>
        /// Each call returns a new instance, so one sum built with Add never affects another.
        /// </summary>
        public static PrintMetrics Zero()
        {
            return new PrintMetrics();
        }

        private PrintMetrics()
        {
            PageCount = 0;
            PaperCount = 0;
            Weight = 0;
        }

        /// <summary>
        /// Adds the other metrics' counts into this instance, changing it in place; the argument is
        /// left as it is.
        /// </summary>
        public void Add(PrintMetrics metrics)
        {
            PageCount += metrics.PageCount;
            PaperCount += metrics.PaperCount;
            Weight += metrics.Weight;
        }

        /// <summary>
        /// Adds weight without changing page or sheet count.
        /// </summary>
        public void AddWeight(decimal weight)
        {
            Weight += weight;
        }
    }
}
