using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using IxleRen.Common.Utils;

namespace IxleRen.Common.PropertyEditors
{
	/// <summary>
	/// Converter of the encoding of an Odin e-mail: the standard values are the names of the encodings this machine
	/// knows; a name, display name or code page is taken (as <see cref="EncodingUtil.GetEncoding"/> reads it at run
	/// time) and stored under the encoding's name. An empty text stays empty (the default encoding).
	/// </summary>
	public class OdinEncodingTypeConverter : StringConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(Encoding.GetEncodings().Select(e => e.Name).Distinct(StringComparer.OrdinalIgnoreCase)
				.OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToArray());
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text != null)
			{
				text = text.Trim();
				if (text.Length == 0)
				{
					return text;
				}
				Encoding encoding = EncodingUtil.GetEncoding(text);
				EncodingInfo info = Encoding.GetEncodings().FirstOrDefault(e => e.CodePage == encoding.CodePage);
				return info != null ? info.Name : encoding.WebName;
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
}
