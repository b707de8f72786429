using LiveChartsCore;
using LiveChartsCore.Drawing;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Drawing;
using LiveChartsCore.SkiaSharpView.Drawing.Geometries;
using LiveChartsCore.SkiaSharpView.VisualElements;
using LiveChartsCore.VisualElements;
namespace ControlPanel.Common.Controls;
public class ScalableNeedleVisual : NeedleVisual<ScalableNeedleGeometry>
{
	public float LengthScale { get; set; } = 1f;

	protected override void OnInvalidated(Chart chart)
	{
		base.OnInvalidated(chart);
		foreach (Animatable geometry in GetDrawnGeometries())
		{
			if (geometry is ScalableNeedleGeometry needle)
			{
				// The radius is scaled after the base class lays out the geometry, e.g. a 100
				// radius with scale 0.7 becomes 70.
				if (!LengthScale.Equals(1f))
				{
					needle.Radius *= LengthScale;
				}
				// Width follows the final length, so a 70 radius gives a half width of 10.5.
				needle.HalfWidth = needle.Radius * 0.15f;
			}
		}
	}
}
