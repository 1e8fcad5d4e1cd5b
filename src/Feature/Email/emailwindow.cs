/*
 * Shows a preview of a movie built from a design's faces and lets the user play it, give each face
 * a sound, add background music, set the speed, and then e-mail, save or upload it. The
 * constructors bind the window to a view's EcardController and choose which button row to show.
 * Edits go through the controller and are read back from its EcardData by UpdateUI. RebuildMovie
 * regenerates the movie only when the controller reports it obsolete, and it swaps in a fresh
 * temporary copy for the MediaElement. The timeline slider, the timer and the MediaElement all
 * work in milliseconds, and the slider's ValueChanged handler is detached whenever code rather
 * than the user moves it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Media;
using System.IO;
using MonetEngine;
using System.Collections.Specialized;
using MonetData.Struct;
using MonetFramework;
using System.Windows.Resources;
using PAShell.CommonWindow;
using PAShell.PASystem;

namespace PAShell.Feature.Email
{
    using PAShell.Feature.Share;
    using PAShell.Feature.UserExp;

    /// <summary>
    /// Interaction logic for EmailWindow.xaml
    /// </summary>
    public partial class EmailWindow : Window
    {
        /// <summary>
        /// Comes from the view passed to Init. It holds every movie setting and produces the AVI
        /// file that all the share paths read through GetEcardData().AVIFileName.
        /// </summary>
        private MonetEngine.Controller.EcardController _controller;
        /// <summary>
        /// Created stopped in Init. OnPlay starts it, and seeking, rewinding, rebuilding and
        /// closing stop it. While it runs, its ticks copy the player position into the slider.
        /// </summary>
        private DispatcherTimer _timer;
        /// <summary>
        /// Picks the button row, the help context and the failure text. The first two constructors
        /// fix it to SEND_EMAIL without calling SetupSendEmailUI, so the XAML's default
        /// visibilities stay in effect for them.
        /// </summary>
        private ShareParams _function;

        /// <summary>
        /// Only this constructor creates its own view from the document and places it in
        /// _viewHolder. The other constructors use a view the caller already owns and do not host
        /// it.
        /// </summary>
        public EmailWindow(MonetDocument doc)
        {
            InitializeComponent();

            MonetView vw = MonetView.CreateView(doc, false);
            this._viewHolder.Child = vw;

            Init(vw);

            _function = new ShareParams(ShareParams.SEND_EMAIL);
        }


        public EmailWindow(MonetView view)
        {
            InitializeComponent();

            Init(view);

            _function = new ShareParams(ShareParams.SEND_EMAIL);
        }

        /// <summary>
        /// After Init, the UI setup is chosen by param.Type. A type matching none of the three
        /// constants leaves the XAML layout as it is. UpdateMovie is called a second time here,
        /// after the setup.
        /// </summary>
        public EmailWindow(MonetView view, ShareParams param)
        {
            InitializeComponent();

            Init(view);

            _function = param;

            if (_function.Type == ShareParams.CREATE_VIDEO)
            {
                SetupCreateVideoUI();
            }

            else if (_function.Type == ShareParams.SHARE_ONLINE)
            {
                SetupShareOnlineUI();
            }

            else if (_function.Type == ShareParams.SEND_EMAIL)
            {
                SetupSendEmailUI();
            }

            _controller.UpdateMovie();

        }

        /// <summary>
        /// Escape closes the window, which runs EmailWindow_Closed to delete the temporary movie
        /// copy and uninitialize the controller.
        /// </summary>
        private void EmailWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Shared by all constructors. It wires the Loaded and Closed handlers and takes the
        /// controller from the view. It also creates the timer stopped and fills the speed combo
        /// from the controller's data, all before the window is shown. The combo's handler is
        /// already registered when SelectedIndex is set here, so that assignment goes through
        /// _comboBoxSpeed_SelectionChanged to SetMovieTiming. The finally block puts the main
        /// window's cursor back to Arrow even if Initialize or UpdateMovie throws.
        /// </summary>
        private void Init(MonetView view)
        {
            this.Loaded += new RoutedEventHandler(EmailWindow_Loaded);
            this.Closed += new EventHandler(EmailWindow_Closed);

            _controller = view.EcardController;

            // initialize a timer which keeps the timeline slider in step with playback
            _timer = new DispatcherTimer(new TimeSpan(500), DispatcherPriority.Background, new EventHandler(OnPlaybackPositionChanged), this.Dispatcher);
            _timer.Stop();

            this.RegisterEventHandler();

            // register keyboard event handler
            this.KeyDown += new KeyEventHandler(EmailWindow_KeyDown);

            try
            {
                // updating _controller's UI should be in wait cursor
                MonetFramework.MonetApplication.Me.MainWindow.Cursor = Cursors.Wait;

                // load a list of faces from current design to _controller's UI
                _controller.Initialize(null);

                // get the wrapup data structure
                EcardData ec = _controller.GetEcardData();

                // want to reflect the state of process to current gui
                _comboBoxSpeed.SelectedIndex = (int)ec.MovieTiming;

                // update the movie
                _controller.UpdateMovie();
            }
            finally
            {
                MonetFramework.MonetApplication.Me.MainWindow.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Runs on each timer tick and is also called directly with nulls after seeks. If the
        /// handler stayed attached while Value is set, OnSliderPositionChanged would fire on every
        /// tick, pausing playback and stopping the timer.
        /// </summary>
        private void OnPlaybackPositionChanged(object sender, EventArgs e)
        {
            // change the value of timeline silder, unregister from silder's event handler which will change _mediaplayer's position
            this._timelineSlider.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(this.OnSliderPositionChanged);
            this._timelineSlider.Value = mediaElement1.Position.TotalMilliseconds;
            this._timelineSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(this.OnSliderPositionChanged);
        }

        /// <summary>
        /// Register and Unregister act only on the speed combo. UpdateUI brackets its rebinding
        /// with them so that refreshing the DataContext does not reach SetMovieTiming through
        /// SelectionChanged.
        /// </summary>
        private void RegisterEventHandler()
        {
            this._comboBoxSpeed.SelectionChanged += new SelectionChangedEventHandler(_comboBoxSpeed_SelectionChanged);
        }

        private void UnregisterEventHandler()
        {
            this._comboBoxSpeed.SelectionChanged -= new SelectionChangedEventHandler(_comboBoxSpeed_SelectionChanged);
        }

        /// <summary>
        /// Does nothing unless the controller marks the media obsolete. Otherwise it releases and
        /// deletes the player's temporary copy, asks the controller to regenerate the movie, and
        /// loads a new copy. The deletes happen after Stop and Source = null so that the player has
        /// let go of the file.
        /// </summary>
        private void RebuildMovie()
        {
            if (!this._controller.IsMediaObsolete)
            {
                return;
            }

            if (mediaElement1.Source != null)
            {
                // We need to stop the Timer before manipulating with mediaElement1
                _timer.Stop();

                // OriginalString is the path ResetMediaElement built, for example
                // "C:\Temp\tmp1A.tmp.avi".
                string tempAviFile = mediaElement1.Source.OriginalString;
                mediaElement1.Stop();
                mediaElement1.Source = null;
                if (File.Exists(tempAviFile))
                {
                    File.Delete(tempAviFile);
                }

                // also remove wmv
                string wmvFile = tempAviFile.Substring(0, (tempAviFile.Length - 4)); // substring extension '.avi'
                // Removing the last four characters turns "C:\Temp\tmp1A.tmp.avi" back into
                // "C:\Temp\tmp1A.tmp", the empty file GetTempFileName created in
                // ResetMediaElement.
                if (File.Exists(wmvFile))
                {
                    File.Delete(wmvFile);
                }
            }

            // load file
            Cursor oldCursor = this.Cursor;
            // Unlike Init, this wait cursor is on this window, and it is restored without a
            // finally. An exception from UpdateMovie leaves it as Wait.
            this.Cursor = Cursors.Wait;

            _controller.UpdateMovie();

            EcardData ec = _controller.GetEcardData();

            // load new video
            ResetMediaElement(ec.AVIFileName);

            this.Cursor = oldCursor;
        }

        // re-set this._mediaElement's source file from a temporary copy of the movie
        private void ResetMediaElement(string aviPath)
        {
            // The Play button is enabled only when the controller's AVI exists. When it is
            // missing, the player source is left untouched and no copy is made.
            _buttonPlay.IsEnabled = File.Exists(aviPath);
            if (!_buttonPlay.IsEnabled)
            {
                return;
            }
            // GetTempFileName creates an empty file on disk. Appending ".avi" gives the copy a
            // name with a video extension next to that placeholder. Both files stay until
            // RebuildMovie or EmailWindow_Closed deletes them.
            string tempWmvFile = System.IO.Path.GetTempFileName();
            tempWmvFile += ".avi";
            // The player is given a private copy rather than the controller's AVI. The
            // controller's file then stays free to be regenerated, mailed, saved or uploaded while
            // the preview holds its copy open.
            File.Copy(aviPath, tempWmvFile, true);
            mediaElement1.Source = new Uri(tempWmvFile);
        }

        #region wrapup handle function

        /// <summary>
        /// The combo's item order must match the MovieTimingEnum values, because SelectedIndex is
        /// cast straight to the enum, and Init casts the other way.
        /// </summary>
        private void _comboBoxSpeed_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this._controller.SetMovieTiming((EcardData.MovieTimingEnum)this._comboBoxSpeed.SelectedIndex);
        }

        // need to do clean jobs when window closed
        private void EmailWindow_Closed(object sender, EventArgs e)
        {
            // The timer is stopped first so that no tick reads mediaElement1 after it is closed.
            _timer.Stop();

            if (mediaElement1.Source != null)
            {
                // Close, rather than Stop as in RebuildMovie, releases the player's media before
                // the copy is deleted.
                string tempAviFile = mediaElement1.Source.OriginalString;
                mediaElement1.Close();
                mediaElement1.Source = null;
                if (File.Exists(tempAviFile))
                {
                    try
                    {
                        File.Delete(tempAviFile);
                    }
                    catch (IOException)
                    {
                        // the player may still hold the copy; leave it rather than fail the close
                    }
                }

                // also remove the temp placeholder without the '.avi' extension
                string placeholderFile = tempAviFile.Substring(0, (tempAviFile.Length - 4));
                // This delete of the placeholder is not wrapped in a try, so an IOException here
                // escapes the handler before Uninitialize runs.
                if (File.Exists(placeholderFile))
                {
                    File.Delete(placeholderFile);
                }
            }

            // Called last, after the player no longer refers to any movie file.
            this._controller.Uninitialize();
        }

        /// <summary>
        /// Runs once the window is shown. It loads the first preview copy and selects the first
        /// face before UpdateUI runs. Because UpdateUI restores the selected index, index 0
        /// survives the rebinding. The explicit call at the end syncs the sound buttons and seeks
        /// to that face even if SelectionChanged did not fire.
        /// </summary>
        private void EmailWindow_Loaded(object sender, RoutedEventArgs e)
        {
            EcardData ec = this._controller.GetEcardData();

            // load wmv movie
            this.ResetMediaElement(ec.AVIFileName);

            // update UI
            this.listView1.SelectedIndex = 0;
            this.UpdateUI();

            this.OnFaceItemSelectionChanged(null, null);
        }

        /// <summary>
        /// With no face selected, the sound buttons keep whatever text and visibility they had.
        /// Otherwise an empty SoundName shows "add" and hides Remove, and any name shows "change"
        /// and Remove.
        /// </summary>
        private void UpdateSoundButtonStatus()
        {
            EcardFaceData faceData = this.listView1.SelectedItem as EcardFaceData;
            if (faceData == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(faceData.SoundName))
            {
                this._buttonChangeSound.Content = App.StrDict["strEmailAddSound"];
                this._buttonRemoveSound.Visibility = Visibility.Hidden;
            }
            else
            {
                this._buttonChangeSound.Content = App.StrDict["strEmailChangeSound"];
                this._buttonRemoveSound.Visibility = Visibility.Visible;
            }
            return;
        }

        /// <summary>
        /// Rebinds the whole window to a freshly fetched EcardData after every edit. Resetting
        /// ItemsSource clears the list selection, so the index is saved first and put back only if
        /// one was selected (index &gt;= 0).
        /// </summary>
        private void UpdateUI()
        {
            this.UnregisterEventHandler();

            int index = this.listView1.SelectedIndex;

            // update wrapup UI, using data binding
            EcardData ec = this._controller.GetEcardData();
            this.DataContext = ec;
            this.listView1.ItemsSource = ec.EcardFaceDataList;

            if (index >= 0)
            {
                this.listView1.SelectedIndex = index;
            }

            // The music buttons follow the same rule as the face sound buttons: an empty name
            // means "add" with Remove hidden.
            if (!string.IsNullOrEmpty(ec.EcardBackgoundMusicName))
            {
                this.btnAddMusic.Content = App.StrDict["strEmailChangeMusic"];
                this.btnRemoveMusic.Visibility = Visibility.Visible;
            }
            else
            {
                this.btnAddMusic.Content = App.StrDict["strEmailAddMusic"];
                this.btnRemoveMusic.Visibility = Visibility.Hidden;
            }

            this.UpdateSoundButtonStatus();
            this.RegisterEventHandler();
        }

        /// <summary>
        /// A null Source means ResetMediaElement never loaded a copy. Play should then be disabled,
        /// so reaching this handler is treated as an invalid state and throws.
        /// </summary>
        private void OnPlay(object sender, RoutedEventArgs e)
        {
            if (mediaElement1.Source == null)
            {
                System.Diagnostics.Debug.Fail("cannot be here, recheck workflow");
                throw new System.InvalidOperationException("cannot be here, recheck workflow");
            }

            // rebuild movie if needed
            if (this._controller.IsMediaObsolete)
            {
                this.RebuildMovie();
            }

            // When the slider sits at its Maximum, the movie has reached the end, so the player is
            // stopped before the position is set again.
            if (this._timelineSlider.Value == this._timelineSlider.Maximum)
            {
                // at the end of time line, we should need to reset the play position
                mediaElement1.Stop();
            }

            // The slider value is in milliseconds and is truncated to an int. For example, 2500.7
            // becomes a TimeSpan of 2.5 seconds.
            int position = (int)_timelineSlider.Value;

            // get current timespan
            TimeSpan ts = new TimeSpan(0, 0, 0, 0, position);
            mediaElement1.Position = ts;

            // framework issue: must unregister event handler before changing silder.value and re-register after changing
            this._timelineSlider.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(this.OnSliderPositionChanged);

            mediaElement1.Play();

            this._timelineSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(this.OnSliderPositionChanged);

            // The timer starts only after Play, so slider updates begin once playback is running.
            this._timer.Start();
        }

        /// <summary>
        /// Works on the selected face by index, which is why it returns early when there is no
        /// valid selection. UpdateUI runs whether or not the dialog was accepted, so the buttons
        /// always reflect the controller's current data.
        /// </summary>
        private void OnChangeSound(object sender, RoutedEventArgs e)
        {
            if (!this.IsValidSelection())
            {
                return;
            }

            MusicBrowserWindow wnd = new MusicBrowserWindow(MusicBrowserWindow.Mode.Sound);
            wnd.Owner = MonetFramework.MonetApplication.Me.MainWindow;
            wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // ShowDialog returns a nullable bool, and .Value reads it directly. A true result with
            // no SelectedMusic changes nothing.
            if (wnd.ShowDialog().Value)
            {
                if (wnd.SelectedMusic != null)
                {
                    // update new music
                    this._controller.SetFaceSoundFile(this.listView1.SelectedIndex, wnd.SelectedMusic);
                }
            }

            // update wrap UI (ex: add/remove buttons)
            this.UpdateUI();
        }

        /// <summary>
        /// Passing null to SetFaceSoundFile clears the face's sound. UpdateSoundButtonStatus,
        /// reached through UpdateUI, then switches the button back to the "add" text.
        /// </summary>
        private void OnRemoveSound(object sender, RoutedEventArgs e)
        {
            if (!this.IsValidSelection())
            {
                return;
            }

            // remove soundname
            this._controller.SetFaceSoundFile(this.listView1.SelectedIndex, null);

            // update wrap UI
            this.UpdateUI();
        }

        /// <summary>
        /// Called for selection changes, from Loaded and from list clicks with null arguments. The
        /// handler never reads them. It enables the sound buttons only for a valid index. When a
        /// movie is loaded, it also stops playback and moves the player and slider to the selected
        /// face's FrameStartTime.
        /// </summary>
        private void OnFaceItemSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // update buttons related with selected face item
            bool status = this.IsValidSelection();

            this._buttonChangeSound.IsEnabled = status;
            this._buttonRemoveSound.IsEnabled = status;

            this.UpdateSoundButtonStatus();

            if (this.IsValidSelection() && mediaElement1.Source != null)
            {
                mediaElement1.Stop();

                EcardData ec = this._controller.GetEcardData();

                // why the line can't be deleted ?
                if (ec.EcardFaceDataList.Count != this.listView1.Items.Count)
                {
                    return;
                }

                long pos = ec.EcardFaceDataList[this.listView1.SelectedIndex].FrameStartTime;

                // FrameStartTime is treated as milliseconds and cast to int, matching the slider's
                // units. For example, 4000 seeks to the 4 second mark.
                TimeSpan ts = new TimeSpan(0, 0, 0, 0, (int)pos);

                this._timer.Stop();
                mediaElement1.Position = ts;

                this.OnPlaybackPositionChanged(null, null);
            }
        }

        /// <summary>
        /// SelectedIndex is -1 when nothing is selected, so both -1 and any index past the item
        /// count count as invalid.
        /// </summary>
        private bool IsValidSelection()
        {
            int index = this.listView1.SelectedIndex;
            bool status = !(index < 0 || index >= this.listView1.Items.Count);

            return status;
        }

        /// <summary>
        /// Background music works like a face sound but applies to the whole movie, so no selection
        /// is needed. Cancelling the dialog still refreshes the UI.
        /// </summary>
        private void OnAddMusic(object sender, RoutedEventArgs e)
        {
            MusicBrowserWindow wnd = new MusicBrowserWindow(MusicBrowserWindow.Mode.Music);
            wnd.Owner = MonetFramework.MonetApplication.Me.MainWindow;
            wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            if (wnd.ShowDialog().Value)
            {
                if (wnd.SelectedMusic != null)
                {
                    // update new music
                    this._controller.SetBackgoundSoundFile(wnd.SelectedMusic);
                }
            }

            this.UpdateUI();
        }

        private void OnRemoveMusic(object sender, RoutedEventArgs e)
        {
            // remove music
            this._controller.SetBackgoundSoundFile(null);

            this.UpdateUI();
        }
        // end of add/remove music
        #endregion


        // begin of video control
        private void OnStop(object sender, RoutedEventArgs e)
        {
            // pause the video
            mediaElement1.Pause();
        }

        // after load media file
        private void OnMediaOpened(object sender, RoutedEventArgs e)
        {
            // Sets the slider range to the movie length in milliseconds. This matches the
            // slider-to-position conversions in OnPlay and OnSliderPositionChanged.
            this._timelineSlider.Maximum = mediaElement1.NaturalDuration.TimeSpan.TotalMilliseconds;
        }

        /// <summary>
        /// Reached only by user moves, because code-driven updates detach this handler first.
        /// Dragging pauses playback and stops the timer, so the next tick cannot pull the thumb
        /// back. The player then seeks to the dragged position.
        /// </summary>
        private void OnSliderPositionChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this._timer.Stop();

            mediaElement1.Pause();

            int position = (int)_timelineSlider.Value;

            TimeSpan ts = new TimeSpan(0, 0, 0, 0, position);
            mediaElement1.Position = ts;
        }

        /// <summary>
        /// Stop returns the player to the start. The direct call then copies that position into the
        /// slider without setting off OnSliderPositionChanged.
        /// </summary>
        private void OnRewind(object sender, RoutedEventArgs e)
        {
            // re-winding video
            this.mediaElement1.Stop();

            // stop timer
            this._timer.Stop();

            // update current silder value, here set as 0
            this.OnPlaybackPositionChanged(null, null);
        }

        /// <summary>
        /// Rebuilds first so the attachment reflects every pending edit. It then checks in order:
        /// the file exists, MAPI is available, recipients are chosen, and logon succeeds. Any
        /// failure shows a message or help and returns. A usage event is logged only when the
        /// address dialog was accepted and the mail path did not return early.
        /// </summary>
        private void OnSend(object sender, RoutedEventArgs e)
        {
            // email_rebuild_movie_on_email_btn_press
            this.RebuildMovie();

            EcardData ec = this._controller.GetEcardData();
            string aviPath = ec.AVIFileName;
            string warning = App.StrDict["strEmailMsgFailCreate"];

            if (string.IsNullOrEmpty(aviPath) || !File.Exists(aviPath))
            {
                StyleMessageBox.Show(warning, ConfigReader.ProductName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            warning = App.StrDict["strEmailMsgNoClient"];

            // check if MAPI is available
            if (!MAPI.IsAvailable())
            {
                StyleMessageBox.Show(warning, ConfigReader.ProductName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                ShowHtmpHelp();
                return;
            }

            // prompt a window which allows user to choose receiver(s)
            ChooseAddressBookContacts addressWnd = new ChooseAddressBookContacts();
            addressWnd.Owner = this;

            bool? dialogRet = addressWnd.ShowDialog();
            if (dialogRet != null && dialogRet.Value)
            {
                // send email by using MAPI interface
                using (MAPI m = new MAPI())
                {
                        bool bAlreadyLogon = false;

                        // LogOn reports through bAlreadyLogon whether a session already existed.
                        // Help is shown only when logon fails and no session existed, so an
                        // existing session lets the send go ahead.
                        bool ret = m.LogOn(ref bAlreadyLogon);

                        // show help if logon failed
                        if (!ret && !bAlreadyLogon)
                        {
                            ShowHtmpHelp();
                            return;
                        }

                        // fill in receiver name and email address
                        List<string> names = new List<string>();
                        List<string> emails = new List<string>();
                        // Only contacts marked IsChosen are added. names and emails are filled in
                        // step, so the same index refers to the same person in both.
                        foreach (ChooseAddressBookContacts.SimpleContact sc in addressWnd.Contacts)
                        {
                            if (sc.IsChosen)
                            {
                                names.Add(sc.Name);
                                emails.Add(sc.Email);
                            }
                        }

                        // send the generated ecard. Only support to add one attachment, if want to add more, we need to pack these anis into a local zip file
                        ret = m.Send(App.StrDict["strEmailTitle"], names, emails, aviPath);

                        // The session is logged off before the send result is checked. A failed
                        // send with no earlier session then opens the help page and skips the
                        // usage log.
                        m.LogOff();

                        if (!ret && !bAlreadyLogon)
                        {
                            ShowHtmpHelp();
                            return;
                        }
                }

                if (UserExp.IsEnabled)
                {
                    UserExp.Log(UEEventType.Command, UEEvent.EXPORT_ECARD, null);
                }
            }
        }

        /// <summary>
        /// The help context defaults to 50 and is replaced according to the window's share type. A
        /// type matching none of the three keeps 50.
        /// </summary>
        private void OnHelp(object sender, RoutedEventArgs e)
        {
            int context = 50;

            if (this._function.Type == ShareParams.SEND_EMAIL)
            {
                context = 300;
            }

            else if (this._function.Type == ShareParams.CREATE_VIDEO)
            {
                context = 50;
            }

            else if (this._function.Type == ShareParams.SHARE_ONLINE)
            {
                context = 310;
            }

            Win32Helpers.ShowContextHelp(this, context);
        }

        /// <summary>
        /// Tries to open the help page through the shell. If Process.Start throws for any reason,
        /// the message box shown instead depends on the current share type.
        /// </summary>
        private void ShowHtmpHelp()
        {
            try
            {
                // show a html contents which indicates the reason of failed MAPI
                System.Diagnostics.Process.Start("MAPI_Help.htm"); // check the resource package
            }
            catch
            {
                if (_function.Type == ShareParams.SEND_EMAIL)
                {
                    StyleMessageBox.Show(App.StrDict["strEmailFailed"], PAShell.PASystem.ConfigReader.ProductName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }

                else if (_function.Type == ShareParams.CREATE_VIDEO)
                {
                    StyleMessageBox.Show(App.StrDict["strEmailVideoFailed"], PAShell.PASystem.ConfigReader.ProductName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }

                else if (_function.Type == ShareParams.SHARE_ONLINE)
                {
                    StyleMessageBox.Show(App.StrDict["strEmailShareFailed"], PAShell.PASystem.ConfigReader.ProductName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
        }

        /// <summary>
        /// Rebuilds first, then checks that the controller's AVI exists before showing the dialog,
        /// so a missing movie never prompts for a path. The file name defaults to the title box
        /// text in the user's documents folder.
        /// </summary>
        private void OnSave(object sender, RoutedEventArgs e)
        {
            this.RebuildMovie();

            // get path from save movie dialog
            string dotAviName;
            Microsoft.Win32.SaveFileDialog ecardfileDialog = new Microsoft.Win32.SaveFileDialog();
            ecardfileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            ecardfileDialog.FileName = this.txtTitle.Text;
            ecardfileDialog.Filter = "AVI Files(*.avi)|*.avi";

            string aviPath = this._controller.GetEcardData().AVIFileName;
            if (string.IsNullOrEmpty(aviPath) || !File.Exists(aviPath))
            {
                StyleMessageBox.Show(App.StrDict["strEmailVideoFailed"], ConfigReader.ProductName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            if (ecardfileDialog.ShowDialog().Value)
            {
                dotAviName = ecardfileDialog.FileName;
                // Copies the controller's AVI itself, not the player's temporary copy, and
                // overwrites any existing file at the chosen path.
                File.Copy(this._controller.GetEcardData().AVIFileName, dotAviName, true);
            }
        }

        /// <summary>
        /// Each Setup method shows exactly one of the three button stacks. The online-share fields,
        /// which include the title box used by the YouTube upload, are visible only in
        /// SetupShareOnlineUI.
        /// </summary>
        private void SetupCreateVideoUI()
        {
            this.btnstackVideo.Visibility = Visibility.Visible;
            this.btnstackEmail.Visibility = Visibility.Hidden;
            this.btnstackOnlineShare.Visibility = Visibility.Hidden;
            this.stackShareOnlineFields.Visibility = Visibility.Hidden;

            this.Title = App.StrDict["strEmailProjectVideo"];
        }

        private void SetupShareOnlineUI()
        {
            this.btnstackVideo.Visibility = Visibility.Hidden;
            this.btnstackEmail.Visibility = Visibility.Hidden;
            this.btnstackOnlineShare.Visibility = Visibility.Visible;
            this.stackShareOnlineFields.Visibility = Visibility.Visible;

            this.Title = App.StrDict["strEmailProjectOnline"];
        }

        private void SetupSendEmailUI()
        {
            this.btnstackVideo.Visibility = Visibility.Hidden;
            this.btnstackEmail.Visibility = Visibility.Visible;
            this.btnstackOnlineShare.Visibility = Visibility.Hidden;
            this.stackShareOnlineFields.Visibility = Visibility.Hidden;

            this.Title = App.StrDict["strEmailProjectSend"];
        }

        private void HideErrorMessages()
        {
            this.lblTitleError.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Requires a non-empty title and accepted credentials before anything else. The progress
        /// window is shown without blocking before the rebuild, and both file checks close it
        /// before reporting an error.
        /// </summary>
        private void OnShareOnYouTube(object sender, RoutedEventArgs e)
        {
            // Check Title 
            HideErrorMessages();
            bool Errored = false;

            if (this.txtTitle.Text.Length < 1)
            {
                this.lblTitleError.Visibility = Visibility.Visible;
                Errored = true;
            }

            if (Errored == true)
                return;

            // Ask for Email then Password
            YouTubeCredentialsWindow cred = new YouTubeCredentialsWindow();
            cred.Owner = Window.GetWindow(this);
            cred.ShowDialog();

            if (cred.DialogResult != null && cred.DialogResult.Value)
            {
                UpdateUI();

                // Tell the user that the App isn't stuck and something is going on
                YouTubeUploadWindow uploadWindow = new YouTubeUploadWindow();
                uploadWindow.Owner = Window.GetWindow(this);
                uploadWindow.Show();
                uploadWindow.Focus();

                this.RebuildMovie();

                // realize file path
                EcardData ec = this._controller.GetEcardData();

                string ecardFile = ec.AVIFileName;

                string Warning = App.StrDict["strEmailMsgFailCreate_1"];
                string errTitle = App.StrDict["strEmailUploadErr"];

                if (string.IsNullOrEmpty(ecardFile))
                {
                    uploadWindow.Close();

                    StyleMessageBox.Show(Warning, errTitle);
                    return;
                }

                if (!File.Exists(ecardFile))
                {
                    uploadWindow.Close();

                    StyleMessageBox.Show(Warning, errTitle);
                    return;
                }

                // The upload is queued on this window's dispatcher at Background priority. This
                // handler then returns and the progress window can render before DoUploadToYouTube
                // runs, still on the UI thread. The description is passed as an empty string.
                this.Dispatcher.BeginInvoke(new ThreadStart(
                        delegate()
                        {
                            uploadWindow.DoUploadToYouTube(cred.Username, cred.Password, this.txtTitle.Text, "", ecardFile);
                        }), System.Windows.Threading.DispatcherPriority.Background, new string[] { });
            }
        }

        /// <summary>
        /// Joins the images side by side on a black canvas. The width is the sum of all widths and
        /// the height is the tallest height. For example, 800x600 and 400x700 give 1200x700, with
        /// the second image drawn at x = 800 and black below the first. The source bitmaps are
        /// disposed in every case. The combined image is disposed only if an exception occurs, and
        /// otherwise the caller owns it.
        /// </summary>
        private System.Drawing.Bitmap CombineImages(StringCollection files)
        {
            List<System.Drawing.Bitmap> images = new List<System.Drawing.Bitmap>();
            System.Drawing.Bitmap finalImage = null;

            try
            {
                int width = 0;
                int height = 0;

                foreach (string image in files)
                {
                    System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(image);
                    width += bmp.Width;
                    height = bmp.Height > height ? bmp.Height : height;

                    images.Add(bmp);
                }

                finalImage = new System.Drawing.Bitmap(width, height);

                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(finalImage))
                {
                    g.Clear(System.Drawing.Color.Black);

                    int offset = 0;
                    foreach (System.Drawing.Bitmap image in images)
                    {
                        g.DrawImage(image,
                          new System.Drawing.Rectangle(offset, 0, image.Width, image.Height));
                        offset += image.Width;
                    }
                }

                return finalImage;
            }
            catch (Exception ex)
            {
                if (finalImage != null)
                    finalImage.Dispose();

                throw ex;
            }
            finally
            {
                foreach (System.Drawing.Bitmap image in images)
                    image.Dispose();
            }
        }

        /// <summary>
        /// Marks the CanExecute query handled and leaves e.CanExecute unchanged.
        /// </summary>
        private void ShareCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// GetTempFileName both names and creates the file, so the two checks pass whenever that
        /// call succeeds. The active view's document is exported to JPEGs, and the collection is
        /// then read as the list of image paths. With more than one image, they are combined into
        /// the temp file, which alone goes to the wizard, and the separate images are deleted
        /// afterward. Otherwise the collection goes to the wizard as it is and nothing is deleted
        /// here.
        /// </summary>
        private void OnUploadToFacebook(object sender, RoutedEventArgs e)
        {
            string tempFileName = System.IO.Path.GetTempFileName();
            string Warning = App.StrDict["strUnablecreateeCardtoFacebook"];
            string errTitle = App.StrDict["strFacebook"];

            if (string.IsNullOrEmpty(tempFileName))
            {
                StyleMessageBox.Show(Warning, errTitle);
                return;
            }

            if (!File.Exists(tempFileName))
            {
                StyleMessageBox.Show(Warning, errTitle);
                return;
            }

            //change based on a design of multi-page on a document
            MonetDocument doc = MonetApplication.Me.ActiveView.Document;
            StringCollection files = new StringCollection();
            doc.SaveAsJPEGs(tempFileName, files);

            if (files.Count > 1)
            {
                System.Drawing.Bitmap saveImage = CombineImages(files);

                // The combined JPEG overwrites the empty file GetTempFileName created. That file
                // is not deleted here after the wizard runs.
                saveImage.Save(tempFileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                saveImage.Dispose();

                // post to wizard
                StringCollection tempStrCollection = new StringCollection();
                tempStrCollection.Add(tempFileName);

                ShareModule.Facebook.FacebookWizard.StartWizard(this, tempStrCollection, false, true);

                foreach (string fileName in files)
                {
                    if (File.Exists(fileName))
                        File.Delete(fileName);
                }
            }
            else
            {
                ShareModule.Facebook.FacebookWizard.StartWizard(this, files, false, true);

            }
        }

        /// <summary>
        /// Ends photo frame editing before exporting, then takes the same path as the Facebook
        /// button.
        /// </summary>
        private void ShareCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            EndPhotoFrameEditing.DoIt();
            this.OnUploadToFacebook(sender, e);
        }

        private void OnShareOnFacebook(object sender, RoutedEventArgs e)
        {
            OnUploadToFacebook(sender, e);
        }

        /// <summary>
        /// The error panel is shown only when ConfigReader reports Windows Media Player 10 as not
        /// installed. Otherwise a media failure leaves the UI unchanged, and Play stays enabled
        /// because the file exists.
        /// </summary>
        private void OnMediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            // Check IF WMP10 has been installed.
            // WMP11 less in version  then WMP10 will fail, WMP 11 with XP , Vista not installed will fail

            if (!ConfigReader.IsWMP10Installed())
            {
                _errorReport.Visibility = Visibility.Visible;
            }
        }

        private void OnlistViewPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A click on an item that is already selected raises no SelectionChanged. This hit
            // test lets a repeat click on a face seek the preview back to that face's start.
            bool test = HitTestOnType<ListViewItem>.Test(e, this.listView1);
            if (test && listView1.SelectedItem != null)
            {
                this.OnFaceItemSelectionChanged(null, null);
            }
        }
    }
}
