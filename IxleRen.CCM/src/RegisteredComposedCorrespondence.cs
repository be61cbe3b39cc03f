/*
 * Represents a registered correspondence whose database record is flagged as an imported document
 * pack. It can be built from XML through Create, which hands the private Creator to
 * XmlUtils.WrapCreation to run the protected constructor and then the inherited Initialize. It can
 * also be built by copying an existing RegisteredCorrespondence, or from a database record through
 * FillFromDatabaseObject.
 */
using System;
using System.Xml.Linq;
using IxleRen.Common.Types;
using IxleRen.Common.Types.CcmDbAccess;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
	public class RegisteredComposedCorrespondence : RegisteredCorrespondence
	{
		private static readonly Func<XElement, long, CcmContext, RequestType, RegisteredComposedCorrespondence> Creator = (element, requestId, context, type) =>
		{
			var r = new RegisteredComposedCorrespondence();
			r.Initialize(element, requestId, context, type);
			return r;
		};

		public RegisteredComposedCorrespondence(RegisteredCorrespondence correspondence) : base(correspondence) {}

		protected RegisteredComposedCorrespondence()
		{
		}

		public static RegisteredComposedCorrespondence Create(XElement element, long requestId, CcmContext context, RequestType type)
		{
			return XmlUtils.WrapCreation(Creator, element, requestId, context, type);
		}

		/// <summary>
		/// Adapt the base data to match the expectations of the composed correspondence
		/// </summary>
		/// <returns>A database object with value overrides for a composed correspondence</returns>
		public override DbRegisteredCorrespondance CreateDatabaseObject()
		{
			var baseCorrespondence = base.CreateDatabaseObject();
			// Set after the base has filled the record, so it overrides any value the base put
			// there; the uncomposed subclass sets the same flag to false.
			baseCorrespondence.Importeddocumentpack = true;
			return baseCorrespondence;
		}

		public static RegisteredComposedCorrespondence CreateFromDatabaseObject(DbRegisteredCorrespondance record, CcmConfiguration config)
		{
			if (record == null)
				throw new ArgumentNullException("record");
			// A null config, cache, correspondence-type cache or channel cache is reported as
			// ArgumentNullException for "config", before any field of the record is read.
			if (config == null || config.Cache == null || config.Cache.CorrespondenceType == null || config.Cache.Channel == null)
				throw new ArgumentNullException("config");
			var result = new RegisteredComposedCorrespondence();
			result.FillFromDatabaseObject(record, config);
			return result;
		}
	}
}
