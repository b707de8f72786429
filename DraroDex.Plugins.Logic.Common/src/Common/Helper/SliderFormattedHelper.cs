/*
 * Slider that rewrites the text of its built-in auto tooltip while the thumb is dragged. On drag
 * start and on each drag step, the base Slider updates the tooltip first, then this class replaces
 * the content according to FormatType. RecordingPanel shifts the number down by 2; CameraPanel
 * swaps 0, 1 and 2 for size words.
 */
using DraroDex.Plugins.Logic.Common.Properties;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DraroDex.Plugins.Logic.Common.Common.Helper
{
    public class SliderFormattedHelper : Slider
    {
        private const string CameraPanel = "CameraPanel";

        private ToolTip _AutoTooltip;
        private string _SliderTooltipFormat;

        public ToolTip AutoTooltip
        {
            get
            {
                // When no tooltip has been assigned, reads Slider's non-public _autoToolTip field
                // by reflection on each access without storing it. Returns null if that field
                // doesn't exist.
                if (_AutoTooltip == null)
                {
                    var container = typeof(Slider).GetField("_autoToolTip", BindingFlags.Instance | BindingFlags.NonPublic);

                    if (container != null)
                        return (ToolTip)container.GetValue(this);
                }
                return _AutoTooltip;
            }

            set => _AutoTooltip = value;
        }

        public string AutoTooltipFormat { get; set; }

        public string SliderTooltipFormat
        {
            get => _SliderTooltipFormat;
            set
            {
                _SliderTooltipFormat = value;

                // Only the exact value "CameraPanel" changes the mode; any other value leaves
                // FormatType as it was.
                if(_SliderTooltipFormat.Equals(CameraPanel))
                {
                    FormatType = Constants.SliderFormatMode.CameraPanel;
                }

            }
        }

        public Constants.SliderFormatMode FormatType { get; set; } = Constants.SliderFormatMode.RecordingPanel;

        protected override void OnThumbDragStarted(DragStartedEventArgs e)
        {           
            // The base call runs first, so the tooltip already holds the new value when it is
            // reformatted.
            base.OnThumbDragStarted(e);

            FormatAutoTooltipContent();
        }

        protected override void OnThumbDragDelta(DragDeltaEventArgs e)
        {
            base.OnThumbDragDelta(e);

            FormatAutoTooltipContent();
        }

        private void FormatAutoTooltipContent()
        {
            switch (FormatType)
            {
                case Constants.SliderFormatMode.RecordingPanel:
                    if (!string.IsNullOrEmpty(AutoTooltipFormat) && AutoTooltip != null)
                    {
                        // For example, tooltip content "5" becomes "3", which is then placed into
                        // AutoTooltipFormat.
                        var zoomValue = (Convert.ToInt32(AutoTooltip.Content) - 2).ToString();

                        AutoTooltip.Content = string.Format(AutoTooltipFormat, zoomValue);
                    }
                    break;
                case Constants.SliderFormatMode.CameraPanel:
                    if (AutoTooltip != null)
                    {
                        // Content is matched against the strings "0", "1" and "2"; any other
                        // content is left as it is.
                        switch (AutoTooltip.Content)
                        {
                            case "0":
                                AutoTooltip.Content = string.Format(AutoTooltipFormat, Properties.Resources.Small);
                                break;
                            case "1":
                                AutoTooltip.Content = string.Format(AutoTooltipFormat, Properties.Resources.Normal);
                                break;
                            case "2":
                                AutoTooltip.Content = string.Format(AutoTooltipFormat, Properties.Resources.Large);
                                break;
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
