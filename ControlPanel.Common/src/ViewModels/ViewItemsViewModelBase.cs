/*
 * Holds the collection of view items and a set of colour strings pushed to them. Each colour
 * setter stores its value, then writes it to every item currently in ViewItems.
 * ApplyViewItemColors copies the whole set onto given items. Items in a collection assigned later
 * don't receive colours from the setters. Derived classes call ApplyViewItemsColors or
 * ApplyViewItemColors for those items, and may override OnViewItemsChanged, which runs after every
 * ViewItems assignment.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ControlPanel.Common.ViewItems;
using ReactiveUI;

namespace ControlPanel.Common.ViewModels
{
	public abstract class ViewItemsViewModelBase : ViewModelBase
    {
		/// <summary>
		/// Starts empty so the colour setters can loop before any items are assigned.
		/// </summary>
		private ObservableCollection<ViewItemBase> _viewItems = new ObservableCollection<ViewItemBase>();
        /// <summary>
        /// Defaults reach items only through the setters or ApplyViewItemColors.
        /// </summary>
        private string _viewItemsBackground = "#FFFFFF";
		private string _viewItemsForeground = "#000000";
		private string _viewItemsTimeStampForeground = "#6E7172";
        private string _toggleItemBrush = "#4A4D4F";
		private string _toggleItemCheckedBrush = "#008395";
		private string _toggleItemThumbBrush = "#CCCCCC";
		private string _toggleItemCheckedThumbBrush = "#FFFFFF";
		private string _toggleItemDisabledBrush = "#CCCCCC";
		private string _toggleItemDisabledThumbBrush = "#303030";
		private string _buttonBrush = "#4A4D4F";
		private string _buttonTextBrush = "#CCCCCC";
		private string _buttonDisabledBrush = "#3E4143";
		private string _buttonDisabledTextBrush = "#6E7172";
		private string _buttonMouseOverBrush = "#626566";
		private string _buttonPressedBrush = "#1A628C";
		private string _progressBarBackgroundBrush = "#1A1E20";

		public ObservableCollection<ViewItemBase> ViewItems
        {
            get => _viewItems;
            set
            {
                this.RaiseAndSetIfChanged(ref _viewItems, value);
				// Runs on every assignment, even when the same instance was assigned and
				// RaiseAndSetIfChanged raised nothing.
				OnViewItemsChanged();
            }
        }

		public string ViewItemsBackground
		{
			get => _viewItemsBackground;
			set
			{
				this.RaiseAndSetIfChanged(ref _viewItemsBackground, value);
				// The loop runs even when the value is unchanged, rewriting it to each item.
				foreach (var viewItem in ViewItems)
				{
					viewItem.Background = _viewItemsBackground;
				}
			}
		}

		public string ViewItemsForeground
		{
			get => _viewItemsForeground;
			set
			{
				this.RaiseAndSetIfChanged(ref _viewItemsForeground, value);
				foreach (var viewItem in ViewItems)
				{
					viewItem.Foreground = _viewItemsForeground;
				}
			}
		}
		
		public string ViewItemsTimeStampForeground
		{
			get => _viewItemsTimeStampForeground;
			set
			{
				this.RaiseAndSetIfChanged(ref _viewItemsTimeStampForeground, value);
				foreach (var viewItem in ViewItems)
				{
					viewItem.TimeStampForeground = _viewItemsTimeStampForeground;
				}
			}
		}
		
		/// <summary>
		/// The toggle brushes are independent strings, so setting one leaves the checked, thumb and
		/// disabled variants on each item as they were.
		/// </summary>
		public string ToggleItemBrush
		{
			get => _toggleItemBrush;
			set
			{
				this.RaiseAndSetIfChanged(ref _toggleItemBrush, value);
				foreach (var viewItem in ViewItems)
				{
					viewItem.ToggleItemBrush = _toggleItemBrush;
				}
			}
		}

		public string ToggleItemCheckedBrush
		{
			get => _toggleItemCheckedBrush;
			set
			{
				this.RaiseAndSetIfChanged(ref _toggleItemCheckedBrush, value);
				foreach (var viewItem in ViewItems)
				{
					viewItem.ToggleItemCheckedBrush = _toggleItemCheckedBrush;
				}
			}
		}

		public string ToggleItemThumbBrush
		{
			get => _toggleItemThumbBrush;
			set
			{
				this.RaiseAndSetIfChanged(ref _toggleItemThumbBrush, value);
				foreach (var viewItem in ViewItems)
				{
					viewItem.ToggleItemThumbBrush = _toggleItemThumbBrush;
				}
			}
		}

		public string ToggleItemCheckedThumbBrush
		{
			get => _toggleItemCheckedThumbBrush;
			set
			{
				this.RaiseAndSetIfChanged(ref _toggleItemCheckedThumbBrush, value);
				foreach (var viewItem in ViewItems)
				{
					viewItem.ToggleItemCheckedThumbBrush = _toggleItemCheckedThumbBrush;
				}
			}
		}

		public string ToggleItemDisabledBrush
		{
			get => _toggleItemDisabledBrush;
			set
			{
				this.RaiseAndSetIfChanged(ref _toggleItemDisabledBrush, value);
				foreach (var viewItem in ViewItems)
				{
					viewItem.ToggleItemDisabledBrush = _toggleItemDisabledBrush;
				}
			}
		}

		public string ToggleItemDisabledThumbBrush
		{
			get => _toggleItemDisabledThumbBrush;
			set
			{
				this.RaiseAndSetIfChanged(ref _toggleItemDisabledThumbBrush, value);
				foreach (var viewItem in ViewItems)
				{
					viewItem.ToggleItemDisabledThumbBrush = _toggleItemDisabledThumbBrush;
				}
			}
		}

		/// <summary>
		/// Button brushes follow the same pattern, each pushed only to items currently in
		/// ViewItems.
		/// </summary>
		public string ButtonBrush
		{
			get => _buttonBrush;
			set
			{
				this.RaiseAndSetIfChanged(ref _buttonBrush, value);
				foreach (var viewItem in ViewItems)
				{
					viewItem.ButtonBrush = _buttonBrush;
				}
			}
		}
		
		public string ButtonTextBrush
		{
			get => _buttonTextBrush;
			set
			{
				this.RaiseAndSetIfChanged(ref _buttonTextBrush, value);
				foreach (var viewItem in ViewItems)
				{
					viewItem.ButtonTextBrush = _buttonTextBrush;
				}
			}
		}
		
		public string ButtonDisabledBrush
		{
			get => _buttonDisabledBrush;
			set
			{
				this.RaiseAndSetIfChanged(ref _buttonDisabledBrush, value);
				foreach (var viewItem in ViewItems)
				{
					viewItem.ButtonDisabledBrush = _buttonDisabledBrush;
				}
			}
		}
		
		public string ButtonDisabledTextBrush
		{
			get => _buttonDisabledTextBrush;
			set
			{
				this.RaiseAndSetIfChanged(ref _buttonDisabledTextBrush, value);
				foreach (var viewItem in ViewItems)
				{
					viewItem.ButtonDisabledTextBrush = _buttonDisabledTextBrush;
				}
			}
		}
		
		public string ButtonMouseOverBrush
		{
			get => _buttonMouseOverBrush;
			set
			{
				this.RaiseAndSetIfChanged(ref _buttonMouseOverBrush, value);
				foreach (var viewItem in ViewItems)
				{
					viewItem.ButtonMouseOverBrush = _buttonMouseOverBrush;
				}
			}
		}
		
		public string ButtonPressedBrush
		{
			get => _buttonPressedBrush;
			set
			{
				this.RaiseAndSetIfChanged(ref _buttonPressedBrush, value);
				foreach (var viewItem in ViewItems)
				{
					viewItem.ButtonPressedBrush = _buttonPressedBrush;
				}
			}
		}
		
		/// <summary>
		/// The last colour in the set, also copied by ApplyViewItemColors.
		/// </summary>
		public string ProgressBarBackgroundBrush
		{
			get => _progressBarBackgroundBrush;
			set
			{
				this.RaiseAndSetIfChanged(ref _progressBarBackgroundBrush, value);
				foreach (var viewItem in ViewItems)
				{
					viewItem.ProgressBarBackgroundBrush = _progressBarBackgroundBrush;
				}
			}
		}

		/// <summary>
		/// Empty by default, so a derived class must override it to react to a new collection, such
		/// as applying colours to it.
		/// </summary>
		public virtual void OnViewItemsChanged()
		{
		}
		
		/// <summary>
		/// Accepts any read-only list, whether or not its items are in ViewItems.
		/// </summary>
		protected void ApplyViewItemsColors(IReadOnlyList<ViewItemBase> viewItems)
		{
			foreach (var viewItem in viewItems)
			{
				ApplyViewItemColors(viewItem);
			}
		}
		
		/// <summary>
		/// Copies all sixteen colours in one pass, reading the properties so each item gets the
		/// current values.
		/// </summary>
		protected void ApplyViewItemColors(ViewItemBase viewItem)
		{
			viewItem.Background = ViewItemsBackground;
			viewItem.Foreground = ViewItemsForeground;
			viewItem.TimeStampForeground = ViewItemsTimeStampForeground;
			viewItem.ToggleItemBrush = ToggleItemBrush;
			viewItem.ToggleItemCheckedBrush = ToggleItemCheckedBrush;
			viewItem.ToggleItemThumbBrush = ToggleItemThumbBrush;
			viewItem.ToggleItemCheckedThumbBrush = ToggleItemCheckedThumbBrush;
			viewItem.ToggleItemDisabledBrush = ToggleItemDisabledBrush;
			viewItem.ToggleItemDisabledThumbBrush = ToggleItemDisabledThumbBrush;
			viewItem.ButtonBrush = ButtonBrush;
			viewItem.ButtonTextBrush = ButtonTextBrush;
			viewItem.ButtonDisabledBrush = ButtonDisabledBrush;
			viewItem.ButtonDisabledTextBrush = ButtonDisabledTextBrush;
			viewItem.ButtonMouseOverBrush = ButtonMouseOverBrush;
			viewItem.ButtonPressedBrush = ButtonPressedBrush;
			viewItem.ProgressBarBackgroundBrush = ProgressBarBackgroundBrush;
		}

    }
}
