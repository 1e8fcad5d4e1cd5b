/*
 * Plays a single audio file in a small reusable window. Play loads the file, shows the window and
 * starts playback. A 200 ms timer raises PropertyChanged for Position, so the TwoWay-bound
 * timeline slider follows playback and seeks when dragged. Both sides of that binding work in
 * milliseconds, and the slider's end is set from the clip length when the media opens. Closing
 * never destroys the window: it detaches the tick handler, closes the media, resets the slider and
 * hides, so the same instance can be played again.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.ComponentModel;
using System.IO;
using System.Windows.Input;
using PAShell.PASystem;


namespace PAShell.Feature.Email
{
    public partial class MusicPlayerWindow : Window,INotifyPropertyChanged
    {
        /// <summary>
        /// Drives only the slider refreshes; it is created once here and started by Play.
        /// </summary>
        DispatcherTimer timer;
        public MusicPlayerWindow()
        {
            InitializeComponent();
            // Pressing the left button anywhere on the window starts dragging the window.
            MouseLeftButtonDown += (c, d) => DragMove();
            timer = new DispatcherTimer();
	        timer.Interval = new TimeSpan(0, 0, 0, 0, 200);
            // The window is its own binding source, which is how the timeline slider finds
            // Position.
            DataContext = this;
            KeyDown += new KeyEventHandler(MusicPlayerWindow_KeyDown);
        }

        private void MusicPlayerWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
                e.Handled = true;
            }
        }

	    public void Play(string filepath)
	    {
            // A missing file does nothing: the window is not shown and no timer starts.
            if (File.Exists(filepath))
            {                
                myMediaElement.Source = new Uri(filepath, UriKind.Absolute);
                tbx_musicname.Text =Path.GetFileNameWithoutExtension(filepath);
                this.Show();
                // Copies the slider's current volume to the media before playback starts.
                InitializePropertyValues();
                // LoadedBehavior is Manual, so playback begins only through this call.
                myMediaElement.Play();
                timer.Tick += new EventHandler(timer_Tick);
                timer.Start();
            }
	    }

	    void timer_Tick(object sender, EventArgs e)
	    {
            this.OnPropertyChanged("Position");
	    }

        public int Position
        {
            // Adds the minutes, seconds and milliseconds parts into one millisecond count;
            // 1:02.500 gives 500 + 2*1000 + 1*60*1000 = 62500.
            get { return myMediaElement.Position.Milliseconds + myMediaElement.Position.Seconds * 1000 +myMediaElement.Position.Minutes *60* 1000; }
            set 
            {
                // The slider value arrives in milliseconds, so 62500 seeks to 1:02.500.
                var time = new TimeSpan(0, 0, 0, 0, value);
                myMediaElement.Position = time;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name ));
        }

        //When the slider value is changed, change the media's volume property as well
        private void ChangeMediaVolume(object sender,RoutedPropertyChangedEventArgs<double> args)
        {
            myMediaElement.Volume = (double)volumeSlider.Value;
        }

        //When the media opens, initialize the "Maximum" property of the 
        //slider according to the total length of the media clip.
        private void Element_MediaOpened(object sender, EventArgs e)
        {
            // A maximum in milliseconds matches the units of Position, so the end of the slider is
            // the end of the clip.
            timelineSlider.Maximum = myMediaElement.NaturalDuration.TimeSpan.TotalMilliseconds;
        }      

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Detaching the tick handler stops Position updates while the window is hidden; Play
            // attaches it again.
            timer.Tick -= new EventHandler(timer_Tick);
            myMediaElement.Close();
            timelineSlider.Value = 0;
            this.Hide();
            // Cancelling the close and hiding instead keeps this instance usable for the next
            // Play.
            e.Cancel = true;           
            
        }

        private void InitializePropertyValues()
        {
            myMediaElement.Volume = (double)volumeSlider.Value;            
        }

        private void myMediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Reaching the end goes through Window_Closing, so the window hides rather than
            // closes.
            this.Close();
        }
        
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void myMediaElement_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            // The name text is replaced with the localized message only when WMP 10 is reported
            // missing; other failures leave the file name shown.
            if (!ConfigReader.IsWMP10Installed())
            {
                tbx_musicname.Text = App.StrDict["strWMP10Required"];
            }
        }
    }
}
