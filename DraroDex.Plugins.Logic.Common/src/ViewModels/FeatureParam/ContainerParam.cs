/*
 * Holds the container search filter: container code, size code, owner country, city and company, a
 * colour-image-only flag, and the direction choices. Each setter of a filter field rebuilds
 * ContainerFilterData through ItemSummarySelectionChanged, so the list of selected filters always
 * matches the current fields. The constructor fills the owner lists and the three direction items,
 * and subscribes to the static AIPluginViewModel.AIAppDataChanged event, which it then forwards
 * through DataLPRParamChanged. Disposing removes that subscription and the direction item
 * handlers, and empties every list.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.ComponentModel;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Models.ContainerMap;
using DraroDex.Plugins.Logic.Common.Models.Parameter;
using DraroDex.Plugins.Logic.Common.Properties;
using System.Collections.ObjectModel;

#endregion

namespace DraroDex.Plugins.Logic.Common.ViewModels.FeatureParam
{ 
	public class ContainerParam : FeatureParams
	{
		#region Private member

		private string _ContainerCode = string.Empty;

		private string _SizeCode = string.Empty;

		private ObservableCollection<Country> _OwnerCountries = new ObservableCollection<Country>();

		private Country _SelecOwnerCountry;

		private ObservableCollection<City> _OwnerCities = new ObservableCollection<City>();

		private City _SelectOwnerCity;

		private ObservableCollection<Company> _OwnerCompanies = new ObservableCollection<Company>();

		private Company _SelectOwnerCompany;

		private bool _IsColorImageOnly;

		#endregion

		#region Public property

		#region Item properties

		public string ContainerCode
		{
			// The getter returns the trimmed value, so a code of only spaces reads as empty and
			// the summary leaves it out.
			get => _ContainerCode.Trim();

			set
			{
				_ContainerCode = value;
				OnPropertyChanged("ContainerCode");
				// Rebuilds the filter list, so the new code shows at once.
				ItemSummarySelectionChanged();

			}
		}

		public string SizeCode
		{
			get => _SizeCode.Trim();

			set
			{
				_SizeCode =  value;
				OnPropertyChanged("SizeCode");
				ItemSummarySelectionChanged();

			}
		}

		[JsonIgnore]
		public ObservableCollection<Country> OwnerCountries
		{
			get => _OwnerCountries;

			set
			{
				_OwnerCountries = value;
				// Raises a change for "Countries", not "OwnerCountries".
				OnPropertyChanged("Countries");
			}
		}

		public Country SelectOwnerCountry
		{
			get => _SelecOwnerCountry;
			set
			{
				_SelecOwnerCountry = value;
				OnPropertyChanged("SelectOwnerCountry");
				ItemSummarySelectionChanged();

			}
		}

		[JsonIgnore]
		public ObservableCollection<City> OwnerCities
		{
			get => _OwnerCities;

			set
			{
				_OwnerCities = value;
				OnPropertyChanged("OwnerCities");
			}
		}

		public City SelectOwnerCity
		{
			get => _SelectOwnerCity;
			set
			{
				_SelectOwnerCity = value;
				OnPropertyChanged("SelectOwnerCity");
				ItemSummarySelectionChanged();

			}
		}

		public ObservableCollection<Company> OwnerCompanies
		{
			get => _OwnerCompanies;

			set
			{
				_OwnerCompanies = value;
				OnPropertyChanged("OwnerCompanies");
			}
		}

		public Company SelectOwnerCompany
		{
			get => _SelectOwnerCompany;
			set
			{
				_SelectOwnerCompany = value;
				OnPropertyChanged("SelectOwnerCompany");
				ItemSummarySelectionChanged();

			}
		}

		public bool IsColorImageOnly
		{
			get => _IsColorImageOnly;
			set
			{
				_IsColorImageOnly = value;
				OnPropertyChanged("IsColorImageOnly");
				ItemSummarySelectionChanged();
			}
		}
		#endregion

		#region Direction items propr
		/// <summary>
		/// Starts out empty; GetDirectionMovements fills it only while it is non-null and empty.
		/// </summary>
		public ObservableCollection<DirectionItem> DirectionItems { get; set; } = new ObservableCollection<DirectionItem>();
		#endregion

		private string _ServerName = null;

		public string ServerName
		{
			get
			{
				return _ServerName;
			}
			set
			{
				_ServerName = value;
				OnPropertyChanged("ServerName");
			}
		}
		#endregion

		private ObservableCollection<FilterDataItem> _ContainerFilterData;
		public ObservableCollection<FilterDataItem> ContainerFilterData
		{
			get { return _ContainerFilterData;}

			set
			{
				_ContainerFilterData = value;
				OnPropertyChanged("ContainerFilterData");
			}
		}

		#region Events

		public delegate void OnHandleContainerParamChangedEventHandler(List<FilterDataItem> filterData);
		public event OnHandleContainerParamChangedEventHandler OnHandleContainerParamChanged;

		/// <summary>
		/// Re-raises AIPluginViewModel.AIAppDataChanged for subscribers of this instance.
		/// </summary>
		public event DataContainerItem DataLPRParamChanged;

		/// <summary>
		/// Static, so handlers attach to the type, not to one instance; the ref parameter lets a
		/// handler replace the value it is given.
		/// </summary>
		public static event OnHandleValidateLicensePlate OnHandleValidateLicensePlateEvent;
		public delegate void OnHandleValidateLicensePlate(ref string value);

		public static event OnHandleValidateCodeEventHandler OnHandleValidateCodeEvent;
		public delegate void OnHandleValidateCodeEventHandler(ref string value);

		public delegate void DataContainerItem(List<DataItem> data, Constants.LPRDataType type);

		#endregion

		/// <summary>
		/// Constructor container param model
		/// </summary>
		/// <param name="serverName"></param>
		public ContainerParam(string serverName = null)
		{
			_ServerName = serverName;
			// Runs before anything else, so the direction items exist and have their handlers
			// before the instance is used.
			GetDirectionMovements();
			ContainerFilterData = new ObservableCollection<FilterDataItem>();
			// If the shared country list is null or empty, OwnerCountries stays the empty
			// collection set at field initialisation.
			if(AIPluginViewModel.Countries != null && AIPluginViewModel.Countries.Any())
			{
				OwnerCountries = ContainerMapHelper.GetCountriesExceptADR();
			}
			// Cities and companies are copied into new collections, so clearing them on dispose
			// leaves ContainerMapHelper's lists intact.
			OwnerCities = new ObservableCollection<City>(ContainerMapHelper.Cities);
			OwnerCompanies = new ObservableCollection<Company>(ContainerMapHelper.Companies);

			// The static event holds a reference to this instance until RemoveHandlerLPRParam
			// unsubscribes it, so an instance that is never disposed stays reachable.
			AIPluginViewModel.AIAppDataChanged += ContainerParam_DataContainerItemChanged;

		}

		/// <summary>
		/// Container type event changed
		/// </summary>
		/// <param name="data"></param>
		/// <param name="type"></param>
		public void ContainerParam_DataContainerItemChanged(List<DataItem> data, Constants.LPRDataType type)
		{
			// Forwards the shared event's arguments unchanged; nothing happens if no one
			// subscribes.
			DataLPRParamChanged?.Invoke(data, type);
		}

		#region Private

		/// <summary>
		/// Get direction movement
		/// </summary>
		private void GetDirectionMovements()
		{
			if (DirectionItems != null && DirectionItems.Count == 0)
			{
				DirectionItems.Add(new DirectionItem
				{
					DirectionValue = "towards",
					DirectionText = Resources.LPRTowardsIn,
				});
				DirectionItems.Add(new DirectionItem
				{
					DirectionValue = "away",
					DirectionText = Resources.LPRAwayOut,
				});
				DirectionItems.Add(new DirectionItem
				{
					DirectionValue = "stopped",
					DirectionText = Resources.LPRStopped,
				});

				foreach (var item in DirectionItems)
				{
					// Each item reports check changes and watchlist selection changes back to this
					// instance; RemoveHandlerLPRParam detaches both.
					item.OnHandleDirectionItemChecked += HandleDirectionItemChecked;
					item.OnHandleWatchlistItemSelectionChanged += PeopleWatchlistItemSelectionChanged;
				}
			}
		}

		/// <summary>
		/// Handle direction items 
		/// </summary>
		/// <param name="directionValue"></param>
		/// <param name="state"></param>
		private void HandleDirectionItemChecked(string directionValue, bool state)
		{
			// In LPRWatchlist mode the directions act as a single choice: checking "away" while
			// "towards" is checked unchecks "towards". This branch does not rebuild the summary.
			if (ItemControlType == Constants.ControlParmeterType.LPRWatchlist)
			{
				foreach (var item in DirectionItems)
				{
					if (item.DirectionValue != directionValue && item.IsCheckedDirection == true)
					{
						// IsFlagNotRaiseChange is set only for the moment of the uncheck, then
						// reset to false.
						item.IsFlagNotRaiseChange = true;
						item.IsCheckedDirection = false;
						item.IsFlagNotRaiseChange = false;
					}
				}
			}
			else
			{
				ItemSummarySelectionChanged();
			}
		}

		/// <summary>
		/// Realse memory object
		/// </summary>
		private void RemoveHandlerLPRParam()
		{
			// Each list is cleared before its property is set to null, so bindings that still hold
			// the old collection see it empty.
			if (ContainerFilterData != null)
			{
				ContainerFilterData.Clear();
				ContainerFilterData = null;
			}
			if (OwnerCompanies != null)
			{
				OwnerCompanies.Clear();
				OwnerCompanies = null;
			}
			if (OwnerCities != null)
			{
				OwnerCities.Clear();
				OwnerCities = null;
			}
			if (OwnerCountries != null)
			{
				OwnerCountries.Clear();
				OwnerCountries = null;
			}
			// DirectionItems is not null-checked here; the _DisposedValue check in Dispose keeps
			// this method from running a second time.
			foreach (var item in DirectionItems)
			{
				item.OnHandleWatchlistItemSelectionChanged -= PeopleWatchlistItemSelectionChanged;
				item.OnHandleDirectionItemChecked -= HandleDirectionItemChecked;
			}
			DirectionItems.Clear();
			DirectionItems = null;
			AIPluginViewModel.AIAppDataChanged -= ContainerParam_DataContainerItemChanged;
		}
		#endregion

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			// Cleanup runs only on the first explicit dispose; base.Dispose is called in every
			// case.
			if (!_DisposedValue)
			{
				if (disposing)
				{
					RemoveHandlerLPRParam();
				}
			}

			base.Dispose(disposing);
		}


		#endregion

		/// <summary>
		/// Filter data
		/// </summary>
		public override void ItemSummarySelectionChanged()
		{
			// Entries are added in a fixed order: code, size, country, city, company, colour flag.
			// For example, ContainerCode "  ABC " with IsColorImageOnly set gives
			// "ABC"/"containerlist" followed by the colour-only entry.
			var data = new List<FilterDataItem>();
			if (!string.IsNullOrEmpty(ContainerCode))
			{
				data.Add(new FilterDataItem
				{
					DisplayText = ContainerCode.Trim(),
					ValueText = "containerlist",
					Selected = true
				});
			}

			if (!string.IsNullOrEmpty(SizeCode))
			{
				data.Add(new FilterDataItem
				{
					DisplayText = SizeCode.Trim(),
					ValueText = "size_code",
					Selected = true
				});
			}

			// Only the owner entries carry a Category; the code, size and colour entries leave it
			// unset.
			if (SelectOwnerCountry != null)
			{
				data.Add(new FilterDataItem
				{
					DisplayText = SelectOwnerCountry.DisplayText,
					ValueText = SelectOwnerCountry.ValueText,
					Category = Constants.FeatureCategory.OwnerCountry,
					Selected = true
				});
			}

			if (SelectOwnerCity != null)
			{
				data.Add(new FilterDataItem
				{
					DisplayText = SelectOwnerCity.DisplayText,
					ValueText = SelectOwnerCity.ValueText,
					Category = Constants.FeatureCategory.OwnerCity,
					Selected = true
				});
			}

			if (SelectOwnerCompany != null)
			{
				data.Add(new FilterDataItem
				{
					DisplayText = SelectOwnerCompany.DisplayText,
					ValueText = SelectOwnerCompany.ValueText,
					Category = Constants.FeatureCategory.OwnerCompany,
					Selected = true
				});
			}

			if (IsColorImageOnly)
			{
				data.Add(new FilterDataItem
				{
					DisplayText = Resources.DisplayTextWithColorImageOnly,
					ValueText = "blackwhiteimageonly",
					Selected = true
				});
			}

			// A new collection replaces the old one on each call, so bindings are notified through
			// the ContainerFilterData property change rather than through collection events.
			ContainerFilterData = new ObservableCollection<FilterDataItem>(data);
		}
	}
}
