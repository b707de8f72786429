using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Garvanex.Infrastructure.Bindings.Commands
{
    public interface ICommand
    {
        event EventHandler CanExecuteChanged;

        bool CanExecute();

        void Execute();

        /// <summary>
        /// Has the bound controls read <see cref="CanExecute"/> again.
        /// </summary>
        void Update();
    }

    /// <summary>
    /// A command made of an action and the condition under which it may run.
    /// </summary>
    public class HardCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public HardCommand(Action execute, Func<bool> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute()
        {
            return _canExecute == null || _canExecute();
        }

        /// <summary>
        /// Does nothing while the command may not run.
        /// </summary>
        public void Execute()
        {
            if (CanExecute())
            {
                _execute();
            }
        }

        public void Update()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    [Flags]
    public enum BindingOptions
    {
        None = 0,

        /// <summary>
        /// The control is enabled only while the command may run, and hidden when there is no
        /// command.
        /// </summary>
        Status = 1
    }

    /// <summary>
    /// The command bindings of one view: a click on a bound control runs its command.
    /// </summary>
    public class ControlBindingCollection
    {
        private readonly List<Binding> _bindings = new List<Binding>();

        public void AddCommandBinding(Control control, ICommand command, BindingOptions options, object commandParameter)
        {
            var binding = new Binding(control, command, options);
            _bindings.Add(binding);
            binding.Bind();
        }

        public void Clear()
        {
            foreach (var binding in _bindings)
            {
                binding.Unbind();
            }

            _bindings.Clear();
        }

        private sealed class Binding
        {
            private readonly Control _control;
            private readonly ICommand _command;
            private readonly BindingOptions _options;

            public Binding(Control control, ICommand command, BindingOptions options)
            {
                _control = control;
                _command = command;
                _options = options;
            }

            public void Bind()
            {
                _control.Click += Control_Click;
                if (_command != null)
                {
                    _command.CanExecuteChanged += Command_CanExecuteChanged;
                }
                UpdateStatus();
            }

            public void Unbind()
            {
                _control.Click -= Control_Click;
                if (_command != null)
                {
                    _command.CanExecuteChanged -= Command_CanExecuteChanged;
                }
            }

            private void Control_Click(object sender, EventArgs e)
            {
                _command?.Execute();
            }

            private void Command_CanExecuteChanged(object sender, EventArgs e)
            {
                UpdateStatus();
            }

            private void UpdateStatus()
            {
                if (!_options.HasFlag(BindingOptions.Status))
                {
                    return;
                }

                _control.Visible = _command != null;
                _control.Enabled = _command != null && _command.CanExecute();
            }
        }
    }
}
