/*
 * Holds the start and end of a preset's time range. Both are DateTime.MinValue until they are set,
 * and Dispose only marks the instance as disposed.
 */
using System;

namespace DraroDex.Plugins.Logic.Common.Domain.Classes
{
    public class DatetimeAlarmItemPreset : IDisposable
    {
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }

        private bool _DisposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                }
            }

            _DisposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }

    }
}
