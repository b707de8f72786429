/*
 * Starts the Avalonia application and, on a desktop lifetime, builds a MainViewModel filled with
 * hard-coded control panel items shown as tiles on a 10 by 10 grid with fixed colors. Each item is
 * wrapped in a TileViewItem. The tile's custom data comes from
 * ViewItemCustomDataBase.CreateCustomDataByViewItemType with one shared factory, and the App
 * itself is passed as the icon loader. On a single-view platform a bare MainViewModel is used
 * instead. In both cases the view model is disposed when the app exits or the view is detached.
 */
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Data.Core;
using Avalonia.Data.Core.Plugins;
using ReactiveUI;
using ControlPanel.Common;
using ControlPanel.Common.CustomData;
using ControlPanel.Common.Interface;
using ControlPanel.Common.Items;
using ControlPanel.Common.ViewItems;
using ControlPanelViewer.ViewModels;
using ControlPanelViewer.Views;

namespace ControlPanelViewer
{
	public partial class App : Application, IIconLoader
	{
		public Bitmap LoadIcon(string icon)
		{
			return null;
		}

		public override void Initialize()
		{
			AvaloniaXamlLoader.Load(this);
		}

		public override void OnFrameworkInitializationCompleted()
		{
			if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
			{
				var vm = new MainViewModel();
				// The hard-coded items are a CPU usage reading, two buttons whose commands do
				// nothing, and an online indicator whose on/off state is on.
				var items = new ControlPanelItemBase[]
				{
					new ControlPanelTextItem(0, 0, String.Empty, ControlPanels.Managed.ItemValueClass.UsageRatio) { TextValue = "27%", NumberValue = 27, TimeStamp = DateTime.Now, Title = "CPU Load"},
					new ControlPanelButtonItem(1, 0, String.Empty, ControlPanels.Managed.ItemValueClass.Undefined) { TimeStamp = DateTime.Now, Title = "Test 1", ExecuteCommand = ReactiveCommand.Create(() => {}) },
					new ControlPanelButtonItem(2, 0, String.Empty, ControlPanels.Managed.ItemValueClass.Undefined) { TimeStamp = DateTime.Now, Title = "Test 2", ExecuteCommand = ReactiveCommand.Create(() => {}) },
					new ControlPanelTextItem(3, 0, String.Empty, ControlPanels.Managed.ItemValueClass.OnlineStatus) { TextValue = "Online", TimeStamp = DateTime.Now, IsOnState = true, HasOnOffState = true, Title = "Indicator" },
				};
				var customDataFactory = new ViewItemCustomDataFactory();
				// Each tile wraps one item in its own collection. Only the CPU item gets Gauge
				// custom data; the others use Generic. The third item appears in two tiles, so
				// both tiles share the same item instance.
				var viewItems = new ObservableCollection<ViewItemBase>()
				{
					new TileViewItem(items[0].Title, new ObservableCollection<ControlPanelItemBase>() {items[0]}, MeasurementUnitType.Auto, String.Empty, this, ViewItemCustomDataBase.CreateCustomDataByViewItemType(ViewItemType.Gauge, items[0].ItemType, items[0].ItemValueClass, items[0].Title, customDataFactory), 2, 2, 3, 3, 1, 1, 0, 0, false),
					new TileViewItem(items[1].Title, new ObservableCollection<ControlPanelItemBase>() {items[1]}, MeasurementUnitType.Auto, String.Empty, this, ViewItemCustomDataBase.CreateCustomDataByViewItemType(ViewItemType.Generic, items[1].ItemType, items[1].ItemValueClass, items[1].Title, customDataFactory), 5, 2, 3, 3, 1, 1, 0, 0, false),
					new TileViewItem(items[2].Title, new ObservableCollection<ControlPanelItemBase>() {items[2]}, MeasurementUnitType.Auto, String.Empty, this, ViewItemCustomDataBase.CreateCustomDataByViewItemType(ViewItemType.Generic, items[2].ItemType, items[2].ItemValueClass, items[2].Title, customDataFactory), 0, 0, 1, 1, 1, 1, 0, 0, false),
					new TileViewItem(items[2].Title, new ObservableCollection<ControlPanelItemBase>() {items[2]}, MeasurementUnitType.Auto, String.Empty, this, ViewItemCustomDataBase.CreateCustomDataByViewItemType(ViewItemType.Generic, items[2].ItemType, items[2].ItemValueClass, items[2].Title, customDataFactory), 9, 2, 1, 1, 1, 1, 0, 0, false),
					new TileViewItem(items[3].Title, new ObservableCollection<ControlPanelItemBase>() {items[3]}, MeasurementUnitType.Auto, String.Empty, this, ViewItemCustomDataBase.CreateCustomDataByViewItemType(ViewItemType.Generic, items[3].ItemType, items[3].ItemValueClass, items[3].Title, customDataFactory), 6, 6, 3, 3, 1, 1, 0, 0, false),
				};
				   vm.ControlPanelMode = ControlPanelModeType.TilesMode;
				// This runs after ControlPanelMode is set, so the items go to whichever view model
				// CurrentModeViewModel returns once tiles mode is selected.
				vm.CurrentModeViewModel.ViewItems = viewItems;
				vm.TilesGridWidth = 10;
				vm.TilesGridHeight = 10;
				vm.ShouldKeepTilesAspectRatio = true;
				// Colors are given as hex strings in #RRGGBB form.
				vm.CurrentModeViewModel.ViewItemsBackground = "#262A2C";
				vm.CurrentModeViewModel.ViewItemsForeground = "#FFFFFF";
				vm.CurrentModeViewModel.ViewItemsTimeStampForeground = "#6E7172";
				vm.CurrentModeViewModel.ToggleItemBrush = "#4A4D4F";
				vm.CurrentModeViewModel.ToggleItemCheckedBrush = "#008395";
				vm.CurrentModeViewModel.ToggleItemThumbBrush = "#CCCCCC";
				vm.CurrentModeViewModel.ToggleItemCheckedThumbBrush = "#FFFFFF";
				vm.CurrentModeViewModel.ToggleItemDisabledBrush = "#CCCCCC";
				vm.CurrentModeViewModel.ToggleItemDisabledThumbBrush = "#303030";
				
				// The DataAnnotations validators are removed from the global binding plugin list
				// before the window and its bindings are created.
				DisableAvaloniaDataAnnotationValidation();
				desktop.MainWindow = new MainWindow
				{
					DataContext = vm,
				};
				// The view model lives as long as the desktop lifetime and is disposed only when
				// that lifetime exits.
				desktop.Exit += delegate(object _, ControlledApplicationLifetimeExitEventArgs _) { vm.Dispose(); };
			}
			else if (ApplicationLifetime is ISingleViewApplicationLifetime singleViewPlatform)
			{
				// This branch sets no items, grid size or colors on the view model.
				var vm = new MainViewModel();
				var view = new MainView { DataContext = vm };
				view.DetachedFromVisualTree += delegate(object _, Avalonia.VisualTreeAttachmentEventArgs __) { vm.Dispose(); };
				singleViewPlatform.MainView = view;
			}
			
			// The base handling runs after MainWindow or MainView has been assigned.
			base.OnFrameworkInitializationCompleted();
		}

		private void DisableAvaloniaDataAnnotationValidation()
		{
			// Get an array of plugins to remove
			var dataValidationPluginsToRemove =
				BindingPlugins.DataValidators.OfType<DataAnnotationsValidationPlugin>().ToArray();

			// remove each entry found
			foreach (var plugin in dataValidationPluginsToRemove)
			{
				// ToArray takes a snapshot first, so removing from DataValidators here does not
				// change the sequence being iterated.
				BindingPlugins.DataValidators.Remove(plugin);
			}
		}
	}
}
