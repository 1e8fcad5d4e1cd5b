// Stand-in for the document engine's template analyser (MonetEngine); a plain stand-in, not the engine: it reads no template format.
using System.Collections.Generic;
using System.IO;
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

	// Opens a file that exists and keeps its path; the native format is the engine's, so every query answers false.
	public class NativeTemplateAnalyser : ITemplateAnalyser
	{
		private string _path;

		public bool Open(string path)
		{
			_path = File.Exists(path) ? path : null;
			return _path != null;
		}

		public bool Close()
		{
			_path = null;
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
