/*
 * Carries an IxleRenException's category, token and message as a data contract, so only these
 * three members are serialized.
 */
using System.Runtime.Serialization;

namespace IxleRen.Common.Types
{
  [DataContract]
  public class IxleRenFault
  {
    public IxleRenFault()
    {
    }
    /// <summary>
    /// Copies just these three values from the exception; passing null throws
    /// NullReferenceException.
    /// </summary>
    public IxleRenFault(IxleRenException ex)
    {
      Category = ex.Category;
      Token = ex.Token;
      Message = ex.Message;
    }


    [DataMember]
    public string Category
    {
      get;
      set;
    }

    [DataMember]
    public string Token
    {
      get;
      set;
    }

    [DataMember]
    public string Message
    {
      get;
      set;
    }
  }
}
