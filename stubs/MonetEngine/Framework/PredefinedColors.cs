// Stand-in for the document engine's predefined colours (MonetFramework); a plain stand-in, not the engine: the palette is the framework's named colours, transparent first.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace MonetFramework.PredefinedColors
{
	public class BrushDesc
	{
		public System.Windows.Media.SolidColorBrush Brush { get; set; }

		public static List<BrushDesc> Palette { get; } = typeof(Colors).GetProperties()
			.Select(p => (Color)p.GetValue(null, null)).OrderBy(c => c != Colors.Transparent)
			.Select(c => new BrushDesc { Brush = new SolidColorBrush(c) }).ToList();
	}
}
