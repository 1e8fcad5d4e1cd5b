// Stand-in for the document engine's preview views (MonetEngine.MonetPreviewView, MonetPrintPreview); plain stand-ins, not the engine.
// Real WPF elements that draw nothing.
using System.Windows;
using System.Windows.Media;
using MonetData.Enum;
using MonetEngine.Controller;

namespace MonetEngine
{
	// The preview works on its own view over the document, which is not registered with the application.
	public class MonetPreviewView : FrameworkElement
	{
		private readonly MonetView _view;

		// The preview type says what the engine would draw; the stand-in draws nothing.
		private MonetPreviewView(MonetDocument document, PreviewType type)
		{
			_view = new MonetView(document);
		}

		public static MonetPreviewView CreatePreview(MonetDocument document, PreviewType type)
		{
			return new MonetPreviewView(document, type);
		}

		public CalendarController CalendarController => _view.CalendarController;
		public CustomizeColorController CustomizeColorController => _view.CustomizeColorController;
		public CustomizeSpecialEffectController CustomizeSpecialEffectController => _view.CustomizeSpecialEffectController;
		public ColorEffectController ColorEffectController => _view.ColorEffectController;
		public DimensionsController DimensionsController => _view.DimensionsController;

		// The stand-in draws no workspace.
		public void SetWorkspaceRadialGradient(Color start, Color end)
		{
		}

		// The calendar changes made on the preview's own copy of the selected calendar go to the active view's calendar, as one edit.
		public void CommitCalendarChanges()
		{
			_view.CalendarController.Commit();
		}
	}

	// Pages through the printed sheets; printing and drawing them is not done.
	public class MonetPrintPreview : FrameworkElement
	{
		private MonetView _view;
		private int _page;

		public MonetPrintPreview(MonetView view)
		{
			_view = view;
		}

		// The sheets the print would take (PrinterController.SheetCount).
		public int GetPageCount()
		{
			return _view == null ? 0 : PrinterController.SheetCount(_view.Document);
		}

		public bool CanNextPage()
		{
			return _page + 1 < GetPageCount();
		}

		public bool CanPrevPage()
		{
			return _page > 0 && GetPageCount() > 0;
		}

		public void GoNextPage()
		{
			if (CanNextPage())
				_page++;
		}

		public void GoPrevPage()
		{
			if (CanPrevPage())
				_page--;
		}

		// Would redraw the preview; the stand-in draws nothing.
		public void Invalidate()
		{
			InvalidateVisual();
		}

		public void ClosePreviewView()
		{
			_view = null;
			_page = 0;
		}

		// The stand-in draws no workspace.
		public void SetWorkspaceRadialGradient(Color start, Color end)
		{
		}
	}
}
