/*
 * Runs thumbnail searches against local sample data and fills the result view from search results.
 * SearchThumbnailLocalMode filters the four local collections (people, vehicles, faces, LPR) by
 * date and section criteria. It passes the survivors to SetLocalModeThumbnails, which rebuilds the
 * shared DraroDexFactory.ThumbnailItemResults list, and then sorts that list and returns one page
 * of 100. FillThumbnailFromSearchResult orders a result list, splits it into batches and fetches
 * thumbnails for each batch. Each batch goes to UpdateListThumbnail, which updates ResultSearch on
 * the dispatcher thread. The _IsGettingAdvancedThumbnail flag is true for as long as a fill runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request;
using DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.Models;
using Constants = DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public partial class ThumbnailSearchViewModel : AIPluginViewModel, IDisposable
    {
        /// <summary>
        /// SearchThumbnail Local Mode
        /// </summary>
        public List<ThumbnailItemResult> SearchThumbnailLocalMode(ThumbnailSearchRequest request)
        {
            // Collects only the items that survive every filter below; nothing else reaches the
            // shared result list.
            LocalModeThumbnail testModel = new LocalModeThumbnail();
            //Add for people
            foreach (var item in DraroDexFactory.LocalThumbnail.LocalModePeople)
            {
                // Date bounds are inclusive: an item is skipped only when strictly earlier than
                // DateFrom or strictly later than DateTo, so an item shot exactly at DateFrom is
                // kept. DateTime.Parse throws on a string it cannot read, and this method does not
                // catch it.
                if (!string.IsNullOrEmpty(request.DateFrom) && DateTime.Parse(item.GeneralInfo.ShotDateTime) < DateTime.Parse(request.DateFrom)) continue;
                if (!string.IsNullOrEmpty(request.DateTo) && DateTime.Parse(item.GeneralInfo.ShotDateTime) > DateTime.Parse(request.DateTo))
                    continue;
                // A person is skipped only when SectionPeople is set and one of its checks fails.
                // With SectionPeople null the inner test is false, so people pass whichever other
                // sections are set. Each list filter applies only when non-null, and a non-null
                // empty list contains nothing, so it drops every person. DayNight is compared
                // ignoring case. A non-empty FaceRecognition other than "yes" in any casing drops
                // all people.
                if ((request.SectionPeople == null && request.SectionVehicle == null && request.SectionFace == null && request.SectionLPR == null) || request.SectionPeople != null)
                    if ((request.SectionPeople != null &&
                         ((request.SectionPeople.Age != null && !request.SectionPeople.Age.Contains(item.Attribute.Age)) ||
                          (request.SectionPeople.Gender != null && !request.SectionPeople.Gender.Contains(item.Attribute.Gender)) ||
                          (request.SectionPeople.HairStyle != null && !request.SectionPeople.HairStyle.Contains(item.Attribute.HairStyle)) ||
                          (request.SectionPeople.HatTypes != null && !request.SectionPeople.HatTypes.Contains(item.Attribute.HatStyle)) ||
                          (request.SectionPeople.HairColor != null && !request.SectionPeople.HairColor.Contains(item.Attribute.HairColor)) ||
                          (request.SectionPeople.UpperGarment != null && !request.SectionPeople.UpperGarment.Contains(item.Attribute.UpperGarment)) ||
                          (request.SectionPeople.UpperColor != null && !request.SectionPeople.UpperColor.Contains(item.Attribute.UpperColor)) ||
                          (request.SectionPeople.LowerGarment != null && !request.SectionPeople.LowerGarment.Contains(item.Attribute.LowerGarment)) ||
                          (request.SectionPeople.LowerColor != null && !request.SectionPeople.LowerColor.Contains(item.Attribute.LowerColor)) ||
                          (request.SectionPeople.Sunglasses != null && !request.SectionPeople.Sunglasses.Contains(item.Attribute.Sunglasses)) ||
                          (request.SectionPeople.FaceMask != null && !request.SectionPeople.FaceMask.Contains(item.Attribute.FaceMask)) ||
                          (request.SectionPeople.Bread != null && !request.SectionPeople.Bread.Contains(item.Attribute.Beard)) ||
                          (request.SectionPeople.Bag != null && !request.SectionPeople.Bag.Contains(item.Attribute.Bag)) ||
                          (request.SectionPeople.BagColor != null && !request.SectionPeople.BagColor.Contains(item.Attribute.BagColor)) ||
                          (request.SectionPeople.ShoesColor != null && !request.SectionPeople.ShoesColor.Contains(item.Attribute.ShoesColor)) ||
                          (!string.IsNullOrEmpty(request.SectionPeople.DayNight) && !request.SectionPeople.DayNight.ToLower().Equals(item.GeneralInfo.DayNight.ToLower())) ||
                          (request.SectionPeople.Direction != null && !request.SectionPeople.Direction.Contains(item.GeneralInfo.Direction)) ||
                          (!string.IsNullOrEmpty(request.SectionPeople.FaceRecognition) && !request.SectionPeople.FaceRecognition.ToLower().Equals("yes")))))
                        continue;

                testModel.LocalModePeople.Add(item);
            }

            //Add for vehicle
            foreach (var item in DraroDexFactory.LocalThumbnail.LocalModeVehicles)
            {
                // Same inclusive date bounds as the people loop, and the same parse behaviour on
                // unreadable strings.
                if (!string.IsNullOrEmpty(request.DateFrom) && DateTime.Parse(item.GeneralInfo.ShotDateTime) < DateTime.Parse(request.DateFrom)) continue;
                if (!string.IsNullOrEmpty(request.DateTo) && DateTime.Parse(item.GeneralInfo.ShotDateTime) > DateTime.Parse(request.DateTo)) continue;
                // Same shape as the people filter: a vehicle is skipped only when SectionVehicle
                // is set and its type, colour, day/night or direction check fails. An empty but
                // non-null type or colour list drops every vehicle.
                if ((request.SectionPeople == null && request.SectionVehicle == null && request.SectionFace == null && request.SectionLPR == null) || request.SectionVehicle != null)
                    if ((request.SectionVehicle != null &&
                         ((request.SectionVehicle.VehicleType != null && !request.SectionVehicle.VehicleType.Contains(item.Attribute.VehicleType)) ||
                          (request.SectionVehicle.VehicleColor != null && !request.SectionVehicle.VehicleColor.Contains(item.Attribute.VehicleColor)) ||
                          (!string.IsNullOrEmpty(request.SectionVehicle.DayNight) && !request.SectionVehicle.DayNight.ToLower().Equals(item.GeneralInfo.DayNight.ToLower())) ||
                          (request.SectionVehicle.Direction != null && !request.SectionVehicle.Direction.Contains(item.GeneralInfo.Direction)))))
                        continue;
                testModel.LocalModeVehicles.Add(item);
            }

            //Add for face
            foreach (var item in DraroDexFactory.LocalThumbnail.LocalModeFaces)
            {
                if (!string.IsNullOrEmpty(request.DateFrom) && DateTime.Parse(item.GeneralInfo.ShotDateTime) < DateTime.Parse(request.DateFrom)) continue;
                if (!string.IsNullOrEmpty(request.DateTo) && DateTime.Parse(item.GeneralInfo.ShotDateTime) > DateTime.Parse(request.DateTo)) continue;
                // Faces have no attribute checks, and here the section test guards the Add itself.
                // When any section is set, faces are kept only if SectionFace is non-null. When no
                // section is set, every face inside the date range is kept.
                if ((request.SectionPeople == null && request.SectionVehicle == null && request.SectionFace == null && request.SectionLPR == null) || request.SectionFace != null)
                    testModel.LocalModeFaces.Add(item);
            }

            //Add for LPR
            foreach (var item in DraroDexFactory.LocalThumbnail.LocalModeLPRs)
            {
                if (!string.IsNullOrEmpty(request.DateFrom) && DateTime.Parse(item.GeneralInfo.ShotDateTime) < DateTime.Parse(request.DateFrom)) continue;
                if (!string.IsNullOrEmpty(request.DateTo) && DateTime.Parse(item.GeneralInfo.ShotDateTime) > DateTime.Parse(request.DateTo)) continue;
                // LPR items follow the same rule as faces: they are kept when no section is set at
                // all, or when SectionLPR is non-null.
                if ((request.SectionPeople == null && request.SectionVehicle == null && request.SectionFace == null && request.SectionLPR == null) || request.SectionLPR != null)
                    testModel.LocalModeLPRs.Add(item);
            }
            // This rebuilds the shared DraroDexFactory.ThumbnailItemResults from the filtered
            // model, so the sort and paging below work on this search's results only. Results are
            // added in the order people, vehicles, LPR, then faces.
            SetLocalModeThumbnails(testModel);

            // Sorting replaces the shared list with a new ordered list keyed on ShotDatetime. Any
            // other sort type, such as Relevance, keeps the build order from
            // SetLocalModeThumbnails.
            switch (ResultSearch.SortItemSelected.SortType)
            {
                case Constants.SortType.Ascending:
                    DraroDexFactory.ThumbnailItemResults = DraroDexFactory.ThumbnailItemResults.OrderBy(x => x.ShotDatetime).ToList();
                    break;

                case Constants.SortType.Descending:
                    DraroDexFactory.ThumbnailItemResults = DraroDexFactory.ThumbnailItemResults.OrderByDescending(x => x.ShotDatetime).ToList();
                    break;
            }
            // Pages are fixed at 100 items and PageNumber counts from 1. Page 1 skips 0, and page
            // 3 skips 200 and returns items 200–299. A page past the end returns an empty list.
            var response = DraroDexFactory.ThumbnailItemResults.Skip((this.PageNumber - 1) * 100).Take(100).ToList();
            return response;
        }

        /// <summary>
        /// Set LocalModeThumbnails
        /// </summary>
        public void SetLocalModeThumbnails(LocalModeThumbnail localModeThumbnail)
        {
            // Clearing first keeps results from a previous search from mixing with these. A null
            // argument leaves the shared list empty.
            if (DraroDexFactory.ThumbnailItemResults.Count > 0)
            {
                DraroDexFactory.ThumbnailItemResults.Clear();
            }
            if (localModeThumbnail != null)
            {
                foreach (var localModelPerson in localModeThumbnail.LocalModePeople)
                {
                    var startFrom = DateTime.Now.AddDays(-1);
                    DateTime.TryParseExact(localModelPerson.GeneralInfo.ShotDateTime, "yyyyy-MM-dd HH:mm:ss", Thread.CurrentThread.CurrentCulture, DateTimeStyles.None, out startFrom);
                    // Every item gets the same fixed server name, ID, system type and IP, so all
                    // local-mode results appear to come from one server. SourceType records which
                    // collection the item came from. ThumbnailKey points at a PNG named after
                    // ThumbnailFileName under SampleData\Thumbs in the process's current
                    // directory; for example, the name "p1" gives "<current
                    // directory>\SampleData\Thumbs\p1.png".
                    var item = new ThumbnailItemResult
                    {
                        CameraId = localModelPerson.GeneralInfo.CameraID,
                        DegreeOfSimilarity = localModelPerson.GeneralInfo.DegreeOfSimilarity,
                        FaceCoordinateX = localModelPerson.GeneralInfo.FaceCoordinateX,
                        FaceCoordinateY = localModelPerson.GeneralInfo.FaceCoordinateY,
                        FaceHeight = localModelPerson.GeneralInfo.FaceHeight,
                        FaceWidth = localModelPerson.GeneralInfo.FaceWidth,
                        ShotDatetime = localModelPerson.GeneralInfo.ShotDateTime,
                        UpperBodyCoordinateX = localModelPerson.GeneralInfo.UpperBodyCoordinateX,
                        UpperBodyCoordinateY = localModelPerson.GeneralInfo.UpperBodyCoordinateY,
                        UpperBodyHeight = localModelPerson.GeneralInfo.UpperBodyHeight,
                        UpperBodyWidth = localModelPerson.GeneralInfo.UpperBodyWidth,
                        MultiAIServerName = "Local Server",
                        ServerId = "9999",
                        SystemType = "multi-AI",
                        SourceType = "people",
                        PlaybackStartFrom = localModelPerson.GeneralInfo.StartFrom,
                        DemoVideoFileName = localModelPerson.GeneralInfo.VideoFileName,
                        DemoThumbFileName = localModelPerson.GeneralInfo.ThumbnailFileName,
                        ServerIp = "10.10.10.10",
                        ThumbnailKey = $"{System.Environment.CurrentDirectory}\\SampleData\\Thumbs\\{localModelPerson.GeneralInfo.ThumbnailFileName}.png"
                    };
                    // Each Add locks on the list instance itself; other code that reads or writes
                    // this list has to lock the same object to coordinate with these adds.
                    lock (DraroDexFactory.ThumbnailItemResults)
                    {
                        DraroDexFactory.ThumbnailItemResults.Add(item);
                    }
                }
                // Vehicles map field for field like people, including the face and upper-body box
                // values from GeneralInfo; only SourceType differs ("vehicle").
                foreach (var localModeVehicle in localModeThumbnail.LocalModeVehicles)
                {
                    var startFrom = DateTime.Now.AddDays(-1);
                    DateTime.TryParseExact(localModeVehicle.GeneralInfo.ShotDateTime, "yyyyy-MM-dd HH:mm:ss", Thread.CurrentThread.CurrentCulture, DateTimeStyles.None, out startFrom);
                    var item = new ThumbnailItemResult
                    {
                        CameraId = localModeVehicle.GeneralInfo.CameraID,
                        DegreeOfSimilarity = localModeVehicle.GeneralInfo.DegreeOfSimilarity,
                        FaceCoordinateX = localModeVehicle.GeneralInfo.FaceCoordinateX,
                        FaceCoordinateY = localModeVehicle.GeneralInfo.FaceCoordinateY,
                        FaceHeight = localModeVehicle.GeneralInfo.FaceHeight,
                        FaceWidth = localModeVehicle.GeneralInfo.FaceWidth,
                        ShotDatetime = localModeVehicle.GeneralInfo.ShotDateTime,
                        UpperBodyCoordinateX = localModeVehicle.GeneralInfo.UpperBodyCoordinateX,
                        UpperBodyCoordinateY = localModeVehicle.GeneralInfo.UpperBodyCoordinateY,
                        UpperBodyHeight = localModeVehicle.GeneralInfo.UpperBodyHeight,
                        UpperBodyWidth = localModeVehicle.GeneralInfo.UpperBodyWidth,
                        MultiAIServerName = "Local Server",
                        ServerId = "9999",
                        SystemType = "multi-AI",
                        SourceType = "vehicle",
                        PlaybackStartFrom = localModeVehicle.GeneralInfo.StartFrom,
                        DemoVideoFileName = localModeVehicle.GeneralInfo.VideoFileName,
                        DemoThumbFileName = localModeVehicle.GeneralInfo.ThumbnailFileName,
                        ServerIp = "10.10.10.10",
                        ThumbnailKey = $"{System.Environment.CurrentDirectory}\\SampleData\\Thumbs\\{localModeVehicle.GeneralInfo.ThumbnailFileName}.png"
                    };
                    lock (DraroDexFactory.ThumbnailItemResults)
                    {
                        DraroDexFactory.ThumbnailItemResults.Add(item);
                    }
                }
                // LPR items use the same mapping with SourceType "lpr".
                foreach (var localModeLPR in localModeThumbnail.LocalModeLPRs)
                {
                    var startFrom = DateTime.Now.AddDays(-1);
                    DateTime.TryParseExact(localModeLPR.GeneralInfo.ShotDateTime, "yyyyy-MM-dd HH:mm:ss", Thread.CurrentThread.CurrentCulture, DateTimeStyles.None, out startFrom);
                    var item = new ThumbnailItemResult
                    {
                        CameraId = localModeLPR.GeneralInfo.CameraID,
                        DegreeOfSimilarity = localModeLPR.GeneralInfo.DegreeOfSimilarity,
                        FaceCoordinateX = localModeLPR.GeneralInfo.FaceCoordinateX,
                        FaceCoordinateY = localModeLPR.GeneralInfo.FaceCoordinateY,
                        FaceHeight = localModeLPR.GeneralInfo.FaceHeight,
                        FaceWidth = localModeLPR.GeneralInfo.FaceWidth,
                        ShotDatetime = localModeLPR.GeneralInfo.ShotDateTime,
                        UpperBodyCoordinateX = localModeLPR.GeneralInfo.UpperBodyCoordinateX,
                        UpperBodyCoordinateY = localModeLPR.GeneralInfo.UpperBodyCoordinateY,
                        UpperBodyHeight = localModeLPR.GeneralInfo.UpperBodyHeight,
                        UpperBodyWidth = localModeLPR.GeneralInfo.UpperBodyWidth,
                        MultiAIServerName = "Local Server",
                        ServerId = "9999",
                        SystemType = "multi-AI",
                        SourceType = "lpr",
                        PlaybackStartFrom = localModeLPR.GeneralInfo.StartFrom,
                        DemoVideoFileName = localModeLPR.GeneralInfo.VideoFileName,
                        DemoThumbFileName = localModeLPR.GeneralInfo.ThumbnailFileName,
                        ServerIp = "10.10.10.10",
                        ThumbnailKey = $"{System.Environment.CurrentDirectory}\\SampleData\\Thumbs\\{localModeLPR.GeneralInfo.ThumbnailFileName}.png"
                    };
                    lock (DraroDexFactory.ThumbnailItemResults)
                    {
                        DraroDexFactory.ThumbnailItemResults.Add(item);
                    }
                }
                // Faces use the same mapping with SourceType "face".
                foreach (var localModeFace in localModeThumbnail.LocalModeFaces)
                {
                    var startFrom = DateTime.Now.AddDays(-1);
                    DateTime.TryParseExact(localModeFace.GeneralInfo.ShotDateTime, "yyyyy-MM-dd HH:mm:ss", Thread.CurrentThread.CurrentCulture, DateTimeStyles.None, out startFrom);
                    var item = new ThumbnailItemResult
                    {
                        CameraId = localModeFace.GeneralInfo.CameraID,
                        DegreeOfSimilarity = localModeFace.GeneralInfo.DegreeOfSimilarity,
                        FaceCoordinateX = localModeFace.GeneralInfo.FaceCoordinateX,
                        FaceCoordinateY = localModeFace.GeneralInfo.FaceCoordinateY,
                        FaceHeight = localModeFace.GeneralInfo.FaceHeight,
                        FaceWidth = localModeFace.GeneralInfo.FaceWidth,
                        ShotDatetime = localModeFace.GeneralInfo.ShotDateTime,
                        UpperBodyCoordinateX = localModeFace.GeneralInfo.UpperBodyCoordinateX,
                        UpperBodyCoordinateY = localModeFace.GeneralInfo.UpperBodyCoordinateY,
                        UpperBodyHeight = localModeFace.GeneralInfo.UpperBodyHeight,
                        UpperBodyWidth = localModeFace.GeneralInfo.UpperBodyWidth,
                        MultiAIServerName = "Local Server",
                        ServerId = "9999",
                        SystemType = "multi-AI",
                        SourceType = "face",
                        PlaybackStartFrom = localModeFace.GeneralInfo.StartFrom,
                        DemoVideoFileName = localModeFace.GeneralInfo.VideoFileName,
                        DemoThumbFileName = localModeFace.GeneralInfo.ThumbnailFileName,
                        ServerIp = "10.10.10.10",
                        ThumbnailKey = $"{System.Environment.CurrentDirectory}\\SampleData\\Thumbs\\{localModeFace.GeneralInfo.ThumbnailFileName}.png"
                    };
                    lock (DraroDexFactory.ThumbnailItemResults)
                    {
                        DraroDexFactory.ThumbnailItemResults.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Fill thumbnails from search result
        /// </summary>
        public void FillThumbnailFromSearchResult(CancellationToken token, List<ThumbnailItemResult> aiThumbnailItem)
        {
            // Marks a fill in progress. The flag is cleared on every exit: the early return when
            // ResultSearch is null, normal completion, and after the catch, which swallows any
            // exception.
            this._IsGettingAdvancedThumbnail = true;
            try
            {
                // Thumbnails still pending from an earlier fill are discarded before this one
                // starts.
                this._PendingThumbnails.Clear();
                var thumbnails = new List<ThumbnailItemResult>();
                // A null input is treated as an empty list, so the rest of the method runs with
                // zero batches.
                if (aiThumbnailItem != null)
                {
                    thumbnails.AddRange(aiThumbnailItem);
                }
                // After a display-mode change the list is always ordered ascending by
                // ShotDatetime, whatever sort is selected.
                if (_IsChangedDisplayModeSearch)
                {
                    thumbnails = thumbnails.OrderBy(a => a.ShotDatetime).ToList();
                }
                else
                {
                    // Without ResultSearch there is no selected sort and no target list, so the
                    // method clears the flag and returns before fetching anything. Relevance
                    // matches no case below and keeps the input order.
                    if (ResultSearch == null) { this._IsGettingAdvancedThumbnail = false; return; }
                    switch (ResultSearch.SortItemSelected.SortType)
                    {
                        case Constants.SortType.Ascending:
                            thumbnails = thumbnails.OrderBy(a => a.ShotDatetime).ToList();
                            break;

                        case Constants.SortType.Descending:
                            thumbnails = thumbnails.OrderByDescending(a => a.ShotDatetime).ToList();
                            break;
                    }
                }
                // Splits the ordered list into batches, which are fetched and shown one after
                // another so the view fills progressively instead of all at once.
                var listThumbnailResultByRestrictionAPI = this.SeparateListThumbnail(thumbnails);
                foreach (var restrictedThumbnails in listThumbnailResultByRestrictionAPI)
                {
                    // Cancellation is checked only between batches; a batch already being fetched
                    // is finished and shown before the loop stops.
                    if (token.IsCancellationRequested) break;
                    var baseThumbnail = GetThumbnailMultiThread(restrictedThumbnails);
                    if (baseThumbnail != null && baseThumbnail.Count > 0)
                    {
                        this.UpdateListThumbnail(token, baseThumbnail);
                        // Runs after UpdateListThumbnail, so the summary reflects the ResultCount
                        // that was just increased for this batch.
                        this.UpdateResultSearchContent(ResultSearch.ResultCount, ResultSearch.TotalDataResult);
                    }
                }
                // After all batches, ItemIndex is renumbered across every group in display order,
                // skipping null groups. For example, groups of 3 and 2 items get indexes 0–2 and
                // 3–4.
                if (ResultSearch != null && ResultSearch.ListThumbnailResult != null)
                {
                    int index = 0;
                    foreach (var listThumbnail in ResultSearch.ListThumbnailResult.Select(x => x.ListThumbnail))
                    {
                        if (listThumbnail == null) continue;
                        foreach (var thumbnailItem in listThumbnail)
                        {
                            thumbnailItem.ItemIndex = index;
                            index++;
                        }                        
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged with their message and this method's name and not rethrown, so
                // the flag reset below still runs.
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
            }
            this._IsGettingAdvancedThumbnail = false;
        }

        /// <summary>
        /// Update List Thumbnail
        /// </summary>
        private void UpdateListThumbnail(CancellationToken token, List<BaseThumbnail> baseThumbnail)
        {
            try
            {
                // Invoke runs the update synchronously on the UI thread, so the background fill
                // waits until the batch is on screen before fetching the next one. An exception
                // thrown inside the delegate propagates out of Invoke to the catch here.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (ResultSearch != null && ResultSearch.ListThumbnailResult != null)
                    {
                        Constants.SortType ascendingOrDescendingSortType = ResultSearch.SortItemSelected.SortType;
                        // The current user's maximum result setting is read again for every batch,
                        // so the loaders below see the latest limit.
                        _NumberMaxResultConfig = DraroDexFactory.CurrentUser.MaxSearchResult.Value;
                        int totalDataAdd = 0;

                        // Ascending and Descending share one loader and Relevance has its own. Any
                        // other sort type adds nothing and leaves totalDataAdd at 0.
                        switch (ascendingOrDescendingSortType)
                        {
                            case Constants.SortType.Ascending:
                            case Constants.SortType.Descending:
                                totalDataAdd = LoadThumbnailByDescendingOrAcendingSort(token, baseThumbnail);
                                break;

                            case Constants.SortType.Relevance:
                                totalDataAdd = LoadThumbnailByRelevanceSort(token, baseThumbnail);
                                break;
                        }
                        // ResultCount grows by the number the loader reports as added, not by the
                        // batch size. The list view is resized only after the new items are in
                        // place.
                        ResultSearch.ResultCount += totalDataAdd;
                        AutoResponsiveListView();
                    }
                });
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
    }
}
