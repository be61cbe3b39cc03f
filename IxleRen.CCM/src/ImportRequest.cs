/*
 * Wraps a single ImportCorrespondence element as a registered composed correspondence that carries
 * the request id. The request needs no namespace normalization.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
	public class ImportRequest : Request
	{
		public RegisteredCorrespondence Correspondence { get; private set; }

		protected ImportRequest()
		{
		}

		protected override void InitializeCorrespondences(XElement element, CcmContext context)
		{
			// Only the first matching element is used, and it is created with the ImportRequest
			// type.
			Correspondence = RegisteredComposedCorrespondence.Create(element.Elements(CcmNamespaces.Ccm + "ImportCorrespondence", 1, 1).First(), Id, context, RequestType.ImportRequest);
		}

		/// <summary>
		/// Left empty on purpose, because composed imports carry no fields that need prefixes.
		/// </summary>
		protected override void NormalizeCorrespondences(CcmContext context)
		{
		}

		public static ImportRequest Create(XElement element, long requestId, CcmContext context)
		{
			return XmlUtils.WrapCreation(Creator, element, requestId, context);
		}

		private static readonly Func<XElement, long, CcmContext, ImportRequest> Creator = (element, requestId, context) =>
		{
			var importRequest = new ImportRequest();
			importRequest.Initialize(element, requestId, context);
			return importRequest;
		};
	}
}
