/*
 * Holds the connection settings that derived request classes share: scheme, server, port, path,
 * credentials, method, timeout, version and token. The constructor fills all of these except
 * version and token, and starts the timeout at 5000. Read-only properties expose the values, while
 * TimeOut enforces a lower bound. The virtual Read and Close members are no-op defaults for
 * subclasses to override.
 */
using System;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.Common
{
    public abstract class BaseHttpRequest
    {
        protected string m_schema;
        protected string m_server;
        protected int m_port;
        protected string m_path;
        protected string m_userName;
        protected string m_password;
        protected string m_method;
        protected int m_timeOut;
        /// <summary>
        /// The constructor does not set this; it stays null until a derived class assigns it.
        /// </summary>
        protected string m_version;
        /// <summary>
        /// Not assigned anywhere in this class.
        /// </summary>
        protected string accessToken;
        protected BaseHttpRequest(string schema, string server, int port, string path, string userName, string password,
            string method)
        {
            this.m_schema = schema;
            this.m_server = server;
            this.m_port = port;
            this.m_path = path;
            this.m_userName = userName;
            this.m_password = password;
            this.m_method = method;
            this.m_timeOut = 5000;
        }

        /// <summary>
        /// Values at or below 5000 are raised to 5000. For example, setting 3000 stores 5000, and
        /// setting 8000 stores 8000.
        /// </summary>
        public int TimeOut
        {
            get => m_timeOut;
            set => m_timeOut = value > 5000 ? value : 5000;
        }

        public string Schema
        {
            get
            {
                return this.m_schema;
            }
        }

        public string IPServer
        {
            get
            {
                return this.m_server;
            }
        }

        public int Port
        {
            get
            {
                return this.m_port;
            }
        }

        public string Path
        {
            get
            {
                return this.m_path;
            }
        }

        public string User
        {
            get
            {
                return this.m_userName;
            }
        }

        public string Pass
        {
            get
            {
                return this.m_password;
            }
        }

        public string Version
        {
            get
            {
                return this.m_version;
            }
        }

        /// <summary>
        /// The base versions do nothing, returning 0 bytes read and an empty string; only overrides
        /// do real I/O.
        /// </summary>
        public virtual int Read(ref byte[] buffer, int offset, int count)
        {
            return 0;
        }

        public virtual string Read(string strUri, ref string strJsonData)
        {
            return string.Empty;
        }

        public virtual void Close()
        {

        }
    }
}
