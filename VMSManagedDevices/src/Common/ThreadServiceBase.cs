using System;
using System.Threading;

namespace VMSManagedDevices.Common
{
    /// <summary>
    /// Represents synchronization aware thread-based background service base.
    /// </summary>
    public abstract class ThreadServiceBase : IDisposable
    {
        /// <summary>
        /// Guards _cts, _thread and _disposed; the semaphore only serialises whole Start and Stop
        /// calls.
        /// </summary>
        private readonly object _lock = new object();
        #region Private fields

        /// <summary>
        /// The operation semaphore.
        /// </summary>
        private readonly SemaphoreSlim _exclusiveOp;

        /// <summary>
        /// The flag to determine whether the semaphore should be used.
        /// </summary>
        private readonly bool _useSemaphore;

        /// <summary>
        /// The token source.
        /// </summary>
        private CancellationTokenSource _cts;

        /// <summary>
        /// The disposed flag.
        /// </summary>
        private volatile bool _disposed;

        /// <summary>
        /// The underlying thread.
        /// </summary>
        private Thread _thread;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ThreadServiceBase"/> class.
        /// </summary>
        /// <param name="useSemaphore">Indicates whether the semaphore to synchronize the operations should be used or not.</param>
        protected ThreadServiceBase(bool useSemaphore = true)
        {
            _useSemaphore = useSemaphore;
            // Without the semaphore, Start and Stop rely only on _lock, so concurrent calls may
            // interleave between taking the snapshot and joining.
            if (useSemaphore)
                _exclusiveOp = new SemaphoreSlim(1, 1);
        }
        #endregion

        #region Public interface

        /// <summary>
        /// Start the background thread.
        /// </summary>
        /// <returns><b>true</b> if the thread was started, <b>false</b> if the thread is already running.</returns>
        public bool Start()
        {
            bool res;
            if (_useSemaphore)
            {
                _exclusiveOp.Wait();
                try
                {
                    res = StartInternal();
                }
                finally
                {
                    _exclusiveOp.Release();
                }
            }
            else
            {
                res = StartInternal();
            }
            return res;
        }

        /// <summary>
        /// Stop the background thread.
        /// </summary>
        /// <returns><b>true</b> if the thread was stopped, <b>false</b> if the thread is already stopped.</returns>
        public bool Stop()
        {
            bool res;
            if (_useSemaphore)
            {
                _exclusiveOp.Wait();
                try
                {
                    res = StopInternal();
                }
                finally
                {
                    _exclusiveOp.Release();
                }
            }
            else
            {
                res = StopInternal();
            }
            return res;
        }

        #endregion

        #region IDisposable

        /// <inheritdoc cref="IDisposable"/>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when exception has occurred during background thread execution.
        /// </summary>
        public event EventHandler<ExceptionOccurredEventArgs> ExceptionOccurred;

        /// <summary>
        /// Occurs when the background thread started.
        /// </summary>
        public event EventHandler Started;

        /// <summary>
        /// Occurs when the background thread stopped.
        /// </summary>
        public event EventHandler<StoppedEventArgs> Stopped;

        #endregion

        /// <summary>
        /// Gets the name of the underlying thread.
        /// </summary>
        /// <returns>The underlying thread name.</returns>
        protected virtual string GetThreadName()
        {
            return null;
        }

        #region Event dispatchers

        /// <summary>
        /// Called during disposal. Releases all unmanaged resources.
        /// </summary>
        /// <param name="disposing">If <b>true</b>, should release both managed and unmanaged resources; otherwise, only unmanaged.</param>
        protected virtual void OnDispose(bool disposing)
        {
            if (disposing)
                _exclusiveOp?.Dispose();
        }

        /// <summary>
        /// Raises the <see cref="ExceptionOccurred"/> event.
        /// </summary>
        /// <param name="e">
        /// An <see cref="ExceptionOccurredEventArgs"/> object containing event data.
        /// </param>
        protected virtual void OnExceptionOccurred(ExceptionOccurredEventArgs e)
        {
            ExceptionOccurred?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="Started"/> event.
        /// </summary>
        protected virtual void OnStarted()
        {
            Started?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="Stopped"/> event.
        /// </summary>
        /// <param name="eventArgs">
        /// An <see cref="StoppedEventArgs"/> object containing event data.
        /// </param>
        protected virtual void OnStopped(StoppedEventArgs eventArgs)
        {
            Stopped?.Invoke(this, eventArgs);
        }

        #endregion

        /// <summary>
        /// The flag is set under the lock so only the first caller stops the thread and runs
        /// OnDispose; later calls return at once.
        /// </summary>
        private void Dispose(bool disposing)
        {
            lock (_lock)
            {
                if (_disposed)
                    return;
                _disposed = true;
            }

            // Skips the semaphore, so disposal does not wait behind a Start or Stop in progress.
            StopInternal();
            OnDispose(disposing);
        }

        private bool StartInternal()
        {
            CancellationToken ct;
            CancellationTokenSource oldCts = null;
            lock (_lock)
            {
                if (_disposed)
                    throw new ObjectDisposedException(GetType().FullName);
                // A worker that ended on its own leaves a dead thread and its source behind;
                // clearing them lets Start launch a new worker instead of returning false.
                if (_thread != null && !_thread.IsAlive)
                {
                    // thread stopped by itself
                    oldCts = _cts;
                    _thread = null;
                    _cts = null;
                }
                // A non-null source means a worker is live or still being stopped, so this start
                // is refused.
                if (_cts != null)
                    return false;

                _cts = new CancellationTokenSource();
                ct = _cts.Token;

                // The token is captured in a local so the worker keeps its own token even after
                // _cts is replaced or set to null.
                _thread = new Thread(() => ThreadWorker(ct))
                {
                    IsBackground = true
                };
                _thread.Start();
            }
            // The old source is cancelled and disposed outside the lock; its thread has already
            // exited.
            if (oldCts != null)
            {
                oldCts.Cancel();
                oldCts.Dispose();
            }
            return true;
        }

        private bool StopInternal()
        {
            Thread th;
            CancellationTokenSource cts;
            // Do not stop inside the lock
            // because the thread may also invoke
            // lock during its shutdown ...
            lock (_lock)
            {
                cts = _cts;
                th = _thread;
                _cts = null;
                _thread = null;
            }

            // Cancel comes before Join so the worker can see the request and return; Join blocks
            // until it has ended.
            cts?.Cancel();
            // Calling Stop from inside DoWork or a Started or Stopped handler would join the
            // current thread and never return.
            th?.Join();

            // Disposed only after Join, so the worker never touches a disposed source.
            cts?.Dispose();
            return th != null;
        }

        /// <summary>
        /// Started and Stopped are raised on the worker thread. Stopped always runs, even after an
        /// exception.
        /// </summary>
        private void ThreadWorker(CancellationToken cancellationToken)
        {
            Thread.CurrentThread.Name = GetThreadName();
            OnStarted();
            try
            {
                DoWork(cancellationToken);
            }
            catch (OperationCanceledException e)
            {
                // Cancellation from this worker's own token counts as a normal stop; a
                // cancellation from any other token is reported as an error.
                if (e.CancellationToken != cancellationToken)
                    OnExceptionOccurred(new ExceptionOccurredEventArgs(e));
            }
            catch (Exception e)
            {
                OnExceptionOccurred(new ExceptionOccurredEventArgs(e));
            }
            finally
            {
                // IsCancelled reflects whether a stop was requested, not how DoWork ended, so a
                // worker that fails after Stop is called still reports true.
                OnStopped(new StoppedEventArgs(cancellationToken.IsCancellationRequested));
            }
        }

        /// <summary>
        /// Does the actual work. It's executed inside the background thread.
        /// </summary>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/> that indicates that the thread is stopping.</param>
        protected abstract void DoWork(CancellationToken cancellationToken);

        #region Event arguments nested classes

        /// <summary>
        /// Provides data for the <see cref="ExceptionOccurred"/> event.
        /// </summary>
        public class ExceptionOccurredEventArgs : EventArgs
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="ExceptionOccurredEventArgs"/> class.
            /// </summary>
            /// <param name="exception">The exception that occurred during the background thread execution.</param>
            public ExceptionOccurredEventArgs(Exception exception)
            {
                Exception = exception;
            }

            /// <summary>
            /// Gets the exception that occurred during the background thread execution.
            /// </summary>
            public Exception Exception { get; }
        }

        /// <summary>
        /// Provides data for the <see cref="Stopped"/> event.
        /// </summary>
        public class StoppedEventArgs : EventArgs
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="StoppedEventArgs"/> class.
            /// </summary>
            /// <param name="isCancelled">The value indicating whether the background thread stopped normally or was cancelled.</param>
            public StoppedEventArgs(bool isCancelled)
            {
                IsCancelled = isCancelled;
            }

            /// <summary>
            /// Gets the value indicating whether the background thread stopped normally or was cancelled.
            /// </summary>
            public bool IsCancelled { get; }
        }
        #endregion
    }
}
