using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxleRen.Common.Types;
using IxleRen.Common.Types.CcmDbAccess;
using IxleRen.Common.Utils;
using Newtonsoft.Json;
using File = System.IO.File;

namespace IxleRen.CCM
{
	public class RegisteredUncomposedCorrespondence : RegisteredCorrespondence
	{
		private static readonly Func<XElement, long, CcmContext, RequestType, RegisteredUncomposedCorrespondence> Creator = (element, requestId, context, type) =>
		{
			var r = new RegisteredUncomposedCorrespondence();
			r.Initialize(element, requestId, context, type);
			return r;
		};

		private List<string> _optionalDocuments;
		private List<XElement> _dataBackbone;

		/// <summary>
		/// Whether the correspondence has an associated imports file.
		/// </summary>
		public bool HasImports { get; private set; }

		/// <summary>
		/// Gets the associated OptionalDocuments, which contain the pre-resolved names of optional documents that have been toggled for this correspondence.
		/// </summary>
		/// <remarks>
		/// These names have been checked against the possibilities configured in the solution, but not (yet) against e.g. operation mode or brand overrides.
		/// </remarks>
		public IReadOnlyList<string> OptionalDocuments { get; private set; }

		public IReadOnlyList<XElement> DataBackbone { get; private set; }

		protected RegisteredUncomposedCorrespondence()
		{
			_optionalDocuments = new List<string>();
			OptionalDocuments = _optionalDocuments;
			_dataBackbone = new List<XElement>();
			DataBackbone = _dataBackbone;
		}

		protected override void Initialize(XElement element, long requestId, CcmContext context, RequestType type)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			base.Initialize(element, requestId, context, type);

			XElement backbone = element.RequiredElement(CcmNamespaces.Ccm + "DataBackbone");
			_dataBackbone.AddRange(backbone.Elements());
			// An empty DataBackbone element is rejected. Only its direct child elements count.
			if(DataBackbone.Count == 0)
				throw new XmlProcessException(element, "No databackbone content provided.");
			
			XElement od = element.Element(CcmNamespaces.Ccm + "OptionalDocuments");
			if (od != null)
				_optionalDocuments.XmlFill(od.Elements(CcmNamespaces.Ccm + "OptionalDocument"), (el, ix) => el.Value);

			XElement id = element.Element(CcmNamespaces.Ccm + "ImportDocuments");
			HasImports = id != null;
			if (HasImports)
			{
				var file = System.IO.Path.Combine(context.Config.Settings.StorageFolder, StorageLocation.ImportsFile(RequestId, Id));
				// The imports folder is only created in debug mode. Otherwise it must already
				// exist or Save fails.
				if (context.Debug)
				{
					var folder = System.IO.Path.GetDirectoryName(file);
					if(folder != null && !System.IO.Directory.Exists(folder))
						System.IO.Directory.CreateDirectory(folder);
				}
				// Only the first child of ImportDocuments is saved. Its presence alone sets
				// HasImports, and ToXml reloads the saved file.
				var ifile = id.RequiredFirstElement();
				ifile.Save(file);
			}
		}

		public static RegisteredUncomposedCorrespondence Create(XElement element, long requestId, CcmContext context, RequestType type)
		{
			return XmlUtils.WrapCreation(Creator, element, requestId, context, type);
		}

		/// <summary>
		/// Adapt the base data to match the expectations of the uncomposed correspondence
		/// </summary>
		/// <returns>A database object with value overrides for an uncomposed correspondence</returns>
		public override DbRegisteredCorrespondance CreateDatabaseObject()
		{
			var baseCorrespondence = base.CreateDatabaseObject();
			baseCorrespondence.Importdocumentsfile = HasImports;
			baseCorrespondence.Importeddocumentpack = false;
			// Both lists are stored as JSON using the shared serializer settings, and
			// CreateFromDatabaseObject reads them back with the same settings.
			baseCorrespondence.Optionaldocuments = JsonConvert.SerializeObject(OptionalDocuments, DbBom.JsonSerializerSettings);
			baseCorrespondence.DataBackbone = JsonConvert.SerializeObject(DataBackbone, DbBom.JsonSerializerSettings);
			return baseCorrespondence;
		}

		public static new RegisteredUncomposedCorrespondence CreateFromDatabaseObject(DbRegisteredCorrespondance record, CcmConfiguration config)
		{
			if (record == null)
				throw new ArgumentNullException("record");
			if (config == null || config.Cache == null || config.Cache.CorrespondenceType == null || config.Cache.Channel == null)
				throw new ArgumentNullException("config");
			var result = new RegisteredUncomposedCorrespondence();
			// Guards the field initialisation done in the constructor before the fields are
			// replaced from the record.
			if(result._optionalDocuments == null || result._dataBackbone == null)
				throw new InvalidOperationException(string.Format("New RegisteredUncomposedCorrespondence for correspondence with ID {0} has uninitialized fields", record.Id));
			result.FillFromDatabaseObject(record, config);
			result.HasImports = record.Importdocumentsfile;
			result.OptionalDocuments = result._optionalDocuments = JsonConvert.DeserializeObject<List<string>>(record.Optionaldocuments, DbBom.JsonSerializerSettings);
			result.DataBackbone = result._dataBackbone = JsonConvert.DeserializeObject<List<XElement>>(record.DataBackbone, DbBom.JsonSerializerSettings);
			// Only a null backbone is rejected here, so an empty JSON array is accepted, unlike
			// the check done when reading XML.
			if (result._dataBackbone == null)
				throw new CcmException("Database record for correspondence with ID {0} has no DataBackbone", record.Id);
			return result;
		}


		/// <summary>
		/// Serializes the uncomposed correspondence into the format used by exports.
		/// </summary>
		/// <remarks>
		/// Note that this does not serialize data that would normally be readily available in any Odin configuration through supplied keys,
		/// such as requested brand or requested correspondence type, which are differential to the type of request.
		/// However, when applied on the import side, we allow these values to be overridden by the request content.
		/// </remarks>
		public override XElement ToXml(CcmContext context)
		{
			var result = base.ToXml(context);
			var docpack = result.RequiredElement(CcmNamespaces.Ccm + "DocumentPackTemplate");
			// AddBeforeSelf ignores null, so an empty optional list or missing imports adds no
			// element. Elements added before the template keep their order.
			docpack.AddBeforeSelf(_optionalDocuments.Count == 0 ? null :
				new XElement(CcmNamespaces.Ccm + "OptionalDocuments", _optionalDocuments.Select(doc => new XElement(CcmNamespaces.Ccm + "OptionalDocument", doc))));
			docpack.AddBeforeSelf(HasImports ? 
				new XElement(CcmNamespaces.Ccm + "ImportDocuments", XDocument.Load(System.IO.Path.Combine(context.Config.Settings.StorageFolder, StorageLocation.ImportsFile(RequestId, Id))).Root) : null);
			// Each element is copied, so the returned XML does not take over the stored backbone
			// nodes.
			docpack.AddAfterSelf(new XElement(CcmNamespaces.Ccm + "DataBackbone", _dataBackbone.Select(el => new XElement(el))));
			return result;
		}
	}
}
