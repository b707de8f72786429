/*
 * Wraps a gauge tile's view item, exposing its first item and a gauge cell from a presenter built
 * once from that view item.
 */
using ControlPanel.Common.ViewItems;
using ControlPanel.Common.Items;

namespace ControlPanel.Common.Controls
{
    public class GaugeTileViewControlData: TileViewControlData
    {
        private readonly GaugePresenter _presenter;

        public GaugeTileViewControlData(TileViewItem viewItem)
        {
            ViewItem = viewItem;
            _presenter = new GaugePresenter(viewItem); 
        }
        
        /// <summary>
        /// Reassigning this changes Item, but Gauge still comes from the presenter built in the
        /// constructor.
        /// </summary>
        public TileViewItem ViewItem { get; set; }

        public ControlPanelItemBase Item => ViewItem.Items[0];

        public GaugeCell Gauge => _presenter.Gauge;
    }
}
