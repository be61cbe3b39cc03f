/*
 * Reads a channel definition from XML on top of the shared repository fields and validates its
 * output behaviour and priority. When cover letters are enabled, it resolves the correspondence
 * type through the configuration cache using the nested document pack template. Create hands the
 * static Creator to WrapCreation, and Creator builds an empty instance and then runs Initialize.
 * Equality and hashing use ObjectId alone.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
	public class Channel : CcmRepositoryObject
	{
		public bool Separate { get; private set; }
		public int Priority { get; private set; }
		public bool EnableCoverLetterCreation { get; private set; }
		public CorrespondenceType CoverLetterCorrespondenceType { get; private set; }

		private static readonly Func<XElement, CcmConfiguration, Channel> Creator =
			(element, config) =>
			{
				var result = new Channel();
				result.Initialize(element, config);
				return result;
			};

		protected Channel()
		{
		}

		protected void Initialize(XElement element, CcmConfiguration config)
		{
			base.Initialize(element, config);

			// Only the exact, case-sensitive strings 'combined' (false) and 'separate' (true) are
			// accepted, and any other value throws.
			Separate = element.OptionalAttributeValue("OutputBehavior",
				value =>
				{
					if (value.Equals("combined"))
						return false;
					if (value.Equals("separate"))
						return true;

					throw new XmlProcessException(element, "The OutputBehavior attribute must be either 'combined' or 'separate'; the given value '{0}' is not recognized.", value);
				}, false);

			// XmlConvert.ToInt32 rejects non-integer text, and the range check rejects values such
			// as 0 or 101. The value 10 is passed as the fallback.
			Priority = element.OptionalAttributeValue("Priority",
				value =>
				{
					int result = XmlConvert.ToInt32(value);
					if (result < 1 || result > 100)
					{
						throw new XmlProcessException(element, "The Priority attribute value must be between 1 and 100, inclusive; the given value '{0}' is not recognized.", value);
					}
					return result;
				}, 10);

			EnableCoverLetterCreation = element.OptionalAttributeValue("EnableCoverLetterCreation", XmlConvert.ToBoolean, false);

			// The DocumentPackTemplate child is read only when cover letters are enabled, and the
			// cache is asked for the correspondence type matching that template; otherwise the
			// property is null.
			CoverLetterCorrespondenceType = EnableCoverLetterCreation
				? config.Cache.CorrespondenceType.MustGetByDocumentPackTemplate(DocumentPackTemplate.Create(element.RequiredElement(CcmNamespaces.Ccm + "DocumentPackTemplate")))
				: null;
		}

		public static Channel Create(XElement element, CcmConfiguration config)
		{
			return XmlUtils.WrapCreation<Channel, CcmConfiguration>(Creator, element, config);
		}

		/// <summary>
		/// Two channels are equal when their ObjectId strings match, whatever their other
		/// attributes. GetHashCode uses the same key, so the two stay consistent.
		/// </summary>
		public override bool Equals(object obj)
		{
			var other = obj as Channel;
			return other != null && ObjectId.Equals(other.ObjectId);
		}

		public override int GetHashCode()
		{
			return ObjectId.GetHashCode();
		}
	}
}
