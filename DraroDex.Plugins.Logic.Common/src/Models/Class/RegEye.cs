/*
 * Plain data holder for two flags, several integer X/Y pairs, a face rectangle (position, width,
 * height) and two double scale factors. Both flags are set to false on construction. Dispose only
 * records that it ran, so calling it again does nothing and no other state is released.
 */
using System;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class RegEye : IDisposable
    {
        private bool _DisposedValue = false;
        public bool EyeRegist { get; set; }
        public bool Registered { get; set; }
        public int RightX { get; set; }
        public int RightY { get; set; }
        public int LeftX { get; set; }
        public int LeftY { get; set; }
        public int MouseX { get; set; }
        public int MouseY { get; set; }
        public int FacePosX { get; set; }
        public int FacePosY { get; set; }
        public int FacePosW { get; set; }
        public int FacePosH { get; set; }
        public double ScaleX { get; set; }
        public double ScaleY { get; set; }
        public RegEye()
        {
            EyeRegist = false;
            Registered = false;
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                _DisposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
