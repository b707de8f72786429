/*
 * Builds the human-readable summary of the active search filter that goes into an HTML export, and
 * stores it in ExportHtmlFilter. CreateExportFilter picks either the latest-search preset or the
 * research preset. It then appends the date range, time slot, cameras and region of interest,
 * followed by one section per search type that IsShowFilter allows. LPR, OCR and container
 * sections are delegated to helpers that append to the same StringBuilder and return it. The
 * output mixes Environment.NewLine breaks with "&nbsp;" entities and image markup from
 * ReportUtils, so it is neither plain text nor pure HTML.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.ThumbnailSearchPlugin;
using DraroDex.Plugins.Logic.Common.ThumbnailSearchPlugin.Models;
using DraroDex.Plugins.Logic.Common.ThumbnailSearchPlugin.ViewModels.FreeText;
using DraroDex.Plugins.Logic.Common.ViewModels.FaceSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.VehicleSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.OCRSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.Container;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using Newtonsoft.Json.Linq;
using DraroDex.Plugins.Logic.Common.Models.Class.OCR;
using DraroDex.Plugins.Logic.Common.Models.Class.Container;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public partial class ThumbnailSearchViewModel : AIPluginViewModel
    {
        /// <summary>
        /// Fills ExportHtmlFilter with the filter summary; sections appear in a fixed order: date,
        /// time slot, cameras, region of interest, people, vehicle, free text, face, LPR, OCR,
        /// container. If no preset is found, the method returns early and the previous
        /// ExportHtmlFilter value is kept.
        /// </summary>
        public void CreateExportFilter()
        {
            const string separator = ": ";
            const string space = " ";
            // Three of these entities are prepended to each sub-item line so it is indented under
            // its section heading in the rendered export.
            const string htmlNbsp = "&nbsp;";
            var filterItem = new Models.PresetItemViewModel();

            // In normal mode the preset flagged as the latest search condition is used; in
            // research mode the dedicated research preset is used instead.
            if (!IsResearch)
            {
                filterItem = FilterSearchModel.PresetList.FirstOrDefault(x => x.IsLatestSearchCondition);
            }
            else
            {
                filterItem = FilterSearchModel.PresetItemResearchViewModel;
            }

            // FirstOrDefault yields null when no preset carries IsLatestSearchCondition, and the
            // research preset may also be unset; nothing is exported in that case.
            if (filterItem == null)
            {
                return;
            }

            var filterBuilder = new StringBuilder();

            filterBuilder.Append(Properties.Resources.DateTimeTitle);
            // For a quick search the stored date text is rebuilt from SelectedTimeRange up to the
            // current time. The rebuilt text is also written back into the preset, so later
            // readers of DateTimeSettingPresetItem see the refreshed range.
            if (IsQuickSearchDate)
            {   
                // The format combines the current culture's short date and long time patterns;
                // under en-US this gives "M/d/yyyy h:mm:ss tt". It is therefore not stable across
                // cultures.
                string dateTimeFormat = string.Intern($"{CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern} {CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern}");
                filterItem.DateTimeSettingPresetItem = string.Format(" {0} - {1}", Utilities.GetStartDateByTimeRange(SelectedTimeRange).ToString(dateTimeFormat), DateTime.Now.ToString(dateTimeFormat));
                filterBuilder.Append(filterItem.DateTimeSettingPresetItem);
            }
            else { 
                filterBuilder.Append(filterItem.DateTimeSettingPresetItem);
            }

            filterBuilder.Append(Environment.NewLine);
            filterBuilder.Append(Properties.Resources.TimeSlotDisplayText).Append(separator);
            filterBuilder.Append(filterItem.TimeSlotSettingPresetItem);
            filterBuilder.Append(Environment.NewLine);
            filterBuilder.Append(Properties.Resources.Cameras).Append(separator);
            filterBuilder.Append(filterItem.CameraSettingPresetItem);

            // Decides whether the region-of-interest line may appear. It stays true unless Face,
            // Vehicle and People are all off while at least one of LPR, OCR or Container is on.
            // Example: only LPR is on, so the inner test fails and isHasItem becomes false, which
            // hides the region line.
            var isHasItem = true;
                
            if (!FaceSearchModel.IsOnFilterItem && !VehicleSearchModel.IsOnFilterItem && !PeopleSearchModel.IsOnFilterItem)
            {
                if (!LPRSearchModel.IsOnFilterItem && !OCRSearchModel.IsOnFilterItem && !ContainerSearchModel.IsOnFilterItem)
                {
                    isHasItem = true;
                }
                else
                {
                    isHasItem = false;
                }
            }

            // IncludeCamera is compared to the exact, case-sensitive string "yes". Any other
            // value, including null, omits the region-of-interest line.
            if (filterItem.PresetData.IncludeCamera == "yes" && filterItem.IsShowRegionSetting && isHasItem)
            {
                filterBuilder.Append(Environment.NewLine);
                filterBuilder.Append(Properties.Resources.SectionRegionOfInterestTitle).Append(separator);
                filterBuilder.Append(filterItem.RegionOfInterestSettingPreset);
            }

            // The "People:" heading is written whenever IsShowFilter is true, even if the filter
            // control is off; in that case the heading appears with no sub-items.
            if (IsShowFilter(filterItem, Constants.SystemType.People))
            {
                filterBuilder.Append(Environment.NewLine);
                filterBuilder.Append(Properties.Resources.People).Append(separator);
                if (filterItem.PresetData.PeoplePreset.IsFilterControlTurnOn)
                {
                    filterBuilder.Append("\r\n");
                    // Attribute and free-text searches list every setting item; a photo search
                    // shows the thumbnail, the search type and at most one percentage item. Any
                    // other SearchType adds nothing after the line break.
                    switch (filterItem.PresetData.PeoplePreset.SearchType)
                    {
                        case SelectedTabPeopleSearch.PeopleAttribute:
                        case SelectedTabPeopleSearch.FreeText:
                            if (filterItem.PeoplePresetImageThumbnail != null)
                            {
                                // The thumbnail BitmapImage is PNG-encoded to Base64 and wrapped
                                // by ReportUtils into embeddable image markup; the cast requires
                                // the thumbnail to actually be a BitmapImage.
                                filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append(ReportUtils.CreateFaceFilterImage(Domain.Models.BaseViewModel.ToBase64String((BitmapImage)filterItem.PeoplePresetImageThumbnail, System.Drawing.Imaging.ImageFormat.Png)));
                            }
                            foreach (var settingPresetItem in filterItem.PeoplePresetSettingList)
                            {
                                filterBuilder.Append(Environment.NewLine);
                                // Items whose content has a '%' somewhere after its first
                                // character, for example "80%", where IndexOf returns 2, get the
                                // character with code 8206 placed between title and content. A
                                // leading '%' (index 0) or a missing '%' (index -1) takes the
                                // plain concatenation branch.
                                if (!string.IsNullOrEmpty(settingPresetItem.ContentText) && settingPresetItem.ContentText.IndexOf('%') > 0)
                                {
                                    filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append($"{settingPresetItem.Title}{Convert.ToChar(8206)}{settingPresetItem.ContentText}");
                                }
                                else
                                {
                                    filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append(settingPresetItem.Title).Append(settingPresetItem.ContentText);
                                }
                                // Colour swatches are appended on the same line as the item text,
                                // each followed by "&nbsp;". A single space separates them from
                                // the text only when ContentText is non-null; an empty string
                                // still gets the space.
                                if (settingPresetItem.ColorItems != null && settingPresetItem.ColorItems.Count > 0)
                                {
                                    var colorBuilder = new StringBuilder();
                                    if (settingPresetItem.ContentText != null)
                                    {
                                        colorBuilder.Append(space);
                                    }
                                    foreach (var colorContentItem in settingPresetItem.ColorItems)
                                    {
                                        colorBuilder.Append(ReportUtils.CreateHtmlImageColor(colorContentItem.ColorName, colorContentItem.IsExcludeColor, false)).Append(htmlNbsp);
                                    }
                                    filterBuilder.Append(colorBuilder.ToString());
                                }
                            }

                            break;
                        // Requires a non-empty SearchThumbnail string, but the image that is
                        // rendered is taken from PeoplePresetImageThumbnail. Both must be set, and
                        // the second must be a BitmapImage.
                        case SelectedTabPeopleSearch.PeoplePhoto:
                            if (!string.IsNullOrEmpty(filterItem.PresetData.PeoplePreset.SearchThumbnail))
                            {
                                filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append(ReportUtils.CreateFaceFilterImage(Domain.Models.BaseViewModel.ToBase64String((BitmapImage)filterItem.PeoplePresetImageThumbnail, System.Drawing.Imaging.ImageFormat.Png)));
                                filterBuilder.Append(Environment.NewLine);
                                filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append(Properties.Resources.DisplayTextPeopleSearchType + ": " + Properties.Resources.PhotoHeaderTabControl);
                                // Only the first setting item with a percentage value past index 0
                                // is shown for a photo search; all other items are left out.
                                var settingText = filterItem.PeoplePresetSettingList.FirstOrDefault(x => !string.IsNullOrEmpty(x.ContentText) && x.ContentText.IndexOf('%') > 0);
                                if (settingText != null)
                                {
                                    filterBuilder.Append(Environment.NewLine);
                                    filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append($"{settingText.Title}{Convert.ToChar(8206)}{settingText.ContentText}");
                                }
                            }
                            break;
                    }
                }
            }
            // The vehicle section mirrors the people attribute branch, but the thumbnail starts on
            // its own line and null or untitled setting items are skipped.
            if (IsShowFilter(filterItem, Constants.SystemType.Vehicle))
            {
                filterBuilder.Append(Environment.NewLine);
                filterBuilder.Append(Properties.Resources.Vehicle).Append(separator);
                if (filterItem.PresetData.VehiclePreset.IsFilterControlTurnOn)
                {
                    if (!string.IsNullOrEmpty(filterItem.PresetData.VehiclePreset.SearchThumbnail))
                    {
                        filterBuilder.Append(Environment.NewLine);
                        filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append(ReportUtils.CreateFaceFilterImage(Domain.Models.BaseViewModel.ToBase64String((BitmapImage)filterItem.VehiclePresetImageThumbnail, System.Drawing.Imaging.ImageFormat.Png)));
                    }
                    foreach (var settingPresetItem in filterItem.VehiclePresetSettingList)
                    {
                        // Skipping here prevents an empty indented line for placeholder entries.
                        // This check does not exist in the people and face loops.
                        if (settingPresetItem == null || string.IsNullOrEmpty(settingPresetItem.Title))
                        {
                            continue;
                        }
                        filterBuilder.Append(Environment.NewLine);
                        if (!string.IsNullOrEmpty(settingPresetItem.ContentText) && settingPresetItem.ContentText.IndexOf('%') > 0)
                        {
                            filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append($"{settingPresetItem.Title}{Convert.ToChar(8206)}{settingPresetItem.ContentText}");
                        }
                        else
                        {
                            filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append(settingPresetItem.Title).Append(settingPresetItem.ContentText);
                        }
                        if (settingPresetItem.ColorItems != null && settingPresetItem.ColorItems.Count > 0)
                        {
                            var colorBuilder = new StringBuilder();
                            if (settingPresetItem.ContentText != null)
                            {
                                colorBuilder.Append(space);
                            }
                            foreach (var colorContentItem in settingPresetItem.ColorItems)
                            {
                                colorBuilder.Append(ReportUtils.CreateHtmlImageColor(colorContentItem.ColorName, colorContentItem.IsExcludeColor, false)).Append(htmlNbsp);
                            }
                            filterBuilder.Append(colorBuilder.ToString());
                        }
                    }
                }
            }

            // Free-text criteria are exported only when the free-text search model is switched on,
            // in addition to the usual IsShowFilter check. Each item is preceded by two line
            // breaks, giving a blank line between entries.
            if (FreeTextSearchModel.IsOnFilterItem)
            {
                if (IsShowFilter(filterItem, Constants.SystemType.FreeText))
                {
                    filterBuilder.Append("\r\n");
                    filterBuilder.Append(Properties.Resources.Others).Append(separator);
                    if (filterItem.PresetData.FreeTextPreset.IsFilterControlTurnOn)
                    {
                        foreach (var settingPresetItem in filterItem.FreeTextPresetSettingList)
                        {
                            filterBuilder.Append("\r\n");
                            filterBuilder.Append("\r\n");
                            filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append(settingPresetItem.Title).Append(settingPresetItem.ContentText);
                        }
                    }
                }
            }
            // The face heading is always followed by a line break. With a thumbnail present
            // another break follows, so the image sits one blank line below "Face:". Face items
            // carry no colour swatches.
            if (IsShowFilter(filterItem, Constants.SystemType.Face))
            {
                filterBuilder.Append(Environment.NewLine);
                filterBuilder.Append(Properties.Resources.Face).Append(separator);
                filterBuilder.Append(Environment.NewLine);
                if (filterItem.PresetData.FacePreset.IsFilterControlTurnOn)
                {
                    if (!string.IsNullOrEmpty(filterItem.PresetData.FacePreset.SearchThumbnail))
                    {
                        filterBuilder.Append(Environment.NewLine);
                        filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append(ReportUtils.CreateFaceFilterImage(Domain.Models.BaseViewModel.ToBase64String((BitmapImage)filterItem.FacePresetImageThumbnail, System.Drawing.Imaging.ImageFormat.Png)));
                    }

                    // Unlike the people and vehicle lists, the face list is checked for null
                    // before it is enumerated.
                    if (filterItem.FacePresetSettingList != null && filterItem.FacePresetSettingList.Count > 0)
                    {
                        foreach (var settingPresetItem in filterItem.FacePresetSettingList)
                        {
                            filterBuilder.Append(Environment.NewLine);
                            if (!string.IsNullOrEmpty(settingPresetItem.ContentText) && settingPresetItem.ContentText.IndexOf('%') > 0)
                            {
                                filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append($"{settingPresetItem.Title}{Convert.ToChar(8206)}{settingPresetItem.ContentText}");
                            }
                            else
                            {
                                filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append(settingPresetItem.Title).Append(settingPresetItem.ContentText);
                            }
                        }
                    }
                }
            }

            if (IsShowFilter(filterItem, Constants.SystemType.LPR))
            {
                filterBuilder.Append(Environment.NewLine);
                filterBuilder.Append(Properties.Resources.LPRTitle).Append(separator);
                // The helper appends to and returns the same builder instance, so the reassignment
                // keeps the reference unchanged.
                filterBuilder = GetFilterExportLPR(filterBuilder, filterItem);
            }

            // ocr
            if (IsShowFilter(filterItem, Constants.SystemType.Genesis))
            {
                filterBuilder.Append(Environment.NewLine);
                // The OCR heading comes from the current user's configured display name rather
                // than a resource string.
                filterBuilder.Append(DraroDexFactory.CurrentUser.OCRFilterDisplayName).Append(separator);
                filterBuilder = GetFilterExportOCR(filterBuilder, filterItem);
            }

            // Container
            if (IsShowFilter(filterItem, Constants.SystemType.Container))
            {
                filterBuilder.Append(Environment.NewLine);
                // TrimEnd strips trailing whitespace from the resource text so the separator
                // follows the word directly.
                filterBuilder.Append(Properties.Resources.Container.TrimEnd()).Append(separator);
                filterBuilder = GetFilterExportContainer(filterBuilder, filterItem);
            }

            // The assembled text replaces whatever ExportHtmlFilter held before; nothing is
            // appended to the earlier value.
            ExportHtmlFilter = filterBuilder.ToString();
        }

        /// <summary>
        /// Appends one indented line per non-empty container field and returns the builder it was
        /// given. Unlike the OCR and LPR helpers, it does not check IsFilterControlTurnOn; a
        /// non-null ContainerPreset is enough.
        /// </summary>
        private StringBuilder GetFilterExportContainer(StringBuilder filterBuilder, Models.PresetItemViewModel filterExportItem)
        {
            if (filterExportItem.PresetData.ContainerPreset != null)
            {
                const string htmlNbsp = "&nbsp;";
                var containerItemPreset = filterExportItem.PresetData.ContainerPreset;
                filterBuilder.Append(Environment.NewLine);
                // AppendLine(Environment.NewLine) writes two line breaks, so the container code is
                // followed by a blank line before the next field.
                if (!string.IsNullOrEmpty(containerItemPreset.ContainerCode)) filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append(Properties.Resources.ContainerCodeTitle + ": ").Append(containerItemPreset.ContainerCode).AppendLine(Environment.NewLine);
                if (!string.IsNullOrEmpty(containerItemPreset.SizeCode)) filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append(Properties.Resources.SizeCodeTitle + ": ").Append(containerItemPreset.SizeCode).Append(Environment.NewLine);
                // Country, city and company lines are gated on the code being non-empty, but they
                // display the matching name property; a code with an empty name yields a title
                // with no value.
                if (!string.IsNullOrEmpty(containerItemPreset.CountryCode)) filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append(Properties.Resources.ContainerOwnerCountryTitle + ": ").Append(containerItemPreset.CountryName).Append(Environment.NewLine);
                if (!string.IsNullOrEmpty(containerItemPreset.CityCode)) filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append(Properties.Resources.ContainerOwnerCityTitle + ": ").Append(containerItemPreset.CityName).Append(Environment.NewLine);
                if (!string.IsNullOrEmpty(containerItemPreset.CompanyCode)) filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append(Properties.Resources.ContainerOwnerCompanyTitle + ": ").Append(containerItemPreset.CompanyName).Append(Environment.NewLine);
       
                // The colour-only flag is shown as a fixed "additional filter" line instead of as
                // a raw boolean.
                if (containerItemPreset.IsColorImageOnly) filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append(Properties.Resources.AdditionalFilterTitle + ": ").Append(Properties.Resources.DisplayTextWithColorImageOnly).Append(Environment.NewLine);
 
            }

            return filterBuilder;
        }

        /// <summary>
        /// Appends the OCR code and the colour-only flag when the OCR preset exists and its filter
        /// control is on; otherwise the builder is returned untouched. The label for the code also
        /// comes from the current user's display name.
        /// </summary>
        private StringBuilder GetFilterExportOCR(StringBuilder filterBuilder, Models.PresetItemViewModel filterExportItem)
        {
            if (filterExportItem.PresetData.OCRPreset != null && filterExportItem.PresetData.OCRPreset.IsFilterControlTurnOn)
            {
                var ocrItemPreset = filterExportItem.PresetData.OCRPreset;
                const string htmlNbsp = "&nbsp;";
                filterBuilder.Append(Environment.NewLine);
                if (!string.IsNullOrEmpty(ocrItemPreset.OCRCode)) filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append(DraroDexFactory.CurrentUser.OCRCodeDisplayName + ": ").Append(ocrItemPreset.OCRCode).Append(Environment.NewLine);
                if (ocrItemPreset.IsColorImageOnly) filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append(Properties.Resources.AdditionalFilterTitle + ": ").Append(Properties.Resources.DisplayTextWithColorImageOnly).Append(Environment.NewLine);
            }

            return filterBuilder;
        }

        /// <summary>
        /// Renders the LPR preset as indented lines in this order: plate, country or country/state,
        /// direction, vehicle type, colours, brand, model and colour-only flag. It does nothing
        /// unless the preset exists, its filter control is on and LPRItems is non-null. Free-text
        /// values are looked up by KeyValue, and when a key repeats only the first match is used.
        /// </summary>
        private StringBuilder GetFilterExportLPR(StringBuilder filterBuilder, Models.PresetItemViewModel filterExportItem)
        {
            if (filterExportItem.PresetData.LPRPreset != null && filterExportItem.PresetData.LPRPreset.IsFilterControlTurnOn && filterExportItem.PresetData.LPRPreset.LPRItems != null)
            {
                const string htmlNbsp = "&nbsp;";
                filterBuilder.Append(Environment.NewLine);
                var lprPreset = filterExportItem.PresetData.LPRPreset;
                var licenseplate =
                    lprPreset.LPRItems.Where(x => (x.KeyValue == "licenseplate")).FirstOrDefault();

                if (licenseplate != null)
                {
                    filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append(Properties.Resources.LicensePlateTitle + ": ").Append(licenseplate.ValueText).Append(Environment.NewLine);
                }

                var country =
                    lprPreset.LPRItems.Where(x => (x.KeyValue == "country_code")).FirstOrDefault();

                if (country != null)
                {

                    // The state is looked up only once a country exists, and shown only when the
                    // lower-cased country text appears in AppConstant.CountryNameSupport. For
                    // example, country "X" with state "Y" renders as "X/ Y". Otherwise just the
                    // country is shown, with no state. The country's ValueText must be non-null
                    // for ToLower.
                    var state =
                   lprPreset.LPRItems.Where(x => (x.KeyValue == "issuing_entity")).FirstOrDefault();

                    if (AppConstant.CountryNameSupport.Any(x=> x.Equals(country.ValueText.ToLower())) && state != null)
                    {
                        filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append(Properties.Resources.CountryState + ": ").Append(country.ValueText + "/ " + state.ValueText).Append(Environment.NewLine);
                    } 
                    else
                    {
                        filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append(Properties.Resources.LPRCountryTitle + ": ").Append(country.ValueText).Append(Environment.NewLine);
                    }
                }

                // Known direction keys map to localized labels and unknown keys are dropped
                // silently. The direction line is still written when SelectedDirections has
                // entries, even if none of them map, which leaves an empty value after the title.
                if (lprPreset.SelectedDirections != null && lprPreset.SelectedDirections.Any())
                {
                    var arry = new List<string>();
                    foreach (var item in lprPreset.SelectedDirections)
                    {
                        switch (item)
                        {
                            case "towards":
                                arry.Add(Properties.Resources.LPRTowardsIn);
                                break;
                            case "away":
                                arry.Add(Properties.Resources.LPRAwayOut);
                                break;
                            case "stopped":
                                arry.Add(Properties.Resources.LPRStopped);
                                break;
                        }
                    }

                    filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append(Properties.Resources.LPRDirectionTitle + ": ").Append(string.Join(", ", arry)).Append(Environment.NewLine);
                }

                // Vehicle type keys are matched case-sensitively against fixed lowercase strings.
                // Unlike directions, the line is written only if at least one key mapped, so
                // ["boat"] produces nothing.
                if (lprPreset.SelectedItems != null)
                {
                    var items = new List<string>();
                    foreach (var item in lprPreset.SelectedItems)
                    {
                        switch (item)
                        {
                            case "car":
                                items.Add(Properties.Resources.VehicleCarName);
                                break;
                            case "van":
                                items.Add(Properties.Resources.VanVehicleName);
                                break;
                            case "mini-van":
                                items.Add(Properties.Resources.MiniVan);
                                break;
                            case "suv":
                                items.Add(Properties.Resources.VehicleSUVName);
                                break;
                            case "truck":
                                items.Add(Properties.Resources.VehicleTruckName);
                                break;
                            case "bus":
                                items.Add(Properties.Resources.VehicleBusName);
                                break;
                            case "pickup":
                                items.Add(Properties.Resources.VehiclePickUpTruckName);
                                break;
                            case "motorcycle":
                                items.Add(Properties.Resources.MotorcycleVehicleName);
                                break;
                        }
                    }

                    if (items.Count > 0)
                    {
                        filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append(Properties.Resources.VehicleType + ": ").Append(string.Join(", ", items)).Append(Environment.NewLine);
                    }
                }

                // Each colour key is passed through Utilities.FirstCharToUpper before being turned
                // into a swatch. The third argument is true here, whereas the people and vehicle
                // swatches pass false.
                if (lprPreset.SelectedItemColors != null && lprPreset.SelectedItemColors.Any())
                {
                    var colorBuilder = new StringBuilder("");
                    foreach (var item in lprPreset.SelectedItemColors)
                    {
                        colorBuilder.Append(ReportUtils.CreateHtmlImageColor(Utilities.FirstCharToUpper(item), false, true)).Append(htmlNbsp);
                    }

                    filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append(Properties.Resources.LPRVehicleColorTitle + ": ").Append(colorBuilder.ToString()).Append(Environment.NewLine);
                }

                var brand =
                    lprPreset.LPRItems.Where(x => (x.KeyValue == "vehicle_brand")).FirstOrDefault();
                if (brand != null)
                {
                    filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append(Properties.Resources.LPRVehicleBrandTitle + ": ").Append(brand.ValueText).Append(Environment.NewLine);
                }

                var model =
                    lprPreset.LPRItems.Where(x => (x.KeyValue == "vehicle_model")).FirstOrDefault();
                if (model != null)
                {
                    filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append(Properties.Resources.LPRVehicleModelTitle + ": ").Append(model.ValueText).Append(Environment.NewLine);
                }

                // ColorOnlyImage is a string flag compared against the exact, case-sensitive value
                // "yes".
                if (lprPreset.ColorOnlyImage == "yes")
                {
                    filterBuilder.Append(htmlNbsp).Append(htmlNbsp).Append(htmlNbsp).Append(Properties.Resources.AdditionalFilterTitle + ": ").Append(Properties.Resources.DisplayTextWithColorImageOnly).Append(Environment.NewLine);
                }
            }

            return filterBuilder;
        }

        /// <summary>
        /// A section is shown if the preset's matching IsShow…PresetSetting flag is set or its
        /// filter control is on; unlisted system types return false. Because of short-circuiting,
        /// the sub-preset is read only when the show flag is false, and it must then be non-null.
        /// </summary>
        private bool IsShowFilter(Models.PresetItemViewModel filterExportItem, Constants.SystemType systemType)
        {
            switch (systemType)
            {
                case Constants.SystemType.Face:
                    return filterExportItem.IsShowFacePresetSetting || filterExportItem.PresetData.FacePreset.IsFilterControlTurnOn;
                case Constants.SystemType.People:
                    return filterExportItem.IsShowPeoplePresetSetting || filterExportItem.PresetData.PeoplePreset.IsFilterControlTurnOn;
                case Constants.SystemType.Vehicle:
                    return filterExportItem.IsShowVehiclePresetSetting || filterExportItem.PresetData.VehiclePreset.IsFilterControlTurnOn;
                case Constants.SystemType.LPR:
                    return filterExportItem.IsShowLPRPresetSetting || filterExportItem.PresetData.LPRPreset.IsFilterControlTurnOn;
                // Genesis is the system type that maps to the OCR preset and its show flag.
                case Constants.SystemType.Genesis:
                    return filterExportItem.IsShowOCRPresetSetting || filterExportItem.PresetData.OCRPreset.IsFilterControlTurnOn;
                case Constants.SystemType.Container:
                    return filterExportItem.IsShowContainerPresetSetting || filterExportItem.PresetData.ContainerPreset.IsFilterControlTurnOn;
                case Constants.SystemType.FreeText:
                    return filterExportItem.IsShowFreeTextPresetSetting || filterExportItem.PresetData.FreeTextPreset.IsFilterControlTurnOn;
                default:
                    return false;
            }
        }
    }
}
