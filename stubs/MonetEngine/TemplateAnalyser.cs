// Stand-in for the document engine's template analyser (MonetEngine); a plain stand-in, not the engine. The native
// analyser reads the layout XML form that MonetDocument opens (root element ID_DOCUMENT), the elements that
// XMLTemplateAnalyser reads: fonts are the fontname elements, graphic links the pathlink and PhotoPathLink elements,
// texts the text and Text elements (fontname, pathlink and text only with Type="String"); the size, in inches, is the
// width and height of the first canvas (ID_CANVAS Index="0", Property/width and height, in points) over the document's
// ID_DOCUMENT/Property/documentunits, the orientation ID_DOCUMENT/Property/printorientationisportrait.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;

namespace MonetEngine
{
	public interface ITemplateAnalyser
	{
		bool Open(string path);
		bool Close();
		bool GetFonts(ref List<string> fonts);
		bool GetGraphics(ref List<string> graphics);
		bool GetTexts(ref List<string> texts);
		bool GetLayoutSize(ref Size size);
		bool GetIsPortraitLayout(ref bool isPortrait);
	}

	// Open is false for a missing file and for one that is not layout XML; each query then answers false.
	public class NativeTemplateAnalyser : ITemplateAnalyser
	{
		XmlDocument _doc;

		public bool Open(string path)
		{
			_doc = null;
			if (!File.Exists(path))
				return false;
			XmlDocument doc = new XmlDocument { XmlResolver = null };
			try
			{
				doc.Load(path);
			}
			catch (XmlException)
			{
				return false;
			}
			if (doc.DocumentElement?.Name != "ID_DOCUMENT")
				return false;
			_doc = doc;
			return true;
		}

		public bool Close()
		{
			_doc = null;
			return true;
		}

		IEnumerable<XmlElement> Elements(string name) => name == null ? Enumerable.Empty<XmlElement>() : _doc.GetElementsByTagName(name).OfType<XmlElement>();

		// The texts of the typed elements (only those with Type="String"), then of the plain ones, each once (ignoring case).
		bool Values(ref List<string> values, string typed, string plain = null)
		{
			if (_doc == null)
				return false;
			values = Elements(typed).Where(e => e.GetAttribute("Type") == "String").Concat(Elements(plain))
				.Select(e => e.InnerText).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
			return true;
		}

		public bool GetFonts(ref List<string> fonts) => Values(ref fonts, "fontname");

		public bool GetGraphics(ref List<string> graphics) => Values(ref graphics, "pathlink", "PhotoPathLink");

		public bool GetTexts(ref List<string> texts) => Values(ref texts, "text", "Text");

		static bool Number(XmlNode node, string path, out double value)
			=> double.TryParse(node?.SelectSingleNode(path)?.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

		public bool GetLayoutSize(ref Size size)
		{
			XmlNode canvas = _doc?.SelectSingleNode("//ID_CANVAS[@Index='0']/Property");
			if (!Number(_doc, "ID_DOCUMENT/Property/documentunits", out double units) || units <= 0
				|| !Number(canvas, "width", out double width) || !Number(canvas, "height", out double height))
				return false;
			size = new Size(width / units, height / units);
			return true;
		}

		public bool GetIsPortraitLayout(ref bool isPortrait)
		{
			if (!bool.TryParse(_doc?.SelectSingleNode("ID_DOCUMENT/Property/printorientationisportrait")?.InnerText, out bool portrait))
				return false;
			isPortrait = portrait;
			return true;
		}
	}

	public static class TemplateAnalyserHelper
	{
		// The style stream is the engine's own binary format; the stand-in does not read it and finds no font name.
		public static string GetFontNameFromStylePropSetStream(string stream)
		{
			return null;
		}
	}
}
