using System;
using System.ComponentModel;
using System.Globalization;

namespace IxleRen.Common.PropertyEditors
{
	/// <summary>
	/// <see cref="ExclusiveStringConverter"/> for long values (an XML configuration, the rows of a grid): the grid
	/// shows only the start of the first line; the value itself is left whole.
	/// </summary>
	public class ExclusiveShortStringConverter : ExclusiveStringConverter
	{
		/// <summary>
		/// Number of characters shown before the text is cut.
		/// </summary>
		public const int MaxLength = 40;

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			string text = value as string;
			if (destinationType == typeof(string) && text != null)
			{
				int end = text.IndexOfAny(new[] { '\r', '\n' });
				string line = end < 0 ? text : text.Substring(0, end);
				if (line.Length > MaxLength)
				{
					line = line.Substring(0, MaxLength);
				}
				return line.Length < text.Length ? line + "..." : line;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
