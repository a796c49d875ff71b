using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace JaldeNia.Strings
{
	/// <summary>
	/// Stores a list of strings as one text: each item between an opening and a closing tag of the
	/// name <see cref="TagName"/> (for example "&lt;tf&gt;дом&lt;/tf&gt;&lt;tf&gt;дома&lt;/tf&gt;"), with
	/// "&amp;", "&lt;" and "&gt;" inside the items escaped.
	/// </summary>
	public class SimpleListSerializer
	{
		/// <summary>
		/// The name of the tag around each item.
		/// </summary>
		public string TagName { get; set; }

		/// <summary>
		/// Writes the list as text.
		/// </summary>
		public string Serialize(List<string> list)
		{
			if (list == null)
				throw new ArgumentNullException("list");
			if (string.IsNullOrEmpty(TagName))
				throw new InvalidOperationException("The tag name is not set.");

			StringBuilder sb = new StringBuilder();
			foreach (string item in list)
			{
				sb.Append('<').Append(TagName).Append('>');
				sb.Append((item ?? string.Empty).Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;"));
				sb.Append("</").Append(TagName).Append('>');
			}
			return sb.ToString();
		}

		/// <summary>
		/// Reads back a list written by <see cref="Serialize"/>; an empty text gives an empty list.
		/// </summary>
		public List<string> Deserialize(string text)
		{
			if (string.IsNullOrEmpty(TagName))
				throw new InvalidOperationException("The tag name is not set.");

			List<string> list = new List<string>();
			if (string.IsNullOrEmpty(text))
				return list;

			string tag = Regex.Escape(TagName);
			foreach (Match m in Regex.Matches(text, "<" + tag + ">(.*?)</" + tag + ">", RegexOptions.Singleline))
			{
				list.Add(m.Groups[1].Value.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&"));
			}
			return list;
		}
	}
}
