using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FormsDialogResult = System.Windows.Forms.DialogResult;
using FormsMessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using FormsMessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using Utilities = DraroDex.Plugins.Logic.Common.Utilities;

namespace DraroDex.Plugins.UI.Common.Views
{
  /// <summary>
  /// Interaction logic for CSVNoticeMessageBox.xaml
  /// </summary>
  public partial class CSVNoticeMessageBox : Window
  {
    /// <summary>
    /// Gets or sets the message text displayed in the message box.
    /// </summary>
    /// <value>
    /// The message text displayed in the message box.
    /// </value>
    public string Message { get; set; }

    /// <summary>
    /// Gets or sets the type of the message.
    /// </summary>
    /// <value>
    /// The type of the message.
    /// </value>
    public FormsMessageBoxButtons MessageType { get; set; } = FormsMessageBoxButtons.OK;

    /// <summary>
    /// Gets or sets the icon message.
    /// </summary>
    /// <value>
    /// The icon message.
    /// </value>
    public FormsMessageBoxIcon MessageIcon { get; set; } = FormsMessageBoxIcon.None;

    /// <summary>
    /// Gets or sets the error list.
    /// </summary>
    /// <value>
    /// The error list.
    /// </value>
    public List<CSVErrorDetail> ErrorList { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [button clicked].
    /// </summary>
    /// <value>
    /// <c>true</c> if [button clicked]; otherwise, <c>false</c>.
    /// </value>
    public bool ButtonClicked { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="CSVNoticeMessageBox" /> class.
    /// </summary>
    public CSVNoticeMessageBox()
    {
      // Only the header text and font are set, so all three buttons stay visible and Message,
      // MessageType, MessageIcon and ErrorList are never read while building the window.
      this.InitializeComponent();
      this.HeaderText.Text = DraroDex.Plugins.Logic.Common.Properties.Resources.ExtensionPluginName;
      this.HeaderText.FontSize = 16;
      this.HeaderText.FontWeight = FontWeights.Bold;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CSVNoticeMessageBox" /> class.
    /// </summary>
    /// <param name="errDic">The error dic.</param>
    /// <param name="objName">Name of the object.</param>
    /// <param name="layoutType">Type of the layout.</param>
    public CSVNoticeMessageBox(KeyValuePair<string, string> errDic, string objName, MessageLayoutType layoutType = MessageLayoutType.OneOKButton)
    {
      this.InitializeComponent();
      // errDic.Value is used as a composite format string with objName as argument {0}; a stray
      // brace in the value makes string.Format throw a FormatException here.
      this.txtMessageContentOne.Text = string.Format(errDic.Value, objName);
      // A layout value outside the two cases leaves every button visible.
      switch (layoutType)
      {
        case MessageLayoutType.OneOKButton:
          // Spanning all three columns centres OK in the bottom grid; Yes and No collapse but
          // their columns still take their share of the width.
          Grid.SetColumnSpan(this.BtnOK, 3);
          this.BtnOK.Visibility = Visibility.Visible;
          this.BtnYes.Visibility = Visibility.Collapsed;
          this.BtnNo.Visibility = Visibility.Collapsed;
          break;
        case MessageLayoutType.TwoYesNoButton:
          this.BtnYes.Visibility = Visibility.Visible;
          this.BtnNo.Visibility = Visibility.Visible;
          this.BtnOK.Visibility = Visibility.Collapsed;
          break;
      }

      this.HeaderText.Text = DraroDex.Plugins.Logic.Common.Properties.Resources.ExtensionPluginName;
      this.HeaderText.FontSize = 16;
      this.HeaderText.FontWeight = FontWeights.Bold;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CSVNoticeMessageBox" /> class.
    /// </summary>
    /// <param name="message1">The m message 1.</param>
    /// <param name="errList">The error list.</param>
    /// <param name="strTitle">The string title.</param>
    /// <param name="layoutType">Type of the layout.</param>
    /// <param name="warning">if set to <c>true</c> [warning].</param>
    /// <param name="message3">The m message 3.</param>
    public CSVNoticeMessageBox(string message1, List<CSVErrorDetail> errList, string strTitle, MessageLayoutType layoutType = MessageLayoutType.OneOKButton, bool warning = true, string message3 = null)
    {
      this.InitializeComponent();

      this.txtMessageContentOne.Text = message1;
      // This title is replaced unconditionally further down, so strTitle never reaches the visible
      // window title.
      this.Title = string.IsNullOrWhiteSpace(strTitle) ? DraroDex.Plugins.Logic.Common.Properties.Resources.TitleMessageBoxUI : strTitle;
      switch (layoutType)
      {
        case MessageLayoutType.OneOKButton:
          Grid.SetColumnSpan(this.BtnOK, 3);
          this.BtnOK.Visibility = Visibility.Visible;
          this.BtnYes.Visibility = Visibility.Collapsed;
          this.BtnNo.Visibility = Visibility.Collapsed;
          break;
        case MessageLayoutType.TwoYesNoButton:
          this.BtnYes.Visibility = Visibility.Visible;
          this.BtnNo.Visibility = Visibility.Visible;
          this.BtnOK.Visibility = Visibility.Collapsed;
          break;
      }

      // Any title chosen above is overwritten here, so the window title is always PluginName.
      this.Title = DraroDex.Plugins.Logic.Common.Properties.Resources.PluginName;
      if (warning)
      {
        this.InvalidIcon.Visibility = Visibility.Visible;
        // The header text set in this branch is replaced a few lines later by ExtensionPluginName;
        // only the icon visibility from this if/else lasts.
        this.HeaderText.Text = !string.IsNullOrEmpty(message3) ? message3 : DraroDex.Plugins.Logic.Common.Properties.Resources.PluginName;
      }
      else
      {
        this.InvalidIcon.Visibility = Visibility.Collapsed;
        this.HeaderText.Text = DraroDex.Plugins.Logic.Common.Properties.Resources.PluginName;
      }

      // BtnNo_Click reads this list, so the No button only offers the CSV save when a non-empty
      // list was passed here.
      this.ErrorList = errList;

      this.HeaderText.Text = DraroDex.Plugins.Logic.Common.Properties.Resources.ExtensionPluginName;
      this.HeaderText.FontSize = 16;
      this.HeaderText.FontWeight = FontWeights.Bold;
    }

    #region Event

    /// <summary>
    /// Handles the Click event of the BtnYes control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
    private void BtnYes_Click(object sender, RoutedEventArgs e)
    {
      // OK and Yes both use this handler, so a caller sees true for either button.
      this.DialogResult = true;
      this.Close();
    }

    /// <summary>
    /// Handles the Click event of the BtnNo control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
    private void BtnNo_Click(object sender, RoutedEventArgs e)
    {
      // With a null or empty error list, No just closes the window with no save dialog.
      if (this.ErrorList != null && this.ErrorList.Count > 0)
      {
        System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog()
        {
          RestoreDirectory = true,
          Filter = "CSV|*.csv",
          FileName = $"data_error_{DateTime.Now.ToString("yyyyMMddHHmmss")}"
        };

        if (saveFileDialog.ShowDialog() == FormsDialogResult.OK)
        {
          // The header row and each data row are joined with plain commas and not quoted, so a
          // comma in ColumnName or ErrorDetail adds a column to that row.
          var errLines = new List<string> { "Line number,Column name,Cause" };
          foreach (var errListItem in this.ErrorList)
          {
            errLines.Add($"{errListItem.LineNumber},{errListItem.ColumnName},{errListItem.ErrorDetail}");
          }

          StreamWriter writter = null;
          try
          {
            // false overwrites an existing file the user picked, and Encoding.UTF8 writes a byte
            // order mark at the start.
            writter = new StreamWriter(saveFileDialog.FileName, false, Encoding.UTF8);
            foreach (var line in errLines)
            {
              writter.Write(line);
              writter.Write(writter.NewLine);
            }
          }
          catch (Exception ex)
          {
            // A write failure is only logged; the user gets no message and the dialog still closes
            // below.
            Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
          }
          finally
          {
            if (writter != null)
            {
              // Flush and Close run in finally, so rows written before an exception are still
              // saved and the file handle is released.
              writter.Flush();
              writter.Close();
            }
          }
        }
      }

      // DialogResult is left unset, so ShowDialog returns false whether or not a file was saved.
      this.Close();
    }
    #endregion Event

    /// <summary>
    /// Handles the MouseLeftButtonDown event of the WindowHeader control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
    private void WindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Only a single click starts DragMove, so a double click on the header does not start a
      // drag.
      if (e.ClickCount == 1)
      {
        this.DragMove();
      }
    }

    /// <summary>
    /// Called when [close messege box].
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
    private void OnCloseMessegeBox(object sender, RoutedEventArgs e)
    {
      // Closing with X reports true only when OK is shown; with Yes/No it reports false, like No.
      this.DialogResult = this.BtnOK.Visibility == Visibility.Visible;
      this.Close();
    }
  }
}
