// Stand-in for the document engine's colour-profile list (MonetFramework); a plain stand-in, not the engine.
using System.Collections;

namespace MonetFramework
{
	public class ColorListDataObject
	{
		public string GUID_String { get; set; }
	}

	public static class ColorProperty
	{
		// The colour profiles are engine data that the stand-in does not have: the list is empty.
		public static IEnumerable ColorProfileInfos { get; } = new ColorListDataObject[0];
	}
}

namespace MonetFramework.PredefinedColors
{
	public class BrushDesc
	{
		public System.Windows.Media.SolidColorBrush Brush { get; set; }
	}
}
