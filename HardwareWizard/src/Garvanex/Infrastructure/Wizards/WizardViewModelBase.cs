using System;
using System.Collections.Generic;
using Garvanex.Infrastructure.Bindings;
using Garvanex.Infrastructure.Bindings.Commands;

namespace Garvanex.Infrastructure.Wizards
{
    /// <summary>
    /// A wizard: a list of steps walked with the navigation commands. Closing from outside (the
    /// window's close box) asks <see cref="OnRequestClose"/> first.
    /// </summary>
    public class WizardViewModelBase : CommandViewModel
    {
        protected readonly List<WizardStep> _steps = new List<WizardStep>();

        private int _index = -1;

        public event EventHandler CurrentStepChanged;

        public event EventHandler<StepErrorEventArgs> StepError;

        public event EventHandler<ClosedEventArgs> Closed;

        public string Caption { get; protected set; }

        public WizardStep CurrentStep => _index >= 0 && _index < _steps.Count ? _steps[_index] : null;

        public bool IsClosed { get; private set; }

        public ICommand PreviousCommand { get; private set; }

        public ICommand NextCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public ICommand FinishCommand { get; private set; }

        /// <summary>Null unless <see cref="CreateDefaultHelpCommand"/> was called.</summary>
        public ICommand HelpCommand { get; private set; }

        /// <summary>
        /// Shows the first step.
        /// </summary>
        public void Start()
        {
            GoTo(0);
        }

        /// <summary>
        /// Ends the wizard; <paramref name="result"/> tells whether its work was done.
        /// </summary>
        public void Close(bool result)
        {
            if (IsClosed)
            {
                return;
            }

            IsClosed = true;
            Update();
            Closed?.Invoke(this, new ClosedEventArgs(result));
        }

        /// <summary>
        /// Asked when the wizard is to be closed from outside; false when it stays open. A wizard
        /// that may close is closed without result.
        /// </summary>
        public bool RequestClose()
        {
            if (IsClosed)
            {
                return true;
            }

            var e = new ClosingEventArgs();
            OnRequestClose(e);
            if (e.Cancel)
            {
                return false;
            }

            Close(false);

            return true;
        }

        protected void CreateNavigationCommands(Commands commands)
        {
            if (commands.HasFlag(Commands.Previous))
            {
                PreviousCommand = new HardCommand(ExecutePreviousCommand, () => Offers(Commands.Previous) && _index > 0);
            }

            if (commands.HasFlag(Commands.Next))
            {
                NextCommand = new HardCommand(ExecuteNextCommand, () => Offers(Commands.Next) && _index + 1 < _steps.Count && (CurrentStep.CanExecuteNextStepDelegate?.Invoke() ?? true));
            }

            if (commands.HasFlag(Commands.Cancel))
            {
                CancelCommand = new HardCommand(ExecuteCancelCommand, () => Offers(Commands.Cancel) && (CurrentStep.CanExecuteCancelDelegate?.Invoke() ?? true));
            }

            if (commands.HasFlag(Commands.Finish))
            {
                FinishCommand = new HardCommand(() => Close(true), () => Offers(Commands.Finish));
            }
        }

        protected void CreateDefaultHelpCommand()
        {
            HelpCommand = new HardCommand(ExecuteHelpCommand, CanExecuteHelpCommand);
        }

        protected virtual bool CanExecuteHelpCommand()
        {
            return false;
        }

        protected virtual void ExecuteHelpCommand()
        {
        }

        /// <summary>
        /// Set <see cref="System.ComponentModel.CancelEventArgs.Cancel"/> to keep the wizard open.
        /// </summary>
        protected virtual void OnRequestClose(ClosingEventArgs e)
        {
        }

        protected void ExecutePreviousCommand()
        {
            if (_index > 0)
            {
                GoTo(_index - 1);
            }
        }

        private void ExecuteNextCommand()
        {
            if (_index + 1 < _steps.Count)
            {
                GoTo(_index + 1);
            }
        }

        /// <summary>
        /// The step's own cancel runs when it has one; otherwise the wizard closes without result,
        /// if the step agrees.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            var step = CurrentStep;
            if (step?.CancelDelegate != null)
            {
                step.CancelDelegate();
            }
            else if (step?.OnCancel == null || step.OnCancel())
            {
                Close(false);
            }
        }

        private bool Offers(Commands command)
        {
            return !IsClosed && CurrentStep != null && CurrentStep.Commands.HasFlag(command);
        }

        /// <summary>
        /// The view changes before the step's enter delegate runs, so what it shows appears over
        /// the new page.
        /// </summary>
        private void GoTo(int index)
        {
            var previous = CurrentStep;
            _index = index;
            CurrentStepChanged?.Invoke(this, EventArgs.Empty);
            Update();

            var step = CurrentStep;
            try
            {
                step?.EnterDelegate?.Invoke(previous);
            }
            catch (Exception ex)
            {
                var handler = StepError;
                if (handler == null)
                {
                    throw;
                }

                handler(this, new StepErrorEventArgs(step, ex));
            }
        }
    }
}
