/*
 * Fetches a photo's thumbnail from TrayServiceClient for the given PhotoId and publishes the
 * decoded PNG through the Thumbnail property. Thumbnail binds two-way by default, so a bound
 * source receives the image. Loading only happens while the element is loaded: Loaded loads once
 * and subscribes to PhotoChanged, and Unloaded unsubscribes and clears Thumbnail. _isLoaded gates
 * both LoadThumbnail and the change handler. A new PhotoId reloads at once, while a PhotoChanged
 * for the current id reloads through the dispatcher.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media.Imaging;
using Telranix.MediaExpert.Interop;

namespace PAShell.Feature.ImageTray
{
    /// <summary>
    /// Loads a thumbnail image from the tray service
    /// </summary>
    public sealed class ThumbnailLoader : FrameworkElement
    {
        #region PhotoId Property

        /// <summary>
        /// Thumbnail's underlying image id
        /// </summary>
        public static readonly DependencyProperty PhotoIdProperty = DependencyProperty.Register("PhotoId", typeof(Guid), typeof(ThumbnailLoader), new UIPropertyMetadata(HandlePhotoIdChanged));

        /// <summary>
        /// Gets/Sets the thumbnail's underlying image id
        /// </summary>
        /// <value>The photo id.</value>
        public Guid PhotoId
        {
            get { return (Guid) GetValue(PhotoIdProperty); }
            set { SetValue(PhotoIdProperty, value); }
        }
        /// <summary>
        /// Handles the photo id changed.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void HandlePhotoIdChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // WPF calls this only when the stored value changes. Setting Guid.Empty does not clear
            // the current Thumbnail, because LoadThumbnail returns early.
            var loader = (ThumbnailLoader) o;
            loader.LoadThumbnail();
        }

        #endregion

        #region Thumbnail Property

        /// <summary>
        /// Gets/Sets the thumbnail bitmap
        /// </summary>
        /// <value>The thumbnail.</value>
        public static readonly DependencyProperty ThumbnailProperty = DependencyProperty.Register("Thumbnail", typeof(BitmapSource), typeof(ThumbnailLoader), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        /// <summary>
        /// Gets/Sets the thumbnail bitmap
        /// </summary>
        /// <value>The thumbnail.</value>
        public BitmapSource Thumbnail
        {
            get { return (BitmapSource) GetValue(ThumbnailProperty); }
            set { SetValue(ThumbnailProperty, value); }
        }

        #endregion

        /// <summary>
        /// True between Loaded and Unloaded; while it is false, PhotoId changes store the id but
        /// load nothing.
        /// </summary>
        bool _isLoaded;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThumbnailLoader"/> class.
        /// </summary>
        public ThumbnailLoader()
        {
            Loaded += HandleLoaded;
            Unloaded += HandleUnloaded;
        }

        /// <summary>
        /// Handles the loaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again on an element that is already loaded; the guard keeps a single
            // PhotoChanged subscription.
            if (_isLoaded)
            {
                return;
            }

            _isLoaded = true;

            LoadThumbnail();

            TrayServiceClient.PhotoChanged += HandlePhotoChanged;
        }

        /// <summary>
        /// Handles the photo changed.
        /// </summary>
        /// <param name="photoId">The photo id.</param>
        private void HandlePhotoChanged(Guid photoId)
        {
            // BeginInvoke runs the check on the element's dispatcher thread, which reading PhotoId
            // requires. Testing _isLoaded inside the delegate also drops a refresh queued just
            // before the element unloaded.
            Action refreshThumbnail = delegate
            {
                if( _isLoaded && photoId == PhotoId && photoId!=Guid.Empty)
                {
                    LoadThumbnail();
                }
            };
            Dispatcher.BeginInvoke(refreshThumbnail);
        }

        /// <summary>
        /// Handles the unloaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void HandleUnloaded(object sender, RoutedEventArgs e)
        {
            TrayServiceClient.PhotoChanged -= HandlePhotoChanged;
            _isLoaded = false;

            // Clearing also pushes null through a two-way binding, so the bound source drops the
            // image.
            Thumbnail = null;
        }

        /// <summary>
        /// Loads the thumbnail.
        /// </summary>
        private void LoadThumbnail()
        {
            Guid id = PhotoId;
            if( !_isLoaded || id==Guid.Empty)
            {
                return;
            }

            Stream s = TrayServiceClient.GetPhotoThumbnail(id);
            // With no stream, the previous Thumbnail stays in place.
            if( s==null)
            {
                return;
            }

            try
            {
                // Only the first decoded frame is used; a NotSupportedException from decoding is
                // caught below and leaves Thumbnail unchanged.
                PngBitmapDecoder decoder = new PngBitmapDecoder(s, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);

                Thumbnail = decoder.Frames[0];
            }
            catch (NotSupportedException)
            {

            }
            finally
            {
                s.Dispose();
            }

        }
    }
}
