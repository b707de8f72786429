/*
 * Abstract base for tile bodies: subclasses report the content height they need and lay themselves
 * out, then call RaiseLayoutInvalidated when their sizing changes so listeners can measure again.
 */
using System;
using Avalonia.Controls;

namespace ControlPanel.Common.Controls
{
  /// <summary>
  /// Base class for tile body content.
  /// </summary>
  public abstract class TileBodyControlBase : UserControl
  {
    public abstract double GetRequiredContentHeight(double availableWidth, double availableHeight);
    public abstract void ApplyLayout(
      double availableWidth, double availableHeight, bool titleVisible);

    public event EventHandler LayoutInvalidated;

    protected void RaiseLayoutInvalidated()
    {
      // With no subscribers, the null-conditional call does nothing.
      LayoutInvalidated?.Invoke(this, EventArgs.Empty);
    }
  }
}
