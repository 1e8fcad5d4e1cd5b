/*
 * Lets the user choose a sound (Mode.Sound, for one face of an e-card) or background music
 * (Mode.Music) from the Sounds or Music folder beside the program, or from any audio file on disk.
 * Play previews the choice in a MusicPlayerWindow; SelectedMusic is the chosen file's full path.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace PAShell.Feature.Email
{
    public partial class MusicBrowserWindow : Window
    {
        public enum Mode { Sound, Music }

        private const string AudioFilter = "Audio files|*.wav;*.mp3;*.wma;*.mid";
        /// <summary>
        /// Compared after ToLowerInvariant, so a file ending ".MP3" is listed too.
        /// </summary>
        private static readonly string[] AudioExtensions = { ".wav", ".mp3", ".wma", ".mid" };
        private MusicPlayerWindow _player;

        public string SelectedMusic { get; private set; }

        public MusicBrowserWindow(Mode mode)
        {
            InitializeComponent();
            if (mode == Mode.Sound)
            {
                Title = "Choose Sound";
            }
            // When this folder is missing the list stays empty, and Browse is the only way to
            // choose.
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, mode == Mode.Sound ? "Sounds" : "Music");
            if (Directory.Exists(folder))
            {
                // Files with other extensions are left out, and the rest are sorted by name.
                _listMusic.ItemsSource = new DirectoryInfo(folder).GetFiles()
                    .Where(f => AudioExtensions.Contains(f.Extension.ToLowerInvariant()))
                    .OrderBy(f => f.Name).ToList();
            }
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FileInfo file = _listMusic.SelectedItem as FileInfo;
            // Clearing the selection clears SelectedMusic and disables OK and Play.
            SelectedMusic = file == null ? null : file.FullName;
            _buttonOk.IsEnabled = _buttonPlay.IsEnabled = file != null;
        }

        private void OnBrowse(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog { Filter = AudioFilter, CheckFileExists = true };
            if (dlg.ShowDialog(this) == true)
            {
                // A browsed file closes the dialog with true at once, without going through the
                // list.
                SelectedMusic = dlg.FileName;
                DialogResult = true;
            }
        }

        private void OnPlay(object sender, RoutedEventArgs e)
        {
            // The player is created on the first Play and reused for later ones; Window_Closed
            // closes it.
            if (_player == null)
            {
                _player = new MusicPlayerWindow { Owner = this };
            }
            _player.Play(SelectedMusic);
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            // With no selection OK leaves the dialog open.
            if (SelectedMusic != null)
            {
                DialogResult = true;
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (_player != null)
            {
                _player.Close();
            }
        }
    }
}
