namespace IxleRen.OWS
{
	/// <summary>
	/// OWS rest implementation.  REST/JSON implementation of the OWS service.
	/// </summary>
	public class OWSServiceRest : OWSService
	{
	}
}
