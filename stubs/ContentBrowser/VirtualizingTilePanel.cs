// Stand-in for the content browser's tile panel (Telranix.ContentBrowser.Extension.Misc): a small
// working replacement. Items are laid out as equal tiles in rows that fill the width, scrolled
// vertically; only the rows in view get containers. The tile size is the first item's desired size.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Telranix.ContentBrowser.Extension.Misc
{
    public class VirtualizingTilePanel : VirtualizingPanel, IScrollInfo
    {
        Size _tile = new Size(1, 1), _extent, _viewport;
        Point _offset;
        readonly TranslateTransform _transform = new TranslateTransform();

        public VirtualizingTilePanel() { RenderTransform = _transform; }

        int Columns(double width) { return Math.Max(1, (int)(width / _tile.Width)); }

        protected override Size MeasureOverride(Size available)
        {
            ItemsControl owner = ItemsControl.GetItemsOwner(this);
            int count = owner == null ? 0 : owner.Items.Count;
            UIElementCollection children = InternalChildren;   // makes the generator ready
            IItemContainerGenerator generator = ItemContainerGenerator;
            if (count > 0 && InternalChildren.Count == 0)
                Realize(generator, 0, 0);
            if (InternalChildren.Count > 0)
            {
                InternalChildren[0].Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                Size first = InternalChildren[0].DesiredSize;
                if (first.Width > 0 && first.Height > 0) _tile = first;
            }
            double width = double.IsInfinity(available.Width) ? _tile.Width * Math.Max(1, count) : available.Width;
            int columns = Columns(width);
            int rows = (count + columns - 1) / columns;
            UpdateScroll(new Size(columns * _tile.Width, rows * _tile.Height), new Size(width, double.IsInfinity(available.Height) ? rows * _tile.Height : available.Height));

            int firstIndex = Math.Min(count, (int)(_offset.Y / _tile.Height) * columns);
            int lastIndex = Math.Min(count - 1, (int)Math.Ceiling((_offset.Y + _viewport.Height) / _tile.Height) * columns - 1);
            for (int i = InternalChildren.Count - 1; i >= 0; i--)   // drop containers out of view
            {
                int index = generator.IndexFromGeneratorPosition(new GeneratorPosition(i, 0));
                if (index < firstIndex || index > lastIndex)
                {
                    generator.Remove(new GeneratorPosition(i, 0), 1);
                    RemoveInternalChildRange(i, 1);
                }
            }
            if (lastIndex >= firstIndex) Realize(generator, firstIndex, lastIndex);
            return new Size(double.IsInfinity(available.Width) ? _extent.Width : available.Width, _viewport.Height);
        }

        void Realize(IItemContainerGenerator generator, int first, int last)
        {
            GeneratorPosition start = generator.GeneratorPositionFromIndex(first);
            int childIndex = start.Offset == 0 ? start.Index : start.Index + 1;
            using (generator.StartAt(start, GeneratorDirection.Forward, true))
                for (int i = first; i <= last; i++, childIndex++)
                {
                    var child = (UIElement)generator.GenerateNext(out bool isNew);
                    if (isNew)
                    {
                        if (childIndex >= InternalChildren.Count) AddInternalChild(child); else InsertInternalChild(childIndex, child);
                        generator.PrepareItemContainer(child);
                    }
                    child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                }
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            int columns = Columns(_viewport.Width);
            IItemContainerGenerator generator = ItemContainerGenerator;
            for (int i = 0; i < InternalChildren.Count; i++)
            {
                int index = generator.IndexFromGeneratorPosition(new GeneratorPosition(i, 0));
                InternalChildren[i].Arrange(new Rect(index % columns * _tile.Width, index / columns * _tile.Height, _tile.Width, _tile.Height));
            }
            return finalSize;
        }

        protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
        {
            if (args.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove
                || args.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace
                || args.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Move)
                RemoveInternalChildRange(args.Position.Index, args.ItemUICount);
            if (args.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset) SetVerticalOffset(0);
        }

        protected override void BringIndexIntoView(int index) { MakeVisible(index); }

        /// <summary>Scrolls so that the item at the given index is in view.</summary>
        public void MakeVisible(int index)
        {
            double top = index / Columns(_viewport.Width) * _tile.Height;
            if (top < _offset.Y) SetVerticalOffset(top);
            else if (top + _tile.Height > _offset.Y + _viewport.Height) SetVerticalOffset(top + _tile.Height - _viewport.Height);
        }

        void UpdateScroll(Size extent, Size viewport)
        {
            if (extent == _extent && viewport == _viewport) return;
            _extent = extent; _viewport = viewport;
            _offset.Y = Math.Max(0, Math.Min(_offset.Y, _extent.Height - _viewport.Height));
            _transform.Y = -_offset.Y;
            ScrollOwner?.InvalidateScrollInfo();
        }

        public bool CanHorizontallyScroll { get; set; }
        public bool CanVerticallyScroll { get; set; }
        public double ExtentWidth => _extent.Width;
        public double ExtentHeight => _extent.Height;
        public double ViewportWidth => _viewport.Width;
        public double ViewportHeight => _viewport.Height;
        public double HorizontalOffset => 0;
        public double VerticalOffset => _offset.Y;
        public ScrollViewer ScrollOwner { get; set; }
        public void LineUp() { SetVerticalOffset(_offset.Y - _tile.Height / 4); }
        public void LineDown() { SetVerticalOffset(_offset.Y + _tile.Height / 4); }
        public void PageUp() { SetVerticalOffset(_offset.Y - _viewport.Height); }
        public void PageDown() { SetVerticalOffset(_offset.Y + _viewport.Height); }
        public void MouseWheelUp() { SetVerticalOffset(_offset.Y - _tile.Height / 2); }
        public void MouseWheelDown() { SetVerticalOffset(_offset.Y + _tile.Height / 2); }
        public void LineLeft() { }
        public void LineRight() { }
        public void PageLeft() { }
        public void PageRight() { }
        public void MouseWheelLeft() { }
        public void MouseWheelRight() { }
        public void SetHorizontalOffset(double offset) { }

        public void SetVerticalOffset(double offset)
        {
            offset = Math.Max(0, Math.Min(offset, _extent.Height - _viewport.Height));
            if (offset == _offset.Y) return;
            _offset.Y = offset;
            _transform.Y = -offset;
            ScrollOwner?.InvalidateScrollInfo();
            InvalidateMeasure();
        }

        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            for (int i = 0; i < InternalChildren.Count; i++)
                if (InternalChildren[i] == visual || InternalChildren[i].IsAncestorOf(visual))
                {
                    MakeVisible(ItemContainerGenerator.IndexFromGeneratorPosition(new GeneratorPosition(i, 0)));
                    break;
                }
            return rectangle;
        }
    }
}
