using System.Data;
using IxleRen.Common.Types;

namespace IxleRen.DataProvider.Types
{
    /// <summary>
    /// Runs the selects of view definitions (select + condition) against a database.
    /// </summary>
    public interface IDataProvider
    {
        DataRequestInfo GetDataRequestInfo(string systemOId, string select, string condition, RequestParameter[] requestParameters);

        DataSet GetDataAsDataSet(DataRequestInfo request, int pageNumber);
    }
}
