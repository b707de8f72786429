/*
 * Carries one API call's identifiers, its request and response objects, and a thread-safe map of
 * string builders keyed by string for logging thumbnail fetches across threads.
 */
using System;
using System.Collections.Concurrent;
using System.Text;

namespace DraroDex.Plugins.Logic.Common.Common.Utitlity
{
    public class iAGMessage
    {
        public Guid MessageId { get; set; }
        public string ApiName { get; set; }
        public string ServerName { get; set; }
        public string SessionId { get; set; }
        public string MatchingListId { get; set; }
        public string GroupId { get; set; }
        public string PlateListID { get; set; }
        public string AppType { get; set; }
        public object Request { get; set; }
        public object Response { get; set; }
        public ConcurrentDictionary<string, StringBuilder> LogGetThumbnailForMultiThread { get; set; }
    }
}
