/*
 * Builds local-mode thumbnail result bodies. It loads the thumbnail image from disk and matches
 * the item to a locally held person, vehicle or face record, turning each attribute string into a
 * one-hot response entry. Search results are checked against the user's maximum result count; when
 * the limit is reached, a dialog on the UI thread asks whether to continue, and a yes wipes the
 * shown results and starts a new page of counting. Thumbnail lists are split into batches no
 * larger than the parallelism degree, capped at 100 items, with the overflow queued in
 * _PendingThumbnails. Cached batches are replayed only after the advanced thumbnail fetch has
 * finished.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request;
using DraroDex.Plugins.Logic.Common.Domain.Response;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.Properties;
using static DraroDex.Plugins.Logic.Common.Constants;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using Point = System.Windows.Point;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public partial class ThumbnailSearchViewModel : AIPluginViewModel, IDisposable
    {
        /// <summary>
        /// Returns null in two cases: when no search is running or it has been cancelled, and when
        /// any step throws. Otherwise it returns a response whose image and attributes are filled
        /// only where the file and a matching local record exist. The isThumbKeyPlate argument is
        /// not read here.
        /// </summary>
        private DetectInfoThumbnailResponse CreateResultBodyLocalMode(ThumbnailItemResult thumbnailItem, bool isThumbKeyPlate)
        {
            try
            {
                // A null token source is treated the same as a cancelled one, so this method only
                // produces results while a search is active.
                if (_CancelTokenSource == null || _CancelTokenSource.IsCancellationRequested)
                    return null;

                // Starts empty. An unknown SourceType, or one with no matching local record, still
                // returns this object, carrying at most the encoded image.
                var eachItem = new DetectInfoThumbnailResponse();

                // ThumbnailKey is used directly as a file path. It must be absolute, because new
                // Uri(string) throws UriFormatException on a relative path; that exception lands
                // in the catch below and makes the whole result null.
                if (File.Exists(thumbnailItem.ThumbnailKey))
                {
                    // The image is read from the file URI between BeginInit and EndInit, and is
                    // then passed straight to the Base64 encoder as JPEG.
                    BitmapImage resizedImage = new BitmapImage();
                    resizedImage.BeginInit();
                    resizedImage.UriSource = new Uri(thumbnailItem.ThumbnailKey);
                    resizedImage.EndInit();
                    // The image is stored as a Base64 string so it can sit in the response
                    // alongside the attribute fields. If the file is missing, ThumbnailImage keeps
                    // its default.
                    eachItem.ThumbnailImage = Utilities.ToBase64String(resizedImage, ImageFormat.Jpeg);
                }

                // SourceType is compared exactly, with case mattering, so "People" or "VEHICLE"
                // would fall through every case and return only the image.
                switch (thumbnailItem.SourceType)
                {
                    case "people":
                        // The local record is found by two keys together: the demo thumbnail file
                        // name and the camera ID. FirstOrDefault takes the first match if there
                        // are duplicates, and gives null when there is none. Records without
                        // GeneralInfo are skipped before either key is read.
                        var localPerson = DraroDexFactory.LocalThumbnail.LocalModePeople
                            .Where(x => x.GeneralInfo != null && x.GeneralInfo.ThumbnailFileName == thumbnailItem.DemoThumbFileName
                                        && x.GeneralInfo.CameraID == thumbnailItem.CameraId).FirstOrDefault();
                        // Every attribute block below reads localPerson.Attribute without a null
                        // check. A record with no Attribute throws, and the catch then turns the
                        // result into null.
                        if (localPerson != null)
                        {
                            //Age
                            if (localPerson.Attribute.Age != null)
                            {
                                // Each attribute follows the same pattern: one list holding one
                                // response object, in which the field for the recognized value is
                                // set to "1" and all other fields are left at their defaults. For
                                // example, an Age of "21-60" gives Ages = [ { Age2160 = "1" } ].
                                eachItem.Ages = new List<AgeThumbnailResponse>();
                                var age = new AgeThumbnailResponse();
                                // Values are lowercased before matching, so "Male" and "MALE"
                                // match alike. A value outside the listed cases, such as
                                // "unknown", still adds an entry with no field set.
                                switch (localPerson.Attribute.Age.ToLower())
                                {
                                    case "0-10":
                                        age.Age010 = "1";
                                        break;
                                    case "11-20":
                                        age.Age1120 = "1";
                                        break;
                                    case "21-60":
                                        age.Age2160 = "1";
                                        break;
                                    case "61+":
                                        age.Age61Plus = "1";
                                        break;
                                }
                                eachItem.Ages.Add(age);
                            }

                            //Gender
                            if (localPerson.Attribute.Gender != null)
                            {
                                // Only "male" and "female" set a field. Any other non-null gender
                                // still produces a one-item list with an empty entry.
                                eachItem.Genders = new List<GenderThumbnailResponse>();

                                var gender = new GenderThumbnailResponse();
                                switch (localPerson.Attribute.Gender.ToLower())
                                {
                                    case "male":
                                        gender.Male = "1";
                                        break;
                                    case "female":
                                        gender.Female = "1";
                                        break;
                                }
                                eachItem.Genders.Add(gender);
                            }

                            //HairStyle
                            if (localPerson.Attribute.HairStyle != null)
                            {
                                // The "hat" test is exact and runs before lowercasing. Only the
                                // literal value "hat" skips the HairStyles list entirely; any
                                // other casing of it reaches the switch, matches no case and adds
                                // an empty entry.
                                if (!localPerson.Attribute.HairStyle.Equals("hat"))
                                {
                                    eachItem.HairStyles = new List<HairStyleThumbnailResponse>();

                                    var hairStyle = new HairStyleThumbnailResponse();
                                    // Two values are recognized here, "long-hair" and
                                    // "short-hair", with the hyphen required.
                                    switch (localPerson.Attribute.HairStyle.ToLower())
                                    {
                                        case "long-hair":
                                            hairStyle.LongHair = "1";
                                            break;
                                        case "short-hair":
                                            hairStyle.ShortHair = "1";
                                            break;
                                    }
                                    eachItem.HairStyles.Add(hairStyle);
                                }
                            }

                            //HatType
                            if (localPerson.Attribute.HatStyle != null)
                            {
                                // Hat, sunglasses, face mask, beard and bag are yes/none flags.
                                // Each sets either None or Yes to "1", and an unrecognized value
                                // leaves both unset.
                                eachItem.HatTypes = new List<HatTypeThumbnailResponse>();
                                var hatType = new HatTypeThumbnailResponse();
                                switch (localPerson.Attribute.HatStyle.ToLower())
                                {
                                    case "none":
                                        hatType.None = "1";
                                        break;
                                    case "yes":
                                        hatType.Yes = "1";
                                        break;
                                }
                                eachItem.HatTypes.Add(hatType);
                            }

                            //HairColor
                            if (localPerson.Attribute.HairColor != null)
                            {
                                // Hair colors have five recognized values, which is a smaller set
                                // than the garment colors further down.
                                eachItem.HairColors = new List<HairColorThumbnailResponse>();

                                var hairColor = new HairColorThumbnailResponse();
                                switch (localPerson.Attribute.HairColor.ToLower())
                                {
                                    case "black":
                                        hairColor.Black = "1";
                                        break;
                                    case "gold":
                                        hairColor.Gold = "1";
                                        break;
                                    case "brown":
                                        hairColor.Brown = "1";
                                        break;
                                    case "gray":
                                        hairColor.Gray = "1";
                                        break;
                                    case "white":
                                        hairColor.White = "1";
                                        break;
                                }
                                eachItem.HairColors.Add(hairColor);
                            }

                            //UpperGarment
                            if (localPerson.Attribute.UpperGarment != null)
                            {
                                // Upper garments are matched on "long-sleeves" and
                                // "short-sleeves". Lower garments use plain "long" and "short".
                                eachItem.UpperGarments = new List<UpperGarmentThumbnailResponse>();

                                var upperGar = new UpperGarmentThumbnailResponse();
                                switch (localPerson.Attribute.UpperGarment.ToLower())
                                {
                                    case "long-sleeves":
                                        upperGar.LongSleeves = "1";
                                        break;
                                    case "short-sleeves":
                                        upperGar.ShortSleeves = "1";
                                        break;
                                }
                                eachItem.UpperGarments.Add(upperGar);
                            }

                            //UpperColor
                            if (localPerson.Attribute.UpperColor != null)
                            {
                                // Upper and lower garment colors each accept the same eleven
                                // values. Bag colors have no gray and accept ten; vehicle colors
                                // have no orange and accept ten; shoe colors accept seven.
                                eachItem.UpperColors = new List<UpperColorThumbnailResponse>();

                                var upperColor = new UpperColorThumbnailResponse();
                                switch (localPerson.Attribute.UpperColor.ToLower())
                                {
                                    case "black":
                                        upperColor.Black = "1";
                                        break;
                                    case "brown":
                                        upperColor.Brown = "1";
                                        break;
                                    case "white":
                                        upperColor.White = "1";
                                        break;
                                    case "gray":
                                        upperColor.Gray = "1";
                                        break;
                                    case "green":
                                        upperColor.Green = "1";
                                        break;
                                    case "red":
                                        upperColor.Red = "1";
                                        break;
                                    case "blue":
                                        upperColor.Blue = "1";
                                        break;
                                    case "yellow":
                                        upperColor.Yellow = "1";
                                        break;
                                    case "orange":
                                        upperColor.Orange = "1";
                                        break;
                                    case "purple":
                                        upperColor.Purple = "1";
                                        break;
                                    case "pink":
                                        upperColor.Pink = "1";
                                        break;
                                }
                                eachItem.UpperColors.Add(upperColor);
                            }

                            //LowerGarment
                            if (localPerson.Attribute.LowerGarment != null)
                            {
                                // The LongGarment or ShortGarment field is set from the lowered
                                // value. Anything else leaves both fields unset.
                                eachItem.LowerGarments = new List<LowerGarmentThumbnailResponse>();

                                var lowerGar = new LowerGarmentThumbnailResponse();

                                switch (localPerson.Attribute.LowerGarment.ToLower())
                                {
                                    case "long":
                                        lowerGar.LongGarment = "1";
                                        break;
                                    case "short":
                                        lowerGar.ShortGarment = "1";
                                        break;
                                }
                                eachItem.LowerGarments.Add(lowerGar);
                            }

                            //LowerColor
                            if (localPerson.Attribute.LowerColor != null)
                            {
                                // This is the same eleven-color switch as the upper color block,
                                // written into the LowerColor response type.
                                eachItem.LowerColors = new List<LowerColorThumbnailResponse>();

                                var lowerColor = new LowerColorThumbnailResponse();
                                switch (localPerson.Attribute.LowerColor.ToLower())
                                {
                                    case "black":
                                        lowerColor.Black = "1";
                                        break;
                                    case "brown":
                                        lowerColor.Brown = "1";
                                        break;
                                    case "white":
                                        lowerColor.White = "1";
                                        break;
                                    case "gray":
                                        lowerColor.Gray = "1";
                                        break;
                                    case "green":
                                        lowerColor.Green = "1";
                                        break;
                                    case "red":
                                        lowerColor.Red = "1";
                                        break;
                                    case "blue":
                                        lowerColor.Blue = "1";
                                        break;
                                    case "yellow":
                                        lowerColor.Yellow = "1";
                                        break;
                                    case "orange":
                                        lowerColor.Orange = "1";
                                        break;
                                    case "purple":
                                        lowerColor.Purple = "1";
                                        break;
                                    case "pink":
                                        lowerColor.Pink = "1";
                                        break;
                                }
                                eachItem.LowerColors.Add(lowerColor);
                            }

                            //Sunglasses
                            if (localPerson.Attribute.Sunglasses != null)
                            {
                                // Sunglasses is stored under a list property of the same name.
                                // Only "none" and "yes" set a field.
                                eachItem.Sunglasses = new List<SunglassesThumbnailResponse>();

                                var sunglasses = new SunglassesThumbnailResponse();
                                switch (localPerson.Attribute.Sunglasses.ToLower())
                                {
                                    case "none":
                                        sunglasses.None = "1";
                                        break;
                                    case "yes":
                                        sunglasses.Yes = "1";
                                        break;
                                }
                                eachItem.Sunglasses.Add(sunglasses);
                            }

                            //FaceMask
                            if (localPerson.Attribute.FaceMask != null)
                            {
                                // The face mask value maps into FaceMasksThumbnailResponse with
                                // the same none/yes rule.
                                eachItem.FaceMasks = new List<FaceMasksThumbnailResponse>();

                                var faceMasks = new FaceMasksThumbnailResponse();
                                switch (localPerson.Attribute.FaceMask.ToLower())
                                {
                                    case "none":
                                        faceMasks.None = "1";
                                        break;
                                    case "yes":
                                        faceMasks.Yes = "1";
                                        break;
                                }
                                eachItem.FaceMasks.Add(faceMasks);
                            }

                            //Beard
                            if (localPerson.Attribute.Beard != null)
                            {
                                // Beard follows the same none/yes mapping, kept in a one-element
                                // list.
                                eachItem.Beards = new List<BeardThumbnailResponse>();
                                var beard = new BeardThumbnailResponse();
                                switch (localPerson.Attribute.Beard.ToLower())
                                {
                                    case "none":
                                        beard.None = "1";
                                        break;
                                    case "yes":
                                        beard.Yes = "1";
                                        break;
                                }
                                eachItem.Beards.Add(beard);
                            }

                            //Bag
                            if (localPerson.Attribute.Bag != null)
                            {
                                // Bag presence is set here; bag color is handled separately below,
                                // and both can appear on the same result.
                                eachItem.Bags = new List<BagThumbnailResponse>();
                                var bag = new BagThumbnailResponse();
                                switch (localPerson.Attribute.Bag.ToLower())
                                {
                                    case "none":
                                        bag.None = "1";
                                        break;
                                    case "yes":
                                        bag.Yes = "1";
                                        break;
                                }
                                eachItem.Bags.Add(bag);
                            }

                            //BagColor
                            if (localPerson.Attribute.BagColor != null)
                            {
                                eachItem.BagColors = new List<BagColorThumbnailResponse>();

                                var bagColor = new BagColorThumbnailResponse();
                                // Gray is not among the bag cases, so a bag color of "gray" adds
                                // an entry with no color set.
                                switch (localPerson.Attribute.BagColor.ToLower())
                                {
                                    case "black":
                                        bagColor.Black = "1";
                                        break;
                                    case "brown":
                                        bagColor.Brown = "1";
                                        break;
                                    case "white":
                                        bagColor.White = "1";
                                        break;
                                    case "green":
                                        bagColor.Green = "1";
                                        break;
                                    case "red":
                                        bagColor.Red = "1";
                                        break;
                                    case "blue":
                                        bagColor.Blue = "1";
                                        break;
                                    case "yellow":
                                        bagColor.Yellow = "1";
                                        break;
                                    case "orange":
                                        bagColor.Orange = "1";
                                        break;
                                    case "purple":
                                        bagColor.Purple = "1";
                                        break;
                                    case "pink":
                                        bagColor.Pink = "1";
                                        break;
                                }
                                eachItem.BagColors.Add(bagColor);
                            }

                            //ShoesColor
                            if (localPerson.Attribute.ShoesColor != null)
                            {
                                eachItem.ShoesColors = new List<ShoesColorThumbnailResponse>();

                                var shoesColor = new ShoesColorThumbnailResponse();
                                // Shoe colors accept black, brown, white, green, red, blue and
                                // yellow. Gray, orange, purple and pink give an empty entry.
                                switch (localPerson.Attribute.ShoesColor.ToLower())
                                {
                                    case "black":
                                        shoesColor.Black = "1";
                                        break;
                                    case "brown":
                                        shoesColor.Brown = "1";
                                        break;
                                    case "white":
                                        shoesColor.White = "1";
                                        break;
                                    case "green":
                                        shoesColor.Green = "1";
                                        break;
                                    case "red":
                                        shoesColor.Red = "1";
                                        break;
                                    case "blue":
                                        shoesColor.Blue = "1";
                                        break;
                                    case "yellow":
                                        shoesColor.Yellow = "1";
                                        break;
                                }
                                eachItem.ShoesColors.Add(shoesColor);
                            }

                            // These three flags are set to "yes" for every matched person,
                            // whatever its attributes are.
                            eachItem.WholeBody = "yes";
                            eachItem.UpperBody = "yes";
                            eachItem.Face = "yes";

                            // Day/night and direction are copied as they stand. The lookup above
                            // already required GeneralInfo, so this check always passes for a
                            // found record.
                            if (localPerson.GeneralInfo != null)
                            {
                                eachItem.Daynight = localPerson.GeneralInfo.DayNight;
                                eachItem.Direction = localPerson.GeneralInfo.Direction;
                            }
                            // Likelihood is fixed at 1 for any matched local record. Unmatched
                            // items keep the default value of the response type.
                            eachItem.Likelihood = 1;
                        }
                        break;

                    case "vehicle":
                        // Vehicles are matched with the same file name and camera key pair as
                        // people, but against the local vehicle collection.
                        var localVehicle = DraroDexFactory.LocalThumbnail.LocalModeVehicles
                            .Where(x => x.GeneralInfo != null && x.GeneralInfo.ThumbnailFileName == thumbnailItem.DemoThumbFileName
                                        && x.GeneralInfo.CameraID == thumbnailItem.CameraId).FirstOrDefault();

                        if (localVehicle != null)
                        {
                            //VehicleType
                            if (localVehicle.Attribute.VehicleType != null)
                            {
                                // Seven body types are recognized. "two-wheels" needs its hyphen
                                // after lowercasing.
                                eachItem.VehicleTypes = new List<VehicleTypeThumbnailResponse>();

                                var vehicleType = new VehicleTypeThumbnailResponse();
                                switch (localVehicle.Attribute.VehicleType.ToLower())
                                {
                                    case "truck":
                                        vehicleType.Truck = "1";
                                        break;
                                    case "bus":
                                        vehicleType.Bus = "1";
                                        break;
                                    case "suv":
                                        vehicleType.Suv = "1";
                                        break;
                                    case "van":
                                        vehicleType.Van = "1";
                                        break;
                                    case "sedan":
                                        vehicleType.Sedan = "1";
                                        break;
                                    case "pickup":
                                        vehicleType.Pickup = "1";
                                        break;
                                    case "two-wheels":
                                        vehicleType.TwoWheels = "1";
                                        break;
                                }
                                eachItem.VehicleTypes.Add(vehicleType);
                            }

                            //VehicleColor
                            if (localVehicle.Attribute.VehicleColor != null)
                            {
                                eachItem.VehicleColors = new List<VehicleColorThumbnailResponse>();
                                var vehicleColor = new VehicleColorThumbnailResponse();
                                // Orange is not in this switch, so an "orange" vehicle produces an
                                // empty color entry.
                                switch (localVehicle.Attribute.VehicleColor.ToLower())
                                {
                                    case "black":
                                        vehicleColor.Black = "1";
                                        break;
                                    case "brown":
                                        vehicleColor.Brown = "1";
                                        break;
                                    case "white":
                                        vehicleColor.White = "1";
                                        break;
                                    case "gray":
                                        vehicleColor.Gray = "1";
                                        break;
                                    case "green":
                                        vehicleColor.Green = "1";
                                        break;
                                    case "red":
                                        vehicleColor.Red = "1";
                                        break;
                                    case "blue":
                                        vehicleColor.Blue = "1";
                                        break;
                                    case "yellow":
                                        vehicleColor.Yellow = "1";
                                        break;
                                    case "purple":
                                        vehicleColor.Purple = "1";
                                        break;
                                    case "pink":
                                        vehicleColor.Pink = "1";
                                        break;
                                }
                                eachItem.VehicleColors.Add(vehicleColor);
                            }

                            // This is the same day/night and direction copy as for people.
                            // Vehicles get no WholeBody, UpperBody or Face flags.
                            if (localVehicle.GeneralInfo != null)
                            {
                                eachItem.Daynight = localVehicle.GeneralInfo.DayNight;
                                eachItem.Direction = localVehicle.GeneralInfo.Direction;
                            }
                            eachItem.Likelihood = 1;
                        }
                        break;

                    case "face":
                        // A face match carries no attributes. Finding the record only sets
                        // Likelihood to 1.
                        var localFace = DraroDexFactory.LocalThumbnail.LocalModeFaces
                            .Where(x => x.GeneralInfo != null && x.GeneralInfo.ThumbnailFileName == thumbnailItem.DemoThumbFileName
                                        && x.GeneralInfo.CameraID == thumbnailItem.CameraId).FirstOrDefault();
                        if (localFace != null)
                        {
                            eachItem.Likelihood = 1;
                        }
                        break;
                    // "lpr" items get no attribute lookup, so their response holds only the image
                    // if the file exists.
                    case "lpr":
                        break;
                }
                // Callers receive a non-null object whenever the search was active and no
                // exception was thrown.
                return eachItem;
            }
            catch (Exception ex)
            {
                // Only the exception message and method name are logged, and null is returned.
                // Callers must treat null as "no result" both for cancellation and for failure.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        /// <summary>
        /// Returns true only when the limit was reached and the user declined to continue, meaning
        /// the caller should stop. It returns false when under the limit, after the user chose to
        /// continue, or on any exception.
        /// </summary>
        private bool CheckResultDataExceedMaxConfig()
        {
            try
            {
                // The limit is read from the current user only while the cached value is not
                // positive, so after the first read a later change to the user setting is not
                // picked up. A null MaxSearchResult throws on .Value and the method returns false.
                _NumberMaxResultConfig = _NumberMaxResultConfig > 0 ?
                    _NumberMaxResultConfig :
                    DraroDexFactory.CurrentUser.MaxSearchResult.Value;
                // This counts results beyond the pages already accepted. For example, a limit of
                // 500, _ResetCount of 1 and ResultCount of 1020 gives 1020 - 500 * 1 = 520.
                _RemainderNumber = ResultSearch.ResultCount - _NumberMaxResultConfig * _ResetCount;
                // The prompt appears either when the page is full (520 >= 500 in the example) or
                // when the exceeded flag is set and the user has not yet agreed to continue.
                if ((_ExceedSearchMaxConfig && !_IsContinueSearch) || _RemainderNumber >= _NumberMaxResultConfig)
                {
                    // Invoke is synchronous, so the dialog answer and all collection changes are
                    // finished before the return below reads _IsContinueSearch.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var textstr = string.Format(Resources.MaximumSearchResult, _NumberMaxResultConfig);
                        // A dismissed dialog gives null, which GetValueOrDefault turns into false,
                        // so it counts as declining.
                        _IsContinueSearch = MessageBoxHub.ShowDialog(textstr, string.Empty, MessageLayoutType.YesNoLayout, null, false, null, false, null).GetValueOrDefault();
                        if (_IsContinueSearch)
                        {
                            // The loading flag is raised while the old results are torn down. It
                            // is cleared again after this block on both the yes and the no path.
                            ResultSearch.IsLoadingSearchData = true;
                            // This carries the overflow into the new page. With the numbers above,
                            // 520 % 500 = 20.
                            _RemainderNumber %= _NumberMaxResultConfig;

                            _IsContinueSearchTimeline = true;

                            // Existing results are disposed before the collections are replaced,
                            // so the old items are released and not just dropped from view.
                            ResultSearch.DisposeAndClearSearchResults();

                            // New collection instances are assigned rather than cleared, so any
                            // binding to these properties sees a fresh list for the next page.
                            ResultSearch.ListThumbnailResult = new ObservableCollection<ThumbnailSearchItem>();
                            ResultSearch.ListFinalThumbnailResult = new ObservableCollection<ThumbnailModel>();
                            ResultSearch.ListTimeHeader = new ObservableCollection<TimeHeader>();

                            ScrollToTop = true;

                            // Incrementing the reset count moves the baseline for the next check.
                            // With a limit of 500 and _ResetCount at 2, the next prompt comes at
                            // 1500 results.
                            _ResetCount++;

                            // Memory is collected and the process working-set call is made right
                            // after the old results are released.
                            GC.Collect();
                            GC.SuppressFinalize(this);
                            Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
                        }
                        // The flag is lowered on both answers, so the view never stays in loading
                        // state after the dialog closes.
                        ResultSearch.IsLoadingSearchData = false;
                    });
                    // This inverts the user's choice: declining returns true (stop) and accepting
                    // returns false (keep going).
                    return !_IsContinueSearch;
                }
                // Under the limit, the scroll request is reset so that only a continued search
                // scrolls the view to the top.
                ScrollToTop = false;
                return false;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                // Failures are logged and treated as under the limit, so the search goes on.
                return false;
            }
        }

        /// <summary>
        /// Refreshes the camera list in the shared result state with the supported cameras.
        /// </summary>
        private void GetCameraSearchByTimeLine()
        {
            if (ResultSearch.ListCamera == null)
                ResultSearch.ListCamera = new ObservableCollection<AICameraInfo>();

            // The assignment replaces the collection whatever it held before, including the empty
            // one created just above.
            ResultSearch.ListCamera = GetSupportedCamera();
        }

        /// <summary>
        /// Splits the input into groups sized by the parallelism degree, covering at most the first
        /// 100 items. Every item after the hundredth is appended to the shared _PendingThumbnails
        /// list and is not put in any group.
        /// </summary>
        private List<List<ThumbnailItemResult>> SeparateListThumbnail(List<ThumbnailItemResult> inputList)
        {
            List<List<ThumbnailItemResult>> listResult = new List<List<ThumbnailItemResult>>();
            // A null input gives an empty list of groups and leaves _PendingThumbnails untouched.
            if (inputList == null)
            {
                return listResult;
            }

            // The degree is read on every call, so the group size follows whatever Utilities
            // reports at that moment.
            int MaxDegreeOfParallelThread = Utilities.GetMaxDegreeOfParallelThread();

            // A list that fits in one group is returned whole, even when it is empty. This
            // shortcut also skips the 100-item cap and the pending list.
            if (inputList.Count <= MaxDegreeOfParallelThread)
            {
                listResult.Add(inputList);
                return listResult;
            }

            List<ThumbnailItemResult> groupBuffer = new List<ThumbnailItemResult>();
            int itemCount = 0, totalItemCount = 0;
            foreach (var item in inputList)
            {
                // Example with a degree of 8 and 130 items. Items 1 to 96 fill twelve groups of 8,
                // and items 97 to 100 start a thirteenth group.
                if (itemCount < MaxDegreeOfParallelThread && totalItemCount < 100)
                {
                    groupBuffer.Add(item);
                    itemCount++;
                }
                else if(totalItemCount < 100)
                {
                    // The current group is full. It is closed, and a new one is started with this
                    // item so that the item is not lost.
                    listResult.Add(groupBuffer);
                    groupBuffer = new List<ThumbnailItemResult> { item };
                    itemCount = 1;
                }
                else if (totalItemCount == 100)
                {
                    // On the 101st item, the partial group (4 items in the example) is closed and
                    // the buffer is emptied. From this item on, everything goes to
                    // _PendingThumbnails, so 30 items end up pending.
                    listResult.Add(groupBuffer);
                    groupBuffer = new List<ThumbnailItemResult>();
                    _PendingThumbnails.Add(item);
                }
                else
                {
                    // Items after the 101st join the pending queue in input order.
                    _PendingThumbnails.Add(item);
                }
                totalItemCount++;
            }

            // The last partial group is added only while _PendingThumbnails is empty. Inputs of
            // 100 or fewer items reach this point with their final group still in the buffer.
            if (groupBuffer.Count > 0 && _PendingThumbnails.Count == 0)
            {
                listResult.Add(groupBuffer);
            }
            return listResult;
        }

        /// <summary>
        /// Blocks the calling thread until the advanced thumbnail fetch finishes, then pushes each
        /// cached batch into the result list. The token is checked only between batches, not during
        /// the wait.
        /// </summary>
        public void FillThumbnailFromCache(CancellationToken token)
        {
            // Polls every 500 ms, which means the loop never ends while the flag stays set.
            while(_IsGettingAdvancedThumbnail)
            {
                Thread.Sleep(500);
            }
            // Batches are replayed in the order the cache enumerates them. Cancelling stops before
            // the next batch, and batches already applied stay in place.
            foreach (var item in _LocalCacheThumbnails)
            {
                if(token.IsCancellationRequested)
                {
                    break;
                }
                // Empty batches are skipped, so the result counts are refreshed only after a batch
                // that actually added thumbnails.
                if (item.Count > 0)
                {
                    UpdateListThumbnail(token, item);
                    UpdateResultSearchContent(ResultSearch.ResultCount, ResultSearch.TotalDataResult);
                }
            }
        }
    }
}
