/*
 * Builds the list-layout view item and keeps its content data in step with the items it shows. The
 * constructor and UpdateView each rebuild ItemContentData by choosing a control-data class from
 * the item count and the view item type.
 */
using System.Collections.ObjectModel;
using Avalonia;
using ControlPanel.Common.Controls;
using ControlPanel.Common.CustomData;
using ControlPanel.Common.Items;
using ControlPanel.Common.Interface;
using ReactiveUI;

namespace ControlPanel.Common.ViewItems
{
	public class ListViewItem : ViewItemBase
    {
		public static readonly int BorderThicknessSize = 2;
		public static readonly Thickness BorderThickness = new Thickness(BorderThicknessSize);
	
		private ItemViewControlData _itemContentData = new ItemViewControlData();
		public ItemViewControlData ItemContentData
        {
			get => _itemContentData;
			// RaiseAndSetIfChanged notifies bindings only when a different instance is assigned.
			set => this.RaiseAndSetIfChanged(ref _itemContentData, value);
        }
	
		public ListViewItem(string title, ObservableCollection<ControlPanelItemBase> items, MeasurementUnitType measurementUnit, string icon, IIconLoader iconLoader, ViewItemCustomDataBase customData, bool needIconsColoring = false)
		: base(title, items, measurementUnit, icon, iconLoader, customData, needIconsColoring)
        {
			ItemContentData = CreateItemContentData();
        }

        public override void UpdateView()
        {
	        base.UpdateView();
			// Rebuilt after the base refresh, so the choice below reads Items and Type as they
			// stand once base.UpdateView returns.
			ItemContentData = CreateItemContentData();
        }
		
		/// <summary>
		/// An empty Items collection wins over the type, so a Gauge item with zero Items still gets
		/// EmptyItemViewControlData. Any ViewItemType not listed in the switch also falls back to
		/// the empty data.
		/// </summary>
		private ItemViewControlData CreateItemContentData()
		{
			if (Items.Count == 0)
			{
				return new EmptyItemViewControlData(this);
			}

			switch (Type)
			{
				case ViewItemType.Generic:
					return new DefaultItemViewControlData(this);
				case ViewItemType.ProgressBar:
					return new ProgressBarItemViewControlData(this);
				case ViewItemType.Gauge:
					return new GaugeItemViewControlData(this);
			}
			
			return new EmptyItemViewControlData(this);
		}
    }
}
