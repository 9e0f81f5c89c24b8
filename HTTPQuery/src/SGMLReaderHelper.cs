using System;
using System.IO;
using HtmlAgilityPack;

namespace HTTPQuery
{
	/// <summary>
	/// Turns HTML into well formed XHTML
	/// </summary>
	public class SGMLReaderHelper
	{
		//title and textarea hold text, not CDATA
		static SGMLReaderHelper()
		{
			HtmlNode.ElementsFlags.Remove("title");
			HtmlNode.ElementsFlags.Remove("textarea");
		}

		public string ProcessString(string sHTML)
		{
			HtmlDocument oDoc = new HtmlDocument();
			oDoc.OptionOutputAsXml = true;
			oDoc.LoadHtml(sHTML);

			StringWriter oWriter = new StringWriter();
			oDoc.Save(oWriter);
			return oWriter.ToString();
		}
	}
}
