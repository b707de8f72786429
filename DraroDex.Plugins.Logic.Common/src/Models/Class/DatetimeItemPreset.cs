/*
 * Holds a from and to date pair for a time filter; the order is not checked, so DateFrom may come
 * after DateTo.
 */
using System;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    /// <summary>
    /// Tham số chọn thời gian
    /// </summary>
    public class DatetimeItemPreset : IDisposable
    {
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }

        #region Dispose
        private bool _DisposedValue = false;
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    // DateTime is a value type, so disposal resets both to default(DateTime),
                    // which is DateTime.MinValue, instead of null.
                    this.DateFrom = new DateTime();
                    this.DateTo = new DateTime();
                }
            }
            _DisposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
