using LiveChartsCore;
using LiveChartsCore.Drawing;
using LiveChartsCore.Motion;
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
				// radius with scale 0.7 becomes 70 at every update. The base class sets the unscaled
				// radius as the target; the getter gives the animated value, which is still the last
				// scaled one, so the target is scaled instead.
				float radius = ((FloatMotionProperty)needle.MotionProperties[nameof(needle.Radius)]).ToValue;
				if (!LengthScale.Equals(1f))
				{
					radius *= LengthScale;
					needle.Radius = radius;
				}
				// Width follows the final length, so a 70 radius gives a half width of 10.5.
				needle.HalfWidth = radius * 0.15f;
			}
		}
	}
}
