using DraroDex.Plugins.Logic.Common.Models.SyncFace;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.UI.Common.Common.Utility;
using DraroDex.Plugins.UI.Common.Views.UserControls;
using DraroDex.Plugins.UI.Common.Views.UserControls.SyncFace;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DraroDex.Plugins.UI.Common.Views
{
  /// <summary>
  /// Interaction logic for FaceWatchlistControl.xaml
  /// </summary>
  public partial class FaceWatchlistControl : UserControl, IDisposable
  {
    #region

    private bool _DisposedValue;

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="FaceWatchlistControl"/> class.
    /// </summary>
    public FaceWatchlistControl()
    {
      this.InitializeComponent();

      // These fixed heights size the embedded search control for this panel; the inner values
      // (595, 500) are set to fit inside the outer 665.
      this.ConditionSearchControl.Height = 665;
      this.ConditionSearchControl.grid_WatchlistResult.Height = 595;
      this.ConditionSearchControl.bdFaceRegisteredList.Height = 500;
    }

    ///<summary>
    /// Initialise dthe Event Handler (like in set DataContext) for FaceWatchlistViewModel
    /// </summary>
    public void InitEventHandler()
    {
      // This must be called after DataContext is set; if DataContext is not a
      // FaceWatchlistViewModel nothing is subscribed, and calling it twice subscribes each handler
      // twice so the dialogs open twice.
      FaceWatchlistViewModel viewModel = this.DataContext as FaceWatchlistViewModel;
      if (viewModel != null)
      {
        viewModel.ShowInformationRegistrationControlEventHandler += this.ShowInformationRegistrationControl;
        viewModel.OpenSysnWatchlistPopupEventHandler += this.OpenSysnWatchlistPopup;
      }
    }

    /// <summary>
    /// Shows the information registration control.
    /// </summary>
    /// <param name="viewModel">The view model.</param>
    private void ShowInformationRegistrationControl(InformationRegistrationViewModel viewModel)
    {
      InformationRegistrationControl content = new InformationRegistrationControl()
      {
        ShowInTaskbar = false,
        DataContext = viewModel
      };
      Utilities.ShowDialog(content);
    }

    /// <summary>
    /// Opens the sysn watchlist popup.
    /// </summary>
    /// <param name="viewModel">The view model.</param>
    private void OpenSysnWatchlistPopup(SysnFaceWatchlistViewModel viewModel)
    {
      // If no WatchlistSetupWindow is open, Owner stays null and the popup has no owner window.
      Window ownerWindow = Application.Current.Windows.OfType<Window>().Where(w => w is WatchlistSetupWindow).FirstOrDefault(); // owner for popup

      SyncFaceWatchlist content = new SyncFaceWatchlist(viewModel)
      {
        AllowsTransparency = true,
        WindowStartupLocation = WindowStartupLocation.CenterScreen,
        Topmost = false,
        ResizeMode = ResizeMode.CanResize,
        Owner = ownerWindow
      };
      // ShowDialog blocks until the sync popup closes, so the raising view model waits for it.
      content.ShowDialog();
    }

    /// <summary>
    /// Release all resources.
    /// </summary>
    /// <param name="disposing">Whether you call it directly.</param>
    protected virtual void Dispose(bool disposing)
    {
      if (!_DisposedValue)
      {
        if (disposing)
        {
          // The exact type check means a subclass of FaceWatchlistViewModel in DataContext is
          // neither disposed nor cleared.
          if (this.DataContext != null && this.DataContext.GetType() == typeof(FaceWatchlistViewModel))
          {
            (this.DataContext as FaceWatchlistViewModel).Dispose();
            this.DataContext = null;
          }
        }
        // The flag makes repeated Dispose calls do nothing after the first.
        _DisposedValue = true;
      }
    }

    #region IDisposable Support

    /// <summary>
    /// Release all resources.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    #endregion
  }
}
