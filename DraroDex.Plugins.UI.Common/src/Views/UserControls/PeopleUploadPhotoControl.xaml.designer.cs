namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    public partial class PeopleUploadPhotoControl : System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {
        #pragma warning disable 1591
    
        public event OnSelectPhotoEventHandler OnSelectPhoto;   
        
        public event OnHandleUploadPhotoSelectEventHandler OnHandleUploadPhotoSelect;
       
        public event OnHandleUploadPhotoCancelEventHandler OnHandleUploadPhotoCancel;
    
        public event OnSuitableExampleClosingEventHandler OnSuitableExampleClosing;
    
        public delegate void OnSelectPhotoEventHandler(string imageFile, System.Windows.Controls.Canvas canvas, System.Windows.Shapes.Rectangle rectangle);
        
        public delegate void OnHandleUploadPhotoSelectEventHandler();
        
        public delegate void OnSuitableExampleClosingEventHandler();

        public delegate void OnHandleUploadPhotoCancelEventHandler();
                
        internal System.Windows.Controls.StackPanel PanelImage;
        
        internal System.Windows.Controls.Border borderDrag;
        
        internal System.Windows.Controls.Viewbox ImageViewbox;
        
        internal System.Windows.Controls.Canvas imageCanvas;
        
        internal System.Windows.Controls.Image SelectedImage;
        
        internal System.Windows.Shapes.Rectangle imageRecTangle;
        
        internal System.Windows.Controls.Grid imageDrag;
        
        internal System.Windows.Controls.Border bd_Drag;
        
        internal System.Windows.Controls.Border bd_SupportText;
        
        internal System.Windows.Controls.Button UploadFile;
        
        internal System.Windows.Shapes.Path Icon_ZoomOut;
        
        internal global::DraroDex.Plugins.Logic.Common.Common.Helper.SliderFormattedHelper SliderImage;
        
        internal System.Windows.Shapes.Path Icon_ZoomIn;
        
        internal System.Windows.Shapes.Path RotateImage;
        
        internal System.Windows.Controls.Grid pnRespondingMessage;

        internal System.Windows.Controls.TextBlock lblSelectedImageRespondingMessage;
        
        internal System.Windows.Controls.Border brTextItem1;
        
        internal System.Windows.Controls.TextBlock lblNoDetected1;

        internal System.Windows.Controls.Border brTextItem2;
        
        internal System.Windows.Controls.TextBlock lblNoDetected2;
        
        internal System.Windows.Controls.Border brTextItem3;
        
        internal System.Windows.Controls.TextBlock lblNoDetected3;

        internal System.Windows.Controls.Slider SliderThreshold;
        
        internal System.Windows.Controls.Button btnClearAll;
        
        internal System.Windows.Controls.Button btnApply;        
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/DraroDex.Plugins.UI.Common;component/thumbnailsearchplugin/views/usercontrols/peopl" +
                    "euploadphotocontrol.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\thumbnailsearchplugin\Views\UserControls\PeopleUploadPhotoControl.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 2:
            ((System.Windows.Controls.TextBlock)(target)).PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(this.ImageGuidelines_PreviewMouseDown);
            return;
            case 3:
            this.PanelImage = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 4:
            this.borderDrag = ((System.Windows.Controls.Border)(target));
            return;
            case 5:
            
            #line 39 "..\..\..\..\thumbnailsearchplugin\Views\UserControls\PeopleUploadPhotoControl.xaml"
            ((System.Windows.Controls.Viewbox)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.ImageViewbox_MouseLeftButtonDown);
            
            #line default
            #line hidden
            
            #line 40 "..\..\..\..\thumbnailsearchplugin\Views\UserControls\PeopleUploadPhotoControl.xaml"
            ((System.Windows.Controls.Viewbox)(target)).MouseMove += new System.Windows.Input.MouseEventHandler(this.ImageViewbox_MouseMove);
            
            #line default
            #line hidden
            
            #line 41 "..\..\..\..\thumbnailsearchplugin\Views\UserControls\PeopleUploadPhotoControl.xaml"
            ((System.Windows.Controls.Viewbox)(target)).PreviewMouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.ImageViewbox_PreviewMouseRightButtonDown);
            
            #line default
            #line hidden
            
            #line 42 "..\..\..\..\thumbnailsearchplugin\Views\UserControls\PeopleUploadPhotoControl.xaml"
            ((System.Windows.Controls.Viewbox)(target)).MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.ImageViewbox_MouseLeftButtonUp);
            
            #line default
            #line hidden
            this.ImageViewbox = ((System.Windows.Controls.Viewbox)(target));
            return;
            case 6:
            this.imageCanvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 7:
            this.SelectedImage = ((System.Windows.Controls.Image)(target));
            return;
            case 8:
            this.imageRecTangle = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 9:
            this.imageDrag = ((System.Windows.Controls.Grid)(target));
            return;
            case 10:
            this.bd_Drag = ((System.Windows.Controls.Border)(target));
            return;
            case 11:
            
            #line 50 "..\..\..\..\thumbnailsearchplugin\Views\UserControls\PeopleUploadPhotoControl.xaml"
            ((System.Windows.Controls.TextBlock)(target)).PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.TextBlock_PreviewMouseLeftButtonUp);
            
            #line default
            #line hidden
            return;
            case 12:
            this.bd_SupportText = ((System.Windows.Controls.Border)(target));
            return;
            case 13:
            this.UploadFile = ((System.Windows.Controls.Button)(target));
            
            #line 60 "..\..\..\..\thumbnailsearchplugin\Views\UserControls\PeopleUploadPhotoControl.xaml"
            this.UploadFile.Click += new System.Windows.RoutedEventHandler(this.UploadFile_Click);
            
            #line default
            #line hidden
            return;
            case 14:
            
            #line 71 "..\..\..\..\thumbnailsearchplugin\Views\UserControls\PeopleUploadPhotoControl.xaml"
            ((System.Windows.Controls.Border)(target)).PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.ZoomOut_PreviewMouseLeftButtonUp);
            
            #line default
            #line hidden
            return;
            case 15:
            this.Icon_ZoomOut = ((System.Windows.Shapes.Path)(target));
            return;
            case 16:
            this.SliderImage = ((global::DraroDex.Plugins.Logic.Common.Common.Helper.SliderFormattedHelper)(target));
            
            #line 96 "..\..\..\..\thumbnailsearchplugin\Views\UserControls\PeopleUploadPhotoControl.xaml"
            this.SliderImage.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(this.Slider_ValueChanged);
            
            #line default
            #line hidden
            return;
            case 17:
            
            #line 142 "..\..\..\..\thumbnailsearchplugin\Views\UserControls\PeopleUploadPhotoControl.xaml"
            ((System.Windows.Controls.Border)(target)).PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.ZoomIn_PreviewMouseLeftButtonUp);
            
            #line default
            #line hidden
            return;
            case 18:
            this.Icon_ZoomIn = ((System.Windows.Shapes.Path)(target));
            return;
            case 19:
            
            #line 150 "..\..\..\..\thumbnailsearchplugin\Views\UserControls\PeopleUploadPhotoControl.xaml"
            ((System.Windows.Controls.Border)(target)).PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.RotateImage_PreviewMouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 20:
            this.RotateImage = ((System.Windows.Shapes.Path)(target));
            return;
            case 21:
            this.pnRespondingMessage = ((System.Windows.Controls.Grid)(target));
            return;
            case 22:
            this.lblSelectedImageRespondingMessage = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 23:
            this.brTextItem1 = ((System.Windows.Controls.Border)(target));
            return;
            case 24:
            this.lblNoDetected1 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 25:
            this.brTextItem2 = ((System.Windows.Controls.Border)(target));
            return;
            case 26:
            this.lblNoDetected2 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 27:
            this.brTextItem3 = ((System.Windows.Controls.Border)(target));
            return;
            case 28:
            this.lblNoDetected3 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 29:
            this.SliderThreshold = ((System.Windows.Controls.Slider)(target));
            return;
            case 30:
            this.btnClearAll = ((System.Windows.Controls.Button)(target));
            
            #line 196 "..\..\..\..\thumbnailsearchplugin\Views\UserControls\PeopleUploadPhotoControl.xaml"
            this.btnClearAll.Click += new System.Windows.RoutedEventHandler(this.ClearButton_Click);
            
            #line default
            #line hidden
            return;
            case 31:
            this.btnApply = ((System.Windows.Controls.Button)(target));
            
            #line 201 "..\..\..\..\thumbnailsearchplugin\Views\UserControls\PeopleUploadPhotoControl.xaml"
            this.btnApply.Click += new System.Windows.RoutedEventHandler(this.ApplyButton_Click);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            System.Windows.EventSetter eventSetter;
                eventSetter = new System.Windows.EventSetter();
                eventSetter.Event = System.Windows.UIElement.PreviewGotKeyboardFocusEvent;
                
                #line 148 "..\..\..\..\thumbnailsearchplugin\Views\UserControls\PeopleUploadPhotoControl.xaml"
                eventSetter.Handler = new System.Windows.Input.KeyboardFocusChangedEventHandler(this.SelectCurrentItem);
                
                #line default
                #line hidden
                ((System.Windows.Style)(target)).Setters.Add(eventSetter);
            break;
            }
        }
    }
}
