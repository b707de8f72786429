using System;

namespace Garvanex.Wizards.Wizards.HardwareWizard 
{
    public class GpuTestView : PageView
    {
        /// <summary> 
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Garvanex.Controls.Layouts.GarvanexTableLayoutPanel _table;
        private Garvanex.Controls.Controls.GarvanexLabel _caption;
        private Garvanex.Controls.UserControls.GarvanexBorder _listBorder;
        protected Garvanex.Controls.UserControls.GarvanexViewFooterControl _footer;
        protected Garvanex.Controls.Layouts.GarvanexTableLayoutPanel _buttonPanel;
        protected Garvanex.Controls.Controls.GarvanexSimpleButton _test;
        protected Garvanex.Controls.Controls.GarvanexSimpleButton _cancel;
        private GpuTableView _gpuTableView;
        private Garvanex.Controls.Controls.GarvanexLabel garvanexLabel1;



        public GpuTestView()
        {
            InitializeComponent();
            this.ViewModelBinding += GpuRenderingStatusView_ViewModelBinding;
            this.ViewModelUnbinding += GpuRenderingStatusView_ViewModelUnbinding;
        }

        private void GpuRenderingStatusView_ViewModelUnbinding(object sender, EventArgs e)
        {
            _gpuTableView.ViewModel = null;
            this.ControlBindings.Clear();
        }

        private void GpuRenderingStatusView_ViewModelBinding(object sender, EventArgs e)
        {
            var viewModel = (HardwareWizardViewModel) ViewModel;
            this.ControlBindings.AddCommandBinding(_test, viewModel.NextCommand, Garvanex.Infrastructure.Bindings.Commands.BindingOptions.Status, null);
            this.ControlBindings.AddCommandBinding(_cancel, viewModel.CancelCommand, Garvanex.Infrastructure.Bindings.Commands.BindingOptions.Status, null);
            _gpuTableView.ViewModel = viewModel.GpuTable;
        }

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GpuTestView));
            this._listBorder = new Garvanex.Controls.UserControls.GarvanexBorder();
            this._gpuTableView = new GpuTableView();
            this._footer = new Garvanex.Controls.UserControls.GarvanexViewFooterControl();
            this._buttonPanel = new Garvanex.Controls.Layouts.GarvanexTableLayoutPanel();
            this._test = new Garvanex.Controls.Controls.GarvanexSimpleButton();
            this._cancel = new Garvanex.Controls.Controls.GarvanexSimpleButton();
            this._table = new Garvanex.Controls.Layouts.GarvanexTableLayoutPanel();
            this.garvanexLabel1 = new Garvanex.Controls.Controls.GarvanexLabel();
            this._caption = new Garvanex.Controls.Controls.GarvanexLabel();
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
            this._listBorder.Borders = ((Garvanex.Controls.UserControls.Borders)(((Garvanex.Controls.UserControls.Borders.Left | Garvanex.Controls.UserControls.Borders.Top) 
            | Garvanex.Controls.UserControls.Borders.Right) 
            | Garvanex.Controls.UserControls.Borders.Bottom));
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
            this._gpuTableView.Mode = GpuTableView.TableMode.Test;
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
            this._buttonPanel.Controls.Add(this._test, 1, 0);
            this._buttonPanel.Controls.Add(this._cancel, 2, 0);
            this._buttonPanel.GarvanexControlProperties.ControlStyle = Garvanex.Controls.Helpers.ControlStyleKind.ButtonPanel;
            this._buttonPanel.LineColor = System.Drawing.Color.Empty;
            this._buttonPanel.LineWidth = 0F;
            this._buttonPanel.Name = "garvanexTableLayoutPanel2";
            // 
            // _test
            // 
            this._test.GarvanexControlProperties.ControlStyle = Garvanex.Controls.Helpers.ControlStyleKind.DefaultButton;
            this._test.GarvanexControlProperties.UiStyleConrtollerStyle = Garvanex.Controls.Helpers.StyleControllers.Style.DefaultButtonController;
            resources.ApplyResources(this._test, "_test");
            this._test.Name = "_test";
            this._test.ShowFocusRectangle = DevExpress.Utils.DefaultBoolean.True;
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
            this._table.Controls.Add(this.garvanexLabel1, 1, 2);
            this._table.Controls.Add(this._caption, 1, 1);
            this._table.Controls.Add(this._listBorder, 1, 3);
            this._table.LineColor = System.Drawing.Color.Empty;
            this._table.LineWidth = 0F;
            this._table.Name = "_table";
            // 
            // garvanexLabel1
            // 
            resources.ApplyResources(this.garvanexLabel1, "garvanexLabel1");
            this._table.SetColumnSpan(this.garvanexLabel1, 3);
            this.garvanexLabel1.GarvanexControlProperties.ControlStyle = Garvanex.Controls.Helpers.ControlStyleKind.PanelLabel;
            this.garvanexLabel1.GarvanexControlProperties.UiStyleConrtollerStyle = Garvanex.Controls.Helpers.StyleControllers.Style.PanelLabelController;
            this.garvanexLabel1.Name = "garvanexLabel1";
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
            // GpuTestView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._footer);
            this.Name = "GpuTestView";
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
