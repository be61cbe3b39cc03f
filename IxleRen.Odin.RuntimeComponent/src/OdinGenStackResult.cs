/*
 * Carries two results through IOdinGenStackResult, a new stack id and an updated record count, as
 * plain get/set properties with no checks.
 */
using IxleRen.Common.Types;

namespace IxleRen.Odin.RuntimeComponent
{
  // non-SmartObject classes
  public class OdinGenStackResult : IOdinGenStackResult
  {
    private string fNewStackId;
    private int fUpdatedRecordCount;

    public string NewStackId
    {
      get { return fNewStackId; }
      set { fNewStackId = value; }
    }

    public int UpdatedRecordCount
    {
      get { return fUpdatedRecordCount; }
      set { fUpdatedRecordCount = value; }
    }
  }
}
