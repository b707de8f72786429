/*
 * Releases a thumbnail search view model once its view is done with it. Dispose is guarded by
 * _DisposedValue, so the first call does the teardown and later calls do nothing. It first
 * disposes the search and Genetec cancellation tokens, clears cached data and detaches the filter
 * search handlers. ReleaseMemoryObjectModel then unsubscribes from this instance's own events and
 * the CallBack events, disposes every non-null child search model, and nulls the event fields.
 * After that, the ONNX runtime loader frees what it holds and the base class disposes.
 */
using System;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using System.Windows;
using DraroDex.Plugins.Logic.Common.Common.Helper;
using System.Xml.Serialization;
using Newtonsoft.Json;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using Microsoft.VisualBasic;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels.FaceSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.VehicleSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.OCRSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.Container;
using DraroDex.Plugins.Logic.Common.ThumbnailSearchPlugin.ViewModels.FreeText;
using TextModeration;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public partial class ThumbnailSearchViewModel : AIPluginViewModel, IDisposable
    {
        /// <summary>
        /// Static, so it is read from DraroDexFactory.PluginSettingPath once, when the type is
        /// first used, and is shared by every instance.
        /// </summary>
        private static string baseDir = DraroDexFactory.PluginSettingPath;
        public delegate void OnHandleFilterItemSizeChangedEventHandler();
        public delegate void OnHandleRunSearchRecordingEventHandler();
        /// <summary>
        /// Shared by all instances and not touched by Dispose, so it outlives any single view
        /// model.
        /// </summary>
        public static PeopleFeatureUtils FeatureUtils { get; set; } = new PeopleFeatureUtils();
        private void ReleaseMemoryObjectModel()
        {
            // Handlers are detached before the models are disposed, so an event raised during
            // teardown cannot reach a method that works on an already disposed model.
            OnHandleRunSearchRecording -= RunSearchRecording;
            OnHandleFilterItemSizeChanged -= RecordingSearchSizeChanged;
            CallBack.OnHandleChangeButtonSearchBackgroundEvent -= ChangeButtonSearchBackground;
            CallBack.OnHandleUpdateConfigurationEvent -= UpdateConfiguration;

            RemoveHandlerForFilterControl();

            // Each child is disposed and then set to null, so a repeated call skips it and this
            // view model stops holding a reference to it.
            if (DateSearch != null)
            {
                DateSearch.Dispose();
                DateSearch = null;
            }
            if (FreeTextSearchModel != null)
            {
                FreeTextSearchModel.Dispose();
                FreeTextSearchModel = null;
            }
            if (CameraSearchModel != null)
            {
                CameraSearchModel.Dispose();
                CameraSearchModel = null;
            }
            if (PeopleSearchModel != null)
            {
                PeopleSearchModel.Dispose();
                PeopleSearchModel = null;
            }
            if (VehicleSearchModel != null)
            {
                VehicleSearchModel.Dispose();
                VehicleSearchModel = null;
            }
            if (FaceSearchModel != null)
            {
                FaceSearchModel.Dispose();
                FaceSearchModel = null;
            }
            if (LPRSearchModel != null)
            {
                LPRSearchModel.Dispose();
                LPRSearchModel = null;
            }
            if (OCRSearchModel != null)
            {
                OCRSearchModel.Dispose();
                OCRSearchModel = null;
            }
            if (FilterSearchModel != null)
            {
                FilterSearchModel.Dispose();
                FilterSearchModel = null;
            }
            if (ResultSearch != null)
            {
                ResultSearch.Dispose();
                ResultSearch = null;
            }
            if (ContainerSearchModel != null)
            {
                ContainerSearchModel.Dispose();
                ContainerSearchModel = null;
            }
            if (FreeTextSearchModel != null)
            {
                FreeTextSearchModel.Dispose();
                FreeTextSearchModel = null;
            }
            if (InterestAreaSearchModel != null)
            {
                InterestAreaSearchModel.Dispose();
                InterestAreaSearchModel = null;
            }
            // The event fields are cleared only after the children are gone, which drops every
            // remaining subscriber reference held by this instance.
            SearchButtonName = null;
            RemoveHandlerFilterSearch();
            InitializeSelectedDatesEvent = null;
            ShowWarningWindowEvent = null;
            ShowMaxSearchResultExceeded = null;
            OnHandleRunSearchRecording = null;
            OnHandleFilterItemSizeChanged = null;
        }

        /// <summary>
        /// Runs the cleanup steps in a fixed order whatever the value of disposing. The flag is set
        /// only after every step has returned, so if a step throws, the flag stays false and the
        /// next call starts again from the first step.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                DisposeSearchCancellationToken();
                DisposeGenetecCancellationToken();
                ClearAllDataCache();
                RemoveHandlerFilterSearch();
                ReleaseMemoryObjectModel();
                // Runs after the search models are released, so none of them is still using
                // runtime resources when they are freed.
                OnnxRuntimeLoader.FreeAll();
                base.Dispose(disposing);
                _DisposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Forces a collection right after the references above were dropped. SuppressFinalize
            // then stops a finalizer from repeating the cleanup.
            GC.Collect();
            GC.SuppressFinalize(this);
        }

        public void InitializeSelectedDates()
        {
            // Raised with this instance as sender, and nothing happens when there are no
            // subscribers.
            InitializeSelectedDatesEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
