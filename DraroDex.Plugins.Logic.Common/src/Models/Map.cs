/*
 * Describes one camera-placement map: ID, name, raw map bytes, camera icon bytes, owning server
 * ID, an Image form, width, height and the cameras placed on it. CameraMaps starts as an empty
 * list, so it is null only if a caller assigns null. Dispose only records that it ran with
 * disposing true; it nulls and releases no member.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DraroDex.Plugins.Logic.Common.Models
{
    public class Map : IDisposable
    {
        public string MapID { get; set; }

        /// <summary>
        /// マップ名
        /// </summary>
        public string MapName { get; set; }

        public byte?[] CameraIconData { get; set; }

        /// <summary>
        ///  カメラ設置マップのバイナリデータ
        /// </summary>
        public byte[] MapData { get; set; }

        /// <summary>
        ///  このマップはどのサーバにおります。
        /// </summary>
        public int ServerID { get; set; }

        /// <summary>
        /// image化されたマップ
        /// </summary>
        public Image MapImage { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        /// <summary>
        /// このマップを設定したカメラ情報
        /// </summary>
        public List<CameraMap> CameraMaps { get; set; } = new List<CameraMap>();

        /// <summary>
        /// リソースを解放する
        /// </summary>
        /// <param name="disposing">マネージド オブジェクトを解放かどうか。</param>
        protected virtual void Dispose(bool disposing)
        {
            // The & operator evaluates both operands, unlike &&; for two bools the result is the
            // same, and Dispose(false) leaves the flag unset.
            if (!_DisposedValue & disposing)
            {
                _DisposedValue = true;
            }
        }

        private bool _DisposedValue;

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
