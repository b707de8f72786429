/*
 * Identifies one selected camera by its server and camera IDs and names. Dispose clears all four
 * strings.
 */
using System;

namespace DraroDex.Plugins.Logic.Common.Domain.Classes
{
    public class CameraAlarmItemSelectPreset : IDisposable
    {
        public string ServerID { get; set; }
        public string CameraID { get; set; }
        public string ServerName { get; set; }
        public string CameraName { get; set; }

        private bool _DisposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    ServerID = null;
                    CameraID = null;
                    ServerName = null;
                    CameraName = null;
                }
            }

            // Set outside the guard, so a second call finds the strings already null and changes
            // nothing more.
            _DisposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
