namespace IxleRen.Common.Types {
  /// <summary>
  /// Provides a context for an accounting script
  /// - for sending data to the accounting system.
  /// </summary>
  public class RequestAccountingContext : IRequestAccountingScriptContext {
    /// <summary>
    /// Plain holder handed to a request accounting script. Both members are set by the caller.
    /// </summary>
    public string AccountingDatabase { get; set; }

    /// <summary>
    /// Gets the accounting data of request
    /// </summary>
    /// <value>The accounting data of request.</value>
    public IAccountedRequest Request { get; set; }
  }

  /// <summary>
  /// Provides a context for an accounting script
  /// - for sending data to the accounting system.
  /// </summary>
  public class CommunicationAccountingContext : ICommunicationAccountingScriptContext {
    /// <summary>
    /// Same shape as the request context, but it carries a communication.
    /// </summary>
    public string AccountingDatabase { get; set; }

    /// <summary>
    /// Gets the accounting data of communication
    /// </summary>
    /// <value>The accounting data of communication.</value>
    public IAccountedCommunication Communication { get; set; }
  }
}
