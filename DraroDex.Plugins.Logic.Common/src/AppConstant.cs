/*
 * Holds the plugin's shared literal values: tokens sent to and read from the AI server, setting
 * key names, file names and paths, date formats, ffmpeg argument templates, file-dialog filters
 * and a few lookup lists. Most members are const, so their values are copied into each referencing
 * assembly at compile time, and a changed value reaches that assembly only after it is rebuilt.
 * The language map, the country, alarm-name and model-file lists, and MaxCamera are static fields
 * instead, read at run time. Many constants share one literal under different names, so comparing
 * values cannot tell those names apart.
 */
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common
{
    #region AppConstant
    /// <summary>
    /// Static, so it cannot be instantiated. Members are read as AppConstant.Name, and each region
    /// groups constants by the screen or feature that uses them.
    /// </summary>
    public static class AppConstant
    {
        #region AI
        public const string UnderlineCharacter = "_";
        /// <summary>
        /// These detection tokens are all lowercase, while AIVMDIntruderValueRequest further down
        /// starts with a capital. String equality in .NET is ordinal and case-sensitive, so "human"
        /// and "Human" do not match.
        /// </summary>
        public const string AIVMDHumanDetectionValueRequest = "human";
        public const string AIVMDFaceDetectionValueRequest = "face";
        public const string AIVMDVehicleDetectionValueRequest = "vehicle";
        public const string AIVMDBicycleDetectionValueRequest = "bicycle";

        public const string PlayButtonIconName = "PlayIcon";
        /// <summary>
        /// All three image names end in .bmp, the same extension as BitmapFileExtendsion, so code
        /// that checks for that extension accepts them.
        /// </summary>
        public const string FaceDetectFileName = "detect_face.bmp";
        public const string FaceSelectFileName = "detect_face_select.bmp";
        public const string FaceCheckAreaFileName = "detect_face_area.bmp";
        /// <summary>
        /// These eight direction tokens repeat the literals of the corner and middle constants in
        /// the AI region below. For example, LeftUpDirectionRequestValue and UpperLeftCorner are
        /// both "upper-left-corner". Either name sends the same text, but the two cannot both be
        /// case labels in one switch, because C# rejects duplicate case constants.
        /// </summary>
        public const string LeftUpDirectionRequestValue = "upper-left-corner";
        public const string LeftDirectionRequestValue = "middle-left";
        public const string LeftDownDirectionRequestValue = "lower-left-corner";
        public const string UpDirectionRequestValue = "top-middle";
        public const string DownDirectionRequestValue = "bottom-middle";
        public const string RightUpDirectionRequestValue = "upper-right-corner";
        public const string RightDirectionRequestValue = "middle-right";
        public const string RightDownDirectionRequestValue = "lower-right-corner";

        /// <summary>
        /// Together with SearchRetryCount, 30 repetitions of 1800 add up to 54000 in the same unit.
        /// Changing either value scales that total.
        /// </summary>
        public const int SearchRetryTime = 1800;

        public const int SearchRetryCount = 30;

        /// <summary>
        /// MaxAlarmItem, ReportPageSize and ResultCountValue all hold 100, but the last is a
        /// string. Changing one does not change the others.
        /// </summary>
        public const int MaxAlarmItem = 100;

        public const int ReportPageSize = 100;

        /// <summary>
        /// The face-search default is an int and the feature default is a double. Any arithmetic
        /// mixing them promotes the int to double.
        /// </summary>
        public const int SimilarityFaceSearchDefaultValue = 10;
        public const double SimilarityFeatureDefaultValue = 1;

        /// <summary>
        /// Three casings of this word exist: "on" here, "On" in MatchingStatusOn and "ON" in
        /// DisplayInformationValue. An ordinal comparison treats each as different, so use the
        /// constant that belongs to the field being checked.
        /// </summary>
        public const string OnValue = "on";
        public const string OffValue = "off";

        public const string MatchingStatusOn = "On";
        public const string MatchingStatusOff = "Off";

        public const string IconDisableText = "disable";
        public const string IconSelected = "selected";

        /// <summary>
        /// The four age buckets cover whole years without overlap. An age of 10 falls in "0-10", 20
        /// in "11-20", 60 in "21-60" and 61 in "61+".
        /// </summary>
        public const string DisplayText10Age = "0-10";

        public const string DisplayText1120Age = "11-20";

        public const string DisplayText2160Age = "21-60";

        public const string DisplayText60PlusAge = "61+";

        public const string MaleValueText = "male";

        public const string FemaleValueText = "female";

        /// <summary>
        /// NoHairValueText holds "hat", the same literal as HatValueText and HatAttributeValue. A
        /// received "hat" therefore cannot be told apart by value alone; the attribute it belongs
        /// to decides which meaning applies.
        /// </summary>
        public const string LongHairValueText = "long-hair";

        public const string ShortHairValueText = "short-hair";

        public const string NoHairValueText = "hat";

        public const string LongShirtValueText = "long-sleeves";

        public const string ShortShirtValueText = "short-sleeves";

        public const string LongPantsValueText = "long";

        public const string ShortPantsValueText = "short";

        public const string HatValueText = "hat";

        public const string NoHatValueText = "no-hat";

        /// <summary>
        /// The constant name uses a capital K, but the literal is all lowercase, as the request
        /// values require.
        /// </summary>
        public const string MasKValueText = "have-mask";

        public const string NoMaskValueText = "no-mask";

        /// <summary>
        /// SendanVehicleType and SedanVehicleType further down both hold "sedan", so either name
        /// produces the same token.
        /// </summary>
        public const string SendanVehicleType = "sedan";

        public const string VanVehicleType = "van";

        public const string MiniVanVehicleType = "mini-van";

        public const string SUVVehicleType = "suv";

        public const string TruckVehicleType = "truck";

        public const string BusVehicleType = "bus";

        public const string PickupTruckVehicleType = "pickup";

        public const string TwoWheelsVehicleType = "two-wheels";

        /// <summary>
        /// These are fragments of raw JSON text, not whole values: a key, its closing quote, a
        /// colon and an opening bracket. In `"vehicle_color":["red"]` the fragment matches from
        /// just after the first quote, so a search for it lands at the start of the array.
        /// </summary>
        public const string VehicleColors = "vehicle_color\":[";

        public const string VehicleTypes = "vehicle_type\":[";

        public const string VehicleSizes = "recommended_size\":[";

        /// <summary>
        /// Six constants hold "yes" (bag, sunglasses, hat, beard, mask and YesValue) and six hold
        /// "none" (their negatives and NoneValue). The attribute key sent with the value, not the
        /// value itself, says what it refers to.
        /// </summary>
        public const string BagValueRequest = "yes";

        public const string BackpacksValueRequest = "backpack";

        public const string NoBagValueRequest = "none";

        public const string SkinLightValueRequest = "light";

        public const string SkinMiddleValueRequest = "mid";

        public const string SkinDarkValueRequest = "dark";

        public const string SunglassesValueRequest = "yes";

        public const string NoGlassesValueRequest = "none";

        /// <summary>
        /// The two hat tokens use different separators: an underscore in "cap_hat" and a hyphen in
        /// "knit-hat". Copy each exactly.
        /// </summary>
        public const string CapHatValueRequest = "cap_hat";

        public const string KnitHatValueRequest = "knit-hat";

        public const string NoHatValueRequest = "none";

        public const string HatValueRequest = "yes";

        public const string BeardValueRequest = "yes";

        public const string NoBeardValueRequest = "none";

        public const string MaskWhiteValueRequest = "white";

        public const string MaskBlackValueRequest = "black";

        public const string NoMaskValueRequest = "none";
        public const string YesMaskValueRequest = "yes";
        /// <summary>
        /// These literals equal the member names Visible and Collapsed of the WPF Visibility
        /// enumeration, so Enum.Parse on them yields those members.
        /// </summary>
        public const string CollapsedValue = "Collapsed";
        public const string VisibleValue = "Visible";

        public const string LowValue = "low";

        public const string MiddleValue = "middle";

        public const string HighValue = "high";

        public const string NoneValue = "none";

        public const string YesValue = "yes";

        public const string NoValue = "no";

        public const string Color = "color";

        public const string Monochrome = "monochrome";

        public const string TopMiddle = "top-middle";

        public const string UpperRightCorner = "upper-right-corner";

        public const string MiddleRight = "middle-right";

        public const string LowerRightCorner = "lower-right-corner";

        public const string BottomMiddle = "bottom-middle";

        public const string LowerLeftCorner = "lower-left-corner";

        public const string MiddleLeft = "middle-left";

        public const string UpperLeftCorner = "upper-left-corner";

        /// <summary>
        /// OCRCodeValue is lowercase and OCRCode is Pascal case. An ordinal comparison against one
        /// will not match the other.
        /// </summary>
        public const string OCRCodeValue = "ocrcode";
        public const string OCRCode = "OCRCode";

        /// <summary>
        /// A CSV export name is this prefix, then a date formatted with CSVTimeFormat
        /// (month-day-year, where MM is month and mm would be minutes), then CSVFileExtension.
        /// </summary>
        public const string CSVLPRTitle = "license_plate_";
        public const string CSVTimeFormat = "MM-dd-yyyy";
        public const string CSVFileExtension = ".csv";
        #endregion AI

        #region SEARCH
        public const string PhysicalValue = "physical";
        public const string StopMatchingValue = "stop-matching";

        public const string EnableValue = "enable";

        public const string DisableValue = "disable";

        /// <summary>
        /// This format stops at minutes, so an exact parse with it rejects text that also carries
        /// seconds.
        /// </summary>
        public const string ExpiredDateFormatResponse = "yyyy-MM-dd HH:mm";
        public const string RecordingSearchName = "RecordingSearchPluginControl";

        public const string FaceAlarmDetected = "Detected face";
        /// <summary>
        /// The response format keeps milliseconds and the request format does not. Formatting
        /// 13:05:09.250 with DateFormatValueRequest gives "13:05:09" and drops the fraction.
        /// </summary>
        public const string ResponseAlarmDateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        public const string DateFormatValueRequest = "yyyy-MM-dd HH:mm:ss";

        public const string DateFormatResponseRecording = "yyyy-MM-dd HH:mm:ss.fff";
        /// <summary>
        /// The trailing "00" is not a format specifier, so it is copied literally. A time of 13:47
        /// formats as "13:00", which rounds down to the hour.
        /// </summary>
        public const string DateAndHoursFormatResponse = "yyyy-MM-dd HH:00";

        /// <summary>
        /// ResponseCode00000 has the same literal as ResponseCodeSusscess and as the code inside
        /// JsonServerInfo. A check against any of them succeeds for that response.
        /// </summary>
        public const string ResponseCode00000 = "00000";

        public const string ResponseCode00001 = "00001";

        public const string ResponseCode00002 = "00002";

        public const string ResponseCode00003 = "00003";

        public const string ResponseCodeS0001 = "S0001";

        public const string ResponseCodeS0002 = "S0002";

        public const string ResponseCodeS0003 = "S0003";

        public const string ResponseCodeS0016 = "S0016";

        public const string ResponseCodeC0001 = "C0001";

        public const string ResponseCodeC0002 = "C0002";

        public const string ResponseCodeC0003 = "C0003";

        public const string ResponseCodeC0004 = "C0004";

        public const string ResponseCodeC0005 = "C0005";

        public const string ResponseCodeC0006 = "C0006";

        public const string ResponseCodeC0007 = "C0007";

        public const string ResponseCodeC0008 = "C0008";

        public const string ResponseCodeC0009 = "C0009";

        public const string ResponseCodeX0001 = "X0001";

        public const string ResponseCodeX0002 = "X0002";

        public const string ResponseCodeS0012 = "S0012";

        public const string ResponseCodeS0013 = "S0013";

        public const string ResponseCodeS0011 = "S0011";

        public const string ResponseCodeX0003 = "X0003";

        /// <summary>
        /// Control-name strings. Most values equal their constant names, but CheckboxFilterFaceName
        /// holds "CheckboxFilterFace", so search by value when tracing where one is used.
        /// </summary>
        public const string CheckboxFilterAge = "CheckboxFilterAge";
        public const string CheckboxFilterGender = "CheckboxFilterGender";
        public const string CheckboxFilterCategory = "CheckboxFilterCategory";
        public const string CheckboxFilterMatching = "CheckboxFilterMatching";

        public const string CheckboxFilterTrackingId = "CheckboxFilterTrackingId";

        public const string CheckboxFilterValidityPeriod = "CheckboxFilterValidityPeriod";

        public const string CheckboxFilterDeleteType = "CheckboxFilterDeleteType";

        public const string CheckboxFilterResult = "CheckboxFilterResult";
        public const string CheckboxFilterFaceName = "CheckboxFilterFace";

        /// <summary>
        /// Radio-button names use a "rad" prefix and button names below use "btn". These are plain
        /// strings, so a renamed control does not update them.
        /// </summary>
        public const string RadioButtonMale = "radMale";
        public const string RadioButtonFemale = "radFemale";
        public const string RadioButtonArbitrary = "radArbitrary";

        public const string RadioButtonMatchingEnable = "radMatchingEnable";

        public const string RadioButtonMatchingDisable = "radMatchingDisable";

        public const string RadioButtonDeleteTypeDeleteRegistration = "radDeleteTypeDeleteRegistration";

        public const string RadioButtonDeleteTypeDisableMatching = "radDeleteTypeDisableMatching";

        public const string ButtonValidityPeriodFilter = "btnValidityPeriodFilter";
        public const string ButtonCategoryFilter = "btnCategoryFilter";
        public const string ButtonAgeClearFilter = "btnAgeClearFilter";
        public const string ButtonGenderClearFilter = "btnGenderClearFilter";
        public const string ButtonMatchingFilter = "btnMatchingFilter";
        public const string ButtonAlarmThresholdFilter = "btnAlarmThresholdFilter";

        public const string ButtonDeleteTypeFilter = "btnDeleteTypeFilter";

        public const string ButtonResultFilter = "btnResultFilter";

        public const string ERR0001 = "ERR0001";

        public const string ERR0002 = "ERR0002";

        public const string ERR0003 = "ERR0003";

        public const string ERR0004 = "ERR0004";

        public const string ERR0005 = "ERR0005";

        public const string ArbitraryValue = "Arbitrary";

        /// <summary>
        /// Mixed case "Matching_Status" differs from MatchingStatusColumn "matching_status". The
        /// two do not match under an ordinal comparison.
        /// </summary>
        public const string MatchingStatusAttributeValue = "Matching_Status";

        public const string GenderAttributeValue = "gender";

        public const string AgeAttributeValue = "age";

        public const string HairStyleAttributeValue = "hair_style";

        public const string HairColorAttributeValue = "hair_color";

        public const string HatAttributeValue = "hat";

        public const string UpperGarmentAttributeValue = "upper_garment";

        public const string UpperColorAttributeValue = "upper_color";

        public const string LowerGarmentAttributeValue = "lower_garment";

        public const string LowerColorAttributeValue = "lower_color";

        public const string BagAttributeValue = "bag";

        public const string BagColorAttributeValue = "bag_color";

        public const string SunglassesAttributeValue = "sunglasses";

        public const string FaceMaskAttributeValue = "face_mask";

        public const string ShoesAttributeValue = "shoes";

        public const string ShoesColorAttributeValue = "shoes_color";

        public const string SkinColorAttributeValue = "skin_color";

        public const string BeardAttributeValue = "beard";

        /// <summary>
        /// The exclude keys for bag and shoes end in "_select", while those for hair, upper, lower
        /// and vehicle do not. Copy each one exactly.
        /// </summary>
        public const string ExcludeHairColorAttributeValue = "exclude_hair_color";

        public const string ExcludeUpperColorAttributeValue = "exclude_upper_color";

        public const string ExcludeLowerColorAttributeValue = "exclude_lower_color";

        public const string ExcludeBagColorAttributeValue = "exclude_bag_color_select";

        public const string ExcludeShoesColorAttributeValue = "exclude_shoes_color_select";

        public const string HairAttributeValue = "hair";

        public const string UpperAttributeValue = "upper";

        public const string LowerAttributeValue = "lower";
        public const string VehicleTypeAttributeValue = "vehicle_type";
        public const string VehicleColorAttributeValue = "vehicle_color";
        public const string ExcludeVehicleColorAttributeValue = "exclude_vehicle_color";
        /// <summary>
        /// The leading slash makes this an absolute XPath from the document root. The node names
        /// that follow are child element names, without slashes.
        /// </summary>
        public const string XMLRootNode = "/Alarm";
        public const string EventTimeNode = "EventTime";
        public const string CameraIDNode = "CameraID";
        public const string AlertNameNode = "AlertName";
        public const string Image1NameNode = "Image1Name";
        public const string Image1URLNode = "Image1URL";
        public const string Image1DataNode = "Image1Data";
        public const string Image2NameNode = "Image2Name";
        public const string Image2URLNode = "Image2URL";
        public const string Image2DataNode = "Image2Data";
        public const string CategoryNode = "Category";

        public const string AreaNode = "Area";
        public const string Other1Node = "Other1";
        public const string Other2Node = "Other2";

        /// <summary>
        /// DateFormat, DateFormat2 and DateFormat6 differ only in the number of fraction digits,
        /// two, one and three, each with a literal trailing Z. An exact parse of a time ending
        /// ":09.12Z" matches DateFormat but not DateFormat2 or DateFormat6.
        /// </summary>
        public const string DateFormat = "yyyy-MM-ddTHH:mm:ss.ffZ";
        public const string DateFormat2 = "yyyy-MM-ddTHH:mm:ss.fZ";
        public const string DateFormat3 = "yyyy-MM-ddTHH:mm:ssZ";
        /// <summary>
        /// DateFormat4 and DateFormat5 drop the trailing Z. Text that ends in Z fails an exact
        /// parse with them.
        /// </summary>
        public const string DateFormat4 = "yyyy-MM-ddTHH:mm:ss.f";
        public const string DateFormat5 = "yyyy-MM-ddTHH:mm:ss.ff";
        public const string DateFormat6 = "yyyy-MM-ddTHH:mm:ss.fffZ";
        /// <summary>
        /// In .NET custom formats "/" is the culture's date separator and ":" its time separator,
        /// not literal characters. Under a culture whose date separator is ".", this format outputs
        /// dots unless an invariant culture is supplied.
        /// </summary>
        public const string DateFormat7 = "yyyy/MM/dd HH:mm:ss";

        /// <summary>
        /// AlarmUserTypeAdmin has the same literal as AdminMessage in the common-data region.
        /// </summary>
        public const string AlarmUserTypeAdmin = "Admin message";
        public const string AlarmUserCategory = "1";

        /// <summary>
        /// Comparison operators placed in search requests, each a lowercase word.
        /// </summary>
        public const string EqualValue = "equal";
        public const string LikeValue = "like";
        public const string RangeValue = "range";
        public const string IncludeValue = "include";
        public const string AndValue = "and";

        /// <summary>
        /// Column names in snake case. MatchingStatusColumn differs in case from
        /// MatchingStatusAttributeValue.
        /// </summary>
        public const string MatchingListIdColumn = "matching_list_id";
        public const string LastNameColumn = "last_name";
        public const string FirstNameColumn = "first_name";

        public const string RemarksColumn = "remarks";

        public const string AgeColumn = "age";

        public const string GenderColumn = "gender";

        public const string MatchingStatusColumn = "matching_status";

        public const string SimilarityColumn = "similarity";

        public const string AreaIdColumn = "area_id";

        public const string CategoryColumn = "category";
        public const string FaceMatchingSearchByList = "list";
        public const string FaceMatchingSearchByDataCount = "data-count";
        public const string FaceMatchingSearchByPeopleCount = "people-count";
        public const string ShotDateValue = "shot-date-time";

        /// <summary>
        /// SortRelevanceValue has the same literal as SimilarityColumn, so sorting by relevance
        /// sends the similarity column's name.
        /// </summary>
        public const string SortDescendingValue = "desc";

        public const string SortAscendingValue = "asc";

        public const string SortRelevanceValue = "similarity";

        /// <summary>
        /// The start index and page count are strings, "1" and "100", not ints. They go into
        /// requests as text.
        /// </summary>
        public const string ResultFromValue = "1";

        public const string ResultCountValue = "100";
        /// <summary>
        /// A log file name is this prefix, a date formatted with LogTimeFormat, then one of the two
        /// extensions below.
        /// </summary>
        public const string LogFileTitle = "logs_";
        public const string LogTimeFormat = "MM-dd-yyyy";
        public const string LogFileExtendsion = ".log";
        public const string LogFileExtendsionText = ".txt";
        public const string ThumbnailString = "Thumbnail_";
        /// <summary>
        /// This format contains no colons, which Windows forbids in file names, so its output can
        /// be used directly as part of a file name.
        /// </summary>
        public const string SaveThumbnailDateFormat = "yyyyMMdd_HH_mm_ss";

        public const string BitmapFileExtendsion = ".bmp";
        /// <summary>
        /// These are lowercase, while bool.ToString() returns "True" or "False". Comparing a bool's
        /// text to them ordinally fails unless it is lowercased first.
        /// </summary>
        public const string ResponseStatusFalse = "false";

        public const string ResponseStatusTrue = "true";

        public const string ResponseCodeSusscess = "00000";

        public const string ZeroValue = "0";
        public const string PeopleMatchingAISystemRequest = "people";
        public const string UrlMobileServer = "URLMobile";

        #region Common data
        /// <summary>
        /// DirectoryTempLog ends with a backslash and LogFileDirectory does not. Check which form a
        /// path has before appending a name to it.
        /// </summary>
        public const string DirectoryTempLog = @"C:\Temp\";

        public const string LogFileDirectory = @"C:\Temp\Logs\AIPlugins";

        public const string AttributesConfigDirectory = @"C:\Temp\";

        public const string TemproraryFileDirectory = @"C:\Windows\Temp";

        /// <summary>
        /// Each file name begins with a backslash so it can be appended to a directory that has no
        /// trailing separator, as in TemproraryFileDirectory + PresetSettingFileName, which gives
        /// "C:\Windows\Temp\PresetSetting.xml". Path.Combine returns a rooted second argument
        /// unchanged, so combining with it drops the directory.
        /// </summary>
        public const string DraroDexPluginSettingFileName = @"\DraroDexPluginSetting.xml";

        public const string PresetSettingFileName = @"\PresetSetting.xml";

        public const string PresetSettingPastEventFileName = @"\Event_preset.xml";

        public const string SearchHistoryDatabaseFileName = @"\SearchHistoryDatabase.xml";

        public const string AttributeSettingFileName = @"\DraroDexAttributeSetting.xml";

        /// <summary>
        /// An absolute XPath to the settings file's root element.
        /// </summary>
        public const string DraroDexPluginSettingXMLNote = "/DraroDexPluginSetting";

        public const string VersionName = "version";
        /// <summary>
        /// Relative API paths with no leading slash, so a base URL ending in "/" joins them without
        /// doubling the separator.
        /// </summary>
        public const string UrlListUser = "users/list";
        public const string UrlAlarmPushUser = "alarms/push_alarm_user";
        public const string UseXML = "UseXML";

        public const string AdminMessage = "Admin message";
        public const string TempImageFileName = "temp_image";

        public const string LogTypeConfig = "LogTypeConfig";

        public const string ExpiredLogConfig = "ExpiredLogConfig";

        public const string TitleFileName = "Get As File Image";

        /// <summary>
        /// In dialog filter syntax, the text before "|" is the label and the text after it is the
        /// pattern list, with ";" separating the patterns.
        /// </summary>
        public const string ImageFileName = "Image Files|*.jpg;*.gif;*.png;*.bmp";

        public const string SeparateFaceMatchingConfig = "SeparateFaceMatchingConfig";

        public const string ProjectMultiAIPluginName = "DraroDex Plugins";

        /// <summary>
        /// The string is the setting key, and MaxDegreeOfParallelismValue, 20, is the matching
        /// number. SeparateFaceMatchingConfig pairs with SeparateFaceMatchingValue, 50, in the same
        /// way.
        /// </summary>
        public const string MaxDegreeOfParallelism = "MaxDegreeOfParallelism";

        public const string MaxAlarmSelectToUpdate = "MaxAlarmSelectToUpdate";

        public const string ResultCountConfig = "ResultCountConfig";

        public const string PrePlaybackTime = "PrePlaybackTime";
        public const string PlaybackMode = "PlaybackMode";
        public const string RepeatPlaybackDuration = "RepeatPlaybackDuration";
        public const string PostPlaybackTime = "PostPlaybackTime";

        public const string ShowLastestAlarmItem = "ShowLastestAlarm";

        public const string ThumbnailSearchTimeout = "ThumbnailSearchTimeout";

        /// <summary>
        /// Several key values differ from their constant names, such as "AiIpAddress" here, so
        /// search stored settings by the value.
        /// </summary>
        public const string IpAddressAIServer = "AiIpAddress";

        public const string IpAddressMobileServer = "MobileIpAddress";

        public const string HttpPortAIServer = "AiPortHttp";

        public const string HttpsPortAIServer = "AiPortHttps";

        public const string HttpPortMobileServer = "MobilePortHttp";

        public const string HttpsPortMobileServer = "MobilePortHttps";

        public const string UsernameAIServer = "AIUserName";

        /// <summary>
        /// This is the name of a setting key, not a credential. Its value is the literal key text
        /// only.
        /// </summary>
        public const string PasswordAIServer = "AIPassword";

        public const string AISalt = "AISalt";

        public const string StatusMobileServerConnection = "MobileStatus";

        public const string VersionMobileServer = "MobileVersion";

        public const string StatusAIServerConnection = "AIStatus";

        public const string WebAccessAIServer = "AIWebAccess";

        public const string VersionAIServer = "AIVersion";

        public const string MultiAISoftVersion = "MultiAISoftVersion";

        public const string HttpCheckMobileServer = "MobileHttpCheck";
        public const string HttpsCheckMobileServer = "MobileHttpsCheck";

        public const string HttpsCheckAIServer = "AIHttpsCheck";

        public const string HttpCheckAIServer = "AIHttpCheck";

        public const string MaxSearchResult = "MaxSearchResult";

        public const string DisplayBagParam = "DisplayBagParam";

        public const string DisplayShoesParam = "DisplayShoesParam";

        public const string KeepAnalysisTabIndex = "KeepAnalysisTabIndex";

        /// <summary>
        /// Fixed identifiers in lowercase GUID text form. The camera-layer identifiers further down
        /// are uppercase, so compare them as parsed Guid values, which ignore case, rather than as
        /// strings.
        /// </summary>
        public const string SettingIdPluginConnectionOld = "038537d9-4143-4c2b-a351-f47a41bf19df";
        public const string SettingIdPluginConnection = "4ee6690f-a63e-444c-af9f-77ae624b4763";
        public const string SettingIdUserLevel = "76a09895-88b1-41f3-985b-a09a83fd1dfc";
        public const string SettingIdUserServer = "4590325c-4c81-4ff3-b57c-b7965c8a05e9";

        public const string SettingPresetUser = "1cc1e797-9f41-44da-bbc1-e3eb95a246f2";

        public const string SettingPresetEventMonitor = "b43ea8d7-5824-4f0f-bab3-fa6fe8af5543";

        public const string PermissionSettingId = "bdb30b72-ef84-41b1-9cfe-c136e47fa2a3";

        public const string AttributeSettingUser = "1a37bee0-ff50-4234-adf4-9ca5c7c607ab";

        /// <summary>
        /// Connection status texts shown for the AI and mobile servers, set against the status keys
        /// above.
        /// </summary>
        public const string StatusConnected = "Connected";

        public const string StatusFailured = "Connection fail";

        public const string LoginNameLastTime = "LastLoginName";

        public const string UsernameSetting = "UserNameSetting";

        public const string PasswordSetting = "PasswordSetting";

        /// <summary>
        /// Colors are "#RRGGBB" hex strings, the same form as the border colors further down.
        /// </summary>
        public const string BlackColorValue = "#000000";
        public const string DirectoryDesktop = @"\Desktop\";

        public const string OpenImageFile = "Open Image";

        public const string ImageFileAccess = "Image File|*.bmp; *.gif; *.jpg; *.jpeg; *.png;";

        /// <summary>
        /// Appended to a count, this shows a ceiling, so 250 becomes "250/1000".
        /// </summary>
        public const string FaceRegistreredMaxiumn = "/1000";

        public const string NumberOneValue = "1";
        public const string MaskCharacter = "!";
        public const string SpaceCharacter = " ";
        public const string SperatorCharacter = "-";
        public const string DoubleDotCharacter = ":";
        public const string DoubleSlashCharacter = "//";
        public const string Http = "http";
        public const string Https = "https";

        public const string MultiAIName = "multi-AI";

        /// <summary>
        /// TimeOutPluginSetup is 30000, three times RequestTimeOut further down.
        /// </summary>
        public const int TimeOutPluginSetup = 30000;

        /// <summary>
        /// Sound-event tokens, all lowercase and hyphenated where they have two words.
        /// </summary>
        public const string SoundGunshotValueRequest = "gunshot";

        public const string SoundGlassbreakValueRequest = "glass-break";

        public const string SoundVehicleHornValueRequest = "vehicle-horn";

        public const string SoundYellValueRequest = "yell";

        public const string SoundAudioAlarmValueRequest = "audio-alarm";
        /// <summary>
        /// The only detection token here that starts with a capital letter. Keep it that way for
        /// exact matches.
        /// </summary>
        public const string AIVMDIntruderValueRequest = "Intruder";

        public const string AIVMDLoiteringValueRequest = "loitering";

        public const string AIVMDCrossLineValueRequest = "cross-line";

        public const string AIVMDDirectionValueRequest = "direction";

        /// <summary>
        /// "9999" is the same srv_id that appears for the multi-AI entry in JsonServerInfo.
        /// </summary>
        public const string AIServerID = "9999";
        public const string BarSeparator = "-";
        public const string EqualSeparator = "=";

        /// <summary>
        /// Default ports are kept as strings, so they must be parsed before any numeric use.
        /// </summary>
        public const string DefaultPortHttp = "8090";
        public const string DefaultPortHttps = "8091";
        /// <summary>
        /// Unlike its neighbours, this is a static field rather than a const, so its value is read
        /// at run time and is not copied into callers.
        /// </summary>
        public static string MaxCamera = "MaxCamera";
        /// <summary>
        /// Keys run from 1 to 19. Key 1 maps to "auto" and each other key to a culture name in
        /// language-region form. The indexer throws KeyNotFoundException for any key outside this
        /// range, such as 0 or 20, while TryGetValue returns false instead.
        /// </summary>
        public static Dictionary<int, string> Language = new Dictionary<int, string>()
        {
            { 1, "auto" },
            { 2, "ar-SA" },
            { 3, "da-DK" },
            { 4, "de-DE" },
            { 5, "en-GB" },
            { 6, "en-US" },
            { 7, "es-ES" },
            { 8, "fr-FR" },
            { 9, "it-IT" },
            { 10, "ko-KR" },
            { 11, "nl-NL" },
            { 12, "pt-PT" },
            { 13, "ru-RU" },
            { 14, "sv-SE" },
            { 15, "th-TH" },
            { 16, "tr-TR" },
            { 17, "vi-VN" },
            { 18, "zh-CN" },
            { 19, "zh-TW" },
        };

        /// <summary>
        /// Border colors for thumbnails and selection, in "#RRGGBB" form.
        /// </summary>
        public const string ThumbnailSelectedBorderColor = "#a4a3a1";

        public const string SelectedBorderColor = "#6266e6";

        public const string DefaultBorderColor = "#212228";

        /// <summary>
        /// The elements are consts declared further down. Consts are compile-time values, so the
        /// list is filled correctly even though static initializers run in textual order. If they
        /// became static readonly fields, they would still be null at this point.
        /// </summary>
        public static readonly List<string> CountryCodeSupport = new List<string>() {
            USCode,
            AUCode,
            THCode,
            DECode,
            EGCode,
            KZCode,
            AECode
        };

        /// <summary>
        /// Entries line up by position with CountryCodeSupport: "us" with "united states", "au"
        /// with "australia", and so on through "ae" with "united arab emirates", seven in each.
        /// Adding a country to one list without the other breaks that alignment.
        /// </summary>
        public static readonly List<string> CountryNameSupport = new List<string>() {
            "united states", "australia", "thailand",
            "germany", "egypt", "kazakhstan",
            "united arab emirates"
        };

        /// <summary>
        /// List.Contains compares strings ordinally and with case, so an alarm name is found only
        /// if it is lowercase exactly as written here.
        /// </summary>
        public static readonly List<string> LPRAlarmNames = new List<string>()
        {
            "registered license plate detection",
            "unregistered license plate detection",
            "license plate detection",
            "registered advanced vehicle detection"
        };

        public static readonly List<string> ContainerAlarmNames = new List<string>()
        {
            "container detection",
            "unregistered container detection",
            "registered advanced container detection",
            "registered container detection"
        };

        #endregion Common data

        #region Recording Search
        //Constant for Recording search
        public const string ROIRegion = "crop={0}:{1}:{2}:{3}";

        /// <summary>
        /// Draws fixed yellow text at 2% of the frame width. x=(w-text_w) places it against the
        /// right edge, and y=10 places it near the top, so a 1920-wide frame gets a font size of
        /// 38.4.
        /// </summary>
        public const string IncludeWatermark = "drawtext=fontsize=w*0.02:fontcolor=yellow:text=DraroDex:x=(w-text_w):y=10";

        /// <summary>
        /// Holds one string.Format placeholder, {0}, which becomes the gmtime offset added to each
        /// frame's timestamp, while "{{" and "}}" become literal braces. It must be passed through
        /// string.Format before use, or the doubled braces reach ffmpeg. The "\\:" escapes leave
        /// "\:" in the value, which stops ffmpeg splitting the font path and time expression at
        /// colons.
        /// </summary>
        public const string ShowTimestamp = "drawtext=fontfile='C\\:\\\\Windows\\\\Fonts\\\\arialbd.ttf':fontsize=w*0.02:fontcolor=white:x=(w-text_w):y=(h-text_h*1.5):text='%{{pts\\:gmtime\\:{0}}}'";

        /// <summary>
        /// Two drawtext filters joined by a comma: a bottom-right timestamp and a top-right text,
        /// both at 3% of the width instead of 2%. It needs the same string.Format pass as
        /// ShowTimestamp.
        /// </summary>
        public const string IncludeWatermarkAndShowTimestamp = "drawtext=fontfile='C\\:\\\\Windows\\\\Fonts\\\\arialbd.ttf':fontsize=w*0.03:fontcolor=white:x=(w-text_w):y=(h-text_h*1.5):text='%{{pts\\:gmtime\\:{0}}}',drawtext=fontsize=w*0.03:fontcolor=white:text=DraroDex:x=(w-text_w):y=10";

        /// <summary>
        /// The placeholders are {0} input, {1} frame rate, {2} an optional extra argument slot and
        /// {3} output. -y overwrites an existing output, and x265 runs lossless.
        /// </summary>
        public const string IsHEVCFormat = "-i {0} -r {1} -hide_banner {2} -c:v libx265 -preset superfast -x265-params lossless=1 -y {3}";

        /// <summary>
        /// Same slots as the HEVC template, using libx264 with -crf 0, its lossless setting.
        /// </summary>
        public const string IsH264Format = "-i {0} -r {1} -hide_banner {2} -c:v libx264 -preset superfast -crf 0 -y {3}";

        /// <summary>
        /// A fragment, not a full command. The leading space lets it be appended to another
        /// argument string.
        /// </summary>
        public const string IsMJPEGFormat = " -c:v mjpeg";

        /// <summary>
        /// Same slots again. -q:v 0 asks the chosen encoder for its best quality scale.
        /// </summary>
        public const string IsOtherFormat = "-i {0} -r {1} -hide_banner {2} -q:v 0 -y {3}";

        public const string CommonConvert = "-i {0} -r {1} -hide_banner {2} -y {3}";

        /// <summary>
        /// Wraps a filter string as a -vf argument, the form the {2} slot of the templates above
        /// can take.
        /// </summary>
        public const string Filter = "-vf {0}";

        public const string FileFilter = "Jpeg files (*.jpg)|*.jpg| Bitmap files (*.bmp)|*.bmp|Gif Image (*.gif)|*.gif| Portable Network Graphic (PNG) files (*.png)| *.png";

        public const string FileBitmapSave = "Bitmap Image (.bmp)|*.bmp|" + "Gif Image (.gif)|*.gif |" + "JPEG Image (.jpeg)|*.jpeg |" + "Png Image (.png)|*.png";

        /// <summary>
        /// Dialog FilterIndex is one-based, so index 1 selects JPEG and index 2 selects PNG in this
        /// filter.
        /// </summary>
        public const string FileFilterSaveWholeImage = "Jpeg files (*.jpg)|*.jpg|Png Image (.png)|*.png";

        /// <summary>
        /// Extensions here include the dot. The type names near the end of the class, such as
        /// BmpTypeName, do not.
        /// </summary>
        public const string FileAvi = ".avi";

        public const string FileMp4 = ".mp4";

        public const string FileG64x = ".g64x";

        public const string FileJpg = ".jpg";

        public const string FilePng = ".png";

        /// <summary>
        /// Captures the time from an ffmpeg progress line: in "time=00:00:05.12 bitrate=" group 1
        /// is "00:00:05.12".
        /// </summary>
        public const string FileProgressTime = "time=([^,]*) bitrate=";

        /// <summary>
        /// In "Duration: 00:01:30.05, start:" group 1 is "00:01:30.05". Progress can then be
        /// derived from this value together with FileProgressTime.
        /// </summary>
        public const string FileDuration = "Duration: ([^,]*), ";

        /// <summary>
        /// Matches ffmpeg's closing size summary, capturing the text after "video:", "audio:" and
        /// "subtitle:".
        /// </summary>
        public const string FileFinished = "video:([^,]*) audio:([^,]*) subtitle:([^,]*)";

        /// <summary>
        /// {0} takes the base directory. In this regular string each "\\\\" becomes two backslashes
        /// in the stored value.
        /// </summary>
        public const string MpegPath = "{0}\\\\Resources\\\\Converter\\\\ffmpeg.exe";

        public const string VideoHEVC = "HEVC";

        public const string VideoH264 = "H.264";

        public const string StreamUsage = "StreamUsage";

        public const string Recording = "Recording";
        public const string VideoFormat = "VideoFormat";
        public const string FrameRate = "FrameRate";
        public const string BitRate = "BitRate";
        public const string Resolution = "Resolution";

        public const string CharDot = ".";

        public const string ExportFilterAVI = "Audio Video Interleave File|*.avi";

        public const string ExportFilterG64X = "Genetec video files|*.g64;*g64x";

        public const string ExportFilterMP4 = "MPEG-4 Video File|*.mp4";

        public const string ExportDestinationAVI = "AVI (Audio Video Interleave)";

        public const string ExportDestinationG64X = "G64 (Genetec Original Format)";

        public const string ExportDestinationMP4 = "MP4 (MPEG-4 Video File)";

        public const string SaveFileDialogTitle = "Browse For Folder";

        public const string FileFormatDate = "yyyyMMdd_HH_mm_ss";
        /// <summary>
        /// The order here is top, left, width, height, while ffmpeg's crop filter in ROIRegion
        /// takes width, height, x, y. Reorder the values when filling one from the other.
        /// </summary>
        public const string ROIRegionFormat = "Top {0}%, Left {1}%, Width {2}%, Height {3}%";
        public const string CameraVisualLayerBuilder = "Camera Visual Layer Builder";
        /// <summary>
        /// Uppercase GUID text, unlike the lowercase setting identifiers above.
        /// </summary>
        public const string CameraVisualLayerBuilderID = "380DECB3-1465-4810-8785-C89E7436D034";
        public const string CameraVisualBuilderID = "BF82E3EE-4EBD-4289-B6D9-D16745734D46";
        public const string CameraVisualLayerID = "F5C33510-818D-4C7F-ACF7-46609E222342";
        public const string CameraVisualLayerName = "Camera Visual Layer";
        #endregion

        public const string GenetecMultiAIPluginName = "garsaVik DraroDex Plug-in";
        public const string GenetecUserPresetSettings = "UserPreset";
        public const string GenetecUserPresetDescription = "garsaVik DraroDex Plug-in user preset setting";
        /// <summary>
        /// At ReportPageSize of 100 per page, 5000 results span 50 pages.
        /// </summary>
        public const int MaxResult = 5000;
        /// <summary>
        /// Exact server message texts. Matching them against received text depends on an exact,
        /// case-sensitive equality.
        /// </summary>
        public const string SessionExceedLimit = "Internal Server Error";
        public const string ExceedMaxConnection = "Exceed the max connection";
        public const string MessageBoxChecked = "MessageBoxChecked";

        public const string WatchlistSimilarity = "WatchlistSimilarity";
        public const string PhotoSimilarity = "PhotoSimilarity";
        public const string PhotoBase64String = "PhotoBase64String";
        public const string FaceCoordinateX = "FaceCoordinateX";
        public const string FaceCoordinateY = "FaceCoordinateY";
        public const string FaceWidth = "FaceWidth";
        public const string FaceHeight = "FaceHeight";
        /// <summary>
        /// The three alarm states are lowercase words.
        /// </summary>
        public const string AlarmStatusUnchecked = "unchecked";
        public const string AlarmStatusViewed = "viewed";
        public const string AlarmStatusChecked = "checked";
        public const string MaxImageExport = "MaxImageExport";
        public const string MaxVideoClipExport = "MaxVideoClipExport";
        public const string StartIndex = "StartIndex";
        public const string EndIndex = "EndIndex";

        /// <summary>
        /// RequestTimeOut is 10000, and the timeouts below rise from it: 20000 for the face
        /// watchlist, 40000 for import and 60000 for the matching list.
        /// </summary>
        public const int RequestTimeOut = 10000;

        public const int FaceWatchlistRequestTimeOut = 20000;

        public const int ImportWatchlistRequestTimeOut = 40000;

        public const int RequestTimeOutMatchingList = 60000;

        public const int MaxDegreeOfParallelismValue = 20;

        public const int SeparateFaceMatchingValue = 50;
        /// <summary>
        /// DefaultSearchTimeOut is 60, a thousandth of RequestTimeOutMatchingList's 60000, so it is
        /// on a different scale from the other timeouts here.
        /// </summary>
        public const int DefaultSearchTimeOut = 60;
        public const string TransferVersion = "1.5.1.0";

        public const string DraroDexLatestVersion = "DraroDexLatestVersion";

        public const string StarValue = "*";
        public const string PlusValue = "+";

        public const string VehicleMatchingAISystemRequest = "vehicle";

        #endregion SEARCH

        #region COD

        public const string CODProccessName = "cod";

        /// <summary>
        /// A fixed pipe name, used with CODConnectionTimeOut just below.
        /// </summary>
        public const string CODPipeName = "drarodexcod1";

        public const int CODConnectionTimeOut = 10000;

        public const string CODApplication = "drarodex plugin";

        public const string CODVersion = "1.0.0";

        /// <summary>
        /// The two request kinds, attach and detect, are lowercase.
        /// </summary>
        public const string CODRequestAttach = "attach";

        public const string CODRequestDetect = "detect";

        #endregion COD

        #region Common screen session

        /// <summary>
        /// A setting key. The three unit strings below are the possible values.
        /// </summary>
        public const string VehicleSpeedUnit = "VehicleSpeedUnit";

        public const string SpeedUnitMPH = "mph";

        public const string SpeedUnitKMH = "km/h";

        public const string SpeedUnitMS = "m/s";

        public const string ThumbnailDisplayOptions = "ThumbnailDisplayOptions";

        public const string WholeImage = "WholeImage";

        public const string PlateImage = "PlateImage";

        /// <summary>
        /// The stored key "IsShowOverlapLicensePlate" differs from the constant's name.
        /// </summary>
        public const string IsStoreLicensePlateServer = "IsShowOverlapLicensePlate";

        public const string OCRCodeName = "OCRCodeName";

        public const string ContainerCodeName = "ContainerCodeName";

        public const string OCRFilterName = "OCRFilterName";

        public const string OCRCodeDisplayOptions = "OCRCodeDisplayOptions";

        public const string ContainerCodeDisplayOptions = "ContainerCodeDisplayOptions";

        public const string InformationDisplay = "DisplayInformation";

        public const string InformationPosition = "PositionInformation";

        public const string SaveSearchTerms = "SaveSearchTerms";

        public const string PlateContainerCode = "PlateContainerCode";

        public const string WholeOCRCode = "WholeOCRCode";

        public const string PlateOCRCode = "PlateOCRCode";

        #endregion Common screen session

        #region Country file
        /// <summary>
        /// Two-letter lowercase codes. Each one also ends a states file path below, as in "de" and
        /// "...States.de.txt".
        /// </summary>
        public const string USCode = "us";
        public const string AUCode = "au";
        public const string THCode = "th";
        public const string DECode = "de";
        public const string EGCode = "eg";
        public const string KZCode = "kz";
        public const string AECode = "ae";
        /// <summary>
        /// These are embedded-resource names in dotted form: the namespace, then the folder path
        /// with dots in place of separators, then the file name. Moving or renaming a states file
        /// changes the name that has to be looked up.
        /// </summary>
        public const string DEStatesFilePath = "DraroDex.Plugins.Logic.Common.Common.Data.States.de.txt";
        public const string AUStatesFilePath = "DraroDex.Plugins.Logic.Common.Common.Data.States.au.txt";
        public const string AEStatesFilePath = "DraroDex.Plugins.Logic.Common.Common.Data.States.ae.txt";
        public const string USStatesFilePath = "DraroDex.Plugins.Logic.Common.Common.Data.States.us.txt";
        public const string EGStatesFilePath = "DraroDex.Plugins.Logic.Common.Common.Data.States.eg.txt";
        public const string KZStatesFilePath = "DraroDex.Plugins.Logic.Common.Common.Data.States.kz.txt";
        public const string THStatesFilePath = "DraroDex.Plugins.Logic.Common.Common.Data.States.th.txt";

        public const string ExpireDate = "ExpireDate";

        public const string IssuingEntity = "IssuingEntity";

        public const string CountryName = "CountryName";

        public const string GroupName = "GroupName";

        public const string OwnerLastName = "OwnerLastName";

        public const string OwnerFirstName = "OwnerFirstName";

        public const string LicensePlateNumber = "LicensePlateNumber";

        public const string SizeCode = "SizeCode";

        public const string OwnerCity = "OwnerCity";

        public const string OwnerCompany = "OwnerCompany";

        public const string CityName = "CityName";

        public const string CompanyName = "CompanyName";

        /// <summary>
        /// Field names in server request and response bodies, in snake case or plain lowercase.
        /// </summary>
        public const string LicensePlateValue = "licenseplate";

        public const string CountryValue = "country_code";

        public const string StateValue = "issuing_entity";

        public const string VehicleBrandValue = "vehicle_brand";

        public const string VehicleModelValue = "vehicle_model";

        public const string VehicleSpeedValue = "speed";

        public const string DirectionValue = "direction";

        public const string TowardsInValue = "towards";

        public const string AwayOutValue = "away";

        public const string StoppedValue = "stopped";

        /// <summary>
        /// BlackWhiteImageOnly and IsColorImageOnly in the container region hold the same literal.
        /// </summary>
        public const string BlackWhiteImageOnly = "blackwhiteimageonly";

        public const string VehicleMaxSpeed = "maxspeed";

        public const string VehicleMinSpeed = "minspeed";

        /// <summary>
        /// Path mini-language text: M starts a figure, C draws curves and Z closes a figure.
        /// </summary>
        public const string PathDataSendanVehicleType = "M9.93589 12.3848C7.60871 12.3848 5.72168 14.2712 5.72168 16.599C5.72168 16.7784 5.73635 16.9551 5.75892 17.1283C6.0202 19.2055 7.78815 20.8121 9.93532 20.8121C12.1406 20.8121 13.9486 19.1169 14.132 16.9579C14.1416 16.8399 14.1495 16.7197 14.1495 16.5984C14.1501 14.2712 12.2636 12.3848 9.93589 12.3848ZM44.929 12.3848C42.6019 12.3848 40.7148 14.2712 40.7148 16.599C40.7148 16.7784 40.7295 16.9551 40.7521 17.1283C41.0134 19.2055 42.7813 20.8121 44.9279 20.8121C47.1332 20.8121 48.9412 19.1169 49.1252 16.9579C49.1348 16.8399 49.1427 16.7197 49.1427 16.5984C49.1438 14.2712 47.2568 12.3848 44.929 12.3848ZM55.048 10.2036V7.0853C55.048 6.58364 54.6835 6.15872 54.188 6.08141C52.999 5.89519 50.8913 5.54363 49.9445 5.25189C48.5867 4.83317 43.341 2.61208 41.5245 2.19506C39.7074 1.77804 31.5149 -0.448693 23.6683 2.27124C22.3405 2.73115 16.3673 5.58652 12.8551 7.0712C11.8208 7.09377 1.58263 9.22796 1.03752 10.6906C0.492399 12.1539 0.321416 12.8638 0.22097 13.2351C0.120524 13.6064 0.22097 15.3834 0.981649 16.6209C1.757 17.0593 3.24958 17.3539 4.97522 17.5514C4.95547 17.4459 4.93402 17.3421 4.92048 17.2354C4.89057 17.0074 4.87646 16.7992 4.87646 16.6006C4.87646 13.8101 7.14609 11.5393 9.93712 11.5393C12.7282 11.5393 14.9978 13.8095 14.9978 16.6006C14.9978 16.7439 14.9882 16.8861 14.9775 17.0261C14.9509 17.3392 14.8945 17.6434 14.8127 17.9363C14.8166 17.9363 14.8262 17.9363 14.8262 17.9363L39.9467 17.4307C39.9354 17.3658 39.9208 17.3014 39.9123 17.2354C39.8824 17.0086 39.8683 16.7998 39.8683 16.6006C39.8683 13.8101 42.1379 11.5399 44.9289 11.5399C47.72 11.5399 49.9902 13.8095 49.9902 16.6006C49.9902 16.6113 49.989 16.6203 49.9885 16.6305L50.0957 16.6214L54.3906 15.8128C54.3906 15.8128 56.0355 14.937 56.0355 12.5274C56.0361 10.9203 55.048 10.2036 55.048 10.2036ZM30.129 7.24726L20.7475 7.53449C20.9201 6.12881 20.0878 5.81337 20.0878 5.81337C23.8173 2.42812 31.3338 2.31356 31.3338 2.31356L30.129 7.24726ZM40.6577 6.81783L32.1086 7.10505L32.8833 2.31413C37.3018 2.25657 39.826 3.23169 39.826 3.23169L41.0883 5.26882L40.6577 6.81783ZM45.4774 6.78848H43.0955L40.7142 3.51835C42.5007 4.22937 43.9307 4.93023 44.7822 5.37321C45.2991 5.64182 45.5813 6.21571 45.4774 6.78848Z";

        public const string PathDataVanVehicleType = "";

        public const string PathDataSUVVehicleType = "";

        public const string PathDataTruckVehicleType = "";

        public const string PathDataBusVehicleType = "";

        public const string PathDataPickupTruckVehicleType = "";

        public const string PathDataTwoWheelsVehicleType = "";

        public const string PathDataMiniVanVehicleType = "";

        public const string ExpandDataPath = "M-6.16331e-08 6.00003L1.41 7.41003L6 2.83003L10.59 7.41003L12 6.00003L6 3.407e-05L-6.16331e-08 6.00003Z";

        public const string CollapsedDataPath = "M12 2.00009L10.59 0.590088L6 5.17009L1.41 0.590088L1.68141e-08 2.00009L6 8.00009L12 2.00009Z";

        /// <summary>
        /// Has the same literal as SendanVehicleType above.
        /// </summary>
        public const string SedanVehicleType = "sedan";
        public const string CarVehicleType = "car";

        public const string MotorcycleVehicleType = "motorcycle";

        /// <summary>
        /// Plate registration and list-type tokens used in requests.
        /// </summary>
        public const string RegisteredPlateValue = "registered-plate";

        public const string UnregisteredPlateValue = "unregistered-plate";

        public const string GroupValue = "group";

        public const string PlatelistValue = "platelist";

        public const string MmclistValue = "mmclist";

        #endregion

        #region container
        /// <summary>
        /// Container-search keys and field names, in the same style as the plate ones above.
        /// </summary>
        public const string WholeContainerCode = "WholeContainerCode";

        public const string ContainerlistValue = "containerlist";

        public const string SizeCodeValue = "size_code";

        public const string OwnerCountryValue = "owner_country_code";

        public const string OwnerCityValue = "owner_city";

        public const string OwnerCompanyValue = "owner_company";

        public const string IsColorImageOnly = "blackwhiteimageonly";
        public const string CONTAINER = "container";
        public const string OCR = "genesis";
        public const string LPR = "lpr";


        /// <summary>
        /// The prefix for OCR CSV exports, combined with a date and CSVFileExtension in the same
        /// way as CSVLPRTitle.
        /// </summary>
        public const string CSVOCRTitle = "ocr_";

        #endregion

        #region Server Info
        /// <summary>
        /// In a verbatim string each doubled quote is one quote. The multi-AI entry uses srv_id
        /// "9999", system_type "multi-AI" and code "00000", matching AIServerID, MultiAIName and
        /// ResponseCodeSusscess, so a change to those constants should be reflected here.
        /// </summary>
        public const string JsonServerInfo = @"{""status_body"":{""status"":true,""details"":[{""srv_id"":""9999"",""code"":""00000"",""message"":""OK""}]},""result_body"":{""system_type_list"":[{""system_type"":""multi-AI"",""srv_id_list"":[{""srv_id"":""9999"",""hostname"":""Multi-AI"",""communication_mode"":""https"",""https_port_tool"":""8092"",""get_api_version"":""1.0""}]},{""system_type"":""vms"",""srv_id_list"":[{""srv_id"":""11111"",""hostname"":""Other VMS"",""ip_address"":""10.10.10.10"",""communication_mode"":""http"",""notification_port"":""8082"",""notification_type"":[""lpr_detection""],""vms_type"":""OtherVMS"",""soft_version"":""-""}]}]}}";

        public const string LocalModeServerName = "Local Server";
        #endregion Server Info

        /// <summary>
        /// These paths begin and end with a backslash, ready to sit between a base directory and a
        /// file name.
        /// </summary>
        public const string TextDataPath = @"\SampleData\TextData\";

        public const string ThumbsPath = @"\SampleData\Thumbs\";

        public const string VideosPath = @"\SampleData\Videos\";

        public const string OccupancyValueRequest = "occupancy";

        /// <summary>
        /// Uppercase "ON"/"OFF", distinct under ordinal comparison from OnValue and OffValue.
        /// </summary>
        public const string DisplayInformationValue = "ON";

        public const string CollapsedInformationValue = "OFF";

        public const string TopInformationPositionValue = "Top";

        public const string BottomInformationPositionValue = "Bottom";
        public const string DateFormatDay = "yyyy-MM-dd";

        public const string CharHorizontal = "-";

        /// <summary>
        /// The same format as ResponseAlarmDateFormat, with milliseconds.
        /// </summary>
        public const string DateFormatValueRequestSearchPeoplePicture = "yyyy-MM-dd HH:mm:ss.fff";

        /// <summary>
        /// Similarity thresholds are ints here, 55 and 44, while SIMILARITY_VALUE_DEFAULT is the
        /// string "60" and must be parsed before numeric use.
        /// </summary>
        public const int SimilarityResearchPeopleExactlyPhoto = 55;

        public const int SimilarityResearchPeoplePhoto = 44;
        public const string SIMILARITY_VALUE_DEFAULT = "60";

        /// <summary>
        /// Type names without a dot, unlike the extension constants such as FileJpg.
        /// </summary>
        public const string BmpTypeName = "bmp";
        public const string JpgTypeName = "jpg";
        public const string JpegTypeName = "jpeg";
        public const string PngTypeName = "png";
        public const string WebpTypeName = "webp";

        #region Free Text
        public const string UsersAgreeSearchFreeText = "UsersAgreeSearchFreeText";

        public const string SearchFreeTextLanguage = "en";

        public const string Config1FileName = "config1.dll";

        public const string Config2FileName = "config2.dll";

        public const string Config3FileName = "config3.dll";

        /// <summary>
        /// Classification labels. Each pair is a word and its negation, lowercase.
        /// </summary>
        public const string ToxicKey = "toxic";

        public const string NonToxicKey = "non-toxic";

        public const string WhitelistedKey = "whitelisted";

        public const string BlacklistedKey = "blacklisted";

        public const string ONNXModelFileName = "model_dynamic_quantized.onnx";

        public const string ONNXSpecialTokensMap = "special_tokens_map.json";

        public const string ONNXTokenizer = "tokenizer.json";

        public const string ONNXTokenizerConfig = "tokenizer_config.json";

        public const string ONNXVocab = "config4.dll";
        /// <summary>
        /// "\\" in this regular string is one backslash, so the value has the same
        /// leading-backslash form as the verbatim file names in the common-data region.
        /// </summary>
        public const string UsersAgreeSearchFreeTextFileName = "\\UsersAgreeSearchFreeText.xml";
        /// <summary>
        /// Built from the four ONNX constants above, so changing one of those values changes the
        /// list. As a static field, it is read at run time rather than copied into callers.
        /// </summary>
        public static List<string> ONNXModelFiles = new List<string> { ONNXModelFileName, ONNXSpecialTokensMap, ONNXTokenizer, ONNXTokenizerConfig };

        #endregion Free Text

        public const string HtmlFileNameRecordingSearch = "RecordedThumbnail";
        public const string HtmlFileNamePastEvent = "PastEvent";

        /// <summary>
        /// Lowercase alarm names, like LPRAlarmNames and ContainerAlarmNames. Contains matches only
        /// exact, case-sensitive text.
        /// </summary>
        public static readonly List<string> OCRAlarmNames = new List<string>
        {
            "code detection",
            "unregistered code detection",
            "registered code detection",
        };
    }

    #endregion AppConstant
}
