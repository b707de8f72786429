/*
 * Pairs a list view item with a gauge presenter built from it, exposing the presenter's gauge.
 */
using ControlPanel.Common.Items;
using ControlPanel.Common.ViewItems;
using ReactiveUI;
using System.Reactive;
using System.Reactive.Subjects;

namespace ControlPanel.Common.Controls
{
    public class GaugeItemViewControlData : ItemViewControlData
    {
        public ListViewItem ViewItem { get; set; }

        /// <summary>
        /// Readonly and built once from the constructor's item, so reassigning ViewItem does not
        /// rebind the gauge.
        /// </summary>
        private readonly GaugePresenter _presenter;

        public ControlPanelItemBase Item => ViewItem.Items[0];

        public GaugeItemViewControlData(ListViewItem viewItem)
        {
            ViewItem = viewItem;
            _presenter = new GaugePresenter(viewItem);
            _presenter.Gauge.BandWidth = 6d;
        }

        public GaugeCell Gauge => _presenter.Gauge;
    }
}
