/*
 * Holds a parameterless subclass of FormatterHelper and a small timer. The timer sets an
 * AutoResetEvent from a background task after each interval, once or repeatedly, until Stop or
 * Dispose cancels it.
 */
using System;
using NLog;
using NLog.LayoutRenderers;

namespace SystemReports
{
    public class SystemReportFormatterHelper : FormatterHelper
    {
        public SystemReportFormatterHelper() : base()
        {
        }
    }

    class IntervalTriggerTimer : IDisposable
    {
        public IntervalTriggerTimer() 
        {
            TimerEvent = new System.Threading.AutoResetEvent(false);
        }

        public void Start(TimeSpan triggerInterval, bool isRepeated = true)
        {
            if (_cancellationToken == null)
            {
                _cancellationToken = new System.Threading.CancellationTokenSource();
            }

            _runningTask = System.Threading.Tasks.Task.Run(async () =>
            {
                while (!_cancellationToken.IsCancellationRequested)
                {
                    // Stop cancels the token, which makes this delay throw and ends the task as
                    // canceled without setting the event.
                    await System.Threading.Tasks.Task.Delay(triggerInterval, _cancellationToken.Token);

                    TimerEvent?.Set();

                    if (!isRepeated)
                        break;
                }
            }, _cancellationToken.Token);
        }

        public void Stop()
        {
            _cancellationToken?.Cancel();
            _cancellationToken?.Dispose();
            _cancellationToken = null;

            // Task.Dispose throws for a task that has not completed, so only finished tasks are
            // disposed; the reference is dropped either way.
            if (_runningTask != null && _runningTask.IsCompleted)
                _runningTask.Dispose();
            _runningTask = null;
        }

        public void Dispose()
        {
            this.Stop();
        }

        /// <summary>
        /// Stays true after a one-shot run has fired, until Stop clears the task.
        /// </summary>
        public bool IsStarted { get { return _runningTask != null; } }
        public System.Threading.AutoResetEvent TimerEvent { get; }

        private System.Threading.Tasks.Task _runningTask;
        private System.Threading.CancellationTokenSource _cancellationToken;
    }
}
