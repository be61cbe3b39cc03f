/*
 * Reads a correspondence type from XML: the shared repository fields, a required document pack
 * template, and a required Documents element. Its Document children become
 * CorrespondenceTypeDocument entries keyed by slot name. The static constructor registers ObjectID
 * as the identifying attribute of CorrespondenceType elements with XmlProcessException.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
	public class CorrespondenceType : CcmRepositoryObject
	{
		public IReadOnlyDictionary<string, CorrespondenceTypeDocument> Documents { get; private set; }
		public DocumentPackTemplate DocumentPackTemplate { get; private set; }
		private readonly Dictionary<string, CorrespondenceTypeDocument> _documents;

		private static readonly Func<XElement, CcmConfiguration, CorrespondenceType> Creator =
			(element, config) =>
			{
				var result = new CorrespondenceType();
				result.Initialize(element, config);
				return result;
			};

		static CorrespondenceType()
		{
			XmlProcessException.AddIdentifyingAttribute(CcmNamespaces.Ccm + "CorrespondenceType", "ObjectID");
		}

		protected CorrespondenceType()
		{
			// Documents is the same dictionary that Initialize fills, exposed through a read-only
			// interface.
			_documents = new Dictionary<string, CorrespondenceTypeDocument>();
			Documents = _documents;
		}

		protected void Initialize(XElement element, CcmConfiguration config)
		{
			base.Initialize(element, config);

			DocumentPackTemplate = DocumentPackTemplate.Create(element.RequiredElement(CcmNamespaces.Ccm + "DocumentPackTemplate"));

			var documentsElement = element.RequiredElement(CcmNamespaces.Ccm + "Documents");
			// Each Document is built with the same configuration, so its slot type and overlay are
			// resolved from the cache. The SlotName of each built object supplies its key.
			_documents.XmlFill(documentsElement.Elements(CcmNamespaces.Ccm + "Document", 0, null),
				el => CorrespondenceTypeDocument.Create(el, config),
				(_, ctd) => ctd.SlotName);
		}

		public static CorrespondenceType Create(XElement element, CcmConfiguration config)
		{
			return XmlUtils.WrapCreation<CorrespondenceType, CcmConfiguration>(Creator, element, config);
		}
	}
}
