/*
 * A WPF panel that lays items out in a fixed number of equal-width columns with a fixed row
 * height. It creates containers only for the rows near the viewport and scrolls vertically through
 * its own IScrollInfo. MeasureOverride works out the extent from the item count, picks the rows to
 * realize, drops containers outside them through CleanUpItems, then generates the missing ones.
 * ArrangeOverride places each container by its item index, shifted up by VerticalOffset.
 * OnItemsChanged removes containers when the items change, and every offset change sets off a new
 * measure.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Collections.Specialized;

namespace DraroDex.Plugins.Logic.Common.Common.Helper
{
    public class VirtualizingUniformGrid : VirtualizingPanel, IScrollInfo
    {
        /// <summary>
        /// Defaults: two columns. Changing Columns sets off a new measure and arrange.
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.Register(
               "Columns",
               typeof(int),
               typeof(VirtualizingUniformGrid),
               new FrameworkPropertyMetadata(
                   2,
                   FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));
        /// <summary>
        /// Every row is this tall, 230 by default. Extent, scroll positions and cell sizes are all
        /// worked out from it.
        /// </summary>
        public static readonly DependencyProperty ItemHeightProperty =
      DependencyProperty.Register(
          "ItemHeight",
          typeof(double),
          typeof(VirtualizingUniformGrid),
          new FrameworkPropertyMetadata(
              230.0,
              FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        public int Columns
        {
            get { return (int)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        public double ItemHeight
        {
            get { return (double)GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }

        public double ExtentWidth { get; private set; }
        public double ExtentHeight { get; private set; }
        public double ViewportWidth { get; private set; }
        public double ViewportHeight { get; private set; }

        private double _verticalOffset;
        public double VerticalOffset
        {
            get => _verticalOffset;
            set
            {
                // Keeps the offset between 0 and ExtentHeight − ViewportHeight, and forces 0 when
                // the content fits. Example: extent 690 and viewport 400 allow at most 290, so
                // setting 500 stores 290.
                if (value < 0 || ViewportHeight >= ExtentHeight)
                    value = 0;
                else if (value + ViewportHeight > ExtentHeight)
                    value = ExtentHeight - ViewportHeight;

                // Only a real change notifies the ScrollViewer and remeasures, so that rows coming
                // into view are created.
                if (_verticalOffset != value)
                {
                    _verticalOffset = value;
                    ScrollOwner?.InvalidateScrollInfo();
                    InvalidateMeasure();
                }
            }
        }

        /// <summary>
        /// Horizontal scrolling is not supported: the offset stays 0 and every horizontal method
        /// does nothing.
        /// </summary>
        public double HorizontalOffset => 0.0;

        public ScrollViewer ScrollOwner { get; set; }
        public bool CanVerticallyScroll { get; set; } = true;
        public bool CanHorizontallyScroll { get; set; } = false;

        /// <summary>
        /// One line is 24 pixels, a wheel notch is 72, and a page is one viewport height. Each step
        /// goes through the clamping setter.
        /// </summary>
        public void LineUp() => VerticalOffset -= 24.0;
        public void LineDown() => VerticalOffset += 24.0;

        public void PageUp()  => VerticalOffset -= ViewportHeight;
        public void PageDown()  => VerticalOffset += ViewportHeight;

        public void MouseWheelUp() => VerticalOffset -= 72.0;
        public void MouseWheelDown() => VerticalOffset += 72.0;

        public void LineLeft() { }
        public void LineRight() { }

        public void PageLeft() { }
        public void PageRight() { }

        public void MouseWheelLeft() { }
        public void MouseWheelRight() { }

        public void SetHorizontalOffset(double offset) { }
        public void SetVerticalOffset(double offset) => VerticalOffset = offset;

        /// <summary>
        /// Returns the base result when Columns is not positive or the panel has no items owner.
        /// Otherwise it returns the full available width and either the constraint height or, when
        /// height is unbounded, the whole extent.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            ItemsControl itemsControl = ItemsControl.GetItemsOwner(this);
            if (Columns <= 0 || itemsControl == null)
                return base.MeasureOverride(constraint);

            int totalItems = itemsControl.Items.Count;
            if (totalItems == 0)
            {
                // With no items, the extent and offset are reset and every child is removed before
                // it returns zero size.
                ExtentHeight = _verticalOffset = 0;
                ExtentWidth = 0;
                ScrollOwner?.InvalidateScrollInfo();
                RemoveInternalChildRange(0, InternalChildren.Count);
                return new Size(0, 0);
            }

            // An unbounded width falls back to 660 pixels, so the column width stays finite.
            double availableWidth = double.IsInfinity(constraint.Width) ? 660.0 : constraint.Width;
            double itemWidth = availableWidth / Columns;
            // Example: 7 items in 3 columns give ceil(7/3) = 3 rows, so at 230 per row the extent
            // is 690.
            int totalRows = (int)Math.Ceiling((double)totalItems / Columns);
            ExtentWidth = availableWidth;
            ExtentHeight = totalRows * ItemHeight;
            ViewportWidth = constraint.Width;
            ViewportHeight = constraint.Height;
            // When the extent has shrunk, the field is clamped directly. An unbounded viewport
            // height gives Max(0, extent − ∞), which is 0.
            if (_verticalOffset + ViewportHeight > ExtentHeight)
                _verticalOffset = Math.Max(0, ExtentHeight - ViewportHeight);

            ScrollOwner?.InvalidateScrollInfo();

            // Realizes one extra row above and one below the viewport. Example: offset 500,
            // viewport 400, row height 230 gives first row floor(2.17) − 1 = 1 and last row
            // ceil(3.91) + 1 = 5, capped at the last row. With 3 columns that is items 3 to 17,
            // capped at the last item.
            int firstVisibleRow = Math.Max(0, (int)Math.Floor(VerticalOffset / ItemHeight) - 1);
            int lastVisibleRow = double.IsInfinity(ViewportHeight) ? totalRows - 1 : Math.Min(totalRows - 1, (int)Math.Ceiling((VerticalOffset + ViewportHeight) / ItemHeight) + 1);
            int firstVisibleItem = firstVisibleRow * Columns;
            int lastVisibleItem = Math.Min(totalItems - 1, (lastVisibleRow + 1) * Columns - 1);

            var generator = ItemContainerGenerator;
            if (generator == null)
                return base.MeasureOverride(constraint);

            CleanUpItems(firstVisibleItem, lastVisibleItem);

            GeneratorPosition startPos = generator.GeneratorPositionFromIndex(firstVisibleItem);
            // Offset 0 means the item already has a container at child Index. Any other offset
            // means the item sits after that child, so its new container goes at Index + 1. For
            // Index −1 that is 0.
            int childIndex = startPos.Offset == 0 ? startPos.Index : startPos.Index + 1;

            // Passing true lets the generator hand back containers that already exist instead of
            // failing on them.
            using (generator.StartAt(startPos, GeneratorDirection.Forward, true))
            {
                for (int itemIndex = firstVisibleItem; itemIndex <= lastVisibleItem; itemIndex++)
                {
                    // A result that is not a UIElement is skipped, and childIndex does not move
                    // forward.
                    if (!(generator.GenerateNext(out bool isNewlyRealized) is UIElement child))
                        continue;

                    // Only new containers are inserted and prepared. Reused ones are already at
                    // childIndex because the children follow item order.
                    if (isNewlyRealized)
                    {
                        if (childIndex >= InternalChildren.Count)
                            AddInternalChild(child);
                        else
                            InsertInternalChild(childIndex, child);

                        generator.PrepareItemContainer(child);
                    }

                    // Every container is measured at one cell's size, whether it is new or reused.
                    child.Measure(new Size(itemWidth, ItemHeight));
                    childIndex++;
                }
            }

            double totalHeight = double.IsInfinity(constraint.Height) ? ExtentHeight : constraint.Height;
            return new Size(availableWidth, totalHeight);
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            if (Columns <= 0)
                return arrangeSize;

            // Column width here comes from the arranged width, which can differ from the 660
            // fallback used in measure.
            double itemWidth = arrangeSize.Width / Columns;
            var generator = ItemContainerGenerator;

            foreach (UIElement child in InternalChildren)
            {
                // Turns the child's position back into an item index. An index below 0 means the
                // generator no longer maps it, so the child is collapsed to an empty rect.
                int itemIndex = generator.IndexFromGeneratorPosition(
                    new GeneratorPosition(InternalChildren.IndexOf(child), 0));

                if (itemIndex < 0)
                {
                    child.Arrange(new Rect(0, 0, 0, 0));
                    continue;
                }

                int col = itemIndex % Columns;
                int row = itemIndex / Columns;

                double x = col * itemWidth;
                // Scrolling is done by moving rows up by the offset. Example: item 7 in 3 columns
                // is row 2, column 1; with offset 100 its top is 2 × 230 − 100 = 360.
                double y = row * ItemHeight - VerticalOffset;

                child.Arrange(new Rect(x, y, itemWidth, ItemHeight));
            }

            return arrangeSize;
        }

        protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
        {
            base.OnItemsChanged(sender, args);

            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                    GeneratorPosition position = args.Position;
                    int index = position.Index;

                    // A removal only touches children when the removed item had a container, which
                    // is when Offset is 0 and the index is in range.
                    if (position.Offset == 0 && index >= 0 && index < InternalChildren.Count)
                    {
                        RemoveInternalChildRange(index, args.ItemCount);
                    }
                    break;

                case NotifyCollectionChangedAction.Replace:
                    if (args.ItemUICount > 0)
                        RemoveInternalChildRange(args.Position.Index, args.ItemUICount);
                    break;

                case NotifyCollectionChangedAction.Move:
                    if (args.ItemUICount > 0)
                        RemoveInternalChildRange(args.OldPosition.Index, args.ItemUICount);
                    break;

                // Reset clears every child and container and goes back to the top. The measure set
                // off below then rebuilds what is visible.
                case NotifyCollectionChangedAction.Reset:
                    if (ItemContainerGenerator != null)
                    {
                        RemoveInternalChildRange(0, InternalChildren.Count);
                        ItemContainerGenerator.RemoveAll();
                    }
                    _verticalOffset = 0;
                    break;
            }

            InvalidateMeasure();
            InvalidateArrange();

        }

        /// <summary>
        /// Removes all FrameworkElements that generated by GeneratorPosition.
        /// Generator position represents index to children array collection.
        /// </summary>
        /// <param name="minIndex">Out of range this value will removed.</param>
        /// <param name="maxIndex">Out of range this value will removed.</param>
        private void CleanUpItems(int minIndex, int maxIndex)
        {
            var generator = ItemContainerGenerator;
            if (generator == null) return;

            var itemsControl = ItemsControl.GetItemsOwner(this);
            if (itemsControl == null) return;

            int totalItems = itemsControl.Items.Count;

            // Goes backward so that removing a child does not shift the indices of children not
            // yet visited.
            for (int childIndex = InternalChildren.Count - 1; childIndex >= 0; childIndex--)
            {
                var position = new GeneratorPosition(childIndex, 0);
                int itemIndex = generator.IndexFromGeneratorPosition(position);

                // Skip if index is valid and within the range (reuse them)
                if (itemIndex >= 0 && itemIndex >= minIndex && itemIndex <= maxIndex && itemIndex < totalItems)
                    continue;


                // Remove item from both item collection and children list, if we have disposible items
                if (itemIndex >= 0)
                {
                    // The container is also released from the generator so that it forgets the
                    // item. The child is then taken out of the panel.
                    GeneratorPosition genPos = generator.GeneratorPositionFromIndex(itemIndex);
                    if (genPos.Index >= 0)
                        generator.Remove(genPos, 1);
                }

                // If index is invalid or out of range, we remove this child
                RemoveInternalChildRange(childIndex, 1);
            }
        }

        //IScrollInfo
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            // Kiểm tra visual có hợp lệ không
            if (visual == null || visual == this || !this.IsAncestorOf(visual))
            {
                return Rect.Empty;
            }

            // Chuyển đổi vị trí visual sang tọa độ của Panel
            Rect visualRect = visual.TransformToAncestor(this).TransformBounds(rectangle);

            // Kích thước viewport của panel
            double viewportTop = VerticalOffset;
            double viewportBottom = VerticalOffset + ViewportHeight;

            // Top và Bottom của item trong tọa độ panel
            double itemTop = visualRect.Top + VerticalOffset;
            // visualRect is measured from the panel's top, where content sits shifted up by
            // VerticalOffset. Adding the offset gives positions in content coordinates, which can
            // be compared with the viewport bounds above.
            double itemBottom = visualRect.Bottom + VerticalOffset;

            // Nếu item nằm trên viewport → scroll lên
            if (itemTop < viewportTop)
            {
                VerticalOffset = itemTop;
            }
            // Nếu item nằm dưới viewport → scroll xuống
            else if (itemBottom > viewportBottom)
            {
                // Example: item bottom 500 and viewport 300 give offset 200, which puts the item's
                // bottom at the viewport's bottom. The setter then clamps it to the extent.
                VerticalOffset = Math.Max(0, itemBottom - ViewportHeight);
            }

            // The rect returned is the one in panel coordinates from before the scroll.
            return visualRect;

        }
    }
}
