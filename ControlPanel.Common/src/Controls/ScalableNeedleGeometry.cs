/*
 * Draws a needle as a filled triangle from a tip at (X, Y + Radius) to a base HalfWidth either
 * side of the pivot, plus a circle of radius HalfWidth at the pivot.
 */
using LiveChartsCore.SkiaSharpView.Drawing;
using LiveChartsCore.SkiaSharpView.Drawing.Geometries;
using SkiaSharp;
namespace ControlPanel.Common.Controls;
public class ScalableNeedleGeometry : NeedleGeometry
{
	public float HalfWidth { get; set; } = 10f;

	public override void Draw(SkiaSharpDrawingContext context)
	{
		SKPaint paint = context.ActiveSkiaPaint;
		float halfWidth = HalfWidth;
		using SKPath path = new SKPath();
		path.MoveTo(base.X, base.Y + base.Radius);
		path.LineTo(base.X - halfWidth, base.Y);
		path.LineTo(base.X + halfWidth, base.Y);
		path.Close();
		context.Canvas.DrawPath(path, paint);
		context.Canvas.DrawCircle(base.X, base.Y, halfWidth, paint);
	}
}
