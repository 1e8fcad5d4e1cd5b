// Stand-in for the document engine's application object (MonetFramework.MonetApplication); a plain stand-in, not the engine.
// It keeps the views and the active view, and asks the shell for the dates of the calendars a layout opens with.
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

		// The engine asks the shell for a calendar's dates through this when it opens a calendar layout (MonetDocument); its
		// calendar inserts bring their dates with them (the shell asks the user before inserting).
		public delegate void FeedCalendarDateDelegate(MonetData.Enum.CalendarSubType calType, out System.DateTime startDate, out System.DateTime endDate, out System.DayOfWeek startingDayOfWeek);
		public event FeedCalendarDateDelegate FeedCalendarDate;

		// The calendar takes the dates the shell gives for its kind; with no one to ask it keeps its own.
		internal void AskCalendarDates(MonetData.ObjectProperty.ElementProperty.MonetCalendar calendar)
		{
			if (FeedCalendarDate == null)
				return;
			FeedCalendarDate(calendar.CalendarType, out System.DateTime start, out System.DateTime end, out System.DayOfWeek firstDay);
			calendar.StartDate = start;
			calendar.EndDate = end;
			calendar.SysStartingDayOfWeek = firstDay;
		}

		public Window MainWindow { get; set; }

		internal readonly List<MonetView> Views = new List<MonetView>();
		private readonly List<IViewEventConsumer> _consumers = new List<IViewEventConsumer>();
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

		// Nothing to keep: the manager gives each new view its menu itself (through MonetView.ViewCreated).
		public void RegisterContextMenuManager(object manager)
		{
		}
	}
}
