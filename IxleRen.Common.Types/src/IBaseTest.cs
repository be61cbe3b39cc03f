/*
 * A minimal test interface carrying one settable name, which ITestContext extends.
 */
using Tx = IxleRen.Common.Types;

namespace IxleRen.Common.Types
{
    #region partial definitions

    #endregion

    #region explicit interface definitions

    public interface IBaseTest
    {
        string MyName { get; set; }
    }
    #endregion

    #region old interface definitions
    #endregion
}
