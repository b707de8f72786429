/*
 * Backs a window that registers one person, given as a base64 thumbnail plus scored attributes, as
 * a watchlist entry on one AI server. The constructor turns the attributes into display items,
 * keeping only those whose attribute setting is enabled, and merges a feature's style and color
 * into one item. SetAIServerSelected fills the server list and the selection that
 * RegisterPeopleWatchlist sends to. It loads each eligible server's existing watchlist into
 * _LocalWatchlist and picks the server with the fewest entries. Picking a server proposes a
 * watchlist name and sets the register button state. RegisterPeopleWatchlist builds a
 * SetMatchingRequests from the bound properties and sends it through a message relay or a direct
 * API call.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Properties;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    /// <summary>
    /// Disposing releases the attribute and matching-status items, which are themselves disposable.
    /// </summary>
    public class RegistrationWatchlistViewModel : ViewModelBase, System.IDisposable
    {
        public ICommand CloseCommand { get; set; }

        /// <summary>
        /// The list is passed by ref, so a handler may fill it or replace it outright; serverName
        /// is the AI server currently selected.
        /// </summary>
        public delegate void OnHandleGetCameraPeopleRegisteredEventHandler(ref List<CameraSectionItem> cameraPeopleRegistered, string serverName);
        /// <summary>
        /// Raised once per request build in CreateBodyContentRequest. With several subscribers,
        /// each one receives the same ref variable, so later handlers see what earlier ones put
        /// there.
        /// </summary>
        public event OnHandleGetCameraPeopleRegisteredEventHandler OnHandleGetCameraPeopleRegistered;

        public string Base64ThumbnailString { get; set; }

        /// <summary>
        /// The thumbnail is decoded again on every read. Base64ThumbnailString is an auto-property
        /// that raises no change notification, so bindings only pick up the value present when they
        /// first read it.
        /// </summary>
        public ImageSource ImageSourceThumbnail => !string.IsNullOrEmpty(Base64ThumbnailString) ? BaseViewModel.Base64ToImage(Base64ThumbnailString) : null;

        private ObservableCollection<AttributeItem> _PeopleAttributes;
        public ObservableCollection<AttributeItem> PeopleAttributes
        {
            get => _PeopleAttributes;
            set
            {
                _PeopleAttributes = value;
                OnPropertyChanged(nameof(PeopleAttributes));
            }
        }

        private string _WatchlistName;
        public string WatchlistName
        {
            get => _WatchlistName;
            set
            {
                // A null or empty name passes unchanged. A 70-character name raises the notice and
                // is cut to its first 64 characters before it is stored.
                if (!string.IsNullOrEmpty(value) && value.Length > 64)
                {
                    // The notice is started asynchronously and not awaited, so truncation and
                    // storing happen whether or not the user has dismissed it.
                    MessageBoxHub.ShowMessageBoxAsync(Resources.PeopleWatchlistNameExceedMessage, Resources.MenuPluginSetup, Constants.MessageLayoutType.OKLayout);
                    value = value.Substring(0, 64);
                }
                _WatchlistName = value;
                OnPropertyChanged(nameof(WatchlistName));
            }
        }

        private bool _IsExpiredDateItem;
        public bool IsExpiredDateItem
        {
            get => _IsExpiredDateItem;
            set
            {
                _IsExpiredDateItem = value;
                OnPropertyChanged(nameof(IsExpiredDateItem));
            }
        }

        private DateTime _ExpiredDateValue;
        public DateTime ExpiredDateValue
        {
            get => _ExpiredDateValue;
            set
            {
                _ExpiredDateValue = value;
                OnPropertyChanged(nameof(ExpiredDateValue));
            }
        }

        private bool _IsDisableMatching;
        public bool IsDisableMatching
        {
            get => _IsDisableMatching;
            set
            {
                _IsDisableMatching = value;
                OnPropertyChanged(nameof(IsDisableMatching));
            }
        }

        private bool _IsDeleteRegistration;
        public bool IsDeleteRegistration
        {
            get => _IsDeleteRegistration;
            set
            {
                _IsDeleteRegistration = value;
                OnPropertyChanged(nameof(IsDeleteRegistration));
            }
        }

        private string _RemarksValue;
        public string RemarksValue
        {
            get => _RemarksValue;
            set
            {
                // Same rule as the name, but the limit comes from
                // Constants.CharactorsLimitLength.Length_250; a null remark is stored as null.
                if (value != null && value.Length > Constants.CharactorsLimitLength.Length_250)
                {
                    MessageBoxHub.ShowMessageBoxAsync(Resources.PeopleWatchlistRemarkExceedMessage, Resources.MenuPluginSetup, Constants.MessageLayoutType.OKLayout);
                    value = value.Substring(0, Constants.CharactorsLimitLength.Length_250);
                }
                _RemarksValue = value;
                OnPropertyChanged(nameof(RemarksValue));
            }
        }

        private ObservableCollection<FaceMatchingMatchingStatusItem> _MatchingStatusList;
        /// <summary>
        /// Holds the Face On and Face Off choices. CreateBodyContentRequest reads the first checked
        /// entry to decide the matching status it sends.
        /// </summary>
        public ObservableCollection<FaceMatchingMatchingStatusItem> MatchingStatusList
        {
            get => _MatchingStatusList;
            set
            {
                _MatchingStatusList = value;
                OnPropertyChanged(nameof(MatchingStatusList));
            }
        }

        private bool _IsEnableRegisterButton;
        /// <summary>
        /// The constructor turns this off when no attributes survive parsing. Each server selection
        /// turns it off for an empty selection or a full watchlist, and turns it on only when
        /// attributes exist.
        /// </summary>
        public bool IsEnableRegisterButton
        {
            get => _IsEnableRegisterButton;
            set
            {
                _IsEnableRegisterButton = value;
                OnPropertyChanged(nameof(IsEnableRegisterButton));
            }
        }

        private bool _IsHasPeopleAttribute;
        public bool IsHasPeopleAttribute
        {
            get => _IsHasPeopleAttribute;
            set
            {
                _IsHasPeopleAttribute = value;
                OnPropertyChanged(nameof(IsHasPeopleAttribute));
            }
        }

        private bool _IsVisibleRestore = false;
        public bool IsVisibleRestore
        {
            get => _IsVisibleRestore;
            set
            {
                _IsVisibleRestore = value;
                OnPropertyChanged(nameof(IsVisibleRestore));
            }
        }

        private bool _IsVisibleMaximize = true;
        public bool IsVisibleMaximize
        {
            get => _IsVisibleMaximize;
            set
            {
                _IsVisibleMaximize = value;
                OnPropertyChanged(nameof(IsVisibleMaximize));
            }
        }

        private ObservableCollection<string> _MultiAIServerList;
        /// <summary>
        /// Filled by SetAIServerSelected with the sorted names of the servers it queried. It is
        /// replaced as a whole rather than edited in place.
        /// </summary>
        public ObservableCollection<string> MultiAIServerList
        {
            get => _MultiAIServerList;
            set
            {
                _MultiAIServerList = value;
                OnPropertyChanged(nameof(MultiAIServerList));
            }
        }

        private string _AIServerSelectedItem;
        public string AIServerSelectedItem
        {
            get => _AIServerSelectedItem;
            // Every assignment, even of the same value, reruns OnAIServerSelectionChanged. This
            // refreshes the proposed name and the register button.
            set
            {
                _AIServerSelectedItem = value;
                OnPropertyChanged(nameof(AIServerSelectedItem));
                OnAIServerSelectionChanged(_AIServerSelectedItem);
            }
        }

        /// <summary>
        /// Maps server name to the matching lists returned by the last SetAIServerSelected run. A
        /// server whose response carried no list has no entry here, and OnAIServerSelectionChanged
        /// treats it as an empty list.
        /// </summary>
        private readonly ConcurrentDictionary<string, List<SectionPeopleGetResponseItem>> _LocalWatchlist = new ConcurrentDictionary<string, List<SectionPeopleGetResponseItem>>();

        /// <summary>
        /// The attribute list may be null or empty. In that case the window opens with no
        /// attributes and the register button disabled.
        /// </summary>
        public RegistrationWatchlistViewModel(string base64Thumbnail, List<HighScoreAttribute> attibutes)
        {
            Base64ThumbnailString = base64Thumbnail;

            IsExpiredDateItem = false;
            // The default expiry is two days from now, converted to server time. It is only sent
            // when IsExpiredDateItem is switched on.
            ExpiredDateValue = Utilities.ConvertLocalTimeToServerTime(DateTime.Now.AddDays(2));

            IsDisableMatching = true;
            IsDeleteRegistration = false;

            IsHasPeopleAttribute = true;
            IsEnableRegisterButton = true;

            // This call writes the backing field directly, so PeopleAttributes is already
            // populated when the check below reads it.
            ParseFeatureItemAttribute(attibutes);

            if (PeopleAttributes == null || PeopleAttributes.Count == 0)
            {
                IsHasPeopleAttribute = false;
                IsEnableRegisterButton = false;
            }

            // Add Items to MatchingStatusList
            if (MatchingStatusList == null)
            {
                // The collection is still null at this point, so it is always created here, with
                // Face On checked and Face Off unchecked.
                MatchingStatusList = new ObservableCollection<FaceMatchingMatchingStatusItem>() {
                    new FaceMatchingMatchingStatusItem() { IsChecked = true, MatchingName = Resources.DisplayTextFaceOn },
                    new FaceMatchingMatchingStatusItem() { IsChecked = false, MatchingName = Resources.DisplayTextFaceOff }
                };
            }

            if (_MultiAIServerList == null)
            {
                // Assigned to the field, so no change notification is raised for this empty
                // starting list.
                _MultiAIServerList = new ObservableCollection<string>();
            }

            // CanExecute is always true. The command parameter must be the Window to close.
            CloseCommand = new RelayCommand<object>(_ => true, _ => CloseWindow(_));
        }

        /// <summary>
        /// Returns false only when even the least-filled server already has more than 11 entries,
        /// after showing a notice. In every other case it returns true, including when no server
        /// returned a list and so nothing gets selected.
        /// </summary>
        public bool SetAIServerSelected(List<string> serverItemHasCameraPeople)
        {
            if (MultiAIServerList != null)
            {
                // Clearing first ensures that only this run's responses decide the selection and
                // the proposed names.
                _LocalWatchlist.Clear();

                var listServers = new List<string>();
                // Walks every server that RequestApi has a client for. The servers that have
                // camera people are passed in by the caller.
                foreach (var serverName in Domain.Request.Common.RequestApi.GetInstance().ClientAPIByServer.Select(x => x.Key))
                {
                    // Servers absent from the caller's list are not queried and do not appear in
                    // MultiAIServerList.
                    if (!serverItemHasCameraPeople.Any(a => a.Equals(serverName)))
                    {
                        continue;
                    }

                    // An empty request asks the server for its whole current matching list.
                    var request = new GetMatchingRequests();
                    SectionPeopleGetResponse response = null;

                    #region Call API
                    var messageId = Guid.NewGuid();

                    // In mode 2 the request is queued in DraroDexMessage and sent through the
                    // relay. The code then waits for a reply matched by the new message id. Any
                    // other mode calls the server API directly.
                    if (Utilities.GetNetworkCommunicationMode() == 2)
                    {
                        var cameraProxiscMessage = new iAGMessage
                        {
                            MessageId = messageId,
                            ApiName = "GetPeopleWatchlist",
                            Request = request,
                            ServerName = serverName
                        };

                        DraroDexFactory.DraroDexMessage.Add(cameraProxiscMessage);
                        DraroDexFactory.SendRequestTo3rdServerCB(cameraProxiscMessage);
                        // If nothing arrives within the wait, GetProgressingMessage yields no
                        // response and response stays null for this server.
                        Utilities.WaitForReceiveRespone(cameraProxiscMessage, 1800);

                        var cameraProxixcMessageResult = Utilities.GetProgressingMessage(messageId);
                        if (cameraProxixcMessageResult != null && cameraProxixcMessageResult.Response != null)
                        {
                            response = JsonConvert.DeserializeObject<SectionPeopleGetResponse>(cameraProxixcMessageResult.Response.ToString());

                            // The message leaves DraroDexMessage only when a reply arrived.
                            // After a timeout it stays in that list.
                            DraroDexFactory.DraroDexMessage.Remove(cameraProxiscMessage);
                        }
                    }
                    else
                    {
                        response = Domain.Request.Common.RequestApi.GetInstance().GetPeopleWatchlist(request, serverName);
                    }
                    #endregion

                    // A server is only recorded here when its response contains a list, so failed
                    // or empty replies never take part in the fewest-entries choice below.
                    if (response != null && response.ResultBody != null && response.ResultBody.MatchingList != null)
                    {
                        _LocalWatchlist.TryAdd(serverName, response.ResultBody.MatchingList);
                    }

                    // The server is listed even when its query failed, so the user can still pick
                    // it. In that case it counts as having zero entries.
                    listServers.Add(serverName);
                }

                // The sort ignores case and surrounding spaces: " beta", "Alpha" and "gamma" come
                // out as "Alpha", " beta", "gamma".
                listServers = listServers.OrderBy(a => a.Trim().ToLower()).ToList();

                MultiAIServerList = new ObservableCollection<string>(listServers);

                // Get the key of the dictionary entry with the fewest items
                var firstSortedItem = _LocalWatchlist.OrderBy(a => a.Value.Count).FirstOrDefault();
                // With no recorded server, FirstOrDefault yields a default pair whose Key and
                // Value are null, so the block below is skipped. On a tie, the winner follows the
                // dictionary's enumeration order.
                var serverItemFirst = firstSortedItem.Key;

                // Select the AI Server with the fewest Local Watchlist items
                if (firstSortedItem.Value != null)
                {
                    // Because this is the smallest list, exceeding 11 here means every recorded
                    // server is full. For example, counts of 12 and 15 stop here, while 3 and 0
                    // select the server with 0.
                    if (firstSortedItem.Value.Count() > 11)
                    {
                        MessageBoxHub.ShowDialog(Resources.PeopleWatchlistItemExceedMessage, Resources.PeopleWatchlistSetupTitle, Constants.MessageLayoutType.OKLayout);
                        return false;
                    }
                    // Setting the property, not the field, triggers OnAIServerSelectionChanged,
                    // which fills WatchlistName and the button state.
                    AIServerSelectedItem = serverItemFirst;
                }
            }

            return true;
        }

        /// <summary>
        /// Proposes a watchlist name for the chosen server and enables or disables registration
        /// from that server's entry count.
        /// </summary>
        private void OnAIServerSelectionChanged(string aiServerItemSelected)
        {
            if (string.IsNullOrEmpty(aiServerItemSelected))
            {
                IsEnableRegisterButton = false;
                return;
            }

            // TryGetValue leaves the list null for an unrecorded server, and the next line
            // substitutes an empty one.
            _LocalWatchlist.TryGetValue(aiServerItemSelected, out var watchlists);
            watchlists = watchlists ?? new List<SectionPeopleGetResponseItem>();

            // The candidate name is the resource text followed by the next number padded to two
            // digits. With 3 existing lists the suffix is "04"; with 11 it is "12".
            var watchlistNameTemp = $"{Resources.SuspiciousPeopleWatchlistName} {(watchlists.Count + 1).ToString().PadLeft(2, '0')}";
            // Counts existing lists whose name already contains that candidate. The count and the
            // list size are the inputs to the name generator below.
            var itemCount = watchlists.Count(a => a.MatchingListName.Contains(watchlistNameTemp));

            var watchlistName = Utilities.GeneratePeopleWatchlistName(watchlists.Count, itemCount);

            // A server holding 12 or more lists gets a notice and a disabled button. A name is
            // still proposed, so the field is never left empty.
            if (watchlists.Count > 11)
            {
                MessageBoxHub.ShowDialog(Resources.PeopleWatchlistItemExceedMessage, Resources.PeopleWatchlistSetupTitle, Constants.MessageLayoutType.OKLayout);

                WatchlistName = watchlistName;
                IsEnableRegisterButton = false;
            }
            else
            {
                WatchlistName = watchlistName;

                // Without attributes the button is left as it was. The constructor has already
                // turned it off in that case.
                if (PeopleAttributes != null && PeopleAttributes.Any())
                {
                    IsEnableRegisterButton = true;
                }
            }
        }

        /// <summary>
        /// Rebuilds the attribute display list from the scored attributes. Only attributes whose
        /// setting is enabled are kept, and a feature's style and color are merged into one item.
        /// </summary>
        private void ParseFeatureItemAttribute(List<HighScoreAttribute> attributes)
        {
            try
            {
                if (_PeopleAttributes == null)
                {
                    _PeopleAttributes = new ObservableCollection<AttributeItem>();
                }

                // Clearing keeps the method repeatable. A null attribute list leaves an empty
                // collection rather than a null one.
                _PeopleAttributes.Clear();

                if (attributes == null)
                {
                    return;
                }

                // Create list of FeatureItemAttribute
                AttributeItem featureItemAttribute = null;
                // A setting counts only when its Type is 0, it is checked, and its Name matches
                // the group the attribute belongs to.
                var attributeSettings = AIPluginViewModel.AttributeSettings;

                foreach (var item in attributes)
                {
                    if (item == null) continue;

                    // Attribute names not listed below are ignored. Null entries in the list are
                    // skipped above.
                    switch (item.AttributeItem)
                    {
                        case "gender":
                            if (attributeSettings.Any(x => x.Type == 0 && x.IsChecked && x.Name.Equals("gender")))
                            {
                                featureItemAttribute = CreateNewFeatureItemAttribute(item, Resources.Gender);
                            }
                            break;
                        case "age":
                            if (attributeSettings.Any(x => x.Type == 0 && x.IsChecked && x.Name.Equals("age")))
                            {
                                featureItemAttribute = CreateNewFeatureItemAttribute(item, Resources.Age);
                            }
                            break;
                        case "hair_style":
                        // Style and color share the "hair" setting and the Hair title. The second
                        // of the pair is merged into the item made by the first rather than added
                        // separately.
                        case "hair_color":
                            if (attributeSettings.Any(x => x.Type == 0 && x.IsChecked && x.Name.Equals("hair")))
                            {
                                featureItemAttribute = CreateNewFeatureItemAttribute(item, Resources.Hair);
                            }
                            break;
                        case "hat":
                            if (attributeSettings.Any(x => x.Type == 0 && x.IsChecked && x.Name.Equals("hat")))
                            {
                                featureItemAttribute = CreateNewFeatureItemAttribute(item, Resources.Hat);
                            }
                            break;
                        case "upper_garment":
                        case "upper_color":
                            if (attributeSettings.Any(x => x.Type == 0 && x.IsChecked && x.Name.Equals("top")))
                            {
                                featureItemAttribute = CreateNewFeatureItemAttribute(item, Resources.Top);
                            }
                            break;
                        case "lower_garment":
                        case "lower_color":
                            if (attributeSettings.Any(x => x.Type == 0 && x.IsChecked && x.Name.Equals("bottom")))
                            {
                                featureItemAttribute = CreateNewFeatureItemAttribute(item, Resources.FeatureBottoms);
                            }
                            break;
                        case "bag":
                            if (attributeSettings.Any(x => x.Type == 0 && x.IsChecked && x.Name.Equals("bag")))
                            {
                                featureItemAttribute = CreateNewFeatureItemAttribute(item, Resources.Bag);
                            }
                            break;
                        case "shoes":
                            if (attributeSettings.Any(x => x.Type == 0 && x.IsChecked && x.Name.Equals("shoes")))
                            {
                                featureItemAttribute = CreateNewFeatureItemAttribute(item, Resources.Shoes);
                            }
                            break;
                        case "sunglasses":
                            if (attributeSettings.Any(x => x.Type == 0 && x.IsChecked && x.Name.Equals("sunglasses")))
                            {
                                featureItemAttribute = CreateNewFeatureItemAttribute(item, Resources.SunGlasses);
                            }
                            break;
                        case "beard":
                            if (attributeSettings.Any(x => x.Type == 0 && x.IsChecked && x.Name.Equals("beard")))
                            {
                                featureItemAttribute = CreateNewFeatureItemAttribute(item, Resources.Beard);
                            }
                            break;
                        case "face_mask":
                            if (attributeSettings.Any(x => x.Type == 0 && x.IsChecked && x.Name.Equals("mask")))
                            {
                                featureItemAttribute = CreateNewFeatureItemAttribute(item, Resources.Mask);
                            }
                            break;
                        // Bag color and shoe color are governed by the same settings as bag and
                        // shoes, but they use their own titles.
                        case "bag_color":
                            if (attributeSettings.Any(x => x.Type == 0 && x.IsChecked && x.Name.Equals("bag")))
                            {
                                featureItemAttribute = CreateNewFeatureItemAttribute(item, Resources.BagColor);
                            }
                            break;
                        case "shoes_color":
                            if (attributeSettings.Any(x => x.Type == 0 && x.IsChecked && x.Name.Equals("shoes")))
                            {
                                featureItemAttribute = CreateNewFeatureItemAttribute(item, Resources.ShoesColor);
                            }
                            break;
                    }

                    // The variable is reset after each add. This way an attribute whose setting is
                    // off, or one that was merged, adds nothing on the next pass.
                    if (featureItemAttribute != null)
                    {
                        _PeopleAttributes.Add(featureItemAttribute);
                        featureItemAttribute = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops parsing, but the items already added stay in the list.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Returns a new item only when no item with this title exists yet. Otherwise it attaches
        /// color data to the existing item in place and returns null, so the caller adds nothing.
        /// For example, hair_style followed by hair_color yields one Hair item with both a text and
        /// a color swatch.
        /// </summary>
        private AttributeItem CreateNewFeatureItemAttribute(HighScoreAttribute highScore, string featureTitle)
        {
            AttributeItem featureItemAttribute = null;
            var isCreateNewFeature = true;

            try
            {
                isCreateNewFeature = true;
                // The lookup matches any existing title that contains featureTitle. It is a
                // substring match, not an exact title comparison.
                featureItemAttribute = _PeopleAttributes.FirstOrDefault(a => a.FeatureItemTitle.Contains(featureTitle));

                if (featureItemAttribute == null)
                {
                    // A hair style of "hat" is shown with its raw value as text rather than a
                    // translated label.
                    if (highScore.AttributeItem == "hair_style" && highScore.AttributeValue == "hat")
                    {
                        featureItemAttribute = new AttributeItem
                        {
                            FeatureItemTitle = string.Format("{0}:", Resources.Hair),
                            FeatureItemColor = null,
                            FeatureItemType = highScore.AttributeItem,
                            FeatureItemTypeValueRequest = highScore.AttributeValue,
                            FeatureItemText = highScore.AttributeValue
                        };
                        isCreateNewFeature = false;
                    }
                    else
                    {
                        featureItemAttribute = new AttributeItem
                        {
                            FeatureItemTitle = string.Format("{0}:", featureTitle),
                            FeatureItemColor = null,
                            FeatureItemType = highScore.AttributeItem
                        };

                        // Color attributes get no text or style value here. Their data is added as
                        // a swatch by the color step below.
                        if (!highScore.AttributeItem.Equals("hair_color") &&
                            !highScore.AttributeItem.Equals("upper_color") &&
                            !highScore.AttributeItem.Equals("lower_color") &&
                            !highScore.AttributeItem.Equals("bag_color") &&
                            !highScore.AttributeItem.Equals("shoes_color"))
                        {
                            featureItemAttribute.FeatureItemText = GetFeatureTextMultiLanguage(highScore.AttributeValue);
                            featureItemAttribute.FeatureItemTypeValueRequest = highScore.AttributeValue;
                        }

                        isCreateNewFeature = false;
                    }
                }

                // Runs for new and existing items alike. It only fills a color when the item does
                // not yet have swatch content, so the first color seen for a feature wins.
                if (featureItemAttribute != null && (featureItemAttribute.FeatureItemColor == null || featureItemAttribute.FeatureItemColor.Content == null))
                {
                    switch (highScore.AttributeItem)
                    {
                        case "hair_color":
                        case "upper_color":
                        case "lower_color":
                        case "bag_color":
                        case "shoes_color":
                            {
                                // The color name is resolved to a brush string. If BrushConverter
                                // cannot parse that string, it throws, and the catch below returns
                                // null.
                                var colorFound = Utilities.GetColorByName(highScore.AttributeValue);
                                var sample = ServiceHub.CreateWrapPanel((Brush)new BrushConverter().ConvertFrom(colorFound));

                                if (featureItemAttribute.FeatureItemColor == null)
                                {
                                    featureItemAttribute.FeatureItemColor = new ContentControl();
                                }

                                featureItemAttribute.FeatureItemColor.Content = sample;
                                featureItemAttribute.FeatureItemColorValueRequest = highScore.AttributeValue;
                                break;
                            }
                    }
                }

                // Still true means an existing item was reused. Returning null stops the caller
                // from adding it a second time.
                if (isCreateNewFeature)
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                featureItemAttribute = null;
            }

            return featureItemAttribute;
        }

        /// <summary>
        /// Maps known attribute values to localized labels. The comparison ignores case, and any
        /// other value is returned unchanged. A null value throws, which the caller's catch
        /// absorbs.
        /// </summary>
        private string GetFeatureTextMultiLanguage(string value)
        {
            var featureTextValue = value;

            if (value.ToLower() == Constants.GenderValue.Male.ToString().ToLower())
            {
                featureTextValue = Resources.Male;
            }
            else if (value.ToLower() == Constants.GenderValue.Female.ToString().ToLower())
            {
                featureTextValue = Resources.Female;
            }
            else if (value.ToLower() == "long-hair")
            {
                featureTextValue = Resources.LongHair;
            }
            else if (value.ToLower() == "short-hair")
            {
                featureTextValue = Resources.ShortHair;
            }
            else if (value.ToLower() == "hat")
            {
                featureTextValue = Resources.HatLower;
            }
            else if (value.ToLower() == "long-sleeves")
            {
                featureTextValue = Resources.LongSleeves;
            }
            else if (value.ToLower() == "short-sleeves")
            {
                featureTextValue = Resources.ShortSleeves;
            }
            else if (value.ToLower() == "long")
            {
                featureTextValue = Resources.LongLower;
            }
            else if (value.ToLower() == "short")
            {
                featureTextValue = Resources.ShortLower;
            }
            else if (value.ToLower() == "yes")
            {
                featureTextValue = Resources.DisplayTextYes;
            }
            else if (value.ToLower() == "none")
            {
                featureTextValue = Resources.None;
            }

            return featureTextValue;
        }

        /// <summary>
        /// Returns true only when the server's status body reports exactly "true". Every outcome
        /// other than a blank name is followed by a success or failure dialog. Exceptions are
        /// logged and give false.
        /// </summary>
        public bool RegisterPeopleWatchlist(string dayNight)
        {
            var isSuccess = false;

            try
            {
                // A blank name is refused before any request is built, so nothing is sent.
                if (string.IsNullOrEmpty(WatchlistName))
                {
                    MessageBoxHub.ShowDialog(Resources.PeopleWatchlistItemMatchingNameBlankMessage, Resources.MenuPluginSetup, Constants.MessageLayoutType.OKLayout);
                    return isSuccess;
                }

                // The dayNight argument is passed along but the shown body builder does not use
                // it.
                var requestBody = CreateBodyContentRequest(dayNight);
                SetMatchingResponse response = null;

                #region Call API
                var messageId = Guid.NewGuid();

                // Same relay or direct path as the watchlist query, aimed at the server stored in
                // _AIServerSelectedItem.
                if (Utilities.GetNetworkCommunicationMode() == 2)
                {
                    var cameraProxiscMessage = new iAGMessage
                    {
                        MessageId = messageId,
                        ApiName = "SetMatchingList",
                        Request = requestBody,
                        ServerName = _AIServerSelectedItem
                    };

                    DraroDexFactory.DraroDexMessage.Add(cameraProxiscMessage);
                    DraroDexFactory.SendRequestTo3rdServerCB(cameraProxiscMessage);
                    Utilities.WaitForReceiveRespone(cameraProxiscMessage, 1800);

                    var cameraProxixcMessageResult = Utilities.GetProgressingMessage(messageId);
                    if (cameraProxixcMessageResult != null && cameraProxixcMessageResult.Response != null)
                    {
                        response = JsonConvert.DeserializeObject<SetMatchingResponse>(cameraProxixcMessageResult.Response.ToString());

                        DraroDexFactory.DraroDexMessage.Remove(cameraProxiscMessage);
                    }
                }
                else
                {
                    response = Domain.Request.Common.RequestApi.GetInstance().SetMatchingList(requestBody, _AIServerSelectedItem);
                }
                #endregion

                // The status is compared as a string and case-sensitively, so "True" or a missing
                // status counts as a failure.
                if (response != null && response.StatusBody != null && "true".Equals(response.StatusBody.Status))
                {
                    isSuccess = true;
                }

                // The last dialog argument is true only for the failure message.
                var messageResult = isSuccess ? Resources.SavePeopleWatchlistSuccess : Resources.SavePeopleWatchlistFailure;

                if (!string.IsNullOrEmpty(messageResult))
                {
                    MessageBoxHub.ShowDialog(messageResult, string.Empty, Constants.MessageLayoutType.OKLayout, string.Empty, !isSuccess);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }

            return isSuccess;
        }

        /// <summary>
        /// Builds the request from the window state. Defaults are written first and then
        /// overridden, such as MatchingStatus "disable" being replaced by the checked choice. Any
        /// exception yields null.
        /// </summary>
        private SetMatchingRequests CreateBodyContentRequest(string dayNight)
        {
            SetMatchingRequests requestBody = null;

            try
            {
                requestBody = new SetMatchingRequests() { SectionPeople = new SectionPeopleSetRequest() };

                var cameraPeopleRegistereds = new List<CameraSectionItem>();
                // Starts from an empty list. A handler that leaves it empty or sets it to null
                // means no Cameras value is sent.
                OnHandleGetCameraPeopleRegistered?.Invoke(ref cameraPeopleRegistereds, AIServerSelectedItem);

                if (cameraPeopleRegistereds != null && cameraPeopleRegistereds.Count > 0)
                {
                    requestBody.SectionPeople.Cameras = cameraPeopleRegistereds;
                }

                if (IsExpiredDateItem)
                {
                    // The expiry is held in server time. It is converted to UTC and formatted with
                    // the invariant culture as "yyyy-MM-dd HH:mm".
                    requestBody.SectionPeople.ExpireDate = Utilities.ConvertServerTimeToUTCTime(ExpiredDateValue).ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                }

                requestBody.SectionPeople.MatchingListName = WatchlistName;

                // Physical deletion takes precedence over stopping matching. With both options
                // off, DeleteType is left unset.
                if (IsDeleteRegistration)
                {
                    requestBody.SectionPeople.DeleteType = "physical";
                }
                else if (IsDisableMatching)
                {
                    requestBody.SectionPeople.DeleteType = "stop-matching";
                }

                requestBody.SectionPeople.MatchingStatus = "disable";
                requestBody.SectionPeople.Image = Base64ThumbnailString;

                // Passed by ref, but the method only sets fields on the existing SectionPeople and
                // does not replace the request.
                SetFeatureItemIntoBodyContent(ref requestBody);

                requestBody.SectionPeople.Remarks = RemarksValue;

                // If no entry is checked, First throws and the catch returns a null request.
                var itemSelected = MatchingStatusList.First(a => a.IsChecked);

                if (itemSelected != null)
                {
                    var matchingStatus = "enable";

                    // Only the Face Off entry maps to "disable"; any other checked entry sends
                    // "enable".
                    if (Resources.DisplayTextFaceOff.Equals(itemSelected.MatchingName))
                    {
                        matchingStatus = "disable";
                    }

                    requestBody.SectionPeople.MatchingStatus = matchingStatus;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                requestBody = null;
            }

            return requestBody;
        }

        /// <summary>
        /// Copies each display item's request values into the flat SectionPeople fields, using the
        /// item's FeatureItemType.
        /// </summary>
        private void SetFeatureItemIntoBodyContent(ref SetMatchingRequests paramRequest)
        {
            try
            {
                foreach (var item in PeopleAttributes)
                {
                    // A merged item keeps the type of whichever attribute created it. This is why
                    // each style case also handles its color partner and reads both value fields.
                    switch (item.FeatureItemType)
                    {
                        case "gender":
                            paramRequest.SectionPeople.Gender = item.FeatureItemTypeValueRequest;
                            break;
                        case "age":
                            paramRequest.SectionPeople.Age = item.FeatureItemTypeValueRequest;
                            break;
                        case "hair_style":
                        case "hair_color":
                            // Empty values are skipped, so a color-only item does not clear a
                            // style set by another item, and the reverse.
                            if (!string.IsNullOrEmpty(item.FeatureItemTypeValueRequest)) paramRequest.SectionPeople.HairStyle = item.FeatureItemTypeValueRequest;
                            if (!string.IsNullOrEmpty(item.FeatureItemColorValueRequest)) paramRequest.SectionPeople.HairColor = item.FeatureItemColorValueRequest;
                            break;
                        case "hat":
                            if (!string.IsNullOrEmpty(item.FeatureItemTypeValueRequest)) paramRequest.SectionPeople.HatType = item.FeatureItemTypeValueRequest;
                            break;
                        case "upper_garment":
                        case "upper_color":
                            if (!string.IsNullOrEmpty(item.FeatureItemTypeValueRequest)) paramRequest.SectionPeople.UpperGarment = item.FeatureItemTypeValueRequest;
                            if (!string.IsNullOrEmpty(item.FeatureItemColorValueRequest)) paramRequest.SectionPeople.UpperColor = item.FeatureItemColorValueRequest;
                            break;
                        case "lower_garment":
                        case "lower_color":
                            if (!string.IsNullOrEmpty(item.FeatureItemTypeValueRequest)) paramRequest.SectionPeople.LowerGarment = item.FeatureItemTypeValueRequest;
                            if (!string.IsNullOrEmpty(item.FeatureItemColorValueRequest)) paramRequest.SectionPeople.LowerColor = item.FeatureItemColorValueRequest;
                            break;
                        case "bag":
                        case "bag_color":
                            if (!string.IsNullOrEmpty(item.FeatureItemTypeValueRequest)) paramRequest.SectionPeople.Bag = item.FeatureItemTypeValueRequest;
                            if (!string.IsNullOrEmpty(item.FeatureItemColorValueRequest)) paramRequest.SectionPeople.BagColor = item.FeatureItemColorValueRequest;
                            break;
                        case "shoes_color":
                            if (!string.IsNullOrEmpty(item.FeatureItemColorValueRequest)) paramRequest.SectionPeople.ShoesColor = item.FeatureItemColorValueRequest;
                            break;
                        case "sunglasses":
                            // These cases copy the value even when it is null or empty.
                            paramRequest.SectionPeople.Sunglasses = item.FeatureItemTypeValueRequest;
                            break;
                        case "beard":
                            paramRequest.SectionPeople.Beard = item.FeatureItemTypeValueRequest;
                            break;
                        case "face_mask":
                            paramRequest.SectionPeople.FaceMask = item.FeatureItemTypeValueRequest;
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Throws InvalidCastException if the command parameter is not a Window.
        /// </summary>
        private void CloseWindow(object param)
        {
            var window = (Window)param;
            window.Close();
        }

        #region IDisposable Support
        /// <summary>
        /// Makes repeated Dispose calls do nothing after the first.
        /// </summary>
        private bool _DisposedValue;

        /// <summary>
        /// Releases resources only when disposing is true. Clearing the properties raises change
        /// notifications for each one.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    Base64ThumbnailString = null;

                    // Each item is disposed before the collection is cleared and dropped, so no
                    // item is left undisposed.
                    if (PeopleAttributes != null)
                    {
                        foreach (var item in PeopleAttributes)
                        {
                            item.Dispose();
                        }

                        PeopleAttributes.Clear();
                        PeopleAttributes = null;
                    }

                    WatchlistName = null;
                    RemarksValue = null;

                    if (MatchingStatusList != null)
                    {
                        foreach (var item in MatchingStatusList)
                        {
                            item.Dispose();
                        }

                        MatchingStatusList.Clear();
                        MatchingStatusList = null;
                    }
                }

                _DisposedValue = true;
            }
        }

        /// <summary>
        /// Public entry point that performs the managed cleanup above.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
