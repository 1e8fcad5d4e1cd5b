/*
 * Edits user preferences in a dialog: startup behaviour, the startup project, automatic update
 * checks, default paper size and default font. OnLoaded reads each setting from
 * UserPreferenceController into the controls, and btnOK_Click writes them back before closing. The
 * startup project list merges three sources: the active document, shown with a " [Current
 * Project]" suffix; a stored custom document; and the predefined layouts. A stored default
 * document that starts with '*' refers to a predefined layout's path, and the OK handler writes
 * that prefix again for layouts. The help handlers all open context help topic 180.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.IO;

using MonetData.Enum;
using MonetFramework;
using MonetEngine.Controller;
using PAShell.PASystem;

namespace PAShell.Feature.Preference {
    /// <summary>
    /// UserPreferenceWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UserPreferenceWindow : Window {
        /// <summary>
        /// Both are taken from DefaultLayoutDictionary in OnLoaded; keys are display names and
        /// values are document paths, which btnOK_Click uses to map the chosen name back to a path.
        /// </summary>
        private Dictionary<string, string> _dictionaryStartupPrj;
        private Dictionary<string, string> _dictionaryBlankLayout;

        // start up with
        // application default, when application just install
        // 1. if active view exist, then should be the active document, and display as "active document
        // 2. should be the last used on, or application default layout
        // no active view, should be the last used one or default

        private string _symbolCurrentProject = " [Current Project]";
        
        private int HelpID { get; set; }

        public UserPreferenceWindow() {
            InitializeComponent();
            Loaded += new RoutedEventHandler(OnLoaded);
        }

        private void OnLoaded(object sender, RoutedEventArgs e) {
            if(System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                return;

            StartupDialogType startType = UserPreferenceController.StartupDialogFlag;
            // The HideWelcomeScreen setting overrides the stored flag and forces the smart startup
            // choice.
            if(GlobalContext.DependencySettings.HideWelcomeScreen)
                startType = StartupDialogType.kTypeSmart;

            // Both no-dialog and dialog-box map to list index 0, so saving from here always stores
            // dialog-box for that choice.
            if(startType == StartupDialogType.kTypeNoDialog || startType == StartupDialogType.kTypeDialogBox) {
                _lbxStartupType.SelectedIndex = 0;
            }
            else if(startType == StartupDialogType.kTypeSmart) {
                _lbxStartupType.SelectedIndex = 1;
            }

            string selectedStr = "";
            _dictionaryBlankLayout = UserPreferenceController.DefaultLayoutDictionary;
            _dictionaryStartupPrj = UserPreferenceController.DefaultLayoutDictionary;
            List<string> innerDict = new List<string>();
            string activeDocument = null;

            if(MonetApplication.Me.ActiveView != null) {
                activeDocument = MonetApplication.Me.ActiveView.Document.PathName;
                // Paths ending in .tmp get no current-project entry. When the active path equals a
                // layout's value, that layout's name plus the suffix is used instead of the
                // document title.
                if(!activeDocument.EndsWith(".tmp") && MonetApplication.Me.ActiveView != null) {
                    string doctitle = MonetApplication.Me.ActiveView.Document.Title;

                    string key = doctitle + _symbolCurrentProject;
                    foreach(KeyValuePair<string, string> kp in _dictionaryStartupPrj) {
                        if(kp.Value == activeDocument) {
                            key = kp.Key + _symbolCurrentProject;
                            selectedStr = kp.Key;
                            break;
                        }
                    }
                    innerDict.Add(key);
                    // This overwrites the assignment inside the loop, so the suffixed entry is
                    // what gets selected.
                    selectedStr = key;
                }
            }

            string doc = UserPreferenceController.DefaultDocument;
            if(!string.IsNullOrEmpty(doc)) {
                // A leading '*' marks a predefined layout: the rest of the string is compared with
                // each layout path. For example, "*abc" selects the layout whose value is "abc".
                if(doc[0] == '*') {
                    // is a predefine layout
                    foreach(KeyValuePair<string, string> kp in _dictionaryStartupPrj) {
                        string value = doc.Substring(1);
                        if(kp.Value == value) {
                            selectedStr = kp.Key;
                        }
                    }
                }
                else if(doc != activeDocument) {
                    // set to custom project
                    selectedStr = System.IO.Path.GetFileNameWithoutExtension(doc);
                    // A custom document other than the active one is listed by its file name
                    // without extension, and it is added to the dictionary so OK can map the name
                    // back to the full path.
                    innerDict.Add(selectedStr);
                    // Dictionary.Add throws ArgumentException if a layout already uses this name.
                    _dictionaryStartupPrj.Add(selectedStr, doc);
                }
            }

            foreach(KeyValuePair<string, string> kp in _dictionaryBlankLayout) {
                // A layout already listed with the current-project suffix is not added a second
                // time.
                if(!innerDict.Contains(kp.Key + _symbolCurrentProject)) {
                    innerDict.Add(kp.Key);
                }
            }
            _cbxStartProject.ItemsSource = innerDict;
            // IndexOf returns -1 when selectedStr is not listed, and Math.Max turns that into the
            // first entry.
            _cbxStartProject.SelectedIndex = Math.Max(0, innerDict.IndexOf(selectedStr));


            _chkCheckForUpdatesFlag.IsChecked = UserPreferenceController.CheckForUpdatesFlag;
            _chkPromptBeforeCheckForUpdatesFlag.IsChecked = UserPreferenceController.PromptBeforeCheckForUpdatesFlag;
            // The prompt option is enabled only while update checking is on; an indeterminate
            // checkbox counts as off.
            _chkPromptBeforeCheckForUpdatesFlag.IsEnabled = _chkCheckForUpdatesFlag.IsChecked ?? false;

            int theValue = UserPreferenceController.CheckForUpdatesInterval;
            _txbUpdatesInterval.Text = theValue.ToString();

            // In the "PE" configuration the update group is hidden and update checking is turned
            // off, so saving stores false for it.
            if(ConfigReader.AssemblyConfiguration == "PE") {
                _gbxAutomaticUpdate.Visibility = System.Windows.Visibility.Collapsed;
                _chkCheckForUpdatesFlag.IsChecked = false;
                _chkPromptBeforeCheckForUpdatesFlag.IsEnabled = false;
                _txbUpdatesInterval.Text = "1000";
            }

            // Paper sizes other than Legal and Letter leave the list selection unchanged.
            switch(UserPreferenceController.DefaultPaperSize) {
            case PaperSizeType.kLegal:
                _lbxDefaultPageSize.SelectedIndex = 0;
                break;
            case PaperSizeType.kLetter:
                _lbxDefaultPageSize.SelectedIndex = 1;
                break;
            }

            _cbxFontName.FontListComboBox.SelectedValue = UserPreferenceController.DefaultFont;
        }

        private void StartupType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            _cbxStartProject.IsEnabled = (_lbxStartupType.SelectedIndex == 1);
        }

        private void Add_Click(object sender, RoutedEventArgs e) {
            int theValue = 14;
            // Text that does not parse leaves the box unchanged. Otherwise the value goes up by
            // one and is capped at MaxCheckForUpdatesInterval, so text already at the maximum
            // stays there.
            if(!int.TryParse(_txbUpdatesInterval.Text, out theValue)) {
                return;
            }
            theValue += 1;

            int max = UserPreferenceController.MaxCheckForUpdatesInterval;
            theValue = (theValue >= max) ? max : theValue;

            _txbUpdatesInterval.Text = theValue.ToString();
        }

        private void Sub_Click(object sender, RoutedEventArgs e) {
            int theValue = 14;
            // Mirrors Add_Click: unparsable text is left alone, and the decremented value is
            // floored at MinCheckForUpdatesInterval.
            if(!int.TryParse(_txbUpdatesInterval.Text, out theValue)) {
                return;
            }
            theValue -= 1;

            int min = UserPreferenceController.MinCheckForUpdatesInterval;
            theValue = (theValue <= min) ? min : theValue;

            _txbUpdatesInterval.Text = theValue.ToString();
        }

        private void CheckForUpdatesFlag_Click(object sender, RoutedEventArgs e) {
            _chkPromptBeforeCheckForUpdatesFlag.IsEnabled = _chkCheckForUpdatesFlag.IsChecked ?? false;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e) {
            int idx = _lbxStartupType.SelectedIndex;
            switch(idx) {
            case 0:
                UserPreferenceController.StartupDialogFlag = StartupDialogType.kTypeDialogBox;
                // Choosing the dialog box also clears HideWelcomeScreen, so OnLoaded does not
                // force the smart choice the next time.
                GlobalContext.DependencySettings.HideWelcomeScreen = false;
                break;
            case 1:
                UserPreferenceController.StartupDialogFlag = StartupDialogType.kTypeSmart;
                break;
            }

            // Tests the stored flag, which is left unchanged when neither list item is selected.
            if(UserPreferenceController.StartupDialogFlag == StartupDialogType.kTypeSmart) {
                string key = _cbxStartProject.SelectedValue as string;
                string val = string.Empty;
                if(_dictionaryStartupPrj.ContainsKey(key)) {
                    val = _dictionaryStartupPrj[key];
                    // Names found among the predefined layouts get the '*' prefix that OnLoaded
                    // expects when it parses DefaultDocument.
                    if(_dictionaryBlankLayout.ContainsKey(key)) {
                        val = "*" + val;
                    }
                }
                else if(MonetApplication.Me.ActiveView != null) {
                    val = MonetApplication.Me.ActiveView.Document.PathName;
                }
                // An empty result leaves the stored default document unchanged.
                if(!string.IsNullOrEmpty(val)) {
                    UserPreferenceController.DefaultDocument = val;
                }
            }

            UserPreferenceController.CheckForUpdatesFlag = _chkCheckForUpdatesFlag.IsChecked ?? false;
            UserPreferenceController.PromptBeforeCheckForUpdatesFlag = _chkPromptBeforeCheckForUpdatesFlag.IsChecked ?? false;
            int theValue = UserPreferenceController.CheckForUpdatesInterval;
            // The interval is saved only when the text parses, with no min or max clamp applied
            // here.
            if(int.TryParse(_txbUpdatesInterval.Text, out theValue)) {
                UserPreferenceController.CheckForUpdatesInterval = theValue;
            }

            if(_lbxDefaultPageSize.SelectedIndex == 0) {
                UserPreferenceController.DefaultPaperSize = PaperSizeType.kLegal;
            }
            else if(_lbxDefaultPageSize.SelectedIndex == 1) {
                UserPreferenceController.DefaultPaperSize = PaperSizeType.kLetter;
            }

            // Stores null when the font list has no string selected.
            UserPreferenceController.DefaultFont = _cbxFontName.FontListComboBox.SelectedValue as string;

            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e) {
            Close();
        }


        private void OnHelp(object sender, RoutedEventArgs e) {
            // Both tabs use help topic 180.
            if(_tabControl.SelectedIndex == 0) {
                HelpID = 180;
            }
            else if(_tabControl.SelectedIndex == 1) {
                HelpID = 180;
            }

            Win32Helpers.ShowContextHelp(this, HelpID);
        }

        private void HelpCommand_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e) {
            // Help is always available, and marking the event handled stops it from routing
            // further.
            e.CanExecute = true;
            e.Handled = true;
        }

        private void HelpCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {
            Win32Helpers.ShowContextHelp(this, 180);
            e.Handled = true;
        }

    }
}
