// Stand-in for the document engine's view kinds (MonetEngine.Graphics); a plain stand-in, not the engine.
namespace MonetEngine.Graphics
{
	public static class View
	{
		public enum ViewType { FlatView }
	}
}
