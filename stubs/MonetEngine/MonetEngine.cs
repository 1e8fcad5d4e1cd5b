// Stand-in for the document engine's command switch (MonetEngine.MonetEngine); a plain stand-in, not the engine.
namespace MonetEngine
{
	public static class MonetEngine
	{
		private static int _pauseCount;

		// Pauses nest: commands run again once every pause has been resumed.
		public static bool AllCommandsPaused
		{
			get { return _pauseCount > 0; }
		}

		public static void PauseAllCommands()
		{
			_pauseCount++;
		}

		public static void ResumeAllCommands()
		{
			if (_pauseCount > 0)
				_pauseCount--;
		}
	}
}
