/*
 * Backs a WPF setup screen for a list of AI server connections. It loads saved connections into an
 * observable list, copies the selected entry into flat bindable properties, and writes edits made
 * in those properties back to that entry. OnServerConnectionChanged copies the selected item into
 * the properties while _IsLoadedServerItem is false; the property setters call
 * ServerConnectionItemChanged, which copies values back and, outside such a load, clears the
 * item's IsTestConnected flag and marks the data as changed. Testing calls the server's
 * system/info endpoint, picks the highest known API version, then asks servers/info for a web
 * access link and records a status on each item. Saving checks duplicates, required fields and
 * untested connections before handing the list to DraroDexFactory, and InitMessageBoxService must
 * be called before any path that shows a dialog.
 */
#region Using Directives
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Response.Models;
using DraroDex.Plugins.Logic.Common.IServices;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Parameter;
using DraroDex.Plugins.Logic.Common.Properties;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
#endregion

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class PluginSetupViewModel : ViewModelBase, IDisposable
    {
        #region Private Variables
        /// <summary>
        /// The only Web API versions UpdateServerConnectionData recognises; any other version
        /// string reported by a server is ignored when picking the highest one.
        /// </summary>
        private readonly String Version1 = "1.0";
        private readonly String Version2 = "2.0";
        private readonly String Version3 = "3.0";
        /// <summary>
        /// Set by PluginSetupChangedData whenever a mirrored field is edited outside a load, and by
        /// SaveServer to the negation of its result, so it stays true until a save succeeds.
        /// </summary>
        private bool _IsConnectionDataChanged;
        private string _AIServerName;
        private string _AIIPAddress;
        /// <summary>
        /// Default ports shown for a fresh view model; AddNewServerConnection and
        /// RequestTestServerConnection use the same two numbers as their fallbacks.
        /// </summary>
        private string _AIPortHttp = "8090";
        private string _AIPortHttps = "8091";
        /// <summary>
        /// Certificate validation is switched on together with HTTPS and off with HTTP by the
        /// AIHttpsCheck and AIHttpCheck setters.
        /// </summary>
        private bool _IsEnableValidateCertificate;
        private bool _IsValidateCertificate;
        private string _UserName;
        private string _Password;
        private string _AIStatus;
        private string _AIVersion;
        private string _MultiAISoftVersion;
        private string _AIWebAccess;
        private bool _AIHttpCheck = true;
        private bool _AIHttpsCheck;
        private string _ModifiedTextType;
        private bool _IsCollapsedHeader;
        /// <summary>
        /// Guard flag: while false, property setters still copy values into the selected item but
        /// do not clear its IsTestConnected flag or mark data changed, and HasMultiAIServerChanged
        /// does not jump the selection back to the first item.
        /// </summary>
        private bool _IsLoadedServerItem = true;
        /// <summary>
        /// Null until InitMessageBoxService runs; every validation and test failure path calls
        /// through it.
        /// </summary>
        private IMessageBoxService _messageBoxService;
        private bool _IsProgress = false;
        private bool _HasWebAccesLink = false;
        private bool _IsLayoutAIServer = false;
        private bool _CanSaveConfirge = false;
        /// <summary>
        /// Becomes true once a server item has been loaded into the editor; the test-button path
        /// and the username, password, web-access and soft-version write-backs all depend on it.
        /// </summary>
        private bool _HasMultiAIServerChanged;
        private ObservableCollection<ServerConnectionModel> _ServerConnections;
        private ServerConnectionModel _ServerItemSelected;
        private bool _DisposedValue;
        #endregion

        #region Public Command
        public ICommand AddNewServerConnectionCommand { get; set; }
        public ICommand TestConnectAIServerCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public ICommand LinkWebAccessCommand { get; set; }
        public ICommand DeleteServerMenuItemCommand { get; set; }
        public ICommand SaveServerCommand { get; set; }
        public ICommand TextBoxPreviewTextInputCommand { get; set; }
        public ICommand TextBoxPreviewKeyDownCommand { get; set; }
        public ICommand PreviewExcutedCommand { get; set; }
        public ICommand EnterLoginCommand { get; set; }

        /// <summary>
        /// Raised after a validation message with the SetupType of the field the view should focus,
        /// for example AIIPAddress when the address is empty or cannot be parsed.
        /// </summary>
        public event OnHandleFocusControlEventHandler OnHandleFocusControl;
        public delegate void OnHandleFocusControlEventHandler(Constants.SetupType controlName);
        #endregion

        #region Public Properties
        public bool IsProgress
        {
            get => _IsProgress;
            set
            {
                _IsProgress = value;
                OnPropertyChanged("IsProgress");
            }
        }
        public bool IsConnectionDataChanged
        {
            get => _IsConnectionDataChanged;
            set
            {
                _IsConnectionDataChanged = value;
                OnPropertyChanged("IsConnectionDataChanged");
            }
        }
        /// <summary>
        /// Like the other mirrored setters, this raises PropertyChanged and then pushes the new
        /// value into ServerItemSelected through ServerConnectionItemChanged.
        /// </summary>
        public string AIServerName
        {
            get => _AIServerName;
            set
            {
                _AIServerName = value;
                OnPropertyChanged("AIServerName");
                ServerConnectionItemChanged(Constants.SetupType.AIServerName);
            }
        }
        public string AIIPAddress
        {
            get => _AIIPAddress;
            set
            {
                _AIIPAddress = value;
                OnPropertyChanged("AIIPAddress");
                ServerConnectionItemChanged(Constants.SetupType.AIIPAddress);
            }
        }
        public string AIPortHttp
        {
            get => _AIPortHttp;
            set
            {
                _AIPortHttp = value;
                OnPropertyChanged("AIPortHttp");
                ServerConnectionItemChanged(Constants.SetupType.AIPortHttp);
            }
        }
        public string AIPortHttps
        {
            get => _AIPortHttps;
            set
            {
                _AIPortHttps = value;
                OnPropertyChanged("AIPortHttps");
                ServerConnectionItemChanged(Constants.SetupType.AIPortHttps);
            }
        }
        public bool IsEnableValidateCertificate
        {
            get => _IsEnableValidateCertificate;
            set
            {
                _IsEnableValidateCertificate = value;
                OnPropertyChanged("IsEnableValidateCertificate");
            }
        }
        public bool IsValidateCertificate
        {
            get => _IsValidateCertificate;
            set
            {
                _IsValidateCertificate = value;
                OnPropertyChanged("IsValidateCertificate");
            }
        }
        public string UserName
        {
            get => _UserName;
            set
            {
                _UserName = value;
                OnPropertyChanged("UserName");
                ServerConnectionItemChanged(Constants.SetupType.AIUserName);
            }
        }
        /// <summary>
        /// Copied from the selected item during OnServerConnectionChanged; nothing in this view
        /// model reads it back or writes it to the item.
        /// </summary>
        public string Salt { get; set; }
        public string Password
        {
            get => _Password;
            set
            {
                // ValidateInformationInput returns true for null or empty input and for up to 32
                // characters, so only a longer value reaches the cut; for example a 40-character
                // entry is stored as its first 32 characters after the warning is shown.
                if (!ValidateInformationInput(Constants.PluginSetupProperties.Password, value))
                {
                    value = value.Substring(0, 32);
                }
                _Password = value;
                OnPropertyChanged("Password");
                ServerConnectionItemChanged(Constants.SetupType.AIPassword);
            }
        }
        public string AIStatus
        {
            get => _AIStatus;
            set
            {
                _AIStatus = value;
                OnPropertyChanged("AIStatus");
                ServerConnectionItemChanged(Constants.SetupType.AIStatus);
            }
        }
        public string AIVersion
        {
            get => _AIVersion;
            set
            {
                _AIVersion = value;
                OnPropertyChanged("AIVersion");
                ServerConnectionItemChanged(Constants.SetupType.AIVersion);
            }
        }
        public string MultiAISoftVersion
        {
            get => _MultiAISoftVersion;
            set
            {
                _MultiAISoftVersion = value;
                OnPropertyChanged("MultiAISoftVersion");
                ServerConnectionItemChanged(Constants.SetupType.AISoftVersion);
            }
        }
        public string AIWebAccess
        {
            get => _AIWebAccess;
            set
            {
                _AIWebAccess = value;
                OnPropertyChanged("AIWebAccess");
                ServerConnectionItemChanged(Constants.SetupType.AIWebAccess);
                // Derived flag for the view: any non-empty link enables the web access link, an
                // empty or null one disables it.
                HasWebAccessLink = !String.IsNullOrEmpty(_AIWebAccess);
            }
        }
        public bool AIHttpCheck
        {
            get => _AIHttpCheck;
            set
            {
                _AIHttpCheck = value;
                OnPropertyChanged("AIHttpCheck");
                ServerConnectionItemChanged(Constants.SetupType.AIHttpCheck);
                // Choosing HTTP turns certificate validation off and disables its checkbox; the
                // HTTPS setter below does the reverse, so the last of the two set decides the
                // certificate flags.
                if (value)
                {
                    IsValidateCertificate = false;
                    IsEnableValidateCertificate = false;
                }
            }
        }
        public bool AIHttpsCheck
        {
            get => _AIHttpsCheck;
            set
            {
                _AIHttpsCheck = value;
                OnPropertyChanged("AIHttpsCheck");
                ServerConnectionItemChanged(Constants.SetupType.AIHttpsCheck);
                if (_AIHttpsCheck)
                {
                    IsEnableValidateCertificate = true;
                    IsValidateCertificate = true;
                }
            }
        }
        public bool HasWebAccessLink
        {
            get => _HasWebAccesLink;
            set
            {
                _HasWebAccesLink = value;
                OnPropertyChanged("HasWebAccessLink");
            }
        }
        public string ModifiedTextType
        {
            get => _ModifiedTextType;
            set
            {
                _ModifiedTextType = value;
                OnPropertyChanged("ModifiedTextType");
            }
        }
        public bool IsCollapsedHeader
        {
            get => _IsCollapsedHeader;
            set
            {
                _IsCollapsedHeader = value;
                OnPropertyChanged("IsCollapsedHeader");
            }
        }
        public bool IsLayoutAIServer
        {
            get => _IsLayoutAIServer;
            set
            {
                _IsLayoutAIServer = value;
                OnPropertyChanged("IsLayoutAIServer");
            }
        }
        public bool CanSaveConfirge
        {
            get => _CanSaveConfirge;
            set
            {
                _CanSaveConfirge = value;
                OnPropertyChanged("CanSaveConfirge");
            }
        }
        public bool HasMultiAIServerChanged
        {
            get => _HasMultiAIServerChanged;
            set
            {
                _HasMultiAIServerChanged = value;
                OnPropertyChanged("HasMultiAIServerChanged");
                // Runs only for a change made outside a load: it selects the first server, which
                // in turn reloads the editor through ServerItemSelected. OnServerConnectionChanged
                // sets this property to true with the guard flag false, so loading an item does
                // not re-select the first one.
                if (_HasMultiAIServerChanged && _IsLoadedServerItem)
                {
                    if (ServerConnections != null && ServerConnections.Count > 0)
                    {
                        ServerItemSelected = ServerConnections[0];
                    }

                    // With no servers in the list the selection stays null and the editing panel
                    // is hidden.
                    if (ServerItemSelected == null)
                    {
                        IsLayoutAIServer = false;
                    }
                }
            }
        }
        public ObservableCollection<ServerConnectionModel> ServerConnections
        {
            get => _ServerConnections;
            set
            {
                _ServerConnections = value;
                OnPropertyChanged("ServerConnections");
            }
        }
        public ServerConnectionModel ServerItemSelected
        {
            get => _ServerItemSelected;
            set
            {
                _ServerItemSelected = value;
                OnPropertyChanged("ServerItemSelected");
                // Any assignment, including the same item again, refreshes all mirrored properties
                // from it; assigning null leaves the properties as they were.
                OnServerConnectionChanged();
            }
        }
        #endregion

        #region Default
        public PluginSetupViewModel()
        {
            //Read localization languages
            Utilities.SetPluginLanguage(DraroDexFactory.CurrentUser.Language);
            // Localisation is set up first so that later resource lookups, such as the status
            // texts and server names, use the user's language.
            Utilities.LoadLibs();

            _AIVersion = "-";
            _IsEnableValidateCertificate = false;
            // Goes through the property setter so the view is notified;
            // _IsEnableValidateCertificate above is set on the field directly.
            IsValidateCertificate = false;
            // The collection exists before LoadServerConnection runs, so it stays an empty list
            // when no saved connections are returned.
            if (_ServerConnections == null)
            {
                _ServerConnections = new ObservableCollection<ServerConnectionModel>();
            }

            //Init Command
            AddNewServerConnectionCommand = new RelayCommand<Object>(param => true, param => AddNewServerConnection());
            // Every command is always executable; each one relies on its handler to check state,
            // and the async handlers are awaited inside the lambda so their exceptions stay in the
            // handler's own try blocks.
            TestConnectAIServerCommand = new RelayCommand<Object>(param => true, async param => await TestConnectAIServer());
            CancelCommand = new RelayCommand<Object>(param => true, param => Cancel());
            LinkWebAccessCommand = new RelayCommand<Object>(param => true, param => LinkWebAccessRequestNavigate());
            DeleteServerMenuItemCommand = new RelayCommand<Object>(param => true, param => DeleteServerMenuItem(param));
            SaveServerCommand = new RelayCommand<Object>(param => true, async param => await SaveServer());
            TextBoxPreviewTextInputCommand = new RelayCommand<Object>(param => true, param => PreviewTextInput(param));
            TextBoxPreviewKeyDownCommand = new RelayCommand<Object>(param => true, param => PreviewKeyDown(param));
            PreviewExcutedCommand = new RelayCommand<Object>(param => true, param => PreviewExcuted(param));
            EnterLoginCommand = new RelayCommand<object>(param => true, async param => await EnterLoginAction(param));

            //Load Default
            LoadServerConnection();
        }

        private async Task EnterLoginAction(object param)
        {
            // Expects the view to wrap a KeyEventArgs in an ObjectEventParameter; any other
            // parameter type throws an InvalidCastException here.
            ObjectEventParameter objectEvent = (ObjectEventParameter)param;
            KeyEventArgs events = (KeyEventArgs)objectEvent.EventArgs;
            // Pressing Enter in the login field runs a full save, with its validation, tests and
            // dialogs.
            if (events.Key == Key.Return)
            {
                await SaveServer();
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// Callback method for plugin setup changed config data.
        /// </summary>
        public void PluginSetupChangedData()
        {
            IsConnectionDataChanged = true;
        }

        /// <summary>
        ///  Test connection to all AI Server connection.
        /// </summary>
        /// <returns></returns>
        public async Task<Boolean> TestConnectionToServer(Boolean isTestbuttonClicked)
        {
            try
            {
                // From the test button the loop runs only once a server has been loaded into the
                // editor; from the save path every server is considered.
                if ((!isTestbuttonClicked || (isTestbuttonClicked && HasMultiAIServerChanged)) && ServerConnections != null)
                {
                    foreach (var serverItem in ServerConnections)
                    {
                        // Items already marked tested are skipped; ServerConnectionItemChanged
                        // clears the mark whenever a field of the selected item is edited, so only
                        // edited or failed items are tested again.
                        if (serverItem.IsTestConnected)
                        {
                            continue;
                        }

                        // For the test button only entries whose IP address matches the selected
                        // server are tested.
                        if (isTestbuttonClicked && ServerItemSelected != null && serverItem.IPAddress != ServerItemSelected.IPAddress)
                        {
                            continue;
                        }

                        Boolean result = await TestAndUpdateServerConnection(serverItem, isTestbuttonClicked);
                        // Refreshes the editor from the selected item after each test so the
                        // status, version and link shown match the new results.
                        OnServerConnectionChanged();
                        if (!result)
                        {
                            // Stops at the first server that fails; later servers in the list are
                            // not tested on this pass.
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Test and update data to corresponding server item.
        /// </summary>
        /// <param name="serverItem"></param>
        /// <param name="isTestButtonClicked"></param>
        /// <returns></returns>
        private async Task<Boolean> TestAndUpdateServerConnection(ServerConnectionModel serverItem, Boolean isTestButtonClicked)
        {
            var url = new StringBuilder();
            var testServerResult = await RequestTestServerConnection(serverItem, url);
            String responseString = testServerResult.Result;
            url = testServerResult.Url;

            // Marked tested before the outcome is known; the failure branches below reset the mark
            // so the next test or save tries this server again.
            serverItem.IsTestConnected = true;
            if (!string.IsNullOrEmpty(responseString))
            {
                UpdateServerConnectionData(ref serverItem, responseString, url, isTestButtonClicked);
                return true;
            }

            if (isTestButtonClicked)
            {
                //Clear connect failed data
                IEnumerable<ServerConnectionModel> allItems = ServerConnections.Cast<ServerConnectionModel>().Where(item => item.ServerName.Equals(serverItem.ServerName));
                foreach (var item in allItems)
                {
                    item.ConnectionStatus = Resources.ConnectFailed;
                    item.WebAccess = String.Empty;
                    item.MultiAISoftVersion = "-";

                    //Re-Test
                    serverItem.IsTestConnected = false;
                }
            }
            else
            {
                //Clear connect failed data
                serverItem.ConnectionStatus = Resources.ConnectFailed;
                serverItem.WebAccess = String.Empty;
                serverItem.MultiAISoftVersion = "-";
                serverItem.Version = "-";

                //Re-Test
                serverItem.IsTestConnected = false;
                // The editor is refreshed only if the selected item has this same IP address.
                OnServerConnectionChanged(serverItem.IPAddress);
            }

            //Show message error
            String message = String.Empty;
            // Picks the unauthorized message when the response text equals the string form of
            // WebExceptionStatus.ProtocolError's hash code, and the general communication message
            // in every other case.
            if (WebExceptionStatus.ProtocolError.GetHashCode().ToString().Equals(responseString))
            {
                //Unauthorized code
                //If username or password is wrong
                message = Resources.AIServerUnauthorized;
            }
            else
            {
                message = Resources.AIServerCommunicationError;
            }

            // The dialog title is the name of the first entry in the list whose status is the
            // failed text, which need not be the server just tested.
            _messageBoxService.ShowDialog(ServerConnections.FirstOrDefault(x => x.ConnectionStatus == Resources.ConnectFailed).ServerName, String.Empty, Constants.MessageLayoutType.OKLayout, message, true);
            return false;
        }

        /// <summary>
        /// Create request test connection to server.
        /// </summary>
        /// <param name="serverItem"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        private async Task<TestServerResult> RequestTestServerConnection(ServerConnectionModel serverItem, StringBuilder url)
        {
            String responseString = string.Empty;
            TestServerResult testServerResult = new TestServerResult();
            try
            {
                // The HTTP flag chooses both the scheme and the port; a null port falls back to
                // 8090 for HTTP or 8091 for HTTPS.
                String schema = serverItem.HttpCheck ? "http" : "https";
                String port = serverItem.HttpCheck ? serverItem.HttpPort ?? "8090" : serverItem.HttpsPort ?? "8091";
                url = new StringBuilder().Append(schema).Append(":")
                                         .Append("//").Append(serverItem.IPAddress)
                                         .Append(":").Append(port);
                url.Append("/ai/");
                // The system/info endpoint is always requested first; its JSON reply supplies the
                // API versions and the soft version.
                var request = WebRequest.Create(url + "system/info");
                request.Method = "GET";
                request.ContentType = "application/json;charset=UTF-8";
                request.Timeout = AppConstant.TimeOutPluginSetup;

                // Sets the process-wide ServicePointManager protocol to TLS 1.2 before each
                // request; the certificate check that follows is set on this request only.
                IgnoreSSL();
                SetCertificateValidation(request);
                // The user's credentials are sent only when both username and password are filled
                // in; if either is empty the process's default credentials are used.
                request.Credentials = string.IsNullOrEmpty(serverItem.Username) || string.IsNullOrEmpty(serverItem.Password) ? CredentialCache.DefaultCredentials : new NetworkCredential(serverItem.Username, serverItem.Password);
                using (var response = await request.GetResponseAsync())
                using (var webStream = response.GetResponseStream())
                using (var responseReader = new System.IO.StreamReader(webStream))
                {
                    responseString = responseReader.ReadToEnd();
                }

                // The caller reads the address back from the result, because the url parameter was
                // replaced by a new builder above and that change is not seen by the caller.
                testServerResult.Url = url;
                testServerResult.Result = responseString;
            }
            catch (Exception ex)
            {
                // Any failure, including a timeout or an HTTP error status, is only logged; the
                // returned result keeps whatever defaults TestServerResult has, and the caller
                // treats an empty Result as a failed connection.
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }

            return testServerResult;
        }

        /// <summary>
        /// Update server connection data and current setup ui information.
        /// </summary>
        /// <param name="serverItem"></param>
        /// <param name="responseString"></param>
        /// <param name="url"></param>
        /// <param name="isTestButtonClicked"></param>
        private void UpdateServerConnectionData(ref ServerConnectionModel serverItem, String responseString, StringBuilder url, Boolean isTestButtonClicked)
        {
            var apiVersions = new[] { Version1, Version2, Version3 };
            String aiVersion = "-";
            Double versionNumber = 0;
            String multiAISoftVersion = String.Empty;
            String httpsWebAccessLinkFinal = String.Empty;

            // Only a reply with a status body whose Status is the string "true" and a result body
            // is used; otherwise the link stays empty and the server is marked failed below.
            var systemInfoResponse = JsonConvert.DeserializeObject<SystemInfoResponse>(responseString);       
            if (systemInfoResponse != null && systemInfoResponse.StatusBody != null
                && "true".Equals(systemInfoResponse.StatusBody.Status) && systemInfoResponse.ResultBody != null)
            {
                if (systemInfoResponse.ResultBody.WebAPIVersion != null)
                {
                    foreach (String version in systemInfoResponse.ResultBody.WebAPIVersion)
                    {
                        // Keeps the highest recognised version; for example a reply of 1.0, 3.0
                        // and 2.5 ends with 3.0, because 2.5 is not in the known list. If none
                        // match, aiVersion stays "-".
                        if (apiVersions.Contains(version) && versionNumber < Double.Parse(version, CultureInfo.InvariantCulture))
                        {
                            aiVersion = version;
                            versionNumber = Double.Parse(version, CultureInfo.InvariantCulture);
                        }
                    }
                }

                if (!String.IsNullOrEmpty(systemInfoResponse.ResultBody.MultiAISoftVersion))
                {
                    String[] softVersions = systemInfoResponse.ResultBody.MultiAISoftVersion.Split('.');
                    if (softVersions.Length > 2)
                    {
                        List<String> softVersionList = new List<String>();
                        int count = 0;
                        foreach(var data in softVersions)
                        {
                            if (count > 2)
                            {
                                break;
                            }
                            softVersionList.Add(data);
                            ++count;
                        }

                        multiAISoftVersion = String.Join(".", softVersionList.ToList());
                    }
                }

                // The version is lower-cased into the path, so 3.0 gives .../ai/v3.0/servers/info;
                // with no recognised version the segment becomes v-.
                var serverInfoUrl = url.Append(string.Format("V{0}", aiVersion).ToLower() + "/servers/info");
                ServerItemResult serverItemResult = null;
                try
                {
                    // This second request is synchronous and throws on failure; the exception is
                    // logged and the server is then treated as having no web access link.
                    serverItemResult = GetWebAccessLink(serverInfoUrl.ToString(), serverItem);
                }
                catch (Exception ex)
                {
                    Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                }
                if (serverItemResult != null)
                {
                    httpsWebAccessLinkFinal = "https://" + serverItem.IPAddress + (string.IsNullOrEmpty(serverItemResult.HttpsPortTool) ? String.Empty : ":" + serverItemResult.HttpsPortTool);
                }
            }

            if (isTestButtonClicked)
            {
                //Clear connect failed data
                foreach (var item in ServerConnections)
                {
                    if (item.ServerName.Equals(serverItem.ServerName))
                    {
                        // A server counts as connected only when a web access link was built; a
                        // valid system/info reply without the multi-AI entry still ends as failed.
                        item.ConnectionStatus = !String.IsNullOrEmpty(httpsWebAccessLinkFinal) ? Resources.Connected : Resources.ConnectFailed;
                        item.WebAccess = httpsWebAccessLinkFinal;
                        item.MultiAISoftVersion = multiAISoftVersion;
                        // Connected servers show the version with a V prefix, such as V3.0; failed
                        // ones show the bare value, which may be "-".
                        item.Version = !String.IsNullOrEmpty(httpsWebAccessLinkFinal) ? "V" + aiVersion : aiVersion;
                    }
                }
            }
            else
            {
                serverItem.MultiAISoftVersion = multiAISoftVersion;
                serverItem.WebAccess = httpsWebAccessLinkFinal;
                serverItem.ConnectionStatus = !String.IsNullOrEmpty(httpsWebAccessLinkFinal) ? Resources.Connected : Resources.ConnectFailed;
                serverItem.Version = !String.IsNullOrEmpty(httpsWebAccessLinkFinal) ? "V" + aiVersion : aiVersion;
                // Outside the test-button path the editor is refreshed only when the selected item
                // has this IP address.
                OnServerConnectionChanged(serverItem.IPAddress);
            }
        }

        /// <summary>
        /// Method to set the security protocol for server requests.
        /// </summary>
        private void IgnoreSSL()
        {
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            }
        }

        /// <summary>
        /// Set the certificate validation for a single server request.
        /// </summary>
        /// <param name="request"></param>
        private void SetCertificateValidation(WebRequest request)
        {
            if (request is HttpWebRequest httpRequest)
            {
                // The flag is read now, so changing the checkbox later does not affect a request
                // already configured.
                Boolean isValidateCertificate = IsValidateCertificate;
                httpRequest.ServerCertificateValidationCallback =
                    delegate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                        System.Security.Cryptography.X509Certificates.X509Chain chain, SslPolicyErrors sslPolicyErrors)
                    {
                        // With validation off every certificate is accepted; with it on, the
                        // certificate must produce no SSL policy errors at all.
                        return !isValidateCertificate || sslPolicyErrors == SslPolicyErrors.None;
                    };
            }
        }

        /// <summary>
        /// Get web access link from AI Server.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="serverItem"></param>
        /// <returns></returns>
        private ServerItemResult GetWebAccessLink(String url, ServerConnectionModel serverItem)
        {
            var request = WebRequest.Create(url);
            request.Method = "GET";
            request.ContentType = "application/json;charset=UTF-8";
            request.Timeout = AppConstant.TimeOutPluginSetup;

            IgnoreSSL();
            SetCertificateValidation(request);
            // Same credential rule as the system/info request: both fields filled, or default
            // credentials.
            request.Credentials = string.IsNullOrEmpty(serverItem.Username) || string.IsNullOrEmpty(serverItem.Password) ? CredentialCache.DefaultCredentials : new NetworkCredential(serverItem.Username, serverItem.Password);
            string resp = String.Empty;
            using (var response = request.GetResponse())
            using (var stream = response.GetResponseStream())
            using (var reader = new System.IO.StreamReader(stream))
            {
                resp = reader.ReadToEnd();
            }
            var serverInfoResponse = JsonConvert.DeserializeObject<ServerInfoResponse>(resp);

            if (serverInfoResponse != null && serverInfoResponse.StatusBody != null && "true".Equals(serverInfoResponse.StatusBody.Status)
                 && serverInfoResponse.ResultBody != null && serverInfoResponse.ResultBody.SystemTypes != null)
            {
                // Only the first system type named exactly multi-AI is used, and from it only the
                // first server item; an empty server item list throws, and the caller's catch logs
                // it.
                var systemTypeInfo = serverInfoResponse.ResultBody.SystemTypes.FirstOrDefault(x => "multi-AI".Equals(x.SystemType));
                if (systemTypeInfo != null)
                {
                    var serverInfoItem = systemTypeInfo.ServerItems[0];
                    return serverInfoItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Check connection for all AI Server.
        /// </summary>
        /// <returns></returns>
        public async Task TestConnectAIServer()
        {
            //Validate Client Setting
            IsProgress = true;

            // The status text is set on the UI thread before validation, so the view shows the
            // checking message while the test runs.
            Application.Current.Dispatcher.Invoke(() =>
            {
                AIStatus = Resources.CheckConnectionTitle;
                Task.Delay(TimeSpan.FromSeconds(3));
            });
            // Validation stops at the first incomplete field of the selected server, shows its
            // message and ends the operation with the progress indicator cleared.
            if (!IsValidConnectionSetting(true))
            {
                IsProgress = false;
                return;
            }

            await TestConnectionToServer(true);
            // The certificate message is added only when HTTPS with validation is selected and the
            // refreshed status of the selected server is the failed text.
            if (AIHttpsCheck && IsValidateCertificate
                    && AIStatus == Resources.ConnectFailed)
            {
                _messageBoxService.ShowDialog(Resources.AIServerCertificateError);
            }

            IsProgress = false;
        }

        /// <summary>
        /// Cancel AI Server connection settings.
        /// </summary>
        public void Cancel()
        {
            IsConnectionDataChanged = false;
            // Set true before reloading: LoadServerConnection clears it again when saved entries
            // exist, and the check below clears it when the list is empty.
            CanSaveConfirge = true;
            ResetDefaultConfig();
            LoadServerConnection();
            if (ServerConnections != null && ServerConnections.Count == 0)
            {
                CanSaveConfirge = false;
            }
        }

        /// <summary>
        /// Link request navigate to open web browser.
        /// </summary>
        public void LinkWebAccessRequestNavigate()
        {
            if (AIWebAccess.Length > "http://".Length)
            {
                Process.Start(new ProcessStartInfo(AIWebAccess) { UseShellExecute = true });
            }
        }

        /// <summary>
        /// Delete server menu item.
        /// </summary>
        /// <param name="sender"></param>
        public void DeleteServerMenuItem(Object sender)
        {
            // The command parameter must be the clicked MenuItem; its DataContext must be exactly
            // a ServerConnectionModel for the delete to run.
            var menuItem = (MenuItem)sender;
            if (menuItem != null && menuItem.DataContext != null && menuItem.DataContext.GetType() == typeof(ServerConnectionModel))
            {
                var item = (ServerConnectionModel)menuItem.DataContext;
                // Deletion is by name, so the first entry with that exact name is removed.
                DeleteServerConnection(item.ServerName);
            }
        }

        /// <summary>
        /// Save server infomation.
        /// </summary>
        /// <param name="showMessage">TRUE: Show message, FASLE: Hide message.</param>
        public async Task SaveServer(Boolean showMessage = true)
        {
            IsProgress = true;
            Boolean result = false;
            try
            {
                // More than 100 servers blocks the save entirely and leaves result false.
                if (ServerConnections != null && ServerConnections.Count > 100)
                {
                    _messageBoxService.ShowDialog(Properties.Resources.OverServersLimit, Constants.MessageLayoutType.OKLayout, null, null);
                }
                else
                {
                    // An empty list means every server was removed, so the saved file is deleted
                    // instead of written.
                    if (ServerConnections.Count == 0)
                    {
                        // this case User delete all server
                        SetConfigeFileToEmpty();
                        result = true;
                        CanSaveConfirge = false;
                    }
                    else
                    {
                        //Check duplicate AI server.
                        var isDuplicateAIServer = ValidateDuplicateAIServer();
                        // A duplicate name or address aborts the save and keeps the data marked as
                        // changed, so the user can correct it and save again.
                        if (isDuplicateAIServer)
                        {
                            IsProgress = false;
                            IsConnectionDataChanged = true;
                            return;
                        }

                        //Validate Connect Setting
                        bool isValidSettings = await ValidateConnectionSetting();
                        if (isValidSettings)
                        {
                            List<ServerConnection> lstServerConnections = new List<ServerConnection>();
                            foreach (var serverItem in ServerConnections)
                            {
                                var serverConnection = new ServerConnection
                                {
                                    IPAddress = serverItem.IPAddress,
                                    Port = serverItem.HttpCheck ? Int32.Parse(serverItem.HttpPort) : Int32.Parse(serverItem.HttpsPort),
                                    SSL = serverItem.HttpsCheck,
                                    UserName = serverItem.Username,
                                    Password = serverItem.Password,
                                    Name = serverItem.ServerName,
                                    HttpCheck = serverItem.HttpCheck,
                                    HttpsCheck = serverItem.HttpsCheck
                                };

                                lstServerConnections.Add(serverConnection);
                            }

                            //Set information to config ServerInformations.xml file.
                            DraroDexFactory.SetServerConnections(lstServerConnections);
                            // After the new list is handed to DraroDexFactory, the connection to
                            // the servers is set up again and the save callback runs, in that
                            // order.
                            AIServerHelper.GetConnectionToServer();

                            DraroDexFactory.SaveServerConnectionsCB();

                            result = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                result = false;
            }

            // The dialog appears only when both showMessage and result are true.
            if (showMessage & result)
            {
                _messageBoxService.ShowDialog(result ? Resources.DisplayTextSaveSuccess : Resources.DisplayTextSaveFailure, null,
                    Constants.MessageLayoutType.OKLayout, result ? Resources.RestartPlugin : null, !result);
            }

            IsProgress = false;
            // A successful save clears the changed flag; a failed or aborted one leaves it set.
            IsConnectionDataChanged = !result;
        }

        public void SetConfigeFileToEmpty()
        {
            // The path is relative to the process's current working directory, so it depends on
            // where the host was started; a missing file is ignored.
            string filePath = System.Environment.CurrentDirectory + "\\SampleData\\ServerConnections.xml";
            if(File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }
            
        /// <summary>
        /// Valiidate duplicate information on server.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="setupType"></param>
        /// <param name="isAddNewServer"></param>
        /// <returns></returns>
        public Boolean ValidateServerInfo(ServerConnectionModel item, Constants.SetupType setupType, Boolean isAddNewServer = true)
        {
            Boolean isDuplicated = false;
            var message = string.Empty;
            switch (setupType)
            {
                case Constants.SetupType.AIServerName:
                    // Names are compared trimmed and case-insensitively. A new item is not in the
                    // list yet, so one match is a clash; an existing item always matches itself,
                    // so it clashes only at two or more.
                    var sameServerCount = isAddNewServer ? ServerConnections.Count(a => a.ServerName.Trim().ToLower() == item.ServerName.Trim().ToLower())
                                                : ServerConnections.Count(a => a.ServerName.Trim().ToLower() == item.ServerName.Trim().ToLower());
                    if ((isAddNewServer && sameServerCount > 0) || (!isAddNewServer && sameServerCount > 1))
                    {
                        isDuplicated = true;
                        message = String.Format("{0}: {1}", item.ServerName, Resources.ServerNameExisted);
                    }

                    break;
                case Constants.SetupType.AIIPAddress:
                    // An empty address is not checked for duplicates here;
                    // CheckServerConnectionSetting reports it as missing instead.
                    if (!String.IsNullOrEmpty(item.IPAddress))
                    {
                        var targetIp = item.IPAddress.Trim().ToLower();
                        //Check duplicate IP address.
                        var sameIPCount = isAddNewServer ? ServerConnections.Count(a => a.IPAddress.Trim().ToLower() == targetIp)
                                                : ServerConnections.Count(a => a.IPAddress.Trim().ToLower() == targetIp);
                        if ((isAddNewServer && sameIPCount > 0) || (!isAddNewServer && sameIPCount > 1))
                        {
                            isDuplicated = true;
                            message = String.Format("{0}: {1}", item.ServerName, Resources.IPAddressExisted);
                        }
                    }

                    break;
            }

            if (isDuplicated && !string.IsNullOrEmpty(message))
            {
                // When an existing item is checked, focus always goes to the server name field,
                // even for an address clash.
                _messageBoxService.ShowDialog(message);

                //Update focus for control
                if (!isAddNewServer)
                {
                    this.OnHandleFocusControl?.Invoke(Constants.SetupType.AIServerName);
                }
            }

            return !isDuplicated;
        }

        public Boolean IsValidConnectionSetting(Boolean isTestButtonClicked)
        {
            Boolean checkValidConnectionSettings = true;
            // Mirrors TestConnectionToServer: the test button needs a loaded server and checks
            // only the one whose name matches the selection, while the save path checks all
            // servers.
            if ((!isTestButtonClicked || (isTestButtonClicked && HasMultiAIServerChanged)) && ServerConnections != null
                && ServerConnections != null)
            {
                foreach (var serverItem in ServerConnections)
                {
                    if (isTestButtonClicked && ServerItemSelected != null && !serverItem.ServerName.Equals(ServerItemSelected.ServerName))
                    {
                        continue;
                    }

                    // Stops at the first invalid server; if no server is checked the method
                    // returns true.
                    checkValidConnectionSettings = CheckServerConnectionSetting(serverItem);

                    if (!checkValidConnectionSettings)
                    {
                        break;
                    }
                }
            }

            return checkValidConnectionSettings;
        }

        /// <summary>
        /// Check valid for server item information.
        /// </summary>
        /// <param name="serverItem"></param>
        /// <returns></returns>
        private Boolean CheckServerConnectionSetting(ServerConnectionModel serverItem)
        {
            String draroDexName = Resources.DraroDex;
            String message;
            // Checks run in a fixed order and only the first failing one is reported: name,
            // username, password, IP present, IP parseable, then the port of the selected
            // protocol.
            if (String.IsNullOrWhiteSpace(serverItem.ServerName))
            {
                message = String.Format("{0} {1} {2}", draroDexName, Resources.ServerName, Resources.IsEmpty);
                _messageBoxService.ShowDialog(message);
                this.OnHandleFocusControl?.Invoke(Constants.SetupType.AIServerName);
                return false;
            }
            else if (String.IsNullOrWhiteSpace(serverItem.Username))
            {
                message = String.Format("{0} {1} {2}", draroDexName, Resources.Username, Resources.IsEmpty);
                _messageBoxService.ShowDialog(message);
                this.OnHandleFocusControl?.Invoke(Constants.SetupType.AIUserName);
                return false;
            }
            else if (String.IsNullOrWhiteSpace(serverItem.Password))
            {
                message = String.Format("{0} {1} {2}", draroDexName, Resources.Password, Resources.IsEmpty);
                _messageBoxService.ShowDialog(message);
                this.OnHandleFocusControl?.Invoke(Constants.SetupType.AIPassword);
                return false;
            }
            else if (String.IsNullOrWhiteSpace(serverItem.IPAddress))
            {
                message = String.Format("{0}: {1} {2}", serverItem.ServerName, Resources.DisplayTextIPAddress, Resources.IsEmpty);
                _messageBoxService.ShowDialog(message);
                this.OnHandleFocusControl?.Invoke(Constants.SetupType.AIIPAddress);
                return false;
            }
            else if (!IsValidIPv4(serverItem.IPAddress))
            {
                message = String.Format("{0}: {1} {2} {3}", serverItem.ServerName, draroDexName, Resources.DisplayTextIPAddress, Resources.IsInvalid);
                _messageBoxService.ShowDialog(message);
                this.OnHandleFocusControl?.Invoke(Constants.SetupType.AIIPAddress);
                return false;
            }
            else if (serverItem.HttpCheck && String.IsNullOrWhiteSpace(serverItem.HttpPort))
            {
                message = String.Format("{0}: {1} {2} {3}", serverItem.ServerName, draroDexName, Resources.HTTPPort, Resources.IsEmpty);
                _messageBoxService.ShowDialog(message);
                this.OnHandleFocusControl?.Invoke(Constants.SetupType.AIPortHttp);
                return false;
            }
            else if (serverItem.HttpsCheck && String.IsNullOrWhiteSpace(serverItem.HttpsPort))
            {
                message = String.Format("{0}: {1} {2} {3}", serverItem.ServerName, draroDexName, Resources.HTTPSPort, Resources.IsEmpty);
                _messageBoxService.ShowDialog(message);
                this.OnHandleFocusControl?.Invoke(Constants.SetupType.AIPortHttps);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Valid IPv4 server address.
        /// </summary>
        /// <param name="ipv4"></param>
        /// <returns></returns>
        public Boolean IsValidIPv4(String ipv4)
        {
            // Succeeds whenever IPAddress.TryParse accepts the text; the parsed value is
            // discarded.
            return System.Net.IPAddress.TryParse(ipv4, out var ipAddress);
        }

        /// <summary>
        /// Event changed for server item.
        /// </summary>
        /// <param name="TypeUI"></param>
        private void ServerConnectionItemChanged(Constants.SetupType TypeUI)
        {
            // Pushes the changed field into the selected item; each case except the server name
            // checks the selection for null first.
            switch (TypeUI)
            {
                case Constants.SetupType.AIServerName:
                    ServerItemSelected.ServerName = _AIServerName;
                    break;
                case Constants.SetupType.AIIPAddress:
                    if (ServerItemSelected != null)
                    {
                        ServerItemSelected.IPAddress = _AIIPAddress;
                    }
                    break;
                case Constants.SetupType.AIPortHttp:
                    if (ServerItemSelected != null)
                    {
                        ServerItemSelected.HttpPort = _AIPortHttp;
                    }
                    break;
                case Constants.SetupType.AIPortHttps:
                    if (ServerItemSelected != null)
                    {
                        ServerItemSelected.HttpsPort = _AIPortHttps;
                    }
                    break;
                case Constants.SetupType.AIHttpCheck:
                    if (ServerItemSelected != null)
                    {
                        ServerItemSelected.HttpCheck = _AIHttpCheck;
                    }
                    break;
                case Constants.SetupType.AIHttpsCheck:
                    if (ServerItemSelected != null)
                    {
                        ServerItemSelected.HttpsCheck = _AIHttpsCheck;
                    }
                    break;
                case Constants.SetupType.AIStatus:
                    if (ServerItemSelected != null)
                    {
                        ServerItemSelected.ConnectionStatus = _AIStatus;
                    }
                    break;
                case Constants.SetupType.AIVersion:
                    if (ServerItemSelected != null)
                    {
                        ServerItemSelected.Version = _AIVersion;
                    }
                    break;
                case Constants.SetupType.AIUserName:
                    // Username, password, web access and soft version are written back only after
                    // a server has been loaded into the editor.
                    if (HasMultiAIServerChanged && ServerItemSelected != null)
                    {
                        ServerItemSelected.Username = _UserName;
                    }
                    break;
                case Constants.SetupType.AIPassword:
                    if (HasMultiAIServerChanged && ServerItemSelected != null)
                    {
                        ServerItemSelected.Password = _Password;
                    }
                    break;
                case Constants.SetupType.AIWebAccess:
                    if (HasMultiAIServerChanged && ServerItemSelected != null)
                    {
                        ServerItemSelected.WebAccess = _AIWebAccess;
                    }
                    break;
                case Constants.SetupType.AISoftVersion:
                    if (HasMultiAIServerChanged && ServerItemSelected != null)
                    {
                        ServerItemSelected.MultiAISoftVersion = _MultiAISoftVersion;
                    }
                    break;
            }

            // Outside a load, any edit makes the selected server untested and marks the setup as
            // changed.
            if (_IsLoadedServerItem)
            {
                if (ServerItemSelected != null)
                {
                    ServerItemSelected.IsTestConnected = false;
                }
                PluginSetupChangedData();
            }
        }

        /// <summary>
        /// Server item changed event.
        /// </summary>
        /// <param name="serverItemUpdate"></param>
        private void OnServerConnectionChanged(String serverItemUpdate = null)
        {
            // With no IP filter every refresh applies; with a filter only the selected item with
            // that exact address is reloaded.
            if (ServerItemSelected != null && (String.IsNullOrEmpty(serverItemUpdate) || ServerItemSelected.IPAddress.Equals(serverItemUpdate)))
            {
                // Clearing the guard flag first keeps the assignments below from clearing
                // IsTestConnected or marking the data as changed.
                _IsLoadedServerItem = false;
                HasMultiAIServerChanged = true;
                IsLayoutAIServer = true;
                CanSaveConfirge = true;
                AIServerName = ServerItemSelected.ServerName;
                AIIPAddress = ServerItemSelected.IPAddress;
                AIPortHttp = ServerItemSelected.HttpPort;
                AIPortHttps = ServerItemSelected.HttpsPort;
                UserName = ServerItemSelected.Username;
                Salt = ServerItemSelected.Salt;
                Password = ServerItemSelected.Password;
                AIStatus = ServerItemSelected.ConnectionStatus;
                AIWebAccess = ServerItemSelected.WebAccess;
                // Missing values are shown as "-" and the version is upper-cased, so v3.0 is
                // displayed as V3.0.
                AIVersion = String.IsNullOrEmpty(ServerItemSelected.Version) ? "-" : ServerItemSelected.Version.ToUpper();
                MultiAISoftVersion = String.IsNullOrEmpty(ServerItemSelected.MultiAISoftVersion) ? "-" : ServerItemSelected.MultiAISoftVersion;
                // HTTP is applied before HTTPS, so for an HTTPS item the certificate checkbox ends
                // enabled and checked.
                AIHttpCheck = ServerItemSelected.HttpCheck;
                AIHttpsCheck = ServerItemSelected.HttpsCheck;
                _IsLoadedServerItem = true;
            }
        }

        /// <summary>
        /// Reset ui to default type.
        /// </summary>
        public void ResetDefaultConfig()
        {
            IsLayoutAIServer = false;
            // Setting false skips the first-item selection in the setter, and a null selection
            // leaves the editor's properties untouched, so the panel is simply hidden.
            HasMultiAIServerChanged = false;
            ServerItemSelected = null;
        }

        /// <summary>
        /// Load all server information from file.
        /// </summary>
        public void LoadServerConnection()
        {
            var serverConnectionLst = DraroDexFactory.GetServerConnections();

            // With no saved entries the current list, selection and flags are left as they are.
            if (serverConnectionLst.Count == 0)
            {
                return;
            }

            var lstServerModel = new List<ServerConnectionModel>();
            foreach (var item in serverConnectionLst)
            {
                var serverModel = new ServerConnectionModel
                {
                    ServerName = item.Name,
                    IPAddress = item.IPAddress,
                    HttpPort = item.SSL ? String.Empty : item.Port.ToString(),
                    HttpsPort = item.SSL ? item.Port.ToString() : String.Empty,
                    Username = item.UserName,
                    Password = String.Empty,
                    Version = String.Empty,
                    MultiAISoftVersion = String.Empty,
                    HttpCheck = !item.SSL,
                    HttpsCheck = item.SSL,
                };

                if (String.IsNullOrEmpty(serverModel.Password))
                {
                    serverModel.ConnectionStatus = String.Empty;
                    serverModel.WebAccess = String.Empty;
                    serverModel.Version = String.Empty;
                }

                lstServerModel.Add(serverModel);
            }

            //Sort list by server name asccending
            lstServerModel = lstServerModel.OrderBy(a => a.ServerName.Trim().ToLower()).ToList();

            ServerConnections = new ObservableCollection<ServerConnectionModel>(lstServerModel);
            ResetDefaultConfig();
            CanSaveConfirge = false;
        }

        /// <summary>
        /// Add new AI server to lists server.
        /// </summary>
        public void AddNewServerConnection()
        {
            var newServerName = GenerateServerName();
            var serverItemData = new ServerConnectionModel
            {
                ServerName = newServerName
            };
            // The generated name is checked only as a new item; a clash shows the message and no
            // server is added.
            if (!ValidateServerInfo(serverItemData, Constants.SetupType.AIServerName))
            {
                return;
            }

            var serverItem = new ServerConnectionModel()
            {
                ServerName = newServerName,
                IPAddress = String.Empty,
                HttpPort = "8090",
                HttpsPort = "8091",
                HttpCheck = true,
                HttpsCheck = false
            };

            // New servers go to the top of the list and are selected at once, so the editor shows
            // their default HTTP settings.
            ServerConnections.Insert(0, serverItem);
            _IsLoadedServerItem = false;
            ServerItemSelected = serverItem;
            _IsLoadedServerItem = true;
        }

        /// <summary>
        /// Generate server name follow pattern NewServer_xxx.
        /// </summary>
        /// <returns></returns>
        public String GenerateServerName()
        {
            try
            {
                var serverName = String.Empty;
                String culture;
                // The user's language code is mapped to a culture name; an unknown code leaves
                // culture null and the non-Arabic format is used.
                AppConstant.Language.TryGetValue(DraroDexFactory.CurrentUser.Language, out culture);
                if (culture == "ar-SA")
                {
                    serverName = Utilities.ArabicFomatString(Resources.AddNewServerName);
                    serverName = string.Format("<{0}>", serverName);
                }
                else
                {
                    // The resource string is a format with one placeholder for the suffix; the
                    // first candidate has no suffix.
                    serverName = string.Format(Resources.AddNewServerName, String.Empty);
                }

                int index = 0;
                // Adds _1, _2 and so on until no existing server has the name; for example if the
                // plain name and the _1 name exist, the result uses _2. The Arabic form wraps the
                // name in angle brackets.
                while (ServerConnections.Any(s => serverName.Equals(s.ServerName)))
                {
                    index++;
                    if (culture == "ar-SA")
                    {
                        serverName = Utilities.ArabicFomatString(Resources.AddNewServerName);
                        serverName = string.Format("<{0}{1}>", serverName, "_" + index);
                    }
                    else
                    {
                        serverName = string.Format(Resources.AddNewServerName, "_" + index);
                    }
                }

                return serverName;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }

            // Any exception is logged and an empty name is returned; AddNewServerConnection then
            // checks that empty name for duplicates.
            return String.Empty;
        }

        /// <summary>
        /// Delete AI Server.
        /// </summary>
        /// <param name="serverName"></param>
        public void DeleteServerConnection(String serverName)
        {
            if (ServerConnections != null)
            {
                var oldServerItemObj = ServerConnections.FirstOrDefault(a => a.ServerName.Equals(serverName));
                if (oldServerItemObj != null)
                {
                    ServerConnections.Remove(oldServerItemObj);
                    // After a removal the first remaining server is selected and loaded into the
                    // editor, or the editor is reset when none remain.
                    if (ServerConnections.Count > 0)
                    {
                        _IsLoadedServerItem = false;
                        ServerItemSelected = ServerConnections[0];
                        _IsLoadedServerItem = true;
                    }
                    else
                    {
                        ResetDefaultConfig();
                    }

                    PluginSetupChangedData();
                }

                // Saving is enabled even when no entry had the given name.
                CanSaveConfirge = true;
            }
        }

        /// <summary>
        /// Validate connection settings.
        /// </summary>
        /// <returns></returns>
        public async Task<Boolean> ValidateConnectionSetting()
        {
            try
            {
                // Field checks for every server run before any network test, so an incomplete
                // server stops the save without any request being sent.
                if (!IsValidConnectionSetting(false))
                {
                    return false;
                }

                var isValidAIConnectionSetting = await TestConnectionToServer(false);
                return isValidAIConnectionSetting;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }

            // Reached only after an exception, which is logged, and the settings are then reported
            // as valid.
            return true;
        }

        /// <summary>
        /// Validate duplicate AI Server.
        /// </summary>
        /// <returns></returns>
        public Boolean ValidateDuplicateAIServer()
        {
            try
            {
                var isDuplicatedAIServer = false;
                // The selected server is checked first, so its clash is reported before any other;
                // a null selection throws and is logged, returning false.
                if (!ValidateServerInfo(ServerItemSelected, Constants.SetupType.AIServerName, false))
                {
                    return true;
                }

                if (!ValidateServerInfo(ServerItemSelected, Constants.SetupType.AIIPAddress, false))
                {
                    return true;
                }

                if (ServerConnections != null && ServerConnections.Any())
                {
                    // Then every server is checked by name and address; FirstOrDefault stops at
                    // the first clash, which has already shown its message.
                    var duplicatedAIServer = ServerConnections.FirstOrDefault(x => !ValidateServerInfo(x, Constants.SetupType.AIServerName, false) || !ValidateServerInfo(x, Constants.SetupType.AIIPAddress, false));
                    if (duplicatedAIServer != null)
                    {
                        isDuplicatedAIServer = true;
                    }
                }

                return isDuplicatedAIServer;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }

            return false;
        }

        /// <summary>
        /// Validate string input text box.
        /// </summary>
        /// <param name="textEvent"></param>
        private void PreviewTextInput(Object textEvent)
        {
            var textEventArgs = (TextCompositionEventArgs)textEvent;

            // Any typed text containing a non-digit is marked handled and so never reaches the
            // box; for example 80 is accepted and 8a is rejected.
            textEventArgs.Handled = Regex.IsMatch(textEventArgs.Text, "[^0-9]+");
        }

        /// <summary>
        /// Validate key text box.
        /// </summary>
        /// <param name="keyEvent"></param>
        private void PreviewKeyDown(Object keyEvent)
        {
            var keyEventArgs = (KeyEventArgs)keyEvent;
            if (keyEventArgs.Key == Key.Space)
            {
                // Space is suppressed at key-down level so no blank can be entered into the port
                // boxes.
                keyEventArgs.Handled = true;
            }
        }

        /// <summary>
        /// Validate event paste from clipboard.
        /// </summary>
        /// <param name="routeEvent"></param>
        private void PreviewExcuted(Object routeEvent)
        {
            var routeEventArgs = (ExecutedRoutedEventArgs)routeEvent;
            var changedEvent = (RoutedCommand)routeEventArgs.Command;
            var eventAction = changedEvent.Name;
            // Only the Paste command is inspected; clipboard text with any non-digit cancels the
            // paste, while other commands such as Cut pass through.
            if ("Paste".Equals(eventAction))
            {
                String data = Clipboard.GetText();
                routeEventArgs.Handled = Regex.IsMatch(data, "[^0-9]+");
            }
        }

        /// <summary>
        /// Validate letter and number infomation input.
        /// </summary>
        /// <param name="property"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private Boolean ValidateInformationInput(Constants.PluginSetupProperties property, string value)
        {
            string message = String.Empty;
            // Null or empty values are always accepted, so callers never truncate them.
            if (String.IsNullOrEmpty(value))
            {
                return true;
            }

            // Length limits per field: 32 for username and password, 50 for server name, 10 for
            // port; only the password setter calls this method in this view model.
            switch (property)
            {
                case Constants.PluginSetupProperties.UserName:
                    if (value.Length > 32)
                    {
                        message = Resources.UserNameInvalidMessage;
                    }
                    break;
                case Constants.PluginSetupProperties.Password:
                    if (value.Length > 32)
                    {
                        message = Resources.PasswordInvalidMessage;
                    }
                    break;
                case Constants.PluginSetupProperties.ServerName:
                    if (value.Length > 50)
                    {
                        message = Resources.ServerNameInvalidMessage;
                    }
                    break;
                case Constants.PluginSetupProperties.Port:
                    if (value.Length > 10)
                    {
                        message = Resources.PortInvalidMessage;
                    }
                    break;
            }

            if (!String.IsNullOrEmpty(message))
            {
                // The message is shown without awaiting and the method reports the input as
                // invalid.
                _messageBoxService.ShowMessageBoxAsync(message, string.Empty);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Send messagebox service to handle UI event.
        /// </summary>
        /// <param name="messageBoxService"></param>
        public void InitMessageBoxService(IMessageBoxService messageBoxService)
        {
            // Must be called by the view before any validation, test or save, since those paths
            // call the service without a null check.
            _messageBoxService = messageBoxService;
        }

        #endregion
        #region IDisposable Support

        protected virtual void Dispose(bool disposing)
        {
            // Only records that disposal happened; no resources are released and no event handlers
            // are detached.
            if (!_DisposedValue)
            {
                _DisposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
}
