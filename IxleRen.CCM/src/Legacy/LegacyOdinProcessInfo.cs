using System;
using System.Xml.Serialization;

namespace IxleRen.CCM.Legacy
{
	/// <summary>
	/// This class must be serializable with the XmlSerializer. Its serialized form
	/// will be imported into an "OdinProcessDB" XML document.
	/// As the XmlSerializer requires a default (parameterless) constructor, make sure
	/// to set the required default values in the default constructor.
	/// </summary>
	[Serializable]
	[XmlRoot("process")]
	public sealed class LegacyOdinProcessInfo
	{
		[XmlAttribute("id")]
		public string Id { get; set; }

		[XmlAttribute("bundlename")]
		public string BundleName { get; set; }

		[XmlAttribute("requestref")]
		public string RequestRef { get; set; }

		[XmlAttribute("bundleoid")]
		public string BundleOId { get; set; }

		[XmlAttribute("doccount")]
		public int BundleDocCount { get; set; }

		[XmlAttribute("systemname")]
		public string SystemOId { get; set; }

		[XmlAttribute("type")]
		public string Type { get; set; }

		[XmlAttribute("title")]
		public string Title { get; set; }

		[XmlAttribute("createby")]
		public string CreateBy { get; set; }

		[XmlAttribute("createat")]
		public DateTime CreateAt { get; set; }

		/// <summary>
		/// Values above 999 are clamped to 999 rather than rejected, so 1500 is stored as 999.
		/// </summary>
		[XmlAttribute("holdtime")]
		public ushort HoldTime
		{
			get
			{
				return _holdTime;
			}
			set
			{
				_holdTime = value > 999 ? (ushort)999 : value;
			}
		}

		/// <summary>
		/// Values above 9999 are clamped, so 12000 becomes 9999.
		/// </summary>
		[XmlAttribute("priority")]
		public ushort Priority
		{
			get
			{
				return _priority;
			}
			set
			{
				_priority = value > 9999 ? (ushort)9999 : value;
			}
		}

		[XmlAttribute("filtername")]
		public string FilterName { get; set; }

		/// <summary>
		/// IsNullable is false, so a null array is left out entirely instead of written as nil.
		/// </summary>
		[XmlArray("docs", IsNullable = false)]
		[XmlArrayItem("doc", Type = typeof(LegacyOdinProcessDocumentInfo))]
		public LegacyOdinProcessDocumentInfo[] Documents
		{
			get
			{
				return _fDocuments;
			}
			set
			{
				_fDocuments = value;
			}
		}

		public LegacyOdinProcessInfo()
		{
			// Set through the property, so it passes the clamp; 255 is below 9999 and kept.
			Priority = 255;
		}

		private LegacyOdinProcessDocumentInfo[] _fDocuments = null;

		private ushort _holdTime = 0;
		private ushort _priority = 0;
	}
}
