/*
 * A wizard page that binds its four buttons to the hardware wizard's commands, gives the GPU table
 * its part of the view model, and keeps a drop-down of rendering devices in step with the device
 * the view model has chosen. Setup and teardown run from the base's ViewModelBinding and
 * ViewModelUnbinding events and undo each other step by step. The drop-down lists interface ids,
 * shows each one by GPU name through its Format event and writes a user's choice back to
 * RenderingDeviceId. Property and list changes on the view model set the selection again the other
 * way.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Garvanex.Wizards.Wizards.HardwareWizard
{
    /// <summary>
    /// The Manage page: the GPU table with its decode and encode ticks (Status mode), the choice
    /// of the rendering GPU, and Help, Test, Apply and Cancel.
    /// </summary>
    public class GpuRenderingStatusView : PageView
    {
        /// <summary>
        /// Holds designer components; it is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Garvanex.Controls.Layouts.GarvanexTableLayoutPanel _table;
        private Garvanex.Controls.Controls.GarvanexLabel _caption;
        private Garvanex.Controls.UserControls.GarvanexBorder _listBorder;
        protected Garvanex.Controls.UserControls.GarvanexViewFooterControl _footer;
        protected Garvanex.Controls.Layouts.GarvanexTableLayoutPanel _buttonPanel;
        protected Garvanex.Controls.Controls.GarvanexSimpleButton _help;
        protected Garvanex.Controls.Controls.GarvanexSimpleButton _test;
        protected Garvanex.Controls.Controls.GarvanexSimpleButton _apply;
        protected Garvanex.Controls.Controls.GarvanexSimpleButton _cancel;
        private GpuTableView _gpuTableView;
        private Garvanex.Controls.Controls.GarvanexLabel garvanexLabel1;
        private Garvanex.Controls.Controls.GarvanexLabel _renderingLabel;
        private System.Windows.Forms.ComboBox _renderingDevice;
        private HardwareWizardViewModel _viewModel;

        public GpuRenderingStatusView()
        {
            InitializeComponent();
            this.ViewModelBinding += GpuRenderingStatusView_ViewModelBinding;
            this.ViewModelUnbinding += GpuRenderingStatusView_ViewModelUnbinding;
        }

        /// <summary>
        /// Status on the Manage step; View shows the same table read-only.
        /// </summary>
        public GpuTableView.TableMode Mode
        {
            // Passes straight through to the table view; the designer sets Status.
            get => _gpuTableView.Mode;
            set => _gpuTableView.Mode = value;
        }

        private void GpuRenderingStatusView_ViewModelBinding(object sender, EventArgs e)
        {
            _viewModel = (HardwareWizardViewModel)ViewModel;
            this.ControlBindings.AddCommandBinding(_help, _viewModel.HelpCommand, Garvanex.Infrastructure.Bindings.Commands.BindingOptions.Status, null);
            // Test is bound to the wizard's NextCommand, so pressing it moves the wizard to its
            // next step.
            this.ControlBindings.AddCommandBinding(_test, _viewModel.NextCommand, Garvanex.Infrastructure.Bindings.Commands.BindingOptions.Status, null);
            this.ControlBindings.AddCommandBinding(_apply, _viewModel.ApplyCommand, Garvanex.Infrastructure.Bindings.Commands.BindingOptions.Status, null);
            this.ControlBindings.AddCommandBinding(_cancel, _viewModel.CancelCommand, Garvanex.Infrastructure.Bindings.Commands.BindingOptions.Status, null);
            _gpuTableView.ViewModel = _viewModel.GpuTable;
            // The data source is set before the list handler and the first selection, so the
            // drop-down already holds its items when SelectRenderingDevice runs.
            _renderingDevice.DataSource = _viewModel.RenderingDevicesInterfaceIds;
            _viewModel.RenderingDevicesInterfaceIds.ListChanged += RenderingDevicesInterfaceIds_ListChanged;
            // Every property change, not only the device id, selects again; nothing changes when
            // the index already matches.
            _viewModel.PropertyChanged += ViewModel_PropertyChanged;
            SelectRenderingDevice();
        }

        private void GpuRenderingStatusView_ViewModelUnbinding(object sender, EventArgs e)
        {
            // Handlers are detached before the data source is cleared, so no change from the model
            // reaches a drop-down that has lost its list.
            _viewModel.PropertyChanged -= ViewModel_PropertyChanged;
            _viewModel.RenderingDevicesInterfaceIds.ListChanged -= RenderingDevicesInterfaceIds_ListChanged;
            _renderingDevice.DataSource = null;
            _gpuTableView.ViewModel = null;
            this.ControlBindings.Clear();
            _viewModel = null;
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SelectRenderingDevice();
        }

        private void RenderingDevicesInterfaceIds_ListChanged(object sender, ListChangedEventArgs e)
        {
            SelectRenderingDevice();
        }

        /// <summary>
        /// Shows the view model's rendering device as the chosen one.
        /// </summary>
        private void SelectRenderingDevice()
        {
            if (_viewModel == null)
            {
                return;
            }
            // IndexOf gives -1 for an id that is not listed, and SelectedIndex -1 clears the
            // selection; with ids [a, b, c] and device b the index is 1.
            var index = _viewModel.RenderingDevicesInterfaceIds.IndexOf(_viewModel.RenderingDeviceId);
            // The count check keeps the index within the items the drop-down holds at the moment.
            if (_renderingDevice.SelectedIndex != index && index < _renderingDevice.Items.Count)
            {
                _renderingDevice.SelectedIndex = index;
            }
        }

        private void _renderingDevice_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // SelectionChangeCommitted fires only for a user's choice, not when
            // SelectRenderingDevice sets SelectedIndex, so a programmatic selection is not written
            // back to the view model.
            if (_viewModel != null && _renderingDevice.SelectedItem is string interfaceId)
            {
                _viewModel.RenderingDeviceId = interfaceId;
            }
        }

        /// <summary>
        /// Devices are listed by GPU name; an unknown one by its interface id.
        /// </summary>
        private void _renderingDevice_Format(object sender, ListControlConvertEventArgs e)
        {
            if (_viewModel != null && e.ListItem is string interfaceId)
            {
                // When GetGpuName returns null, the raw interface id is shown instead.
                e.Value = _viewModel.GetGpuName(interfaceId) ?? interfaceId;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Lays out the caption, a second label, the bordered GPU table, and the rendering label
        /// with its drop-down in rows 1 to 4 of _table. Help, Test, Apply and Cancel go in columns
        /// 0 and 2 to 4 of the footer's button panel, and texts and sizes come from the resources.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GpuRenderingStatusView));
            this._listBorder = new Garvanex.Controls.UserControls.GarvanexBorder();
            this._gpuTableView = new GpuTableView();
            this._footer = new Garvanex.Controls.UserControls.GarvanexViewFooterControl();
            this._buttonPanel = new Garvanex.Controls.Layouts.GarvanexTableLayoutPanel();
            this._help = new Garvanex.Controls.Controls.GarvanexSimpleButton();
            this._test = new Garvanex.Controls.Controls.GarvanexSimpleButton();
            this._apply = new Garvanex.Controls.Controls.GarvanexSimpleButton();
            this._cancel = new Garvanex.Controls.Controls.GarvanexSimpleButton();
            this._table = new Garvanex.Controls.Layouts.GarvanexTableLayoutPanel();
            this.garvanexLabel1 = new Garvanex.Controls.Controls.GarvanexLabel();
            this._caption = new Garvanex.Controls.Controls.GarvanexLabel();
            this._renderingLabel = new Garvanex.Controls.Controls.GarvanexLabel();
            this._renderingDevice = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this._panel)).BeginInit();
            this._panel.SuspendLayout();
            this._listBorder.Panel.SuspendLayout();
            this._listBorder.SuspendLayout();
            this._footer.Panel.SuspendLayout();
            this._footer.SuspendLayout();
            this._buttonPanel.SuspendLayout();
            this._table.SuspendLayout();
            this.SuspendLayout();
            // 
            // _header
            // 
            resources.ApplyResources(this._header, "_header");
            // 
            // _panel
            // 
            this._panel.Controls.Add(this._table);
            resources.ApplyResources(this._panel, "_panel");
            // 
            // _listBorder
            // 
            this._listBorder.Appearance.BackColor = System.Drawing.Color.Transparent;
            this._listBorder.Appearance.Options.UseBackColor = true;
            this._listBorder.Borders = Garvanex.Controls.UserControls.Borders.All;
            this._table.SetColumnSpan(this._listBorder, 3);
            resources.ApplyResources(this._listBorder, "_listBorder");
            this._listBorder.Name = "_listBorder";
            // 
            // _listBorder.Panel
            // 
            this._listBorder.Panel.BackColor = System.Drawing.Color.Transparent;
            this._listBorder.Panel.Controls.Add(this._gpuTableView);
            resources.ApplyResources(this._listBorder.Panel, "_listBorder.Panel");
            this._listBorder.Panel.Name = "Panel";
            // 
            // _gpuTableView
            // 
            resources.ApplyResources(this._gpuTableView, "_gpuTableView");
            this._gpuTableView.Mode = GpuTableView.TableMode.Status;
            this._gpuTableView.Name = "_gpuTableView";
            // 
            // _footer
            // 
            resources.ApplyResources(this._footer, "_footer");
            this._footer.Name = "_footer";
            // 
            // _footer.Panel
            // 
            resources.ApplyResources(this._footer.Panel, "_footer.Panel");
            this._footer.Panel.BackColor = System.Drawing.Color.WhiteSmoke;
            this._footer.Panel.Controls.Add(this._buttonPanel);
            this._footer.Panel.Name = "Panel";
            // 
            // _buttonPanel
            // 
            resources.ApplyResources(this._buttonPanel, "garvanexTableLayoutPanel2");
            this._buttonPanel.BackColor = System.Drawing.Color.Transparent;
            this._buttonPanel.Controls.Add(this._help, 0, 0);
            this._buttonPanel.Controls.Add(this._test, 2, 0);
            this._buttonPanel.Controls.Add(this._apply, 3, 0);
            this._buttonPanel.Controls.Add(this._cancel, 4, 0);
            this._buttonPanel.GarvanexControlProperties.ControlStyle = Garvanex.Controls.Helpers.ControlStyleKind.ButtonPanel;
            this._buttonPanel.LineColor = System.Drawing.Color.Empty;
            this._buttonPanel.LineWidth = 0F;
            this._buttonPanel.Name = "garvanexTableLayoutPanel2";
            // 
            // _help
            // 
            this._help.GarvanexControlProperties.ControlStyle = Garvanex.Controls.Helpers.ControlStyleKind.DefaultButton;
            this._help.GarvanexControlProperties.UiStyleConrtollerStyle = Garvanex.Controls.Helpers.StyleControllers.Style.DefaultButtonController;
            resources.ApplyResources(this._help, "_help");
            this._help.Name = "_help";
            this._help.ShowFocusRectangle = DevExpress.Utils.DefaultBoolean.True;
            // 
            // _test
            // 
            this._test.GarvanexControlProperties.ControlStyle = Garvanex.Controls.Helpers.ControlStyleKind.DefaultButton;
            this._test.GarvanexControlProperties.UiStyleConrtollerStyle = Garvanex.Controls.Helpers.StyleControllers.Style.DefaultButtonController;
            resources.ApplyResources(this._test, "_test");
            this._test.Name = "_test";
            this._test.ShowFocusRectangle = DevExpress.Utils.DefaultBoolean.True;
            // 
            // _apply
            // 
            this._apply.GarvanexControlProperties.ControlStyle = Garvanex.Controls.Helpers.ControlStyleKind.DefaultButton;
            this._apply.GarvanexControlProperties.UiStyleConrtollerStyle = Garvanex.Controls.Helpers.StyleControllers.Style.DefaultButtonController;
            resources.ApplyResources(this._apply, "_apply");
            this._apply.Name = "_apply";
            this._apply.ShowFocusRectangle = DevExpress.Utils.DefaultBoolean.True;
            // 
            // _cancel
            // 
            this._cancel.GarvanexControlProperties.ControlStyle = Garvanex.Controls.Helpers.ControlStyleKind.DefaultButton;
            this._cancel.GarvanexControlProperties.UiStyleConrtollerStyle = Garvanex.Controls.Helpers.StyleControllers.Style.DefaultButtonController;
            resources.ApplyResources(this._cancel, "_cancel");
            this._cancel.Name = "_cancel";
            this._cancel.ShowFocusRectangle = DevExpress.Utils.DefaultBoolean.True;
            // 
            // _table
            // 
            resources.ApplyResources(this._table, "_table");
            this._table.BackColor = System.Drawing.Color.Transparent;
            this._table.Controls.Add(this._caption, 1, 1);
            this._table.Controls.Add(this.garvanexLabel1, 1, 2);
            this._table.Controls.Add(this._listBorder, 1, 3);
            this._table.Controls.Add(this._renderingLabel, 1, 4);
            this._table.Controls.Add(this._renderingDevice, 2, 4);
            this._table.LineColor = System.Drawing.Color.Empty;
            this._table.LineWidth = 0F;
            this._table.Name = "_table";
            // 
            // _caption
            // 
            this._table.SetColumnSpan(this._caption, 3);
            this._caption.GarvanexControlProperties.ControlStyle = Garvanex.Controls.Helpers.ControlStyleKind.PanelLabelMultiline;
            this._caption.GarvanexControlProperties.UiStyleConrtollerStyle = Garvanex.Controls.Helpers.StyleControllers.Style.PanelLabelMultilineController;
            this._caption.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this._caption, "_caption");
            this._caption.Name = "_caption";
            // 
            // garvanexLabel1
            // 
            resources.ApplyResources(this.garvanexLabel1, "garvanexLabel1");
            this._table.SetColumnSpan(this.garvanexLabel1, 3);
            this.garvanexLabel1.GarvanexControlProperties.ControlStyle = Garvanex.Controls.Helpers.ControlStyleKind.PanelLabel;
            this.garvanexLabel1.GarvanexControlProperties.UiStyleConrtollerStyle = Garvanex.Controls.Helpers.StyleControllers.Style.PanelLabelController;
            this.garvanexLabel1.Name = "garvanexLabel1";
            // 
            // _renderingLabel
            // 
            resources.ApplyResources(this._renderingLabel, "_renderingLabel");
            this._renderingLabel.GarvanexControlProperties.ControlStyle = Garvanex.Controls.Helpers.ControlStyleKind.PanelLabel;
            this._renderingLabel.GarvanexControlProperties.UiStyleConrtollerStyle = Garvanex.Controls.Helpers.StyleControllers.Style.PanelLabelController;
            this._renderingLabel.Name = "_renderingLabel";
            // 
            // _renderingDevice
            // 
            this._table.SetColumnSpan(this._renderingDevice, 2);
            this._renderingDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._renderingDevice.FormattingEnabled = true;
            resources.ApplyResources(this._renderingDevice, "_renderingDevice");
            this._renderingDevice.Name = "_renderingDevice";
            this._renderingDevice.Format += new System.Windows.Forms.ListControlConvertEventHandler(this._renderingDevice_Format);
            this._renderingDevice.SelectionChangeCommitted += new System.EventHandler(this._renderingDevice_SelectionChangeCommitted);
            // 
            // GpuRenderingStatusView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._footer);
            this.Name = "GpuRenderingStatusView";
            this.Controls.SetChildIndex(this._footer, 0);
            this.Controls.SetChildIndex(this._header, 0);
            this.Controls.SetChildIndex(this._panel, 0);
            ((System.ComponentModel.ISupportInitialize)(this._panel)).EndInit();
            this._panel.ResumeLayout(false);
            this._panel.PerformLayout();
            this._listBorder.Panel.ResumeLayout(false);
            this._listBorder.ResumeLayout(false);
            this._listBorder.PerformLayout();
            this._footer.Panel.ResumeLayout(false);
            this._footer.Panel.PerformLayout();
            this._footer.ResumeLayout(false);
            this._footer.PerformLayout();
            this._buttonPanel.ResumeLayout(false);
            this._buttonPanel.PerformLayout();
            this._table.ResumeLayout(false);
            this._table.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
