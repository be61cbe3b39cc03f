/*
 * Abstract base for every request kind. It sets Id and Reference, then lets the subclass read its
 * correspondences and normalize them, in that order.
 */
using System.Xml.Linq;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
	public abstract class Request
	{
		public long Id { get; private set; }
		public string Reference { get; private set; }

		/// <summary>
		/// Registers Reference as the attribute that names each request and correspondence element
		/// when an XmlProcessException reports it.
		/// </summary>
		static Request()
		{
			XmlProcessException.AddIdentifyingAttribute(CcmNamespaces.Ccm + "ApplicationRequest", "Reference");
			XmlProcessException.AddIdentifyingAttribute(CcmNamespaces.Ccm + "CorrespondenceRequest", "Reference");
			XmlProcessException.AddIdentifyingAttribute(CcmNamespaces.Ccm + "ImportRequest", "Reference");
			XmlProcessException.AddIdentifyingAttribute(CcmNamespaces.Ccm + "Correspondence", "Reference");
			XmlProcessException.AddIdentifyingAttribute(CcmNamespaces.Ccm + "ApplicationEvent", "Reference");
			XmlProcessException.AddIdentifyingAttribute(CcmNamespaces.Ccm + "ImportCorrespondence", "Reference");
		}

		protected Request()
		{
		}

		/// <summary>
		/// Copies only Id and Reference, not any subclass state.
		/// </summary>
		protected Request(Request request)
		{
			Reference = request.Reference;
			Id = request.Id;
		}

		/// <summary>
		/// Order matters: Id and Reference are set first so subclasses can tag their
		/// correspondences with Id, and normalization runs only after initialization has filled the
		/// state it walks.
		/// </summary>
		protected void Initialize(XElement element, long requestId, CcmContext context)
		{
			Id = requestId;
			Reference = element.RequiredAttribute("Reference").Value;
			InitializeCorrespondences(element, context);
			NormalizeCorrespondences(context);
		}

		protected abstract void InitializeCorrespondences(XElement element, CcmContext context);
		protected abstract void NormalizeCorrespondences(CcmContext context);
	}
}
