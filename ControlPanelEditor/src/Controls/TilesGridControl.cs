/*
 * Draws a dashed grid of GridWidth by GridHeight tiles, centred within the control's bounds.
 * Render sizes tiles from the current bounds. With ShouldKeepAspectRatio on, tiles are square and
 * sized to fit the tighter axis; otherwise each axis is divided on its own. Lines are offset by
 * half a device pixel using the root's render scaling, and nothing is drawn when either grid
 * dimension is below one.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using System;
using System.Linq;

namespace ControlPanelEditor.Controls
{
    public class TilesGridControl : Control
    {
        public static readonly StyledProperty<int> GridWidthProperty =
            AvaloniaProperty.Register<TilesGridControl, int>(nameof(GridWidth), 1);

        public static readonly StyledProperty<int> GridHeightProperty =
            AvaloniaProperty.Register<TilesGridControl, int>(nameof(GridHeight), 1);

        public static readonly StyledProperty<bool> ShouldKeepAspectRatioProperty =
            AvaloniaProperty.Register<TilesGridControl, bool>(nameof(ShouldKeepAspectRatio), true);

        public static readonly StyledProperty<IBrush> TilesGridBrushProperty =
            AvaloniaProperty.Register<TilesGridControl, IBrush>(nameof(TilesGridBrush));

        static TilesGridControl()
        {
            // Changing the grid size or the aspect-ratio flag invalidates the visual so Render
            // runs again.
            AffectsRender<TilesGridControl>(GridWidthProperty, GridHeightProperty, ShouldKeepAspectRatioProperty);
        }

        public int GridWidth
        {
            get => GetValue(GridWidthProperty);
            set => SetValue(GridWidthProperty, value);
        }

        public int GridHeight
        {
            get => GetValue(GridHeightProperty);
            set => SetValue(GridHeightProperty, value);
        }

        public bool ShouldKeepAspectRatio
        {
            get => GetValue(ShouldKeepAspectRatioProperty);
            set => SetValue(ShouldKeepAspectRatioProperty, value);
        }

        public IBrush TilesGridBrush
        {
            get => GetValue(TilesGridBrushProperty);
            set => SetValue(TilesGridBrushProperty, value);
        }

        public override void Render(DrawingContext context)
        {
            base.Render(context);

            var size = Bounds.Size;

            // Guards the divisions below against zero or negative grid dimensions.
            if (GridWidth <= 0 || GridHeight <= 0)
            {
                return;
            }

            // Dash lengths are multiples of the pen thickness, so this gives a 1-unit dash
            // followed by a 3-unit gap.
            Pen pen = new Pen(
                brush: TilesGridBrush,
                thickness: 1,
                dashStyle: new DashStyle(new[] { 1d, 3d }, 0),
                lineCap: PenLineCap.Square,
                lineJoin: PenLineJoin.Miter,
                miterLimit: 10);

            // Square tiles use the smaller per-axis quotient, truncated to an int but at least 1:
            // bounds of 200x90 with a 4x3 grid give min(50, 30) = 30. Without the aspect lock, the
            // cast alone can yield 0 when the bounds are smaller than the tile count.
            int tileWidth = ShouldKeepAspectRatio
                ? (int)Math.Max(Math.Min(size.Width / GridWidth, size.Height / GridHeight), 1)
                : (int)(size.Width / GridWidth);
            // Uses the same formula as tileWidth, so both sides match when the aspect ratio is
            // kept.
            int tileHeight = ShouldKeepAspectRatio
                ? (int)Math.Max(Math.Min(size.Width / GridWidth, size.Height / GridHeight), 1)
                : (int)(size.Height / GridHeight);


            // Truncation can leave the grid smaller than the bounds; in the example it is 120x90.
            var internalWidth = tileWidth * GridWidth;
            var internalHeight = tileHeight * GridHeight;
            // Falls back to 1 when the control is not attached to a visual root.
            var renderScaling = VisualRoot?.RenderScaling ?? 1;

            // Centres the grid by splitting the leftover space: in the example, x_start is (200 -
            // 120) / 2 = 40 and y_start is 0.
            int x_start = (int)((size.Width - internalWidth) / 2);
            int y_start = (int)((size.Height - internalHeight) / 2);

            // Draw vertical lines
            var shift = (0.5 / renderScaling); // To avoid drawing the line between two pixels
            // The inclusive bound draws GridWidth + 1 lines, so both outer edges are closed.
            for (int i = 0; i <= GridWidth; i++)
            {
                // Endpoints are inset by the same shift so each line stays within the grid's
                // height.
                double x = x_start + i * tileWidth + shift;
                context.DrawLine(pen,
                    new Point(x, y_start + shift),
                    new Point(x, y_start + internalHeight - shift));
            }

            // Draw horizontal lines
            for (int i = 0; i <= GridHeight; i++)
            {
                // Mirrors the vertical pass: GridHeight + 1 lines span the grid's internal width.
                double y = y_start + i * tileHeight + shift;
                context.DrawLine(pen,
                    new Point(x_start + shift, y),
                    new Point(x_start + internalWidth - shift, y));
            }
        }
    }
}
