/*
 * Base WinForms controls: a view that holds one view model with overridable bind and unbind hooks,
 * plus thin Label, Button and Panel subclasses. The view model setter keeps a fixed order: the
 * same instance is a no-op, the type check runs before any change, the old model is unbound before
 * the new one is stored, and the new one is bound afterwards. The label and the button each create
 * a GarvanexControlProperties with themselves as its owner.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using Garvanex.Controls.Helpers;

namespace Garvanex.Controls.Controls
{
    /// <summary>
    /// A view bound to one view model. Setting <see cref="ViewModel"/> unbinds the old one and binds
    /// the new one.
    /// </summary>
    public class GarvanexXtraView : UserControl
    {
        private object _viewModel;

        /// <summary>
        /// When set, the view model must be of this type.
        /// </summary>
        [Browsable(false)]
        public Type ViewModelType { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object ViewModel
        {
            get => _viewModel;
            set
            {
                // Reassigning the same instance returns early, so bindings are not torn down and
                // rebuilt.
                if (ReferenceEquals(_viewModel, value))
                {
                    return;
                }

                // The check runs before unbinding, so a rejected value leaves the current view
                // model bound; null always passes and clears the view model.
                if (value != null && ViewModelType != null && !ViewModelType.IsInstanceOfType(value))
                {
                    throw new ArgumentException("The view model must be a " + ViewModelType.Name + ".", nameof(value));
                }

                if (_viewModel != null)
                {
                    // Runs while _viewModel still holds the old instance, so overrides can detach
                    // from it.
                    UnbindViewModel();
                }

                _viewModel = value;

                if (_viewModel != null)
                {
                    BindViewModel();
                }
            }
        }

        protected virtual void BindViewModel()
        {
        }

        protected virtual void UnbindViewModel()
        {
        }
    }

    public class GarvanexLabel : Label
    {
        public GarvanexLabel()
        {
            GarvanexControlProperties = new GarvanexControlProperties(this);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GarvanexControlProperties GarvanexControlProperties { get; private set; }
    }

    public class GarvanexSimpleButton : Button
    {
        public GarvanexSimpleButton()
        {
            GarvanexControlProperties = new GarvanexControlProperties(this);
            ShowFocusRectangle = DefaultBoolean.Default;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GarvanexControlProperties GarvanexControlProperties { get; private set; }

        public DefaultBoolean ShowFocusRectangle { get; set; }

        /// <summary>
        /// Focus cues appear only when the base allows them and ShowFocusRectangle is not False;
        /// Default and True both defer to the base.
        /// </summary>
        protected override bool ShowFocusCues => ShowFocusRectangle != DefaultBoolean.False && base.ShowFocusCues;
    }

    /// <summary>
    /// The body panel of a page.
    /// </summary>
    public class GarvanexPanel : Panel, ISupportInitialize
    {
        /// <summary>
        /// Empty ISupportInitialize members, so nothing is deferred between BeginInit and EndInit.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
