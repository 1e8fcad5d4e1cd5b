// Stand-in for the document engine's template analyser (MonetEngine); a plain stand-in, not the engine: it reads no template format.
using System.Collections.Generic;
using System.Windows;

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

	// The native format is the engine's: Open reports that it cannot read the file, so the caller reports it as
	// not analysed, and every query answers false.
	public class NativeTemplateAnalyser : ITemplateAnalyser
	{
		public bool Open(string path)
		{
			return false;
		}

		public bool Close()
		{
			return true;
		}

		public bool GetFonts(ref List<string> fonts) { return false; }

		public bool GetGraphics(ref List<string> graphics) { return false; }

		public bool GetTexts(ref List<string> texts) { return false; }

		public bool GetLayoutSize(ref Size size) { return false; }

		public bool GetIsPortraitLayout(ref bool isPortrait) { return false; }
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
