namespace DraroDex.Plugins.Logic.Common.Domain.Request.Common
{
    /// <summary>
    /// Class DefaultClientApi. Used for all requests that don't have any request paramaters
    /// </summary>
    public class DefaultClientApi : BaseClientApi
    {
        /// <summary>
        /// Passes every argument straight to the base; this type adds no request parameters.
        /// </summary>
        public DefaultClientApi(string schema, string ipServer, int port, string path, string user,
            string pass, string version)
            : base(schema, ipServer, port, path, user, pass, version)
        {
        }
    }
}
