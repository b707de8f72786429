/*
 * Hosts a wizard's step pages in one control and ties the wizard's lifetime to the form that
 * contains it. When the current step changes, ShowStep finds or creates the page for the step's
 * ViewKind, gives it the wizard as its view model and hides the page shown before. The containing
 * form is looked up again whenever the parent changes. Its FormClosing asks the wizard through
 * RequestClose, and the wizard's Closed event sets the form's DialogResult and closes it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Garvanex.Controls.Controls;
using Garvanex.Infrastructure.Wizards;

namespace Garvanex.Views.Wizards
{
    /// <summary>
    /// The window body of a wizard: shows the view of the current step (one view per step kind,
    /// made by <see cref="CreateStepView"/>), and closes its window when the wizard closes. Closing
    /// the window asks the wizard first.
    /// </summary>
    public class WizardDialogView : GarvanexXtraView
    {
        /// <summary>
        /// Pages are cached by ViewKind and reused. A kind for which CreateStepView returned null
        /// is cached as null too, so the factory runs once per kind.
        /// </summary>
        private readonly Dictionary<object, GarvanexXtraView> _views = new Dictionary<object, GarvanexXtraView>();
        private GarvanexXtraView _current;
        private Form _form;

        public WizardDialogView()
        {
            ViewModelType = typeof(WizardViewModelBase);
        }

        private WizardViewModelBase Wizard => (WizardViewModelBase)ViewModel;

        /// <summary>
        /// The view that shows steps of the given kind; null shows nothing.
        /// </summary>
        protected virtual GarvanexXtraView CreateStepView(object viewKind)
        {
            return null;
        }

        protected override void BindViewModel()
        {
            // The caption is read once here; _form.Text copies it only when the form is found.
            Text = Wizard.Caption;
            Wizard.CurrentStepChanged += Wizard_CurrentStepChanged;
            Wizard.Closed += Wizard_Closed;
            ShowStep();
        }

        protected override void UnbindViewModel()
        {
            Wizard.CurrentStepChanged -= Wizard_CurrentStepChanged;
            Wizard.Closed -= Wizard_Closed;
            // The cached pages stay in Controls, hidden, for the next binding.
            if (_current != null)
            {
                _current.ViewModel = null;
                _current.Visible = false;
                _current = null;
            }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);

            // FindForm walks up the parents. The handler moves whenever the control lands on
            // another form or leaves one, so only one form's closing is watched.
            var form = FindForm();
            if (form == _form)
            {
                return;
            }

            if (_form != null)
            {
                _form.FormClosing -= Form_FormClosing;
            }

            _form = form;
            if (_form != null)
            {
                _form.Text = Text;
                _form.FormClosing += Form_FormClosing;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ViewModel = null;
            }

            base.Dispose(disposing);
        }

        private void ShowStep()
        {
            var kind = Wizard.CurrentStep?.ViewKind;
            GarvanexXtraView view = null;
            // The first step of kind "A" creates and adds its page; a later step of kind "A" finds
            // it in _views and skips this block.
            if (kind != null && !_views.TryGetValue(kind, out view))
            {
                view = CreateStepView(kind);
                _views.Add(kind, view);
                if (view != null)
                {
                    view.Dock = DockStyle.Fill;
                    view.Visible = false;
                    Controls.Add(view);
                }
            }

            // Two steps sharing a ViewKind keep the same page bound without rebinding, and a step
            // with no page after a page-less one changes nothing.
            if (view == _current)
            {
                return;
            }

            if (_current != null)
            {
                // The old page is unbound before it is hidden, so it stops following the wizard.
                _current.ViewModel = null;
                _current.Visible = false;
            }

            _current = view;
            if (_current != null)
            {
                _current.ViewModel = Wizard;
                _current.Visible = true;
                _current.BringToFront();
            }
        }

        private void Wizard_CurrentStepChanged(object sender, EventArgs e)
        {
            ShowStep();
        }

        private void Wizard_Closed(object sender, ClosedEventArgs e)
        {
            if (_form != null)
            {
                // Finish ends in Close(true) and gives OK; Cancel and closing from the close box
                // give Cancel.
                _form.DialogResult = e.Result ? DialogResult.OK : DialogResult.Cancel;
                // The FormClosing this raises finds IsClosed already true, because Close sets it
                // before raising Closed, so the wizard is not asked again.
                _form.Close();
            }
        }

        private void Form_FormClosing(object sender, FormClosingEventArgs e)
        {
            // From the close box the wizard may refuse through OnRequestClose; if it agrees,
            // RequestClose calls Close(false), whose Closed event sets DialogResult to Cancel.
            if (ViewModel != null && !Wizard.IsClosed && !Wizard.RequestClose())
            {
                e.Cancel = true;
            }
        }
    }
}
