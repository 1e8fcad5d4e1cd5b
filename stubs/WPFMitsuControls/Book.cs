// Stand-in for the WPFMitsuControls book (a small working replacement, written from its callers): an ItemsControl
// that shows its items as the pages of a booklet, one sheet of two facing pages at a time.
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace WPFMitsuControls
{
    [TemplatePart(Name = "PART_Left", Type = typeof(ContentPresenter))]
    [TemplatePart(Name = "PART_Right", Type = typeof(ContentPresenter))]
    public class Book : ItemsControl
    {
        private ContentPresenter _left;
        private ContentPresenter _right;

        static Book()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Book), new FrameworkPropertyMetadata(typeof(Book)));
        }

        // Sheet 0 shows the first page on the right, sheet k the pages 2k-1 and 2k, the last sheet the last page.
        public int CurrentSheetIndex { get; private set; }

        public event EventHandler PageChanged;

        private int SheetCount
        {
            get { return Items.Count / 2 + 1; }
        }

        public void AnimateToNextPage(bool fromTop, int duration)
        {
            Turn(CurrentSheetIndex + 1, _left, duration);
        }

        public void AnimateToPreviousPage(bool fromTop, int duration)
        {
            Turn(CurrentSheetIndex - 1, _right, duration);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _left = GetTemplateChild("PART_Left") as ContentPresenter;
            _right = GetTemplateChild("PART_Right") as ContentPresenter;
            ShowSheet();
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            CurrentSheetIndex = Math.Min(CurrentSheetIndex, SheetCount - 1);
            ShowSheet();
        }

        // The page that turns over unfolds from the spine.
        private void Turn(int sheet, ContentPresenter page, int duration)
        {
            if (sheet < 0 || sheet >= SheetCount)
                return;
            CurrentSheetIndex = sheet;
            ShowSheet();
            if (page != null)
            {
                ScaleTransform fold = new ScaleTransform();
                page.RenderTransformOrigin = new Point(page == _left ? 1 : 0, 0.5);
                page.RenderTransform = fold;
                fold.BeginAnimation(ScaleTransform.ScaleXProperty, new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(duration)));
            }
            PageChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ShowSheet()
        {
            Show(_left, 2 * CurrentSheetIndex - 1);
            Show(_right, 2 * CurrentSheetIndex);
        }

        private void Show(ContentPresenter page, int index)
        {
            if (page == null)
                return;
            page.ContentTemplate = ItemTemplate;
            page.ContentTemplateSelector = ItemTemplateSelector;
            page.Content = index >= 0 && index < Items.Count ? Items[index] : null;
        }
    }
}
