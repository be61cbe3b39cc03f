/*
 * Numeric codes telling the view's error cases apart, from loading data and saving changes to
 * missing views and failed input validation.
 */
namespace IxleRen.Odin.OdinViews
{
    internal static class OdinViewErrorConstant
    {
        /// <summary>
        /// The codes run from one to eight with no gaps.
        /// </summary>
        public const int LoadData = 1;
        public const int SaveChanges = 2;
        public const int LoadDataProviderDefinition = 3;
        public const int LoadDataRequestInfo = 4;
        public const int LoadStackObjectSqlLookupTable = 5;
        public const int ViewMissing = 6;
        public const int LoadPrinter = 7;
        public const int InputValidation = 8;

    }
}
