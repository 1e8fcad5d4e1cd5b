// Stand-in for the document engine's application object (MonetFramework.MonetApplication); a plain stand-in, not the engine.
using System.Collections.Generic;
using System.Windows;
using MonetEngine;

namespace MonetFramework
{
	public interface IViewEventConsumer
	{
		void ConnectEvent(MonetView view);
		void DisconnectEvent(MonetView view);
	}

	public class MonetApplication
	{
		public delegate void OnActiveViewChangedDelegate(MonetView view);

		public static MonetApplication Me { get; } = new MonetApplication();

		public event OnActiveViewChangedDelegate ActiveViewChanged;

		// The engine asks the shell for a new calendar's dates through this; the stand-in reads no calendar, so it never asks.
		public delegate void FeedCalendarDateDelegate(MonetData.Enum.CalendarSubType calType, out System.DateTime startDate, out System.DateTime endDate, out System.DayOfWeek startingDayOfWeek);
		public event FeedCalendarDateDelegate FeedCalendarDate;

		public Window MainWindow { get; set; }

		internal readonly List<MonetView> Views = new List<MonetView>();
		private readonly List<IViewEventConsumer> _consumers = new List<IViewEventConsumer>();
		private object _contextMenuManager;
		private MonetView _activeView;

		private MonetApplication()
		{
		}

		// Setting the active view disconnects the consumers from the old view and connects them to the new one.
		public MonetView ActiveView
		{
			get { return _activeView; }
			set
			{
				if (value == _activeView)
					return;
				if (_activeView != null)
					foreach (IViewEventConsumer c in _consumers.ToArray())
						c.DisconnectEvent(_activeView);
				_activeView = value;
				if (_activeView != null)
					foreach (IViewEventConsumer c in _consumers.ToArray())
						c.ConnectEvent(_activeView);
				ActiveViewChanged?.Invoke(_activeView);
			}
		}

		public void AddViewEventConsumer(IViewEventConsumer consumer)
		{
			if (consumer == null || _consumers.Contains(consumer))
				return;
			_consumers.Add(consumer);
			if (_activeView != null)
				consumer.ConnectEvent(_activeView);
		}

		public void RemoveViewEventConsumer(IViewEventConsumer consumer)
		{
			if (_consumers.Remove(consumer) && _activeView != null)
				consumer.DisconnectEvent(_activeView);
		}

		// Kept only: the stand-in view opens no context menu of its own, so it never asks the manager for one.
		public void RegisterContextMenuManager(object manager)
		{
			_contextMenuManager = manager;
		}
	}
}
