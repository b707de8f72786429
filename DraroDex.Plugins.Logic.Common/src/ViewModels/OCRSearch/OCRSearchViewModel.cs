/*
 * Provides the view model for the OCR filter panel: an OCR code text, a colour-image-only flag,
 * and the popup and focus state. Setting either filter value rebuilds OCRFilterData, the list of
 * shown filter chips, which the close, clear, reset and preset-restore paths also go through.
 * Labels come from the current user's display names, with resource text as the fallback.
 * SetParameterSearchRequest and AddNewPresetOCRSearch copy the current values out into a search
 * request or a preset.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class.OCR;
using DraroDex.Plugins.Logic.Common.Models.Parameter;
using DraroDex.Plugins.Logic.Common.Properties;
using System.Windows.Controls.Primitives;

#endregion

namespace DraroDex.Plugins.Logic.Common.ViewModels.OCRSearch
{
	public class OCRSearchViewModel : ParentFilterControlViewModel
	{
		#region Private Member
		private ObservableCollection<FilterDataItem> _OCRFilterData = null;
		private string _OCRCode = string.Empty;
		private string _EnterOCRCode = string.Empty;
		private string _OCRCodeTitle = string.Empty;
		private string _OCRLicensePlateFilterTip = string.Empty;
		private string _OCRTitle = string.Empty;
		private bool _IsColorImageOnly = false;
		private bool _IsOCRPopupOpen = false;
		#endregion

		#region Public Variables
		public string OCRCode
		{
			get { return _OCRCode; }

			set
			{
				_OCRCode = value;
				OnPropertyChanged("OCRCode");
				// Rebuilds the chips after every change; assigning the same value still rebuilds.
				ItemSummarySelectionChanged();
			}
		}
		public string EnterOCRCode
		{
			get { return _EnterOCRCode; }
			set
			{
				_EnterOCRCode = value;
				OnPropertyChanged("EnterOCRCode");
			}
		}

		public string OCRCodeTitle
		{
			get { return _OCRCodeTitle; }
			set
			{
				_OCRCodeTitle = value;
				OnPropertyChanged("OCRCodeTitle");
			}
		}

		public string OCRLicensePlateFilterTip
		{
			get { return _OCRLicensePlateFilterTip; }
			set
			{
				_OCRLicensePlateFilterTip = value;
				OnPropertyChanged("OCRLicensePlateFilterTip");
			}
		}

		public string OCRTitle
		{
			get { return _OCRTitle; }
			set
			{
				_OCRTitle = value;
				OnPropertyChanged("OCRTitle");
			}
		}

		public ObservableCollection<FilterDataItem> OCRFilterData
		{
			get { return _OCRFilterData; }

			set
			{
				_OCRFilterData = value;
				OnPropertyChanged("OCRFilterData");
			}
		}
		public bool IsColorImageOnly
		{
			get { return _IsColorImageOnly; }
			set
			{
				_IsColorImageOnly = value;
				OnPropertyChanged("IsColorImageOnly");
				ItemSummarySelectionChanged();
			}
		}
		public bool IsOCRPopupOpen
		{
			get { return _IsOCRPopupOpen; }
			set
			{
				_IsOCRPopupOpen = value;
				OnPropertyChanged("IsOCRPopupOpen");
			}
		}
		#endregion

		#region Commands
		public ICommand OnFilterItemSelectedCommand { get; private set; }
		public ICommand OCREventPopupKeyDownCommand { get; private set; }
		public ICommand ClosePopupCommand { get; private set; }
		public ICommand CloseOCRFilterDataCommand { get; private set; }
		public ICommand ClearAllFilterCommand { get; private set; }
		public ICommand OCRFilterCommand { get; private set; }
		public ICommand OCRLostFilterCommand { get; private set; }
		#endregion

		#region Constructor
		public OCRSearchViewModel()
		{
			_OCRFilterData = new ObservableCollection<FilterDataItem>();
			// The tip and prompt use OCRCodeDisplayName directly, with no fallback. The two titles
			// below use resource text when the user's name is null or empty.
			OCRLicensePlateFilterTip = string.Format(Resources.OCRLicensePlateFilterTip, DraroDexFactory.CurrentUser.OCRCodeDisplayName);
			EnterOCRCode = string.Format(Resources.EnterOCRCode, DraroDexFactory.CurrentUser.OCRCodeDisplayName);
			OCRTitle = string.IsNullOrEmpty(DraroDexFactory.CurrentUser.OCRFilterDisplayName) ? Resources.OCRTitle : DraroDexFactory.CurrentUser.OCRFilterDisplayName;
			OCRCodeTitle = string.IsNullOrEmpty(DraroDexFactory.CurrentUser.OCRCodeDisplayName) ? Resources.OCRCodeTitle : DraroDexFactory.CurrentUser.OCRCodeDisplayName;
			// Each command can always execute; the handlers cast param to the type they expect and
			// throw if it differs.
			OnFilterItemSelectedCommand = new RelayCommand<object>(param => true, param => OnFilterItemCommand(param));
			OCREventPopupKeyDownCommand = new RelayCommand<object>(param => true, param => OnFilterItemLostCommand(param));
			ClosePopupCommand = new RelayCommand<object>(param => true, param => ClosePopup(param));
			CloseOCRFilterDataCommand = new RelayCommand<object>(param => true, param => CloseOCRFilterData(param));
			ClearAllFilterCommand = new RelayCommand<object>(param => true, param => ClearAllFilter(param));
			OCRFilterCommand = new RelayCommand<object>(param => true, param => OCRFilter(param));
			OCRLostFilterCommand = new RelayCommand<object>(param => true, param => OCRLostFilter(param));
		}
		#endregion

		#region Public method
		/// <summary>
		/// DATA nguoi dung thiet lap so san
		/// </summary>
		/// <param name="userPresetData"></param>
		public void RestorePresetOCRSearch(OCRItemPreset userPresetData)
		{
			try
			{
				// A null preset leaves the current values as they are. Each of the two assignments
				// rebuilds the chips, so the list is rebuilt twice.
				if (userPresetData == null) return;

				OCRCode = userPresetData.OCRCode;
				IsColorImageOnly = userPresetData.IsColorImageOnly;

			}

			catch (Exception ex)
			{
				Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
			}
		}

		public void OnFilterItemCommand(object param)
		{
			// IsOnFilterItem and IsMouseEnter belong to ParentFilterControlViewModel.
			if (!IsOnFilterItem)
			{
				IsOnFilterItem = true;
			}
		}

		private void OnFilterItemLostCommand(object param)
		{
			// Expects an ObjectEventParameter whose EventArgs is a KeyEventArgs and whose Param is
			// the Button; only Escape closes the item and returns focus to that button.
			var objectParam = (ObjectEventParameter)param;
			var evt = (KeyEventArgs)objectParam.EventArgs;
			var senderControl = (Button)objectParam.Param;
			if (evt.Key == Key.Escape)
			{
				IsOnFilterItem = false;
				senderControl.Focus();
			}
		}

		private void ClosePopup(object param)
		{
			IsOCRPopupOpen = false;
			// The command parameter must be the Button that should get focus back.
			var senderControl = (Button)param;
			senderControl.Focus();
		}

		/// <summary>
		/// OCR Filter data
		/// </summary>
		private void ItemSummarySelectionChanged()
		{
			var data = new List<FilterDataItem>();
			// OCRCode is not trimmed on get. A value of only spaces passes this check and produces
			// a chip with empty DisplayText.
			if (!string.IsNullOrEmpty(OCRCode))
			{
				var filterItem = new FilterDataItem
				{
					DisplayText = OCRCode.Trim(),
					ValueText = "ocrcode",
					Selected = true
				};
				data.Add(filterItem);
			}
			if (IsColorImageOnly)
			{
				var filterItem = new FilterDataItem
				{
					DisplayText = Resources.DisplayTextWithColorImageOnly,
					ValueText = "blackwhiteimageonly",
					Category = Constants.FeatureCategory.OtherType,
					Selected = true				
				};
				data.Add(filterItem);
			}
			// Replaces the collection rather than editing it, so the OCRFilterData property change
			// tells the view.
			OCRFilterData = new ObservableCollection<FilterDataItem>(data);
		}

		private void CloseOCRFilterData(object param)
		{
			var senderControl = (Button)param;
			var dataContext = (FilterDataItem)senderControl.DataContext;
			// Only the colour chip is matched by value; any other chip clears the OCR code.
			if (dataContext.ValueText == "blackwhiteimageonly") IsColorImageOnly = false;
			else OCRCode = string.Empty;
		}

		private void ClearAllFilter(object param)
		{
			OCRCode = string.Empty;
			IsColorImageOnly = false;
		}

		private void OCRFilter(object param)
		{
			IsMouseEnter = true;
		}

		private void OCRLostFilter(object param)
		{
			IsMouseEnter = false;
		}

		/// <summary>
		/// isDeselectAll has no effect; a reset always clears both filters and closes the filter
		/// item.
		/// </summary>
		public void ResetValueToDefault(bool isDeselectAll = false)
		{
			try
			{
				IsOnFilterItem = false;
				OCRCode = string.Empty;
				IsColorImageOnly = false;
			}
			catch (Exception ex)
			{
				Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
			}
		}

		public void SetParameterSearchRequest(ref ThumbnailSearchRequest request)
		{
			try
			{
				// Without a request or its SectionOCR section, nothing is written.
				if (request == null || request.SectionOCR == null) return;

				// Fields are written only when set, so an empty code or a false flag leaves any
				// existing request values in place. DayNight gets the enum name of the colour
				// value.
				if (!string.IsNullOrEmpty(OCRCode)) request.SectionOCR.LicensePlate = OCRCode;
				if (IsColorImageOnly) request.SectionOCR.DayNight = Constants.ColorImageOnlyParameter.color.ToString();
			}
			catch (Exception ex)
			{
				Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
			}
		}

		/// <summary>
		/// Getter user preset
		/// </summary>
		/// <param name="userPresetData"></param>
		public void AddNewPresetOCRSearch(ref UserPresetData userPresetData)
		{
			// No null checks: userPresetData and its OCRPreset must both be non-null, or the
			// exception reaches the caller.
			userPresetData.OCRPreset.OCRCode = OCRCode;
			userPresetData.OCRPreset.IsColorImageOnly = IsColorImageOnly;
		}
		#endregion

		#region Private Method
		private void ReleaseMemoryObject()
		{
			// Each chip is disposed before the list is cleared and dropped.
			if (OCRFilterData != null)
			{
				foreach (var item in OCRFilterData)
				{
					item.Dispose();
				}
				OCRFilterData.Clear();
				OCRFilterData = null;
			}
			OnFilterItemSelectedCommand = null;
			OCREventPopupKeyDownCommand = null;
			ClosePopupCommand = null;
			CloseOCRFilterDataCommand = null;
			ClearAllFilterCommand = null;
			OCRFilterCommand = null;
		}
		#endregion

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			// The release runs on every call and whatever the value of disposing, before the base
			// class disposes.
			ReleaseMemoryObject();
			base.Dispose(disposing);
		}
		#endregion
	}
}
