using System.Globalization;
using System.Resources;

namespace SystemReports
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource
    {
        static ResourceManager resourceMan;

        static CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource()
        {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager temp = new ResourceManager("SystemReports.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string STR_ReportMailBodyAllEvents {
            get {
                return ResourceManager.GetString("STR_ReportMailBodyAllEvents", resourceCulture);
            }
        }
        
        internal static string STR_ReportMailBodyEmptyEvents {
            get {
                return ResourceManager.GetString("STR_ReportMailBodyEmptyEvents", resourceCulture);
            }
        }
        
        internal static string STR_ReportMailBodyLimitedEvents {
            get {
                return ResourceManager.GetString("STR_ReportMailBodyLimitedEvents", resourceCulture);
            }
        }
        
        internal static string STR_ReportTableHeaderAdditionalInformationColumnName {
            get {
                return ResourceManager.GetString("STR_ReportTableHeaderAdditionalInformationColumnName", resourceCulture);
            }
        }
        
        internal static string STR_ReportTableHeaderConnectionAddressColumnName {
            get {
                return ResourceManager.GetString("STR_ReportTableHeaderConnectionAddressColumnName", resourceCulture);
            }
        }
        
        internal static string STR_ReportTableHeaderConnectionTypeColumnName {
            get {
                return ResourceManager.GetString("STR_ReportTableHeaderConnectionTypeColumnName", resourceCulture);
            }
        }
        
        internal static string STR_ReportTableHeaderEventColumnName {
            get {
                return ResourceManager.GetString("STR_ReportTableHeaderEventColumnName", resourceCulture);
            }
        }
        
        internal static string STR_ReportTableHeaderIdColumnName {
            get {
                return ResourceManager.GetString("STR_ReportTableHeaderIdColumnName", resourceCulture);
            }
        }
        
        internal static string STR_ReportTableHeaderInformationColumnName {
            get {
                return ResourceManager.GetString("STR_ReportTableHeaderInformationColumnName", resourceCulture);
            }
        }
        
        internal static string STR_ReportTableHeaderServerColumnName {
            get {
                return ResourceManager.GetString("STR_ReportTableHeaderServerColumnName", resourceCulture);
            }
        }
        
        internal static string STR_ReportTableHeaderTimeColumnName {
            get {
                return ResourceManager.GetString("STR_ReportTableHeaderTimeColumnName", resourceCulture);
            }
        }
        
        internal static string STR_ReportTableHeaderUserNameColumnName {
            get {
                return ResourceManager.GetString("STR_ReportTableHeaderUserNameColumnName", resourceCulture);
            }
        }
        
        internal static string STR_ServerEventsTableCaption {
            get {
                return ResourceManager.GetString("STR_ServerEventsTableCaption", resourceCulture);
            }
        }

        internal static string STR_SkippedAuditRecordsMessage {
            get {
                return ResourceManager.GetString("STR_SkippedAuditRecordsMessage", resourceCulture);
            }
        }

        internal static string STR_SyslogServerMessageFormat {
            get {
                return ResourceManager.GetString("STR_SyslogServerMessageFormat", resourceCulture);
            }
        }

        internal static string STR_SyslogUserMessageFormat {
            get {
                return ResourceManager.GetString("STR_SyslogUserMessageFormat", resourceCulture);
            }
        }

        internal static string STR_UserEventsTableCaption {
            get {
                return ResourceManager.GetString("STR_UserEventsTableCaption", resourceCulture);
            }
        }
    }
}
