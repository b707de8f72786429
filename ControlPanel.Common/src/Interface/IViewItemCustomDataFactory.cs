/*
 * Factory contract with one parameterless method per kind of view item custom data: button,
 * numeric, gauge and progress bar.
 */
using ControlPanel.Common.CustomData;

namespace ControlPanel.Common.Interface;

public interface IViewItemCustomDataFactory
{
    ButtonViewItemCustomData CreateButtonCustomData();

    NumericViewItemCustomData CreateNumericCustomData();

    GaugeViewItemCustomData CreateGaugeCustomData();

    ProgressBarViewItemCustomData CreateProgressBarCustomData();

}
