using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using System.Diagnostics.CodeAnalysis;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Models.Parameter;
using DraroDex.Plugins.Logic.Common.Models.SyncFace;
using DraroDex.Plugins.Logic.Common.Models;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
	/// <summary>
	///     Defines the <see cref="FaceWatchlistViewModel" />
	/// </summary>
	public class FaceWatchlistViewModel : ViewModelBase, IDisposable
	{
		#region Definition

		/// <summary>
		///    Define delegates to notify that face watchlist data has changed
		/// </summary>
		/// <param name="matchingListId"></param>
		/// <param name="serverName"></param>
		public delegate void OnFaceWatchlistDataChangedEventHandler(string matchingListId, string serverName);

		/// <summary>
		///    Define handle for show information registration control
		/// </summary>
		public delegate void OnHandleShowInformationRegistrationControlEvent(InformationRegistrationViewModel viewModel);

		/// <summary>
		///    Define onhandle open popup sysn face watchlist control
		/// </summary>
		public delegate void OnHandleSysnWatchlistOpenPopupEvent(SysnFaceWatchlistViewModel viewModel);

		/// <summary>
		///     Public event for face watchlist data changed
		/// </summary>
		public event OnFaceWatchlistDataChangedEventHandler OnFaceWatchlistDataChanged;

		/// <summary>
		///     Define handle for event show information registration control
		/// </summary>
		public event OnHandleShowInformationRegistrationControlEvent ShowInformationRegistrationControlEventHandler;

		/// <summary>
		///     Define handle for open event sysn watchlist.
		/// </summary>
		public event OnHandleSysnWatchlistOpenPopupEvent OpenSysnWatchlistPopupEventHandler;

		#endregion Definition

		#region Private Member

		/// <summary>
		///     Defines the _ConditionSearchModel
		/// </summary>
		private ConditionSearchViewModel _ConditionSearchModel;

		/// <summary>
		///     Defines the _IsEnableChangeButton
		/// </summary>
		private bool _IsEnableChangeButton;

		/// <summary>
		///     Defines the _IsEnableNewRegistrationButton
		/// </summary>
		private bool _IsEnableNewRegistrationButton;

		/// <summary>
		///     Defines the _DisposedValue
		/// </summary>
		private bool _DisposedValue;

		#endregion Private Member

		#region Public Propertis

		/// <summary>
		///     Defines the ChangeRegistrationCommand
		/// </summary>
		public System.Windows.Input.ICommand ChangeRegistrationCommand { get; set; }

		/// <summary>
		///     Defines the NewRegistrationCommand
		/// </summary>
		public System.Windows.Input.ICommand NewRegistrationCommand { get; set; }

		/// <summary>
		/// Defines the CopyFaceSyncCommand
		/// </summary>
		public System.Windows.Input.ICommand CopyFaceSyncCommand { get; set; }

		/// <summary>
		///     Gets or sets the ConditionSearchModel
		/// </summary>
		public ConditionSearchViewModel ConditionSearchModel
		{
			get { return _ConditionSearchModel; }
			set
			{
				_ConditionSearchModel = value;
				OnPropertyChanged("ConditionSearchModel");
			}
		}

		/// <summary>
		///     Gets or sets a value indicating whether IsEnableChangeButton
		/// </summary>
		public bool IsEnableChangeButton
		{
			get { return _IsEnableChangeButton; }
			set
			{
				_IsEnableChangeButton = value;
				OnPropertyChanged("IsEnableChangeButton");
			}
		}

		/// <summary>
		///     Gets or sets a value indicating whether IsEnableNewRegistrationButton
		/// </summary>
		public bool IsEnableNewRegistrationButton
		{
			get { return _IsEnableNewRegistrationButton; }
			set
			{
				_IsEnableNewRegistrationButton = value;
				OnPropertyChanged("IsEnableNewRegistrationButton");
			}
		}

		/// <summary>
		/// IsEnableUploadPhoto
		/// </summary>
		public bool IsEnableUploadPhoto
		{
			get { return Utilities.GetEnableUploadphoto(); }
		}

		#endregion Public Propertis

		#region Public Method

		/// <summary>
		///     Method to initinalize data
		/// </summary>
		public FaceWatchlistViewModel()
		{
			// The new registration button starts enabled, because no detected face is needed here;
			// a running search turns it off until the search reports back.
			_IsEnableNewRegistrationButton = true;
			_ConditionSearchModel = new ConditionSearchViewModel();
			_ConditionSearchModel.OnHandleDisableButton += this.UpdateStatusButtonWhenSearching;
			_ConditionSearchModel.OnHandleUpdateStatusButton += this.UpdateStatusButton;
			ChangeRegistrationCommand = new RelayCommand<object>(parm => true, param => OpenInformationFaceWatchlist(false));
			NewRegistrationCommand = new RelayCommand<object>(parm => true, param => OpenInformationFaceWatchlist(true));
			CopyFaceSyncCommand = new RelayCommand<object>(parm => true, param => SysnWatchlistOpenPopup());
			// Loads the categories of the selected server once, when the screen is built.
			RefreshFaceCategories();
		}

		/// <summary>
		/// Called after a search finishes. New registration is always turned back on, and change
		/// needs exactly one selected entry.
		/// </summary>
		private void UpdateStatusButton()
		{
			IsEnableNewRegistrationButton = true;
			if (ConditionSearchModel != null && ConditionSearchModel.FaceRegisteredList != null
			    && ConditionSearchModel.FaceRegisteredList.Count(a => a.IsSelected) == 1)
			{
				IsEnableChangeButton = true;
			}
			else
				IsEnableChangeButton = false;
		}

		private void UpdateStatusButtonWhenSearching()
		{
			IsEnableChangeButton = false;
			IsEnableNewRegistrationButton = false;
		}

		/// <summary>
		///     Method to update UI command and show information registration window
		/// </summary>
		/// <param name="isAddNewItem">
		///     The isAddNewItem<see cref="bool" />
		/// </param>
		public void OpenInformationFaceWatchlist(bool isAddNewItem)
		{
			List<string> fullCategoryList = new List<string>();
			if (ConditionSearchModel != null)
			{
				fullCategoryList = ConditionSearchModel.CategoryList.ToList<string>();
			}

			InformationRegistrationViewModel viewModel;
			if (!isAddNewItem)
			{
				// selectedFace is null unless exactly one entry is selected; the change button is
				// enabled only in that case.
				var selectedFace = GetFaceMatchingSelected();
				viewModel = new InformationRegistrationViewModel((DetectObject)null, selectedFace);
				// The update handler is wired only for changes, but it is removed in both
				// branches; removing a handler that was never added has no effect.
				viewModel.OnHandleUpdateFaceRegisteredItem += this.HandleUpdateFaceRegisterItem;
			}
			else
			{
				viewModel = new InformationRegistrationViewModel((DetectObject)null);
			}
			viewModel.CreateCategoryList(fullCategoryList);
			viewModel.OnHandleUpdateCategoryList += this.HandleUpdateCategoryList;
			viewModel.OnFaceWatchlistDataChanged += this.FaceWatchlistDataChanged;

			var serverList = ConditionSearchModel.GetMultiAIServerForInformationWindow();

			viewModel.InitializeMultiAIServers(isAddNewItem, serverList);

			// The handler is expected to show the dialog modally; all three subscriptions are
			// removed right after it returns.
			ShowInformationRegistrationControlEventHandler?.Invoke(viewModel);

			viewModel.OnHandleUpdateFaceRegisteredItem -= this.HandleUpdateFaceRegisterItem;
			viewModel.OnHandleUpdateCategoryList -= this.HandleUpdateCategoryList;
			viewModel.OnFaceWatchlistDataChanged -= this.FaceWatchlistDataChanged;
		}
		/// <summary>
		/// Method SysnWatchlistOpenPopup
		/// </summary>
		private void SysnWatchlistOpenPopup()
		{
			// A new sync view model is created on every open, so no state carries over between
			// popups.
			SysnFaceWatchlistViewModel viewModel = new SysnFaceWatchlistViewModel();
			OpenSysnWatchlistPopupEventHandler?.Invoke(viewModel);
		}

		private void HandleUpdateCategoryList(string newCategory)
		{
			if (ConditionSearchModel != null)
			{
				AIPluginViewModel.RefreshFaceCategories(ConditionSearchModel.AIServerSelectedItem);
				var fullCategoryList = new ObservableCollection<string>(AIPluginViewModel.FaceCategories);
				if (ConditionSearchModel != null)
				{
					ConditionSearchModel.CategoryList = fullCategoryList;
				}
			}

		}

		private void RefreshFaceCategories()
		{
			if (ConditionSearchModel != null)
			{
				AIPluginViewModel.RefreshFaceCategories(ConditionSearchModel.AIServerSelectedItem);
				var fullCategoryList = new ObservableCollection<string>(AIPluginViewModel.FaceCategories);
				if(ConditionSearchModel != null)
				    ConditionSearchModel.CategoryList = fullCategoryList;
			}

		}

		private void HandleUpdateFaceRegisterItem(string matchingListId)
		{
			ConditionSearchModel?.GetFaceRegisteredByMatchingId(matchingListId);
		}

		/// <summary>
		///     Method to get face matching selected
		/// </summary>
		/// <returns></returns>
		public FaceRegisteredItem GetFaceMatchingSelected()
		{
			// Returns an entry only when exactly one is selected, unlike the registration screen,
			// which takes the first selected entry.
			if (ConditionSearchModel != null && ConditionSearchModel.FaceRegisteredList != null && ConditionSearchModel.FaceRegisteredList.Count(a => a.IsSelected == true) == 1)
			{
				FaceRegisteredItem matchedFaceItemSelected = ConditionSearchModel.FaceRegisteredList.FirstOrDefault(a => a.IsSelected == true);
				return matchedFaceItemSelected;
			}
			return null;
		}

		/// <summary>
		///     Method to notify that face watchlist data has changed
		/// </summary>
		public void FaceWatchlistDataChanged(string matchingListId, string serverName)
		{
			OnFaceWatchlistDataChanged?.Invoke(matchingListId, serverName);
		}

		#endregion Public Method

		#region IDisposable Support
		/// <summary>
		///    Member Dispose
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			if (!_DisposedValue)
			{
				if (disposing)
				{
					// The handlers are detached before disposing so that a late search callback
					// cannot reach this object.
					if (_ConditionSearchModel != null)
					{
						this._ConditionSearchModel.OnHandleDisableButton -= this.UpdateStatusButtonWhenSearching;
						this._ConditionSearchModel.OnHandleUpdateStatusButton -= this.UpdateStatusButton;
						ConditionSearchModel.Dispose();
						ConditionSearchModel = null;
						CopyFaceSyncCommand = null;
					}
				}
			}
			_DisposedValue = true;
		}

		/// <summary>
		///    Method Dispose
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}
		#endregion
	}
}
