/*
 * Using<_Type> wraps a single disposable value and disposes it when the wrapper itself is
 * disposed. The two accessors return the wrapped value unchanged.
 */
using System;
using System.Runtime.InteropServices;
namespace System
{
    public class Using<_Type> : IDisposable where _Type : IDisposable
    {
        public Using(_Type t)
        {
            this.t = t;
        }

        public Using(Using<_Type> other)
        {
            // The copy constructor always throws, so a wrapper cannot be duplicated through it and
            // end up disposing the same value twice.
            throw new InvalidOperationException("You should not make copies of this class.");
        }

        public _Type op_MemberSelection()
        {
            return this.t;
        }

        public _Type op_Implicit()
        {
            return this.t;
        }

        /// <summary>
        /// With disposing false nothing happens. The wrapped value is disposed only through an
        /// explicit Dispose.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.DisposeValue();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void DisposeValue()
        {
            // A null value is skipped, so a wrapper built around null can still be disposed.
            if (this.t != null)
            {
                IDisposable disposable = this.t as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        private _Type t;
    }
}
