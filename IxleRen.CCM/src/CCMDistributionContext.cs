namespace IxleRen.CCM
{

  /// <summary>
  /// Contains distribution context. B-Norm of CCMContext
  /// </summary>
  public class CcmDistributionContext : ICcmDistributionContext
  {
    /// <summary>
    /// Indicates the document and communication stack push and pop limits. This can be seen as a form of stacktrace
    /// and is used to determine the worst-case number of pages produced
    /// </summary>
    public IDistributionStack Stack { get; private set; }


    /// <summary>
    /// Stores the stack as given; no null check is made.
    /// </summary>
    public CcmDistributionContext(IDistributionStack stack)
    {
      this.Stack = stack;
    }
  }

}
