namespace DraroDex.Plugins.UI.Common.Views.UserControls.MapSetup
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    using static DraroDex.Plugins.Logic.Common.Constants;

    /// <summary>
    /// CameraMarker.
    /// </summary>
    public partial class CameraMarker : UserControl
    {
        /// <summary>
        /// The IsSelectedCameraProperty dependency.
        /// </summary>
        private static readonly DependencyProperty IsSelectedCameraProperty = DependencyProperty.Register(
          "IsSelectedCamera",
          typeof(bool),
          typeof(CameraMarker),
          new FrameworkPropertyMetadata(false)
          {
              BindsTwoWayByDefault = true,
              DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
          });

        /// <summary>
        /// The ScaleXCameraProperty dependency.
        /// </summary>
        private static readonly DependencyProperty ScaleXCameraProperty = DependencyProperty.Register(
            "ScaleXCamera",
            typeof(double),
            typeof(CameraMarker),
            new FrameworkPropertyMetadata(1.0d)
            {
                BindsTwoWayByDefault = true,
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

        /// <summary>
        /// The ScaleYCameraProperty dependency.
        /// </summary>
        private static readonly DependencyProperty ScaleYCameraProperty = DependencyProperty.Register(
          "ScaleYCamera",
          typeof(double),
          typeof(CameraMarker),
          new FrameworkPropertyMetadata(1.0d)
          {
              BindsTwoWayByDefault = true,
              DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
          });

        /// <summary>
        /// The CameraType dependency.
        /// </summary>
        private static readonly DependencyProperty CameraTypeProperty = DependencyProperty.Register(
          "CameraType",
          typeof(string),
          typeof(CameraMarker),
          new FrameworkPropertyMetadata(CameraImageClassifications.ONLINE.ToString())
          {
              BindsTwoWayByDefault = true,
              DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
          });

        /// <summary>
        /// The angle camera property.
        /// </summary>
        private static readonly DependencyProperty AngleCameraProperty = DependencyProperty.Register(
          "AngleCamera",
          typeof(double),
          typeof(CameraMarker),
          new FrameworkPropertyMetadata(0.0d)
          {
              BindsTwoWayByDefault = true,
              DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
          });

        /// <summary>
        /// Gets or sets a value indicating whether IsSelectedCamera.
        /// </summary>
        public bool IsSelectedCamera
        {
            // Convert.ToBoolean is used because GetValue returns object; it unboxes the stored
            // bool, default false.
            get { return Convert.ToBoolean(GetValue(IsSelectedCameraProperty)); }
            set { SetValue(IsSelectedCameraProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether ScaleXCamera.
        /// </summary>
        public double ScaleXCamera
        {
            // The scale defaults to 1.0, meaning unscaled. Like every property here it binds
            // two-way and writes back on each change.
            get { return Convert.ToDouble(GetValue(ScaleXCameraProperty)); }
            set { SetValue(ScaleXCameraProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether ScaleYCamera.
        /// </summary>
        public double ScaleYCamera
        {
            get { return Convert.ToDouble(GetValue(ScaleYCameraProperty)); }
            set { SetValue(ScaleYCameraProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether CameraType.
        /// </summary>
        public string CameraType
        {
            // The default is the ONLINE classification as a string, so markers with no bound type
            // draw as online. A null value converts to an empty string.
            get { return Convert.ToString(GetValue(CameraTypeProperty)); }
            set { SetValue(CameraTypeProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether AngleCamera.
        /// </summary>
        public double AngleCamera
        {
            // The angle defaults to 0.0, so an unbound marker is not rotated.
            get { return Convert.ToDouble(GetValue(AngleCameraProperty)); }
            set { SetValue(AngleCameraProperty, value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraMarker"/> class.
        /// </summary>
        public CameraMarker()
        {
            InitializeComponent();
        }
    }
}
