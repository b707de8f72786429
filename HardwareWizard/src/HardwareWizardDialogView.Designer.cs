namespace Garvanex.Wizards.Wizards.HardwareWizard
{
    public class HardwareWizardDialogView : Garvanex.Views.Wizards.WizardDialogView
    {
        /// <summary> 
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public HardwareWizardDialogView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The page of each wizard step: the GPU table to manage (read-only for View), the choice
        /// of GPUs to test, and the test progress.
        /// </summary>
        protected override Garvanex.Controls.Controls.GarvanexXtraView CreateStepView(object viewKind)
        {
            switch ((HardwareWizardStepKind)viewKind)
            {
                case HardwareWizardStepKind.View:
                    return new GpuRenderingStatusView { Mode = GpuTableView.TableMode.View };
                case HardwareWizardStepKind.Manage:
                    return new GpuRenderingStatusView();
                case HardwareWizardStepKind.Test:
                    return new GpuTestView();
                case HardwareWizardStepKind.TestProgress:
                    return new GpuTestProgressView();
                default:
                    return null;
            }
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

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Margin = new System.Windows.Forms.Padding(0);
            this.MinimumSize = new System.Drawing.Size(640, 480);
            this.Name = "HardwareWizardDialogView";
            this.Size = new System.Drawing.Size(879, 632);

            this.ResumeLayout(false);
        }

        #endregion
    }
}
