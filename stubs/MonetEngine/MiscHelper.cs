// Stand-in for the document engine's special-character helper (MonetEngine.MiscHelper); a stand-in, not the engine.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace MonetEngine
{
	public static class MiscHelper
	{
		public class SpecialKeystrokeDesc
		{
			public char Keystroke { get; set; }
			public string Description { get; set; }

			public override string ToString()
			{
				return Keystroke + "  " + Description;
			}
		}

		// The printable Latin-1 symbols and letters, then common typographic marks.
		public static IEnumerable GetSpecialCharArray()
		{
			return Enumerable.Range(0xA1, 0x5F).Where(c => c != 0xAD).Select(c => (char)c)
				.Concat("\u2013\u2014\u2018\u2019\u201C\u201D\u2020\u2021\u2022\u2026\u2030\u20AC\u2122").ToList();
		}

		public static SpecialKeystrokeDesc[] GetSpecialKeystrokes()
		{
			var keys = new List<SpecialKeystrokeDesc>();
			foreach (string s in new[] { "\u2014Em dash", "\u2013En dash", "\u2018Left single quote", "\u2019Right single quote",
				"\u201CLeft double quote", "\u201DRight double quote", "\u2022Bullet", "\u2026Ellipsis", "\u00A9Copyright",
				"\u00AERegistered", "\u2122Trademark", "\u00B0Degree", "\u00A7Section", "\u00B6Paragraph", "\u20ACEuro" })
				keys.Add(new SpecialKeystrokeDesc { Keystroke = s[0], Description = s.Substring(1) });
			return keys.ToArray();
		}
	}
}
