using System;

namespace DraroDex.Plugins.Logic.Common.Models
{
    /// <summary>
    /// Connection settings for one server, including credentials and protocol choices.
    /// </summary>
    public class ServerConnection : IDisposable
    {
        /// <summary>
        /// サーバID
        /// </summary>
        public Guid ItemId { get; set; }

        /// <summary>
        /// サーバIPアドレス
        /// </summary>
        public string IPAddress { get; set; }

        /// <summary>
        /// サーバーHTTPポート
        /// </summary>
        public int Port { get; set; } = int.Parse(AppConstant.DefaultPortHttp);

        /// <summary>
        /// Server ユーザ名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// サーバ パスワード
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// サーバ名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// salt, サーバとの通信を暗号化するとき必要。
        /// </summary>
        public string Salt { get; set; }

        /// <summary>
        /// 保存HTTPチェック
        /// </summary>
        public bool HttpCheck { get; set; }

        /// <summary>
        /// 保存HTTPSチェック
        /// </summary>
        public bool HttpsCheck { get; set; }

        /// <summary>
        /// SSL
        /// </summary>
        public bool SSL { get; set; } = false;

        /// <summary>
        /// サーバに登録する際、対象サーバAsset.Configで設定された。バージョン
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// サーバに登録する際、対象サーバが持つMultiAI.Soft.Service.Configで設定された。バージョン
        /// </summary>
        public string MultiAISoftVersion { get; set; }

        /// <summary>
        /// 解放処理用変数
        /// </summary>
        private bool _DisposedValue;

        /// <summary>
        /// リソースを解放する
        /// </summary>
        /// <param name="disposing">マネージド オブジェクトを解放かどうか。</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only sets the flag; Password, UserName and Salt are left in place after disposal.
            if (!_DisposedValue & disposing)
            {
                _DisposedValue = true;
            }
        }

        /// <summary>
        /// 利用するリソースを解放する。
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
