/*
 * Holds the list of per-user preset settings, which the constructor starts empty.
 */
using System.Collections.Generic;
using DraroDex.Plugins.Logic.Common;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class PresetSetting : System.IDisposable
    {
        public List<UserPresetSetting> UserList { get; set; }

        public PresetSetting()
        {
            UserList = new List<UserPresetSetting>();
        }

        private bool _DisposedValue = false;

        /// <summary>
        /// Clears the list reference on the first call only, and further calls change nothing.
        /// After Dispose, UserList is null, so callers must not read it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    UserList = null;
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
