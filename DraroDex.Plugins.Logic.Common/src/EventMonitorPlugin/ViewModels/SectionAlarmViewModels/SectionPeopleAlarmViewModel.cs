/*
 * Builds the selectable list of people alarm events by asking every configured server for its
 * people watchlists and turning each matching list into a PeopleAlarmEventItem. When the network
 * communication mode is 2, each server is queried by posting a message and waiting for its reply.
 * In other modes the server API is called directly. Attribute values and tooltip rows are taken
 * only for attributes whose Type 0 setting is enabled, and the color lists are filtered against
 * fixed palettes. The remaining methods work on the inherited AlarmEventList. They rebuild missing
 * bitmaps, save and restore the checked matching list IDs in alarm presets, and build preset
 * tooltip text from the event names.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Constants = DraroDex.Plugins.Logic.Common.Constants;
namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels;

/// <summary>
/// People section of the alarm event view model; AlarmEventList, AddHandlerForAlarmEventItem,
/// ClearFilterDataItem and PresetFilterItemSelectionChanged are inherited members that every method
/// here reads or calls.
/// </summary>
public class SectionPeopleAlarmViewModel : SectionAlarmEvent
{
  /// <summary>
  /// Tags the section as the People system type so the inherited logic treats its items as people
  /// alarms.
  /// </summary>
  public SectionPeopleAlarmViewModel() => this.SectionEventType = Constants.SystemType.People;

  /// <summary>
  /// Rebuilds AlarmEventList from scratch across all servers. An exception anywhere is logged and
  /// stops the whole build, so the list keeps only the items added before the failure. When there
  /// is no server map, the early return inside the try skips the handler registration at the end.
  /// </summary>
  public void CreatePeopleAlarmEvent()
  {
    try
    {
      // The existing collection instance is kept and emptied rather than replaced, so anything
      // already bound to it keeps seeing the same object.
      if (this.AlarmEventList == null)
        this.AlarmEventList = new ObservableCollection<AlarmEventItem>();
      this.AlarmEventList.Clear();
      if (RequestApi.GetInstance().ClientAPIByServer == null)
        return;
      // The filter is applied once and the result is reused for every item and passed to
      // GetDetailPeopleMatching, so the attribute gates stay the same throughout one build.
      List<AttributeSettingItem> peopleAttributeSettings = AIPluginViewModel.AttributeSettings.Where<AttributeSettingItem>((Func<AttributeSettingItem, bool>) (x => x.Type == 0)).ToList<AttributeSettingItem>();
      // Each server is queried on its own and all results go into the single list; the server key
      // is used both as the request's ServerName and to fetch thumbnails from that server.
      foreach (KeyValuePair<string, DefaultClientApi> keyValuePair in RequestApi.GetInstance().ClientAPIByServer)
      {
        SectionPeopleGetResponse peopleWatchlist = (SectionPeopleGetResponse) null;
        GetMatchingRequests getMatchingRequests = new GetMatchingRequests();
        string key = keyValuePair.Key;
        // A fresh guid per server is used as the MessageId and is later used to look up the reply.
        Guid guid = Guid.NewGuid();
        // Mode 2 goes through the message queue; any other mode calls the server API directly with
        // the same empty request.
        if (Utilities.GetNetworkCommunicationMode() == 2)
        {
          iAGMessage iagMessage = new iAGMessage()
          {
            MessageId = guid,
            ApiName = "GetPeopleWatchlist",
            Request = (object) getMatchingRequests,
            ServerName = key
          };
          // The message is registered in DraroDexMessage before it is sent, and its reply is then
          // looked up by the same guid.
          DraroDexFactory.DraroDexMessage.Add(iagMessage);
          DraroDexFactory.SendRequestTo3rdServerCB(iagMessage);
          // Blocks the calling thread until a reply arrives or the 1800 wait limit runs out; on a
          // timeout peopleWatchlist stays null and the server adds no items.
          Utilities.WaitForReceiveRespone(iagMessage, 1800);
          iAGMessage progressingMessage = Utilities.GetProgressingMessage(guid);
          // The message is removed only when a reply arrived. On a timeout it stays in
          // DraroDexMessage.
          if (progressingMessage != null && progressingMessage.Response != null)
          {
            // The reply holds JSON text, so it is turned back into the same response type that the
            // direct API path returns.
            peopleWatchlist = JsonConvert.DeserializeObject<SectionPeopleGetResponse>(progressingMessage.Response.ToString());
            DraroDexFactory.DraroDexMessage.Remove(iagMessage);
          }
        }
        else
          peopleWatchlist = RequestApi.GetInstance().GetPeopleWatchlist(getMatchingRequests, key);
        // A null result means that no reply arrived or the call failed, and that server is
        // skipped. A null ResultBody or MatchingList would throw into the outer catch and end the
        // loop for the servers that remain.
        if (peopleWatchlist != null)
        {
          foreach (SectionPeopleGetResponseItem responseItem in peopleWatchlist.ResultBody.MatchingList)
          {
            PeopleAlarmEventItem peopleAlarmEventItem = new PeopleAlarmEventItem()
            {
              AlarmType = Constants.SystemType.People,
              IsCheckedEvent = false,
              EventItemName = responseItem.MatchingListName,
              MatchingListId = responseItem.matchingListId,
              Cameras = responseItem.Cameras,
              MatchingListName = responseItem.MatchingListName
            };
            // Only the first image's thumbnail key is kept. An empty string marks that there is no
            // image, which differs from a null key.
            if (responseItem.ImageIdList != null && responseItem.ImageIdList.Count > 0)
              peopleAlarmEventItem.Thumbnailkey = responseItem.ImageIdList.FirstOrDefault<PeopleImageResponseItem>()?.ThumbnailKey;
            else
              peopleAlarmEventItem.Thumbnailkey = string.Empty;
            // Each attribute is copied only when its setting is checked; unchecked attributes keep
            // the item's defaults. Hair, top, bottom, bag and shoes each carry their exclude flag
            // along with their values.
            if (peopleAttributeSettings.Any<AttributeSettingItem>((Func<AttributeSettingItem, bool>) (x => "gender".Equals(x.Name) && x.IsChecked)))
              peopleAlarmEventItem.Gender = responseItem.Gender;
            if (peopleAttributeSettings.Any<AttributeSettingItem>((Func<AttributeSettingItem, bool>) (x => "age".Equals(x.Name) && x.IsChecked)))
              peopleAlarmEventItem.Age = responseItem.Age;
            if (peopleAttributeSettings.Any<AttributeSettingItem>((Func<AttributeSettingItem, bool>) (x => "hair".Equals(x.Name) && x.IsChecked)))
            {
              peopleAlarmEventItem.HairStyle = responseItem.HairStyle;
              // Colors pass through a palette filter, so values that are not in the palette are
              // dropped from the item.
              peopleAlarmEventItem.HairColors = this.GetHairColors(responseItem.HairColors);
              peopleAlarmEventItem.ExcludeHairColorSelect = responseItem.ExcludeHairColorSelect;
            }
            if (peopleAttributeSettings.Any<AttributeSettingItem>((Func<AttributeSettingItem, bool>) (x => "hat".Equals(x.Name) && x.IsChecked)))
              peopleAlarmEventItem.HatType = responseItem.HatType;
            if (peopleAttributeSettings.Any<AttributeSettingItem>((Func<AttributeSettingItem, bool>) (x => "top".Equals(x.Name) && x.IsChecked)))
            {
              peopleAlarmEventItem.Uppergarment = responseItem.UpperGarment;
              peopleAlarmEventItem.UpperColors = this.GetUpperLowerColors(responseItem.UpperColors);
              peopleAlarmEventItem.ExcludeUpperColorSelect = responseItem.ExcludeUpperColorSelect;
            }
            if (peopleAttributeSettings.Any<AttributeSettingItem>((Func<AttributeSettingItem, bool>) (x => "bottom".Equals(x.Name) && x.IsChecked)))
            {
              peopleAlarmEventItem.Lowergarment = responseItem.LowerGarment;
              peopleAlarmEventItem.LowerColors = this.GetUpperLowerColors(responseItem.LowerColors);
              peopleAlarmEventItem.ExcludeLowerColorSelect = responseItem.ExcludeLowerColorSelect;
            }
            if (peopleAttributeSettings.Any<AttributeSettingItem>((Func<AttributeSettingItem, bool>) (x => "bag".Equals(x.Name) && x.IsChecked)))
            {
              peopleAlarmEventItem.Bag = responseItem.Bag;
              peopleAlarmEventItem.BagColor = responseItem.BagColor;
              peopleAlarmEventItem.ExcludeBagColorSelect = responseItem.ExcludeBagColorSelect;
            }
            if (peopleAttributeSettings.Any<AttributeSettingItem>((Func<AttributeSettingItem, bool>) (x => "shoes".Equals(x.Name) && x.IsChecked)))
            {
              peopleAlarmEventItem.ShoesColors = this.GetShoesColors(responseItem.ShoesColors);
              peopleAlarmEventItem.ExcludeShoesColorSelect = responseItem.ExcludeShoesColorSelect;
            }
            if (peopleAttributeSettings.Any<AttributeSettingItem>((Func<AttributeSettingItem, bool>) (x => "sunglasses".Equals(x.Name) && x.IsChecked)))
              peopleAlarmEventItem.Sunglasses = responseItem.Sunglasses;
            if (peopleAttributeSettings.Any<AttributeSettingItem>((Func<AttributeSettingItem, bool>) (x => "beard".Equals(x.Name) && x.IsChecked)))
              peopleAlarmEventItem.Beard = responseItem.Beard;
            if (peopleAttributeSettings.Any<AttributeSettingItem>((Func<AttributeSettingItem, bool>) (x => "mask".Equals(x.Name) && x.IsChecked)))
              peopleAlarmEventItem.Facemask = responseItem.FaceMask;
            if (peopleAttributeSettings.Any<AttributeSettingItem>((Func<AttributeSettingItem, bool>) (x => "movingdirection".Equals(x.Name) && x.IsChecked)))
              peopleAlarmEventItem.DirectionItems = responseItem.DirectionItems;
            // These fields are copied for every item regardless of the attribute settings.
            peopleAlarmEventItem.Daynight = responseItem.DayNight;
            peopleAlarmEventItem.Deletetype = responseItem.DeleteType;
            peopleAlarmEventItem.Matchingstatus = responseItem.MatchingStatus;
            peopleAlarmEventItem.Remarks = responseItem.Remarks;
            peopleAlarmEventItem.Similarity = responseItem.Similarity;
            // Convert.ToDateTime parses with the current culture; an unparsable date throws into
            // the outer catch and stops the build.
            if (!string.IsNullOrEmpty(responseItem.ExpireDate))
              peopleAlarmEventItem.ExpiredDate = Convert.ToDateTime(responseItem.ExpireDate);
            if (responseItem.ImageIdList != null && responseItem.ImageIdList.Count > 0)
            {
              // The thumbnail is fetched from the same server the list came from. The base64 text
              // is stored along with the bitmap so that InitPeopleAlarmEventPastEventTab can
              // rebuild the bitmap later.
              string watchListItemBase64 = ResponseWrapper.GetThumbnailImageToBase64(responseItem.ImageIdList.FirstOrDefault<PeopleImageResponseItem>()?.ThumbnailKey, key);
              if (!string.IsNullOrEmpty(watchListItemBase64))
              {
                peopleAlarmEventItem.BitmapWatchlistItem = this.Base64ToImage(watchListItemBase64);
                peopleAlarmEventItem.base64Watchlist = watchListItemBase64;
              }
            }
            // When GetDetailPeopleMatching succeeds, its result always contains at least the
            // server name row. Because of that, IsShowTooltip ends up true for every item that was
            // built successfully.
            peopleAlarmEventItem.ItemContentTooltips = this.GetDetailPeopleMatching(responseItem, key, peopleAttributeSettings);
            if (peopleAlarmEventItem.ItemContentTooltips.Any<DetailPeopleMatchingItem>() || peopleAlarmEventItem.BitmapWatchlistItem != null)
              peopleAlarmEventItem.IsShowTooltip = true;
            this.AlarmEventList.Add((AlarmEventItem) peopleAlarmEventItem);
          }
        }
      }
    }
    catch (Exception ex)
    {
      // Only the message and the method name are logged. Nothing is rethrown, so callers cannot
      // tell a partial list from a complete one.
      Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
    }
    // Runs after a full build or a caught exception, but not after the early return for a missing
    // server map.
    this.AddHandlerForAlarmEventItem();
  }

  /// <summary>
  /// Maps the four fixed age bands to localized labels. For example, "61+" gives the senior label,
  /// while any other text, such as "30" or null, gives an empty string.
  /// </summary>
  public string ConvertAgeToString(string ageRange)
  {
    string str = string.Empty;
    switch (ageRange)
    {
      case "0-10":
        str = Resources.Child;
        break;
      case "11-20":
        str = Resources.DisplayTextYoungAdultAge;
        break;
      case "21-60":
        str = Resources.Adult;
        break;
      case "61+":
        str = Resources.DisplayTextSeniorAge;
        break;
    }
    return str;
  }

  /// <summary>
  /// Delegates straight to the inherited clear logic for the given filter item.
  /// </summary>
  public void RemoveFilterDataItem(FilterDataItem filterDataItem)
  {
    this.ClearFilterDataItem(filterDataItem);
  }

  /// <summary>
  /// Adds nothing to the base reset; it only restates the override.
  /// </summary>
  public override void ResetValueToDefault() => base.ResetValueToDefault();

  /// <summary>
  /// Builds the tooltip rows for one watchlist item. Each row has a localized title and content,
  /// plus Attributes tags that name the fields it shows. The server row always comes first. If an
  /// exception occurs, it is logged and null is returned instead of a partial list.
  /// </summary>
  public ObservableCollection<DetailPeopleMatchingItem> GetDetailPeopleMatching(
    SectionPeopleGetResponseItem item,
    string serverName,
    List<AttributeSettingItem> peopleAttributeSettings)
  {
    ObservableCollection<DetailPeopleMatchingItem> peopleMatching = (ObservableCollection<DetailPeopleMatchingItem>) null;
    string content = string.Empty;
    try
    {
      peopleMatching = new ObservableCollection<DetailPeopleMatchingItem>()
      {
        new DetailPeopleMatchingItem()
        {
          Title = Resources.ServerName + ":",
          Content = serverName
        }
      };
      // All attribute rows are nested under this check, so an item with no MatchingStatus gets
      // only the server row.
      if (!string.IsNullOrEmpty(item.MatchingStatus))
      {
        DetailPeopleMatchingItem matchingStatusItem = new DetailPeopleMatchingItem();
        matchingStatusItem.Title = string.Format("{0}:", (object) Resources.MatchingStatus);
        // Only the exact text "enable" shows as on; any other non-empty status shows as off.
        matchingStatusItem.Content = "enable".Equals(item.MatchingStatus) ? Resources.DisplayTextFaceOn : Resources.DisplayTextFaceOff;
        matchingStatusItem.Attributes = new List<string>() { "Matching_Status" };
        peopleMatching.Add(matchingStatusItem);
        if (peopleAttributeSettings.Any<AttributeSettingItem>((Func<AttributeSettingItem, bool>) (x => "gender".Equals(x.Name) && x.IsChecked)) && !string.IsNullOrEmpty(item.Gender))
          peopleMatching.Add(new DetailPeopleMatchingItem()
          {
            Title = string.Format("{0}:", (object) Resources.Gender),
            Content = Utilities.GetGenderResource(item.Gender),
            Attributes = new List<string>() { "gender" }
          });
        if (peopleAttributeSettings.Any<AttributeSettingItem>((Func<AttributeSettingItem, bool>) (x => "age".Equals(x.Name) && x.IsChecked)) && !string.IsNullOrEmpty(item.Age))
          peopleMatching.Add(new DetailPeopleMatchingItem()
          {
            Title = string.Format("{0}:", (object) Resources.FeatureAgesTitlte),
            Content = this.ConvertAgeToString(item.Age),
            Attributes = new List<string>() { "age" }
          });
        // The hair row is added when either the style or the color list is present, so it may
        // carry content, colors, or both.
        if (peopleAttributeSettings.Any<AttributeSettingItem>((Func<AttributeSettingItem, bool>) (x => "hair".Equals(x.Name) && x.IsChecked)) && (!string.IsNullOrEmpty(item.HairStyle) || item.HairColors != null))
        {
          DetailPeopleMatchingItem hairItem = new DetailPeopleMatchingItem();
          hairItem.Title = string.Format("{0}:", (object) Resources.Hair);
          if (!string.IsNullOrEmpty(item.HairStyle))
          {
            string hairStyle = string.Empty;
            // An unrecognized style leaves the content empty, but the hair_style tag is still
            // added.
            switch (item.HairStyle)
            {
              case "long-hair":
                hairStyle = Resources.LongHair;
                break;
              case "short-hair":
                hairStyle = Resources.ShortHair;
                break;
            }
            hairItem.Content = hairStyle;
            hairItem.Attributes.Add("hair_style");
          }
          if (item.HairColors != null)
          {
            List<ColorContentItem> source = new List<ColorContentItem>();
            // Only the exact text "yes" counts as exclude, and that flag is applied both to every
            // color chip and to the row itself.
            bool isExcludeSelect = "yes".Equals(item.ExcludeHairColorSelect);
            // For example, hair colors ["gold","black","pink"] become ["black","gold"]. Pink is
            // not in the hair palette, and the output follows palette order.
            foreach (string colorName in this.GetHairColors(item.HairColors))
              source.Add(new ColorContentItem()
              {
                ColorName = Utilities.GetColorByName(colorName),
                IsExcludeColor = isExcludeSelect
              });
            if (isExcludeSelect)
            {
              hairItem.IsExcludedItem = true;
              hairItem.Attributes.Add("exclude_hair_color");
            }
            else
              hairItem.IsExcludedItem = false;
            // The hair_color tag is added whenever a color list exists, even if filtering left it
            // empty. ColorItems is set only when some colors remain.
            hairItem.Attributes.Add("hair_color");
            if (source.Any<ColorContentItem>())
              hairItem.ColorItems = new ObservableCollection<ColorContentItem>((IEnumerable<ColorContentItem>) source);
          }
          peopleMatching.Add(hairItem);
        }
        // The hat row is gated on the setting's IsVisible flag, whereas the other rows use
        // IsChecked.
        if (peopleAttributeSettings.Any<AttributeSettingItem>((Func<AttributeSettingItem, bool>) (x => "hat".Equals(x.Name) && x.IsVisible)) && !string.IsNullOrEmpty(item.HatType))
        {
          DetailPeopleMatchingItem hatItem = new DetailPeopleMatchingItem();
          hatItem.Title = string.Format("{0}:", (object) Resources.Hat);
          // The shared content variable carries over between sections, so it is reset before each
          // mapping.
          content = string.Empty;
          switch (item.HatType)
          {
            case "none":
              content = Resources.NoContent;
              break;
            case "yes":
              content = Resources.YesContent;
              break;
          }
          hatItem.Content = content;
          hatItem.Attributes.Add("hat");
          peopleMatching.Add(hatItem);
        }
        // Same pattern as hair, using the upper garment values and the eleven-color palette shared
        // with bottoms.
        if (peopleAttributeSettings.Any<AttributeSettingItem>((Func<AttributeSettingItem, bool>) (x => "top".Equals(x.Name) && x.IsChecked)) && (!string.IsNullOrEmpty(item.UpperGarment) || item.UpperColors != null))
        {
          DetailPeopleMatchingItem topItem = new DetailPeopleMatchingItem();
          topItem.Title = string.Format("{0}:", (object) Resources.Top);
          if (!string.IsNullOrEmpty(item.UpperGarment))
          {
            content = string.Empty;
            // Only the two sleeve values are mapped; other garment text gives empty content while
            // still adding the upper_garment tag.
            switch (item.UpperGarment)
            {
              case "short-sleeves":
                content = Resources.ShortSleeves;
                break;
              case "long-sleeves":
                content = Resources.LongSleeves;
                break;
            }
            topItem.Content = content;
            topItem.Attributes.Add("upper_garment");
          }
          if (item.UpperColors != null)
          {
            List<ColorContentItem> source = new List<ColorContentItem>();
            bool isExcludeSelect = "yes".Equals(item.ExcludeUpperColorSelect);
            foreach (string colorName in this.GetUpperLowerColors(item.UpperColors))
              source.Add(new ColorContentItem()
              {
                ColorName = Utilities.GetColorByName(colorName),
                IsExcludeColor = isExcludeSelect
              });
            if (isExcludeSelect)
            {
              topItem.IsExcludedItem = true;
              topItem.Attributes.Add("exclude_upper_color");
            }
            else
              topItem.IsExcludedItem = false;
            topItem.Attributes.Add("upper_color");
            if (source.Count > 0)
              topItem.ColorItems = new ObservableCollection<ColorContentItem>((IEnumerable<ColorContentItem>) source);
          }
          peopleMatching.Add(topItem);
        }
        // Same pattern as the top row, with "short" and "long" as the recognized lower garment
        // values.
        if (peopleAttributeSettings.Any<AttributeSettingItem>((Func<AttributeSettingItem, bool>) (x => "bottom".Equals(x.Name) && x.IsChecked)) && (!string.IsNullOrEmpty(item.LowerGarment) || item.LowerColors != null))
        {
          DetailPeopleMatchingItem bottomItem = new DetailPeopleMatchingItem();
          bottomItem.Title = string.Format("{0}:", (object) Resources.FeatureBottoms);
          if (!string.IsNullOrEmpty(item.LowerGarment))
          {
            content = string.Empty;
            switch (item.LowerGarment)
            {
              case "short":
                content = Resources.ShortLower;
                break;
              case "long":
                content = Resources.LongLower;
                break;
            }
            bottomItem.Content = content;
            bottomItem.Attributes.Add("lower_garment");
          }
          if (item.LowerColors != null)
          {
            List<ColorContentItem> source = new List<ColorContentItem>();
            bool isExcludeSelect = "yes".Equals(item.ExcludeLowerColorSelect);
            foreach (string colorName in this.GetUpperLowerColors(item.LowerColors))
              source.Add(new ColorContentItem()
              {
                ColorName = Utilities.GetColorByName(colorName),
                IsExcludeColor = isExcludeSelect
              });
            if (isExcludeSelect)
            {
              bottomItem.IsExcludedItem = true;
              bottomItem.Attributes.Add("exclude_lower_color");
            }
            else
              bottomItem.IsExcludedItem = false;
            bottomItem.Attributes.Add("lower_color");
            if (source.Count > 0)
              bottomItem.ColorItems = new ObservableCollection<ColorContentItem>((IEnumerable<ColorContentItem>) source);
          }
          peopleMatching.Add(bottomItem);
        }
        // Unlike the hat row, sunglasses and beard rows are added only when the value maps to yes
        // or none. Any other value leaves content empty, and the row is skipped.
        content = string.Empty;
        if (peopleAttributeSettings.Any<AttributeSettingItem>((Func<AttributeSettingItem, bool>) (x => "sunglasses".Equals(x.Name) && x.IsChecked)) && !string.IsNullOrEmpty(item.Sunglasses))
        {
          switch (item.Sunglasses)
          {
            case "none":
              content = Resources.NoContent;
              break;
            case "yes":
              content = Resources.YesContent;
              break;
          }
          if (!string.IsNullOrEmpty(content))
            peopleMatching.Add(new DetailPeopleMatchingItem()
            {
              Title = string.Format("{0}:", (object) Resources.SunGlasses),
              Content = content,
              Attributes = new List<string>() { "sunglasses" }
            });
        }
        if (peopleAttributeSettings.Any<AttributeSettingItem>((Func<AttributeSettingItem, bool>) (x => "beard".Equals(x.Name) && x.IsChecked)) && !string.IsNullOrEmpty(item.Beard))
        {
          content = string.Empty;
          switch (item.Beard)
          {
            case "none":
              content = Resources.NoContent;
              break;
            case "yes":
              content = Resources.YesContent;
              break;
          }
          if (!string.IsNullOrEmpty(content))
            peopleMatching.Add(new DetailPeopleMatchingItem()
            {
              Title = string.Format("{0}:", (object) Resources.Beard),
              Content = content,
              Attributes = new List<string>() { "beard" }
            });
        }
        if (peopleAttributeSettings.Any<AttributeSettingItem>((Func<AttributeSettingItem, bool>) (x => "mask".Equals(x.Name) && x.IsChecked)) && !string.IsNullOrEmpty(item.FaceMask))
        {
          content = string.Empty;
          // The values white, black and yes all display as yes. The row is added even when the
          // value is unrecognized, and in that case its content is empty.
          switch (item.FaceMask)
          {
            case "white":
            case "black":
            case "yes":
              content = Resources.YesContent;
              break;
            case "none":
              content = Resources.NoContent;
              break;
          }
          peopleMatching.Add(new DetailPeopleMatchingItem()
          {
            Title = string.Format("{0}:", (object) Resources.Mask),
            Content = content,
            Attributes = new List<string>() { "face_mask" }
          });
        }
        // The bag has a single color string rather than a list. Its color is not filtered through
        // a palette, so any non-empty value becomes a chip.
        if (peopleAttributeSettings.Any<AttributeSettingItem>((Func<AttributeSettingItem, bool>) (x => "bag".Equals(x.Name) && x.IsChecked)) && (!string.IsNullOrEmpty(item.Bag) || !string.IsNullOrEmpty(item.BagColor)))
        {
          DetailPeopleMatchingItem bagItem = new DetailPeopleMatchingItem();
          bagItem.Title = string.Format("{0}:", (object) Resources.Bag);
          List<ColorContentItem> source = new List<ColorContentItem>();
          bool isExcludeSelect = "yes".Equals(item.ExcludeBagColorSelect);
          if (!string.IsNullOrEmpty(item.Bag))
          {
            content = string.Empty;
            switch (item.Bag)
            {
              // A bag marked yes uses the DisplayTextYes resource, whereas the other yes/none rows
              // use YesContent.
              case "yes":
                content = Resources.DisplayTextYes;
                break;
              case "none":
                content = Resources.NoContent;
                break;
            }
            bagItem.Content = content;
            bagItem.Attributes.Add("bag");
          }
          if (!string.IsNullOrEmpty(item.BagColor))
          {
            source.Add(new ColorContentItem()
            {
              ColorName = Utilities.GetColorByName(item.BagColor),
              IsExcludeColor = isExcludeSelect
            });
            bagItem.Attributes.Add("bag_color");
            if ("yes".Equals(item.ExcludeBagColorSelect))
            {
              bagItem.IsExcludedItem = true;
              bagItem.Attributes.Add("exclude_bag_color_select");
            }
            else
              bagItem.IsExcludedItem = false;
            if (source.Count > 0)
              bagItem.ColorItems = new ObservableCollection<ColorContentItem>((IEnumerable<ColorContentItem>) source);
          }
          peopleMatching.Add(bagItem);
        }
        // The shoes row is driven only by the color list, filtered through the seven-color shoe
        // palette; there is no garment text.
        if (peopleAttributeSettings.Any<AttributeSettingItem>((Func<AttributeSettingItem, bool>) (x => "shoes".Equals(x.Name) && x.IsChecked)) && item.ShoesColors != null)
        {
          DetailPeopleMatchingItem shoesItem = new DetailPeopleMatchingItem();
          shoesItem.Title = string.Format("{0}:", (object) Resources.Shoes);
          List<ColorContentItem> source = new List<ColorContentItem>();
          bool isExcludeSelect = "yes".Equals(item.ExcludeShoesColorSelect);
          foreach (string colorName in this.GetShoesColors(item.ShoesColors))
            source.Add(new ColorContentItem()
            {
              ColorName = Utilities.GetColorByName(colorName),
              IsExcludeColor = isExcludeSelect
            });
          if (isExcludeSelect)
          {
            shoesItem.IsExcludedItem = true;
            shoesItem.Attributes.Add("exclude_shoes_color_select");
          }
          else
            shoesItem.IsExcludedItem = false;
          shoesItem.Attributes.Add("shoes_color");
          if (source.Count > 0)
            shoesItem.ColorItems = new ObservableCollection<ColorContentItem>((IEnumerable<ColorContentItem>) source);
          peopleMatching.Add(shoesItem);
        }
        if (peopleAttributeSettings.Any<AttributeSettingItem>((Func<AttributeSettingItem, bool>) (x => "movingdirection".Equals(x.Name) && x.IsChecked)) && item.DirectionItems != null && item.DirectionItems.Any<string>())
        {
          // Translated directions are joined with commas, for example two values give
          // "word1,word2". The row's Attributes refers to the item's own DirectionItems list.
          string str = string.Join(",", item.DirectionItems.Select<string, string>((Func<string, string>) (x => Utilities.GetDirectionTranslationWord(x))));
          peopleMatching.Add(new DetailPeopleMatchingItem()
          {
            Title = string.Format("{0}:", (object) Resources.Direction),
            Content = str,
            Attributes = item.DirectionItems
          });
        }
      }
    }
    catch (Exception ex)
    {
      Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
      // Callers get null rather than the rows built before the failure.
      peopleMatching = (ObservableCollection<DetailPeopleMatchingItem>) null;
    }
    return peopleMatching;
  }

  /// <summary>
  /// Re-registers the item handlers, then rebuilds bitmaps only for items that have saved base64
  /// text but no bitmap, leaving existing bitmaps untouched.
  /// </summary>
  public void InitPeopleAlarmEventPastEventTab()
  {
    this.AddHandlerForAlarmEventItem();
    if (this.AlarmEventList == null)
      return;
    foreach (AlarmEventItem alarmEvent in (Collection<AlarmEventItem>) this.AlarmEventList)
    {
      if (!string.IsNullOrEmpty(alarmEvent.base64Watchlist) && alarmEvent.BitmapWatchlistItem == null)
        alarmEvent.BitmapWatchlistItem = BaseViewModel.Base64ToImage(alarmEvent.base64Watchlist);
    }
  }

  public void RestorePresetPeopleSearch(AlarmPresetData presetData)
  {
    // Passes the saved matching list IDs to the inherited selection logic, which applies them to
    // the current items.
    this.PresetFilterItemSelectionChanged(presetData.PeopleAlarmPreset.MatchingListID);
  }

  /// <summary>
  /// Replaces the preset's matching list IDs with the IDs of the checked items. If AlarmEventList
  /// is null or empty, the preset gets an empty list.
  /// </summary>
  public void AddNewPresetAlarmPeopleSearch(AlarmPresetData alarmPresetData)
  {
    List<string> stringList = new List<string>();
    if (this.AlarmEventList != null && this.AlarmEventList.Count > 0)
    {
      // Clearing the old list before it is replaced also empties it for anything else that still
      // holds that same list object.
      alarmPresetData.PeopleAlarmPreset.MatchingListID.Clear();
      foreach (AlarmEventItem alarmEventItem in this.AlarmEventList.Where<AlarmEventItem>((Func<AlarmEventItem, bool>) (a => a.IsCheckedEvent)).ToList<AlarmEventItem>())
        stringList.Add(alarmEventItem.MatchingListId);
    }
    alarmPresetData.PeopleAlarmPreset.MatchingListID = stringList;
  }

  /// <summary>
  /// Builds a comma-separated list of event names for the preset's saved IDs. The flag is set to
  /// true when a saved ID matches no current item, and it is never reset to false here. With no
  /// events, the result is an empty string and the flag is left unchanged.
  /// </summary>
  internal string SetTooltipAlarmPeoplePresetSetting(
    PeopleAlarmItemPreset peopleAlarmPreset,
    ref bool peopleAlarmConfigurationHasChanged)
  {
    List<string> stringList = new List<string>();
    if (this.AlarmEventList != null && this.AlarmEventList.Count > 0)
    {
      foreach (string matchingListID in peopleAlarmPreset.MatchingListID)
      {
        if (this.AlarmEventList.FirstOrDefault<AlarmEventItem>((Func<AlarmEventItem, bool>) (x => x.MatchingListId == matchingListID)) == null)
          peopleAlarmConfigurationHasChanged = true;
        // Every item with a matching ID contributes its name. If two servers return the same ID,
        // that name appears twice in the text.
        foreach (AlarmEventItem alarmEvent in (Collection<AlarmEventItem>) this.AlarmEventList)
        {
          if (matchingListID == alarmEvent.MatchingListId)
            stringList.Add(alarmEvent.EventItemName);
        }
      }
    }
    return string.Join(", ", (IEnumerable<string>) stringList);
  }

  /// <summary>
  /// Keeps only the hair palette colors that appear in the input, in palette order and at most once
  /// each. The comparison is case-sensitive against the names produced by ColorValue ToString. Null
  /// input gives null.
  /// </summary>
  private List<string> GetHairColors(List<string> hairColors)
  {
    List<string> result;
    try
    {
      if (hairColors == null)
      {
        result = (List<string>) null;
      }
      else
      {
        result = new List<string>((IEnumerable<string>) new string[5]
        {
          Constants.ColorValue.black.ToString(),
          Constants.ColorValue.gray.ToString(),
          Constants.ColorValue.white.ToString(),
          Constants.ColorValue.brown.ToString(),
          Constants.ColorValue.gold.ToString()
        }).Where<string>((Func<string, bool>) (x => hairColors.Any<string>((Func<string, bool>) (c => x.Equals(c))))).ToList<string>();
      }
    }
    catch (Exception ex)
    {
      Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
      result = (List<string>) null;
    }
    return result;
  }

  /// <summary>
  /// Same filter as the hair palette, using the seven shoe colors. For example,
  /// ["red","black","red"] gives ["black","red"].
  /// </summary>
  private List<string> GetShoesColors(List<string> shoesColors)
  {
    List<string> result;
    try
    {
      if (shoesColors == null)
      {
        result = (List<string>) null;
      }
      else
      {
        result = new List<string>((IEnumerable<string>) new string[7]
        {
          Constants.ColorValue.black.ToString(),
          Constants.ColorValue.white.ToString(),
          Constants.ColorValue.brown.ToString(),
          Constants.ColorValue.yellow.ToString(),
          Constants.ColorValue.green.ToString(),
          Constants.ColorValue.blue.ToString(),
          Constants.ColorValue.red.ToString()
        }).Where<string>((Func<string, bool>) (x => shoesColors.Any<string>((Func<string, bool>) (c => x.Equals(c))))).ToList<string>();
      }
    }
    catch (Exception ex)
    {
      Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
      result = (List<string>) null;
    }
    return result;
  }

  /// <summary>
  /// Same filter with the eleven-color palette used for both tops and bottoms; the parameter name
  /// notwithstanding, it serves lower colors too.
  /// </summary>
  private List<string> GetUpperLowerColors(List<string> upperColors)
  {
    List<string> upperLowerColors;
    try
    {
      if (upperColors == null)
      {
        upperLowerColors = (List<string>) null;
      }
      else
      {
        upperLowerColors = new List<string>((IEnumerable<string>) new string[11]
        {
          Constants.ColorValue.black.ToString(),
          Constants.ColorValue.gray.ToString(),
          Constants.ColorValue.white.ToString(),
          Constants.ColorValue.brown.ToString(),
          Constants.ColorValue.orange.ToString(),
          Constants.ColorValue.yellow.ToString(),
          Constants.ColorValue.green.ToString(),
          Constants.ColorValue.blue.ToString(),
          Constants.ColorValue.purple.ToString(),
          Constants.ColorValue.pink.ToString(),
          Constants.ColorValue.red.ToString()
        }).Where<string>((Func<string, bool>) (x => upperColors.Any<string>((Func<string, bool>) (c => x.Equals(c))))).ToList<string>();
      }
    }
    catch (Exception ex)
    {
      Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
      upperLowerColors = (List<string>) null;
    }
    return upperLowerColors;
  }
}
