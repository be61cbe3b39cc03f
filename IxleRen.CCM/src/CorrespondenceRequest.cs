/*
 * Turns each Correspondence child of the request element into a registered uncomposed
 * correspondence tagged with this request's id. It then forces the dbb prefix onto every
 * data-backbone field of those correspondences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
	public class CorrespondenceRequest : Request
	{
		/// <summary>
		/// Filled only during initialization; the public property exposes the same list through a
		/// read-only interface.
		/// </summary>
		private readonly List<RegisteredCorrespondence> _correspondences;

		public IReadOnlyList<RegisteredCorrespondence> Correspondences { get; private set; }

		protected CorrespondenceRequest()
		{
			_correspondences = new List<RegisteredCorrespondence>();
			Correspondences = _correspondences;
		}

		protected override void InitializeCorrespondences(XElement element, CcmContext context)
		{
			// Id is already set here because Request.Initialize assigns it before calling this
			// method.
			_correspondences.XmlFill(
				element.Elements(CcmNamespaces.Ccm + "Correspondence", 1), (el, ix) => RegisteredUncomposedCorrespondence.Create(el, Id, context, RequestType.CorrespondenceRequest));
		}

		protected override void NormalizeCorrespondences(CcmContext context)
		{
			// OfType keeps only uncomposed correspondences, so any other kind stored in the list
			// would skip normalization.
			foreach (var dataBackboneField in Correspondences.OfType<RegisteredUncomposedCorrespondence>().SelectMany(correspondence => correspondence.DataBackbone))
			{
				dataBackboneField.ForceNamespace("dbb", CcmNamespaces.Dbb);
			}
		}

		public static CorrespondenceRequest Create(XElement element, long requestId, CcmContext context)
		{
			return XmlUtils.WrapCreation(Creator, element, requestId, context);
		}

		private static readonly Func<XElement, long, CcmContext, CorrespondenceRequest> Creator = (element, requestId, context) =>
		{
			var correspondenceRequest = new CorrespondenceRequest();
			correspondenceRequest.Initialize(element, requestId, context);
			return correspondenceRequest;
		};
	}
}
