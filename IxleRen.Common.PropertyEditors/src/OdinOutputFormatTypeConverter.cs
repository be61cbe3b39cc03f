using System.ComponentModel;
using System.Globalization;
using System.Linq;
using IxleRen.Common.Types;

namespace IxleRen.Common.PropertyEditors
{
	/// <summary>
	/// Converter of the output format of an Odin conversion, which the conversion uses as the extension of the file
	/// it writes: the standard values are the file formats of <see cref="OdinDocumentType"/> (pdf, tiff, xps). A typed
	/// format is taken in lower case and without a leading dot.
	/// </summary>
	public class OdinOutputFormatTypeConverter : StringConverter
	{
		private static readonly OdinDocumentType[] FileFormats = { OdinDocumentType.PDF, OdinDocumentType.TIFF, OdinDocumentType.XPS };

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(FileFormats.Select(f => f.ToString().ToLowerInvariant()).ToArray());
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text != null)
			{
				return text.Trim().TrimStart('.').ToLowerInvariant();
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
}
