// Stand-in for the photo editor window (WpfPhotoEditor), a plain stand-in: it shows the picture it is given
// and edits nothing, so OK hands back the same file.
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WpfPhotoEditor
{
    public enum PhotoEditorMode { External, PictureDetailEditorPA, Quick }

    public enum PhotoEditorFunctionCategory { PA, Crop }

    public class PhotoEditWindow : Window
    {
        private readonly Image _image = new Image { Stretch = Stretch.Uniform, Margin = new Thickness(8) };
        private string _imageFilename;

        public event RoutedEventHandler UELogNotify;

        public PhotoEditWindow(PhotoEditorMode mode, string application, Enum language,
            PhotoEditorFunctionCategory? category = null, bool option = false, string command = null)
        {
            Title = "Edit Photo";
            Width = 640;
            Height = 480;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Button ok = new Button { Content = "OK", IsDefault = true, Width = 80, Margin = new Thickness(4) };
            ok.Click += (s, e) => DialogResult = true;
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(new Button { Content = "Cancel", IsCancel = true, Width = 80, Margin = new Thickness(4) });
            DockPanel.SetDock(buttons, Dock.Bottom);
            DockPanel panel = new DockPanel();
            panel.Children.Add(buttons);
            panel.Children.Add(_image);
            Content = panel;
        }

        public string ImageFilename
        {
            get { return _imageFilename; }
            set
            {
                _imageFilename = value;
                _image.Source = null;
                try
                {
                    // Loaded at once and the file closed, so the caller may delete it.
                    using (FileStream stream = File.OpenRead(value))
                        _image.Source = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
