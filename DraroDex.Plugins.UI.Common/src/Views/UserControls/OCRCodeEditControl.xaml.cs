/*
 * Edits a license-plate OCR code entry, or registers a new one, against an OCRCodeListViewModel.
 * The constructor sets the editing mode and loads groups for the selected server. The one-time
 * Loaded handler then prepares the selected item and attaches the server-change guard. Closing
 * differs by host: inline hosts receive CloseRequested, and popups close their window. While the
 * item has unsaved edits, both closing and server changes are refused.
 */
using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DraroDex.Plugins.Logic.Common.Properties;

namespace DraroDex.Plugins.UI.Common.Views.UserControls;

public partial class OCRCodeEditControl : UserControl, IDisposable
{
    private Point _RelativePoint;
    private Point _StartPoint;
    private Point _Origin;
    private OCRCodeListViewModel? _ViewModel;

    private Rotation _CurrenRotation;

    #region Constructor and Destructor

    public OCRCodeEditControl()
    {
        InitializeComponent();
    }

    public OCRCodeEditControl(OCRCodeListViewModel viewModel, bool isNewRegistration = false)
    {
        InitializeComponent();
        _ViewModel = viewModel;
        viewModel.IsNewRegistration = isNewRegistration;
        viewModel.IsEnableFeatureItem = true;
        DataContext = _ViewModel;

        var group = new TransformGroup();
        group.Children.Add(new ScaleTransform());
        group.Children.Add(new TranslateTransform());

        // Groups must be filled for the current server before Control_Loaded, which looks up the
        // item's group by name in this list.
        _ViewModel.RefreshGroupData(_ViewModel.AIServerSelectedItem);
        DataContext = _ViewModel;
        Loaded += Control_Loaded;
    }

    private bool _DisposedValue;

    /// <summary>
    /// Nothing is released here; the method only sets the flag, so repeated calls have no further
    /// effect.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_DisposedValue)
        {
            if (disposing)
            {
                //Nothing
            }
            _DisposedValue = true;
        }
    }
    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(disposing As Boolean)' method
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    #endregion

    /// <summary>
    /// Discards edits by replacing the selected item with a deep copy of the OCRCodeItemOld
    /// snapshot, which must already be set. The snapshot is then cleared. Any exception is logged
    /// rather than thrown.
    /// </summary>
    private void ClearDataAndClose()
    {
        try
        {
            _ViewModel!.IsOCRCodeListScreen = true;
            _ViewModel!.OCRCodeItemSelected = (LicensePlateItem?)DraroDex.Plugins.Logic.Common.Utilities.DeepCopy(_ViewModel.OCRCodeItemOld!);
            _ViewModel!.OCRCodeItemOld = null;

            // GetWindow can return null, in which case nothing is closed.
            if (((OCRCodeListViewModel)DataContext).IsNotPopup)
                CloseRequested?.Invoke(this, EventArgs.Empty);
            else
                Window.GetWindow(this)?.Close();
        }
        catch (Exception ex)
        {
            DraroDex.Plugins.Logic.Common.Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod()!.Name);
        }
    }

    public event EventHandler? CloseRequested;

    /// <summary>
    /// Acts only when the control is hosted inline; in popup mode this button does nothing.
    /// </summary>
    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        if (_ViewModel != null && _ViewModel.IsNotPopup)
        {
            // An edited item blocks closing, and the message is formatted with the current user's
            // OCR code display name.
            if (_ViewModel.OCRCodeItemSelected != null && _ViewModel.OCRCodeItemSelected.IsEdited)
            {
                var message = string.Format(DraroDex.Plugins.Logic.Common.Properties.Resources.OCRCodeUnsavedChanges, DraroDexFactory.CurrentUser.OCRCodeDisplayName);
                MessageBoxHub.ShowBasicDialog(message, string.Empty, MessageLayoutType.One);
                return;
            }

            CloseRequested?.Invoke(this, EventArgs.Empty);
            _ViewModel.IsOCRCodeListScreen = true;
        }
    }

    /// <summary>
    /// Returns true when the view model is null, when the control is a popup, or when no item is
    /// selected. It refuses only for an inline, edited item, and shows a dialog in that case.
    /// </summary>
    public bool CanChangeServer()
    {
        if (_ViewModel != null)
        {
            if (_ViewModel.IsNotPopup && _ViewModel!.OCRCodeItemSelected != null && _ViewModel!.OCRCodeItemSelected!.IsEdited)
            {
                MessageBoxHub.ShowBasicDialog(DraroDex.Plugins.Logic.Common.Properties.Resources.LicensePlateUnsavedChanges, string.Empty, MessageLayoutType.One);
                return false;
            }
        }
        return true;
    }

    private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (!CanChangeServer())
        {
            e.Handled = true;
            // RemovedItems can be empty, for example on a first selection, and then there is no
            // previous server to restore.
            if (e.RemovedItems.Count > 0)
            {
                // Restore the previous server without re-entering this guard.
                cboServers.SelectionChanged -= ComboBox_SelectionChanged;
                cboServers.SelectedItem = e.RemovedItems[0];
                cboServers.SelectionChanged += ComboBox_SelectionChanged;
            }
        }
    }

    private void Control_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            if (_ViewModel!.OCRCodeItemSelected != null)
            {
                // An item whose GroupName matches no DisplayText leaves SelectedGroup null.
                _ViewModel.SelectedGroup = _ViewModel.Groups.Where(x => x.DisplayText == _ViewModel.OCRCodeItemSelected.GroupName).FirstOrDefault();
                // A DeleteType of exactly "physical" turns on delete registration and turns off
                // matching. Any other value, including null, gives the reverse.
                if (_ViewModel.OCRCodeItemSelected.DeleteType != null && _ViewModel.OCRCodeItemSelected.DeleteType == "physical")
                {
                    _ViewModel!.OCRCodeItemSelected!.IsDeleteRegistration = true;
                    _ViewModel!.OCRCodeItemSelected!.IsDisableMatching = false;
                }
                else
                {
                    _ViewModel!.OCRCodeItemSelected!.IsDeleteRegistration = false;
                    _ViewModel!.OCRCodeItemSelected!.IsDisableMatching = true;
                }
            }
            else
            {
                // With no item selected, a new entry is created for registration.
                _ViewModel!.OCRCodeItemSelected = new LicensePlateItem();
                _ViewModel!.OCRCodeItemSelected!.ModifiedTextType = ModifiedType.AddNew.ToString();
                _ViewModel.SelectedGroup = null;

            }

            // The item starts out unedited after this setup, so the close and server guards react
            // only to later changes.
            _ViewModel!.OCRCodeItemSelected!.IsEdited = false;

            // The guard is attached only after the selected item has been prepared.
            cboServers.SelectionChanged += ComboBox_SelectionChanged;

            // Unsubscribing makes the setup run once, so a later Loaded event neither resets the
            // item nor attaches the combo handler a second time.
            Loaded -= Control_Loaded;
        }
        catch (Exception ex)
        {
            DraroDex.Plugins.Logic.Common.Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod()!.Name);
        }
    }
}
