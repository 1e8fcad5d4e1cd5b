/*
 * Spell-check dialog that a separate checker drives through the ISpellCheckUI interface. The
 * checker reads and writes the dialog's text boxes, list and controls through adapter objects,
 * which the properties create on first access and then reuse. It also assigns EventHandler
 * properties that the window invokes when the user clicks a button, toggles the ignore-numbers box
 * or picks an alternative. ShowUI runs the window modally and returns once the close button or
 * EndUI closes it. IsUserBreak is set only by the close button, so it tells which of the two ended
 * the session.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MonetData.SpellCheck;
using MonetData;

namespace PAShell.Feature.SpellCheck
{
    /// <summary>
    /// Interaction logic for SpellCheckWindow.xaml
    /// </summary>
    public partial class SpellCheckWindow : Window, ISpellCheckUI
    {
        /// <summary>
        /// Adapter caches filled lazily by the matching properties; each stays null until its
        /// property is first read.
        /// </summary>
        private ISpellCheckRichEdit _RichTextProxy;
        private ISpellCheckEdit _TextContent;
        private ISpellCheckListBox _AlternativesList;
        private ISpellCheckEdit _TextNotFound;
        private ISpellCheckEdit _TextReplace;
        private ISpellCheckButton _AddToDictionaryButton;
        private ISpellCheckCheckBox _IgnoreNumbersCheckBox;

        public SpellCheckWindow()
        {
            InitializeComponent();
            // Pressing the left button on any part of the window that doesn't handle the event
            // itself starts a drag of the whole window.
            MouseLeftButtonDown += (c, d) => DragMove();

            // Each control event below is forwarded to one of the Click/Select handler properties.
            // Those properties must be assigned before the user can act, because the forwarding
            // methods invoke them with no null check.
            _buttonAddToDictionary.Click += new RoutedEventHandler(_buttonAddToDictionary_Click);
            _buttonIgnore.Click += new RoutedEventHandler(_buttonIgnore_Click);
            _buttonIgnoreAll.Click += new RoutedEventHandler(_buttonIgnoreAll_Click);
            _buttonReplace.Click += new RoutedEventHandler(_buttonReplace_Click);
            _buttonReplaceAll.Click += new RoutedEventHandler(_buttonReplaceAll_Click);
            _checkBoxIgnoreNumbers.Click += new RoutedEventHandler(_checkBoxIgnoreNumbers_Click);
            _listBoxAlternatives.SelectionChanged += new SelectionChangedEventHandler(_listBoxAlternatives_SelectionChanged);
            _listBoxAlternatives.MouseDoubleClick += new MouseButtonEventHandler(_listBoxAlternatives_MouseDoubleClick);
            _buttonClose.Click += new RoutedEventHandler(_buttonClose_Click);
            _textBoxContent.LostFocus += new RoutedEventHandler(_textBoxContent_LostFocus);

            // Set focus to be the context textbox
            _textBoxContent.Focus();
        }

        void _textBoxContent_LostFocus(object sender, RoutedEventArgs e)
        {
            // Marking LostFocus handled stops the routed event from reaching ancestor elements
            // when the content box loses focus.
            e.Handled = true;
        }

        void _buttonClose_Click(object sender, RoutedEventArgs e)
        {
            // Set before Close so that, when ShowDialog returns inside ShowUI, the caller sees the
            // session was ended by the user rather than by EndUI.
            IsUserBreak = true;
            Close();
        }

        void _listBoxAlternatives_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Point mousePosWnd = e.GetPosition(this);
            
            // get the click component
            if (e.OriginalSource != null)
            {
                // if we got right target, fire double click on listbox event
                DoubleClickAlternativesListHandler(null, null);
            }
        }

        void _listBoxAlternatives_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // if the selection is changed, fire the select new alternative event
            SelectAlternativeHandler(null, null); 
        }

        void _checkBoxIgnoreNumbers_Click(object sender, RoutedEventArgs e)
        {
            // Fire ignore numbers event
            ClickIgnoreNumbersHandler(null, null);
        }

        void _buttonReplaceAll_Click(object sender, RoutedEventArgs e)
        {
            // Fire Replace All Event
            ClickReplaceAllHandler(null, null);
        }

        void _buttonReplace_Click(object sender, RoutedEventArgs e)
        {
            // Fire Replace Event
            ClickReplaceHandler(null, null);
        }


        void _buttonIgnoreAll_Click(object sender, RoutedEventArgs e)
        {
            // Fire Ignore All Event
            ClickIgnoreAllHandler(null, null);
        }

        void _buttonAddToDictionary_Click(object sender, RoutedEventArgs e)
        {
            // Fire Add to Dictionary event
            ClickAddToDictionaryHandler(null, null);
        }

        void _buttonIgnore_Click(object sender, RoutedEventArgs e)
        {
            // Fire Ignore click event
            ClickIgnoreHandler(null, null);
        }
        #region ISpellCheckUI Members

        /// <summary>
        /// Wraps the rich text box in a SpellCheckRichEdit on first access; later reads return the
        /// same wrapper, so the checker works through one adapter per control.
        /// </summary>
        public ISpellCheckRichEdit RichTextProxy
        {
            get
            {
                if (_RichTextProxy == null)
                {
                    _RichTextProxy = new SpellCheckRichEdit(this._richTextBoxProxy);
                }

                return _RichTextProxy;
            }
        }
        public ISpellCheckEdit TextContent
        {
            get
            {
                if (_TextContent == null)
                {
                    _TextContent = new SpellCheckEdit(this._textBoxContent);
                }

                return _TextContent;
            }
        }

        public ISpellCheckListBox AlternativesList
        {
            get
            {
                if (_AlternativesList == null)
                {
                    _AlternativesList = new SpellCheckListBox(this._listBoxAlternatives);
                }

                return _AlternativesList;
            }
        }

        /// <summary>
        /// The not-found and replace-with boxes each get their own SpellCheckEdit wrapper, tied to
        /// a different control from TextContent's.
        /// </summary>
        public ISpellCheckEdit TextNotFound
        {
            get
            {
                if (_TextNotFound == null)
                {
                    _TextNotFound = new SpellCheckEdit(this._textBoxNotFound);
                }

                return _TextNotFound;
            }
        }

        public ISpellCheckEdit TextReplace
        {
            get
            {
                if (_TextReplace == null)
                {
                    _TextReplace = new SpellCheckEdit(this._textBoxReplaceWith);
                }

                return _TextReplace;
            }
        }

        public ISpellCheckButton AddToDictionaryButton
        {
            get
            {
                if (_AddToDictionaryButton == null)
                {
                    _AddToDictionaryButton = new SpellCheckButton(this._buttonAddToDictionary);
                }

                return _AddToDictionaryButton;
            }
        }

        public ISpellCheckCheckBox IgnoreNumbersCheckBox
        {
            get 
            {
                if (_IgnoreNumbersCheckBox == null)
                {
                    _IgnoreNumbersCheckBox = new SpellCheckCheckBox(this._checkBoxIgnoreNumbers);
                }

                return _IgnoreNumbersCheckBox;
            }
        }
        /// <summary>
        /// Blocks until the window closes. A WPF window can be shown only once, so each spell-check
        /// session needs a new SpellCheckWindow.
        /// </summary>
        public void ShowUI()
        {
            ShowDialog();
        }

        /// <summary>
        /// Closing here leaves IsUserBreak as it was, which lets the caller of ShowUI tell this
        /// ending apart from the close button.
        /// </summary>
        public void EndUI()
        {
            Close();
        }
        #endregion

        /// <summary>
        /// Written in this class only by the close button handler; stays false unless set from
        /// outside.
        /// </summary>
        public bool IsUserBreak
        {
            get;
            set;
        }

        #region ISpellCheckUI Event Handler Members

        /// <summary>
        /// Set by the checker. The window only invokes these handlers and always passes null for
        /// both sender and arguments, so handlers can't rely on either.
        /// </summary>
        public EventHandler ClickAddToDictionaryHandler
        {
            get;
            set;
        }

        public EventHandler ClickIgnoreHandler
        {
            get;
            set;
        }

        public EventHandler ClickIgnoreAllHandler
        {
            get;
            set;
        }

        public EventHandler ClickReplaceHandler
        {
            get;
            set;
        }

        public EventHandler ClickReplaceAllHandler
        {
            get;
            set;
        }

        public EventHandler ClickIgnoreNumbersHandler
        {
            get;
            set;
        }

        public EventHandler SelectAlternativeHandler
        {
            get;
            set;
        }

        public EventHandler DoubleClickAlternativesListHandler
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Shows context help for the same topic ID that HelpCommand_Executed uses.
        /// </summary>
        private void OnHelp(object sender, RoutedEventArgs e)
        {
            // Bring the help page.
            int topicID = 330;
            Win32Helpers.ShowContextHelp(this, topicID);
        }

        private void HelpCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Help is always available from this window; marking the query handled keeps it from
            // routing further.
            e.CanExecute = true;
            e.Handled = true;
        }

        private void HelpCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Bring help page;
            Win32Helpers.ShowContextHelp(this, 330);

            // Handled stops the help command from routing on to parent elements after this window
            // has shown its topic.
            e.Handled = true;
        }
    }
}
