using System;
using System.ComponentModel;

namespace Garvanex.Infrastructure.Wizards
{
    /// <summary>
    /// The navigation commands a wizard step offers.
    /// </summary>
    [Flags]
    public enum Commands
    {
        None = 0,

        Previous = 1,

        Next = 2,

        Cancel = 4,

        Finish = 8
    }

    /// <summary>
    /// One page of a wizard: the view it shows, the commands it offers and what they do there.
    /// </summary>
    public class WizardStep
    {
        /// <summary>Names the view of the step.</summary>
        public object ViewKind { get; set; }

        public Commands Commands { get; set; }

        /// <summary>Next is offered only while this is true; no delegate means always.</summary>
        public Func<bool> CanExecuteNextStepDelegate { get; set; }

        /// <summary>Cancel is offered only while this is true; no delegate means always.</summary>
        public Func<bool> CanExecuteCancelDelegate { get; set; }

        /// <summary>
        /// Cancel without a <see cref="CancelDelegate"/> closes the wizard only when this returns
        /// true.
        /// </summary>
        public Func<bool> OnCancel { get; set; }

        /// <summary>When set, Cancel runs this instead of closing the wizard.</summary>
        public Action CancelDelegate { get; set; }

        /// <summary>Runs when the step is entered, with the step that was left.</summary>
        public Action<WizardStep> EnterDelegate { get; set; }
    }

    public class StepErrorEventArgs : EventArgs
    {
        public StepErrorEventArgs(WizardStep step, Exception exception)
        {
            Step = step;
            Exception = exception;
        }

        public WizardStep Step { get; private set; }

        public Exception Exception { get; private set; }
    }

    public class ClosingEventArgs : CancelEventArgs
    {
    }

    public class ClosedEventArgs : EventArgs
    {
        public ClosedEventArgs(bool result)
        {
            Result = result;
        }

        /// <summary>True when the wizard was closed with its work done.</summary>
        public bool Result { get; private set; }
    }
}
