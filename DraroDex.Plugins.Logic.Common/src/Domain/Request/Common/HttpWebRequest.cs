/*
 * Sends HTTP requests with the .NET Framework HttpWebRequest API and returns each response body as
 * a string. Every public method first calls GetWebRequest, which builds a request with fixed
 * connection, proxy, cache, timeout and credential settings, using the user name and password held
 * by the base class. The method then sets the verb and a JSON content type, optionally writes a
 * UTF-8 body, reads the whole response and aborts the request. Because GetWebRequest also writes
 * to ServicePointManager and WebRequest.DefaultWebProxy, each call changes process-wide defaults
 * for later web requests. Failing HTTP statuses surface as a WebException from GetResponse rather
 * than as a returned string.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.Common
{
    /// <summary>
    /// Class HttpWebRequest.
    /// </summary>
    public class HttpWebRequest : BaseHttpRequest
    {
        #region Fields

        /// <summary>
        /// 请求Body
        /// </summary>
        protected byte[] m_bodyBuffer;

        #endregion

        #region Constructors

        /// <summary>
        /// 初始化一个<see cref="HttpWebRequest"/>类型的实例
        /// </summary>
        /// <param name="schema">服务器地址schema</param>
        /// <param name="server">服务器地址URL</param>
        /// <param name="port">服务器端口</param>
        /// <param name="path">服务器接口地址</param>
        /// <param name="userName">用户名称</param>
        /// <param name="password">密码</param>
        /// <param name="method">请求方法</param>
        /// <param name="bodyBuffer">消息体</param>
        public HttpWebRequest(string schema, string server, int port, string path,
            string userName, string password, string method, byte[] bodyBuffer)
            : base(schema, server, port, path, userName, password, method)
        {
            m_bodyBuffer = bodyBuffer;
        }

        #endregion
        /// <summary>
        /// Builds and configures one request. The timeout is in milliseconds, so the default of
        /// 20000 is 20 seconds, and only PostRequestWithBody passes a different value.
        /// </summary>
        private System.Net.HttpWebRequest GetWebRequest(string uri, int timeout = 20000)
        {
            var request = (System.Net.HttpWebRequest)WebRequest.Create(uri);
            // Lets the server send gzip or deflate content; the response stream is decompressed
            // before callers read it as text.
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            request.KeepAlive = false;
            // Clearing the global default proxy and then copying it makes this request connect
            // directly, and so does every later request in the process that relies on the default
            // proxy.
            WebRequest.DefaultWebProxy = null;
            request.Proxy = WebRequest.DefaultWebProxy;
            ServicePointManager.UseNagleAlgorithm = false;//禁用Nagle
            ServicePointManager.Expect100Continue = false;//禁用100状态
            // The ServicePointManager lines change defaults for service points created later
            // anywhere in the process. The request.ServicePoint lines below apply the same values
            // to the point already bound to this URI's host, so this request gets them too. With
            // MaxIdleTime at 2000, an unused connection is dropped after 2 seconds.
            ServicePointManager.SetTcpKeepAlive(false, 0, 0);
            ServicePointManager.DefaultConnectionLimit = 1000;
            ServicePointManager.MaxServicePointIdleTime = 2000;
            request.ServicePoint.UseNagleAlgorithm = false;
            request.ServicePoint.Expect100Continue = false;
            request.ServicePoint.SetTcpKeepAlive(false, 0, 0);
            request.ServicePoint.MaxIdleTime = 2000;
            request.ServicePoint.ConnectionLimit = 1000;

            request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.BypassCache);// 不使用缓存
            request.Timeout = timeout;
            // Falls back to the process's default credentials when either the user name or the
            // password is null or empty. For example, user "admin" with an empty password sends
            // the default credentials, not a credential for admin.
            request.Credentials = string.IsNullOrEmpty(m_userName) || string.IsNullOrEmpty(m_password)
                ? CredentialCache.DefaultCredentials
                : new NetworkCredential(m_userName, m_password as string);
            return request;
        }

        /// <summary>
        /// 通过服务器地址发送Get请求(带Url参数)
        /// </summary>
        /// <param name="uri">请求地址(带Url参数)</param>
        public string GetRequestWithQueryParameter(string uri)
        {
            string result = string.Empty;
            var request = GetWebRequest(uri);

            if (request == null)
            {
                return result;
            }

            // 指定提交的方法为Get
            request.Method = "GET";
            request.ContentType = "application/json;charset=UTF-8";

            // GetResponse throws a WebException for a failing HTTP status or a timeout, so result
            // is returned only for a successful response; the initial empty string is returned
            // only by the null branch above.
            using (WebResponse wr = request.GetResponse())// 返回响应流
            {
                // 接受响应流
                Stream stream = wr.GetResponseStream();
                using (StreamReader sr = new StreamReader(stream))
                {
                    result = sr.ReadToEnd();
                    // 关闭流,内存释放
                    sr.Close();
                }
                // Abort runs only after ReadToEnd has consumed the whole body; moving it earlier
                // would cut off the response text.
                request.Abort();
                wr.Close();
                return result;
            }
        }

        /// <summary>
        /// Same flow as the GET variant but for DELETE: everything the server needs travels in the
        /// uri, and the response body is returned as text.
        /// </summary>
        public string DeleteRequestWithQueryParameter(string uri)
        {
            var request = GetWebRequest(uri);
            request.Method = "DELETE";
            request.ContentType = "application/json;charset=UTF-8";
            string responseText = string.Empty;
            using (WebResponse wr = request.GetResponse())
            {
                using (Stream stream = wr.GetResponseStream())
                {
                    using (StreamReader sr = new StreamReader(stream))
                    {
                        responseText = sr.ReadToEnd();
                        sr.Close();
                    }
                    stream.Close();
                }
                wr.Close();
                request.Abort();
            }
            return responseText;
        }


        /// <summary>
        /// 通过服务器地址发送Get请求(带json数据)
        /// </summary>
        /// <param name="str">请求地址</param>
        /// <param name="strJsonData">json格式的数据</param>
        /// <returns>服务器响应字符串</returns>
        public string GetRequestWithBody(string str, string strJsonData)
        {
            string result = string.Empty;
            System.Net.HttpWebRequest request = GetWebRequest(str);

            // 指定提交的方法
            request.Method = "GET";
            request.ContentType = "application/json;charset=UTF-8";

            // Reflection is needed because HttpWebRequest refuses GetRequestStream on a GET
            // request. Clearing the verb's ContentBodyNotAllowed flag lets the JSON body below be
            // written.
            Type type = request.GetType();
            // Relies on private framework member names; if they are missing, currentMethodProperty
            // or contentBodyNotAllowedField is null and a NullReferenceException follows.
            System.Reflection.PropertyInfo currentMethodProperty = type.GetProperty("CurrentMethod", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            object currentMethod = currentMethodProperty.GetValue(request);
            Type currentMethodType = currentMethod.GetType();
            var contentBodyNotAllowedField = currentMethodType.GetField("ContentBodyNotAllowed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            contentBodyNotAllowedField.SetValue(currentMethod, false);

            // The writer must be disposed before GetResponse so that the body is flushed.
            // StreamWriter encodes the text as UTF-8, and no ContentLength is set on this path.
            using (StreamWriter dataStream = new StreamWriter(request.GetRequestStream()))
            {
                dataStream.Write(strJsonData);
            }

            using (WebResponse wr = request.GetResponse())// 返回响应流
            {
                using (Stream stream = wr.GetResponseStream())
                {
                    using (StreamReader sr = new StreamReader(stream))
                    {
                        result = sr.ReadToEnd();
                        // 关闭流,内存释放
                        sr.Close();
                    }
                    stream.Close();
                }
                wr.Close();
                request.Abort();
            }
            return result;
        }

        /// <summary>
        /// 通过服务器地址发送Post请求(带json数据)
        /// </summary>
        /// <param name="str">请求地址</param>
        /// <param name="strJsonData">json格式的数据</param>
        /// <returns>服务器响应字符串</returns>
        public string PostRequestWithBody(string str, string strJsonData, int timeout = 20000)
        {
            string result = string.Empty;
            var request = GetWebRequest(str, timeout);

            if (request == null)
            {
                return result;
            }

            // 指定提交的方法
            request.Method = "POST";
            // ContentLength must equal the encoded byte count, not the character count. For
            // example, "é" is one character but two UTF-8 bytes, and a mismatch makes the request
            // fail.
            byte[] byteArray = Encoding.UTF8.GetBytes(strJsonData); // 转化
            request.ContentType = "application/json;charset=UTF-8";
            request.ContentLength = byteArray.Length;

            // The body must be fully written and the stream closed before GetResponse. Method,
            // ContentType and ContentLength are set first because they cannot change once the
            // request stream is open.
            using (Stream newStream = request.GetRequestStream())
            {
                newStream.Write(byteArray, 0, byteArray.Length);
                newStream.Close();
            }
            using (WebResponse wr = request.GetResponse())// 返回响应流
            {
                using (Stream stream = wr.GetResponseStream())
                {
                    using (StreamReader sr = new StreamReader(stream))
                    {
                        result = sr.ReadToEnd();
                        sr.Close();
                    }
                }
                request.Abort();
                wr.Close();
                return result;
            }
        }

        /// <summary>
        /// 通过服务器地址发送Put请求(带json数据)
        /// </summary>
        /// <param name="str">请求地址</param>
        /// <param name="strJsonData">json格式的数据</param>
        /// <returns>服务器响应字符串</returns>
        public string PutRequestWithBody(string str, string strJsonData)
        {
            string result = string.Empty;
            var request = GetWebRequest(str);

            // 指定提交的方法
            request.Method = "PUT";
            // Same body handling as PostRequestWithBody but for PUT, and always with the 20-second
            // default timeout.
            byte[] byteArray = Encoding.UTF8.GetBytes(strJsonData);
            request.ContentType = "application/json;charset=UTF-8";
            request.ContentLength = byteArray.Length;

            using (Stream newStream = request.GetRequestStream())
            {
                newStream.Write(byteArray, 0, byteArray.Length);
                newStream.Close();
            }
            using (WebResponse wr = request.GetResponse())// 返回响应流
            {
                using (Stream stream = wr.GetResponseStream())
                {
                    using (StreamReader sr = new StreamReader(stream))
                    {
                        result = sr.ReadToEnd();
                    }
                }
                wr.Close();
                request.Abort();
                return result;
            }
        }
    }
}
