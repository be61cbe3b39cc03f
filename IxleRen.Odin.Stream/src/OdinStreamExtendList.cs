using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace IxleRen.Odin.Stream
{
	/// <summary>
	/// The kind of page a text of the extend list is for; each kind has a landscape variant three
	/// places further on.
	/// </summary>
	public enum OdinStreamExtendListType
	{
		Default = 0,
		StackCoverPage = 1,
		EnvelopeCoverPage = 2,
		DefaultLandscape = 3,
		StackCoverPageLandscape = 4,
		EnvelopeCoverPageLandscape = 5
	}

	/// <summary>
	/// The extended text of a stream: from a lookup table whose keys are the names of
	/// OdinStreamExtendListType, a text per kind of page; {Name} in a text stands for the stream
	/// property of that name. The text of the page's kind is written on the page.
	/// </summary>
	public class OdinStreamExtendList
	{
		private readonly Dictionary<OdinStreamExtendListType, string> fTexts = new Dictionary<OdinStreamExtendListType, string>();

		public void Initialize(Dictionary<string, string> items)
		{
			fTexts.Clear();
			foreach (KeyValuePair<string, string> item in items)
			{
				OdinStreamExtendListType type;
				if (Enum.TryParse(item.Key, true, out type))
				{
					fTexts[type] = item.Value;
				}
			}
		}

		public void WriteOutput(OdinStreamExtendListType type, OdinXmlStreamPage page, OdinStreamInfo info)
		{
			string text;
			if (fTexts.TryGetValue(type, out text))
			{
				page.ExtendedText = Regex.Replace(text, @"\{(\w+)\}", m => Convert.ToString(info.GetProperty(m.Groups[1].Value), CultureInfo.InvariantCulture));
			}
		}
	}
}
