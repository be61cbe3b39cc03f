namespace IxleRen.OWS
{
	/// <summary>
	/// OWS basic implementation.  SOAP XML implementation of the OWS service.
	/// </summary>
	public class OWSServiceBasic : OWSService
	{
	}
}
