/*
 * Default IViewItemCustomDataFactory: each call returns a new, empty instance of the requested
 * custom data type, with no state shared between calls. ViewItemCustomDataBase's static builders
 * then fill in ranges, titles and colour ranges.
 */
using ControlPanel.Common.ViewItems;
using ControlPanel.Common.CustomData;
using ControlPanel.Common.Serialization;

namespace ControlPanel.Common.CustomData
{
    public class ViewItemCustomDataFactory : Interface.IViewItemCustomDataFactory
    {
        public ButtonViewItemCustomData CreateButtonCustomData()
        {
            return new ButtonViewItemCustomData();
        }

        public NumericViewItemCustomData CreateNumericCustomData()
        {
            return new NumericViewItemCustomData();
        }

        public GaugeViewItemCustomData CreateGaugeCustomData()
        {
            return new GaugeViewItemCustomData();
        }

        public ProgressBarViewItemCustomData CreateProgressBarCustomData()
        {
            return new ProgressBarViewItemCustomData();
        }
    }
}
