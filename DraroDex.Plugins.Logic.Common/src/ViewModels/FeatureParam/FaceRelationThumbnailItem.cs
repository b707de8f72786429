/*
 * Holds a face thumbnail used for relation search: the image shown, its Base64 form, the face box
 * coordinates and a search-by-image flag. Construction and Resetconfig put it into the same
 * default state, with the bundled face icon, no Base64 data and empty coordinates. Only the
 * non-ignored properties, Base64RelationThumbnaiItem and IsSearchByImage, are written when
 * serialised with Newtonsoft.Json. Dispose clears every field once.
 */
#region

using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Properties;
using Newtonsoft.Json;

#endregion

namespace DraroDex.Plugins.Logic.Common.ViewModels.FeatureParam
{
	public class FaceRelationThumbnailItem : IDisposable , INotifyPropertyChanged
	{
		#region Events
		public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		public event PropertyChangingEventHandler PropertyChanging;
		protected void OnPropertyChanging([CallerMemberName] string propertyName = null)
		{
			PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
		}
		#endregion

		#region Private variable
		private BitmapImage _RelationThumbnaiItem;
		private bool _IsSearchByImage;
		private bool _DisposedValue = false;
		#endregion

		#region Public properties
		/// <summary>
		/// Excluded from JSON; the Base64 property carries the image data in serialised form.
		/// </summary>
		[JsonIgnore]
		public BitmapImage RelationThumbnaiItem
		{
			get => _RelationThumbnaiItem;
			set
			{
				_RelationThumbnaiItem = value;
				OnPropertyChanged("RelationThumbnaiItem");
			}
		}

		public string Base64RelationThumbnaiItem { get; set; }

		[JsonIgnore]
		public string FaceCoordinateX { get; set; }

		[JsonIgnore]
		public string FaceCoordinateY { get; set; }

		[JsonIgnore]
		public string FaceWidth { get; set; }

		[JsonIgnore]
		public string FaceHeight { get; set; }

		public bool IsSearchByImage
		{
			get => _IsSearchByImage;
			set
			{
				_IsSearchByImage = value;
				OnPropertyChanged("IsSearchByImage");
			}
		}
		#endregion

		#region Public method
		public FaceRelationThumbnailItem()
		{
			RelationThumbnaiItem = BaseViewModel.BitmapToImageSource(Resources.FaceIcon);
			Base64RelationThumbnaiItem = null;
			FaceCoordinateX = string.Empty;
			FaceCoordinateY = string.Empty;
			FaceWidth = string.Empty;
			FaceHeight = string.Empty;
		}

		/// <summary>
		/// Restores the constructor's defaults but leaves IsSearchByImage unchanged.
		/// </summary>
		public void Resetconfig()
		{
			RelationThumbnaiItem = BaseViewModel.BitmapToImageSource(Resources.FaceIcon);
			Base64RelationThumbnaiItem = null;
			FaceCoordinateX = string.Empty;
			FaceCoordinateY = string.Empty;
			FaceWidth = string.Empty;
			FaceHeight = string.Empty;
		}
		#endregion

		#region Dispose
		protected virtual void Dispose(bool disposing)
		{
			// Dispose(false) only marks the object disposed and clears nothing; a second call does
			// nothing.
			if (!_DisposedValue && disposing)
			{
				Base64RelationThumbnaiItem = null;
				RelationThumbnaiItem = null;
				FaceCoordinateX = null;
				FaceCoordinateY = null;
				FaceWidth = null;
				FaceHeight = null;
			}
			_DisposedValue = true;
		}

		public void Dispose()
		{
			Dispose(disposing: true);
		}
		#endregion
	}
}
