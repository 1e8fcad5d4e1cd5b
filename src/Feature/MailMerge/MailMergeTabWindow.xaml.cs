/*
 * Drives a mail-merge dialog with two modes: picking merge fields to insert (TypeInsertWindow
 * true), or choosing a data source, mapping document tags to source fields and checking records
 * before a merge. Most merge state is static, so it outlives the window, and the static
 * PrepareMailMergeDocument and NeedToSelectRecord later read the tag-to-field map and record rows
 * built here. Choosing a source radio sets MailMergeSource through the controller, then rebuilds
 * the mapping list and the record grid from that source's field names. Checking rows refreshes a
 * count memo that enables the merge button. The merge, cancel and insert buttons end the dialog
 * through DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;

using PAShell.CommonWindow;
using Microsoft.Win32;
using MonetData;
using MonetEngine;
using MonetEngine.Controller;
using MonetData.Struct;
using MonetData.Enum;
using MonetFramework;

namespace PAShell.Feature.MailMerge
{
	/// <summary>
	/// MailMergeTabWindow.xaml 的交互逻辑
	/// </summary>
    public partial class MailMergeTabWindow :Window
	{
        #region Member
        /// <summary>
        /// Must be set before the window loads. Window_Loaded reads it once to hide either the
        /// mapping and records tabs or the insert-field panel, and later handlers read it to pick
        /// the tab and the insert button's result.
        /// </summary>
        public bool TypeInsertWindow { get; set; }
        /// <summary>
        /// Tag list used by the last PrepareMailMergeDocument call; HasNewMergeTag compares current
        /// tag names against it, and null means no merge has been prepared yet.
        /// </summary>
        static List<MailMergeTag> _lastUsedMergeTag = null;

        /// <summary>
        /// Print wrapper holding the merged document; PrepareMailMergeDocument and
        /// ClearMailMergeDocument each save its print settings and dispose it before replacing or
        /// dropping it.
        /// </summary>
        static PrintDocumentOnDocDocument _printDoc = null;
        /// <summary>
        /// Rebuilt by InitializeMatchUpFieldItem and bound to the mapping list view; for clipboard
        /// and text sources ListMailMergeTag copies FieldID values from here onto freshly loaded
        /// tags.
        /// </summary>
        static List<TagFieldMapItem> _listTagFieldMap = null;
        /// <summary>
        /// Overwritten on every ListMailMergeTag read, so it only holds the most recently loaded
        /// tags.
        /// </summary>
        static List<MonetData.Struct.MailMergeTag> _listMailMergeTag = null;
        /// <summary>
        /// Rows bound to the records list view; their Selected flags, set by checkboxes or the
        /// select-all and clear buttons, are what SelectRecordIDList gathers. Stays null until
        /// InitializeRecordItem runs outside insert mode.
        /// </summary>
        static List<RowDataForRecordsListView> _listRowDatas = null;

        /// <summary>
        /// Reads the path from the controller, while the setter writes the text box first and then
        /// passes the box's text on, keeping the box and controller in step.
        /// </summary>
        string TextFileName
        {
            get
            {
                return MailMergeController.GetSourceTextFileName();
            }
            set
            {
                this._tbxFilePath.Text = value;
                MailMergeController.SetSourceTextFileName(this._tbxFilePath.Text);
            }
        }

        /// <summary>
        /// Init mail merge document for engine
        /// return: false when mail merge is not proced
        //          true when mail merge is ok
        /// if this function return ture, 
        ///        CreateMailMergeDocument() function will also return ture
        /// </summary>
        /// <returns></returns>
        static public bool PrepareMailMergeDocument()
        {
            // Returns before touching the previous print wrapper, so an earlier merge result stays
            // in place when merging is not currently possible.
            if (MonetApplication.Me.ActiveView.MailMergeController.CanDoMailMerge() == false)
            {
                return false;
            }

            // Print settings are saved before the old wrapper is disposed and replaced by one
            // built on the active document.
            if (_printDoc != null)
            {
                _printDoc.SavePrintSetting();
                _printDoc.Dispose();
                _printDoc = null;
            }

            if (MonetApplication.Me.ActiveView != null)
            {
                _printDoc = new PrintDocumentOnDocDocument(MonetApplication.Me.ActiveView.Document);
            }

            // The merge uses the current source mode, the tags with field IDs filled in by
            // ListMailMergeTag, and the IDs of the checked rows.
            MonetDocDocument mailMergeDoc = MonetApplication.Me.ActiveView.MailMergeController.PrepareMailMerge(
                MailMergeSource, ListMailMergeTag,  SelectRecordIDList);

            // Recorded so a later NeedToSelectRecord call can tell whether tags were added to the
            // document since this merge.
            _lastUsedMergeTag = ListMailMergeTag;

            // SetDocument receives the merged document before the local reference is disposed, so
            // these two calls must keep this order.
            _printDoc.SetDocument(mailMergeDoc);
            mailMergeDoc.Dispose();

            return (_printDoc != null && mailMergeDoc != null);
        }

        /// <summary>
        /// Counterpart to PrepareMailMergeDocument: it releases the print wrapper only when merging
        /// is no longer possible; while merging is possible it returns false and keeps the wrapper.
        /// </summary>
        static public bool ClearMailMergeDocument()
        {
            if (MonetApplication.Me.ActiveView.MailMergeController.CanDoMailMerge() == true)
            {
                return false;
            }
            if (_printDoc != null)
            {
                _printDoc.SavePrintSetting();
                _printDoc.Dispose();
                _printDoc = null;
            }
            return true;
        }

        /// <summary>
        /// Reads and writes go straight to the controller's static source mode rather than to a
        /// field of this window.
        /// </summary>
        static public MailMergeSource MailMergeSource
        {
            get
            {
                return MailMergeController.GetDataSourceMode();
            }
            set
            {
                MailMergeController.SetDataSourceMode(value);
            }
        }

        // Check New Merge tags Added
        static bool HasNewMergeTag
        {
            // True when no merge has been prepared, or when any current tag name is missing from
            // the last-used list; removed tags alone do not count. Example: last used {Name, City}
            // and current {Name, Zip} gives true because Zip is new, while current {Name} gives
            // false.
            get
            {
                bool HasNewTags = false;
                if (_lastUsedMergeTag != null)
                {
                    List<MailMergeTag> ListCurrentTags = ListMailMergeTag;
                    foreach (MailMergeTag tag in ListCurrentTags)
                    {
                        bool bFound = false;
                        foreach (MailMergeTag oldTag in _lastUsedMergeTag)
                        {
                            if (tag.TagName == oldTag.TagName)
                            { bFound = true; break; }
                        }
                        if (bFound == false) { HasNewTags = true; break; }
                    }
                }
                else
                {
                    HasNewTags = true;
                }
                return HasNewTags;
            }
        }

        /// <summary>
        /// A document with no merge tags never needs a record selection; otherwise one is needed
        /// when a tag was added since the last merge or no row is checked. Each access reloads tags
        /// through ListMailMergeTag, so it reflects the document's current text.
        /// </summary>
        static public bool NeedToSelectRecord
        {
            get
            {
                if (ListMailMergeTag.Count < 1)
                { return false; }

                return HasNewMergeTag || (SelectRecordIDList.Count < 1);
            }
        }
        
        /// <summary>
        /// Reloads tags from the active view on every access, then fills their FieldID. The
        /// address-book source maps them through a controller lookup, while clipboard and text
        /// sources copy FieldID from the _listTagFieldMap entry with the same tag name. Tags with
        /// no matching entry, or all tags when the map is null, keep the FieldID the loader gave
        /// them.
        /// </summary>
        static List<MonetData.Struct.MailMergeTag> ListMailMergeTag
        {
            get
            {
                // Load MailMergeTag from normal text
                _listMailMergeTag = MonetApplication.Me.ActiveView.MailMergeController.LoadMergeTags();                

                if (MailMergeSource == MailMergeSource.ContactsFromMonet)
                {
                    // Passed by ref, so the controller may replace the list itself as well as
                    // change its items.
                    MailMergeController.MapAddressBookFieldID(ref _listMailMergeTag);
                    return _listMailMergeTag;
                }

                if ((MailMergeSource == MailMergeSource.ClipboardTable) || (MailMergeSource == MailMergeSource.TextFile))
                {
                    if (_listTagFieldMap != null)
                    {
                        List<TagFieldMapItem> _listMapping = _listTagFieldMap;

                        foreach (MailMergeTag tag in _listMailMergeTag)
                        {
                            foreach (TagFieldMapItem TagFieldMap in _listMapping)
                            {
                                if (tag.TagName == TagFieldMap.TagName)
                                {
                                    tag.FieldID = TagFieldMap.FieldID;
                                    break;
                                }
                            }
                        }
                    }
                }

                return _listMailMergeTag;
            }
        }

        /// <summary>
        /// Builds a new list on every read, in row order, from rows whose Selected flag is set; it
        /// is empty when no rows have been loaded.
        /// </summary>
        static List<int> SelectRecordIDList
        {
            get
            {
                List<int> ListSelectedRecordID = new List<int>();
                if (_listRowDatas == null)
                { return ListSelectedRecordID; }

                foreach (RowDataForRecordsListView rowData in _listRowDatas)
                {
                    if (rowData.Selected == true)
                    {
                        int recordID = rowData.RecordID;
                        ListSelectedRecordID.Add(recordID);
                    }
                }

                return ListSelectedRecordID;
            }
        }

        /// <summary>
        /// Asks the field panel that matches the current source for its checked tags; any other
        /// source mode yields an empty list.
        /// </summary>
        public List<string> InsertMailMergeTags
        {
            get
            {
                List<string> InsertTags = new List<string>();

                if (MailMergeSource == MonetData.Enum.MailMergeSource.ContactsFromMonet)
                {
                    InsertTags = this._addressBookField.GetInsertTags();
                }
                else if ((MailMergeSource == MonetData.Enum.MailMergeSource.ClipboardTable)
                    || (MailMergeSource == MonetData.Enum.MailMergeSource.TextFile))
                {
                    InsertTags = this._textContent.GetInsertTags();
                }
                return InsertTags;
            }
        }
        #endregion
        #region Init
		/// <summary>
		/// Starts in merge mode; callers switch to insert mode by setting TypeInsertWindow after
		/// construction and before showing the window.
		/// </summary>
		public MailMergeTabWindow()
		{
			this.InitializeComponent();
            this.TypeInsertWindow = false;
		}

        /// <summary>
        /// Hides the controls that don't belong to the chosen mode and shrinks the window by a
        /// fixed height to close the gap. It then checks the radio that matches the saved source
        /// and calls the radio handler directly, so the panels, mapping list and record grid are
        /// built once at load. Insert mode forces the address-book source first.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.TypeInsertWindow)
            {
                this.Title = App.StrDict["strTitleInsertMergField"];
                MailMergeSource = MonetData.Enum.MailMergeSource.ContactsFromMonet;

                this._tabItemMapField.Visibility = Visibility.Collapsed;
                this._tabItemRecords.Visibility = Visibility.Collapsed;
                this._mergeDocumentBtn.Visibility = Visibility.Collapsed;

                this._panelTextDataSourceFile.Visibility = Visibility.Collapsed;
                this._mergeDocumentBtn.Visibility = Visibility.Collapsed;
                _btnSelectAll.Visibility = Visibility.Collapsed;
                _btnClear.Visibility = Visibility.Collapsed;

                this.Height -= 35;
            }
            else
            {
                this._panelInsertFields.Visibility = Visibility.Collapsed;
                this._tabItemInsertField.Visibility = Visibility.Collapsed;
                this._InsertMergeFieldBtn.Visibility = Visibility.Collapsed;
                this.Height -= 45;
            }

            if (MailMergeSource == MonetData.Enum.MailMergeSource.ContactsFromMonet)
            {
                this._radioAddressBook.IsChecked = true;
            }
            else if (MailMergeSource == MonetData.Enum.MailMergeSource.TextFile)
            {
                this._radioTxtFile.IsChecked = true;
                this._tbxFilePath.Text = TextFileName;
            }
            else
            {
                this._radioClipboard.IsChecked = true;
            }
            // Null sender and arguments are fine because the handler reads only the radio states.
            DataSourceRadios_Click(null, null);

            // The merge button starts disabled until UpdateRecordsSelectionMemo counts at least
            // one checked row.
            this._mergeDocumentBtn.IsEnabled = false;
        }

        /// <summary>
        /// Turns the checked radio into a source mode, shows the mapping tab for clipboard and text
        /// sources outside insert mode, and swaps which field panel is visible. The mode is set
        /// before InitializeMatchUpFieldItem and InitializeRecordItem run, because both read it to
        /// fetch field names.
        /// </summary>
        private void DataSourceRadios_Click( object sender, RoutedEventArgs e )
        {
            bool radioAdd = this._radioAddressBook.IsChecked ?? false;
            bool radioTxt = this._radioTxtFile.IsChecked ?? false;

            if (radioAdd)
            {
                this._panelTextDataSourceFile.Visibility = Visibility.Collapsed;

                this._tabItemMapField.Visibility = Visibility.Collapsed;
                MailMergeSource = MonetData.Enum.MailMergeSource.ContactsFromMonet;
                if (this.TypeInsertWindow == false)
                {
                    this._tabControl.SelectedItem = this._tabItemRecords;
                }
            }
            else if (radioTxt)
            {
                
                MailMergeSource = MonetData.Enum.MailMergeSource.TextFile;
                this._tbxFilePath.Text = TextFileName;
                 
                if (this.TypeInsertWindow == false)
                {
                    this._panelTextDataSourceFile.Visibility = Visibility.Visible;
                    this._tabItemMapField.Visibility = Visibility.Visible;
                    this._tabControl.SelectedItem = this._tabItemMapField;
                }
            }
            else  // Excel
            {
                this._panelTextDataSourceFile.Visibility = Visibility.Collapsed;
                MailMergeSource = MonetData.Enum.MailMergeSource.ClipboardTable;
                if (this.TypeInsertWindow == false)
                {
                    this._tabItemMapField.Visibility = Visibility.Visible;
                    this._tabControl.SelectedItem = this._tabItemMapField;
                }

            }

            // Insert mode always lands on the insert-field tab, overriding any tab chosen above.
            if (this.TypeInsertWindow == true)
            {
                this._tabControl.SelectedItem = this._tabItemInsertField;
            }

            if (MailMergeSource == MonetData.Enum.MailMergeSource.ContactsFromMonet)
            {
                this._addressBookField.Visibility = Visibility.Visible;
                this._textContent.Visibility = Visibility.Collapsed;
            }
            else if ((MailMergeSource == MonetData.Enum.MailMergeSource.ClipboardTable) || (MailMergeSource == MonetData.Enum.MailMergeSource.TextFile))
            {
                this._addressBookField.Visibility = Visibility.Collapsed;
                this._textContent.Visibility = Visibility.Visible;
            }


            InitializeMatchUpFieldItem();
            InitializeRecordItem();
        }

        /// <summary>
        /// Rebuilds the tag-to-field map from the current tags, gives each entry the same list of
        /// source field names to choose from, and rebinds the list view. For the address-book
        /// source it only clears the view and leaves _listTagFieldMap unchanged.
        /// </summary>
        private void InitializeMatchUpFieldItem()
        {
            if (_lstViewFieldMap == null || _lstViewFieldMap.Items == null)
            { return; }

            _lstViewFieldMap.ItemsSource = null;

            List<string> ListFieldName = null;

            MonetData.Enum.MailMergeSource mailMergeSrc = MailMergeSource;

            if (mailMergeSrc == MonetData.Enum.MailMergeSource.TextFile)
            {
                ListFieldName = MailMergeController.GetFieldNamesFromFile();
                // An empty field list brings a warning only when a file path is set, so a file not
                // yet chosen stays silent; the map is still rebuilt with the empty list.
                if (ListFieldName.Count < 1)
                {
                    if (TextFileName.Length > 0 && Application.Current != null)
                    {
                        string message = Application.Current.FindResource("NoFieldFromFileDataSource") as string;
                        StyleMessageBox.Show(message);
                    }
                }
            }
            else if (mailMergeSrc == MonetData.Enum.MailMergeSource.ClipboardTable)
            {
                ListFieldName = MailMergeController.GetFieldNamesFromClipBoard();
                if (ListFieldName.Count < 1 && Application.Current != null)
                {
                    string message = Application.Current.FindResource("NoFieldFromClipBoardDataSource") as string;
                    StyleMessageBox.Show(message);
                }
            }
            else
            {
                _lstViewFieldMap.ItemsSource = null;
                return;
            }

            // List Merge field to update listview
            _listTagFieldMap = new List<TagFieldMapItem>();
            // Read after _listTagFieldMap was replaced by an empty list, so ListMailMergeTag
            // copies nothing and each tag keeps its loaded FieldID rather than a value from the
            // previous map.
            List<MailMergeTag> ListTag = ListMailMergeTag;
            foreach (MailMergeTag TagName in ListTag)
            {
                TagFieldMapItem TagFieldMap = new TagFieldMapItem();
                TagFieldMap.TagName = TagName.TagName;
                TagFieldMap.FieldID = TagName.FieldID;
                TagFieldMap.ListFieldName = ListFieldName;

                _listTagFieldMap.Add(TagFieldMap);
            }

            // Update ListView Control items
            _lstViewFieldMap.ItemsSource = _listTagFieldMap;
            _lstViewFieldMap.SelectedIndex = 0;

        }

        /// <summary>
        /// Labels the grid's columns with the source's field names and fills the grid with one row
        /// object per record. Column 0 is left untouched, so field i goes to column i+1, and
        /// columns past the field count are blanked and set to zero width. Example: 3 fields on a
        /// 6-column grid label columns 1 to 3 and hide columns 4 and 5.
        /// </summary>
        private void InitializeRecordItem()
        {
            // Return for merge Insert Field item
            if (TypeInsertWindow == true)
            {
                return;
            }

            List<MonetData.Struct.MailMergeTag> ListMergeTag
                = new List<MonetData.Struct.MailMergeTag>();

            List<string> ListFieldName = null;

            // Reads the mode from the controller directly, the same value the MailMergeSource
            // property returns.
            MonetData.Enum.MailMergeSource mailMergeSrc = MailMergeController.GetDataSourceMode();
            // Get field name list from source 
            {

                if (mailMergeSrc == MonetData.Enum.MailMergeSource.ContactsFromMonet)
                {
                    ListFieldName = MailMergeController.GetAddressBookFieldNames();
                }
                else if (mailMergeSrc == MonetData.Enum.MailMergeSource.TextFile)
                {
                    ListFieldName = MailMergeController.GetFieldNamesFromFile();
                }
                else if (mailMergeSrc == MonetData.Enum.MailMergeSource.ClipboardTable)
                {
                    ListFieldName = MailMergeController.GetFieldNamesFromClipBoard();
                }

            }

            GridView gridView = this._listViewRecords.View as GridView;
            int i = 0;
            foreach (string fieldName in ListFieldName)
            {
                if (i + 1 < gridView.Columns.Count)
                {
                    GridViewColumn column = gridView.Columns[i + 1];
                    column.Header = fieldName;
                    column.Width = 80;
                }
                // i++ numbers the tag and also advances the column index; after the loop i equals
                // the field count, where the blanking loop starts.
                MonetData.Struct.MailMergeTag tag = new MonetData.Struct.MailMergeTag(i++, fieldName);
                ListMergeTag.Add(tag);
            }

            // Starts where the labelling loop stopped and hides every remaining column.
            for (; i + 1 < gridView.Columns.Count; i++)
            {
                GridViewColumn column = gridView.Columns[i + 1];
                column.Header = "";
                column.Width = 0;
            }

            // Set dat source List view
            {
                List<RowDataForRecordsListView> _listTempRowDatas = new List<RowDataForRecordsListView>();
                {
                    List<List<string>> record_List = MailMergeController.GetRecordsFromDataSource2( mailMergeSrc,
                        ListMergeTag);
                   {
                       int nRecordIDOffset = 0;
                       // For text files the first record is dropped and IDs start at 1, so each ID
                       // still equals the record's position in the fetched list; other sources
                       // number from 0. Example: fetched rows [r0, r1, r2] give r1 ID 1 and r2 ID
                       // 2.
                       if (mailMergeSrc == MonetData.Enum.MailMergeSource.TextFile
                           && record_List.Count > 0)
                       {
                           record_List.RemoveAt(0);
                           nRecordIDOffset++;
                       }
                       foreach (List<string> rowData in record_List)
                       {
                           // Every row starts unchecked, so a reload discards earlier selections.
                           RowDataForRecordsListView record = new RowDataForRecordsListView(false, nRecordIDOffset++, rowData);
                           _listTempRowDatas.Add(record);
                       }

                       // The view is unbound before the static list is swapped and rebound, so it
                       // rebuilds from the new list object.
                       this._listViewRecords.ItemsSource = null;
                       _listRowDatas = _listTempRowDatas;
                       this._listViewRecords.ItemsSource = _listRowDatas;
                   }
                }
            }
        }
        #endregion
        #region Event
        private void _tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Opens a file dialog at InitialPath, or at the user's documents folder when InitialPath
        /// is null or empty, and returns the chosen path, or an empty string on cancel.
        /// </summary>
        static public string SelectTextFile(string InitialPath)
        {
            Microsoft.Win32.OpenFileDialog openFileDlg = new Microsoft.Win32.OpenFileDialog();

            openFileDlg.CheckFileExists = true;
            openFileDlg.CheckPathExists = true;
            openFileDlg.InitialDirectory = (string.IsNullOrEmpty(InitialPath)) ? Environment.GetFolderPath(Environment.SpecialFolder.Personal) : InitialPath;
            openFileDlg.Filter = App.StrDict["strOpenMergeTextFileFilter"];

            bool? result = openFileDlg.ShowDialog();
            if (result == true) return openFileDlg.FileName;
            else return "";
        }

        private void btnChangeFile_Click(object sender, RoutedEventArgs e)
        {
            string InitPath = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            try
            {
                // If GetDirectoryName throws on a malformed path, the documents-folder default
                // stays; a null result makes SelectTextFile fall back to that folder as well.
                InitPath = System.IO.Path.GetDirectoryName(TextFileName);
            }
            catch (Exception)
            {
            }

            string FileName = SelectTextFile(InitPath);
            if (string.IsNullOrEmpty(FileName) == false)
            {
                // Assigning through the property updates both the text box and the controller
                // before the mapping and records are rebuilt from the new file.
                this.TextFileName = FileName;
                InitializeMatchUpFieldItem();
                InitializeRecordItem();
            }
        }

		/// <summary>
		/// Previews the merged text for the selected mapping entry. It finds the current tag with
		/// the same name and, when the entry's FieldID indexes into its field name list, has the
		/// controller substitute that field name into the tag's SiteText; otherwise the preview
		/// becomes empty.
		/// </summary>
		private void lstViewFieldMap_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            TagFieldMapItem TagFieldMap = _lstViewFieldMap.SelectedItem as TagFieldMapItem;

            if (TagFieldMap != null)
            {
                string MergeTag = "";
                foreach (MailMergeTag tag in ListMailMergeTag)
                {
                    if (tag.TagName == TagFieldMap.TagName && TagFieldMap.FieldID < TagFieldMap.ListFieldName.Count)
                    {
                        string FieldName = TagFieldMap.ListFieldName[TagFieldMap.FieldID];
                        MergeTag = MailMergeController.ReplaceTag(tag.TagName, FieldName, tag.SiteText);
                        break;
                    }
                }

                this.tbkTags.Text = MergeTag;
            }
		}

        /// <summary>
        /// The memo text and the merge button both follow the checked-row count; with no checked
        /// rows the merge button is disabled.
        /// </summary>
        void UpdateRecordsSelectionMemo()
        {
            string MemoText = string.Format(App.StrDict["strRecordsSelectedFormat"], SelectRecordIDList.Count);
            _tbkMemo.Text = MemoText;

            _mergeDocumentBtn.IsEnabled = (SelectRecordIDList.Count > 0);
        }

        private void _listViewRecords_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {            
            UpdateRecordsSelectionMemo();
        }

        private void CheckBoxInChooseRecipient_Click(object sender, RoutedEventArgs e)
        {           
            UpdateRecordsSelectionMemo();
        }

        /// <summary>
        /// The same row objects are flagged and collected into a new list, and the view is rebound
        /// to that list so its checkboxes show the new state.
        /// </summary>
        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            if (_listRowDatas == null)
            { return; }

            List<RowDataForRecordsListView> _listTempRowDatas = new List<RowDataForRecordsListView>();
            foreach (RowDataForRecordsListView rowData in _listRowDatas)
            {
                rowData.Selected = true;
                _listTempRowDatas.Add(rowData);
            }

            this._listViewRecords.ItemsSource = null;
            _listRowDatas = _listTempRowDatas;
            this._listViewRecords.ItemsSource = _listRowDatas;

            UpdateRecordsSelectionMemo();
        }

        /// <summary>
        /// Same rebinding as select-all, but with every flag cleared, which leaves the merge button
        /// disabled.
        /// </summary>
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            if (_listRowDatas == null)
            { return; }

            List<RowDataForRecordsListView> _listTempRowDatas = new List<RowDataForRecordsListView>();
            foreach (RowDataForRecordsListView rowData in _listRowDatas)
            {
                rowData.Selected = false;
                _listTempRowDatas.Add(rowData);
            }

            this._listViewRecords.ItemsSource = null;
            _listRowDatas = _listTempRowDatas;
            this._listViewRecords.ItemsSource = _listRowDatas;

            UpdateRecordsSelectionMemo();
        }

        /// <summary>
        /// In insert mode it only closes with true and leaves the insertion to the caller;
        /// otherwise it inserts the checked tags into the active view itself and closes with false.
        /// If an exception is caught, DialogResult stays unset and the window stays open.
        /// </summary>
        private void OnInsertMergeField(object sender, RoutedEventArgs e)
        {
            if (this.TypeInsertWindow)
            {
                this.DialogResult = true;
                return; 
            }

            try
            {
                List<string> InsertMergetTagList = this.InsertMailMergeTags;
                if (InsertMergetTagList.Count > 0)
                {
                    MonetApplication.Me.ActiveView.MailMergeController.InsertMailMergeFields(InsertMergetTagList);
                }
                this.DialogResult = false;
            }
            catch (Exception)
            {
            }
        }

        private void OnMergeDocument(object sender, RoutedEventArgs e)
        {
            // True tells the caller to run the merge; this handler does no merging itself.
            this.DialogResult = true;
        }


        private void OnCancel(object sender, RoutedEventArgs e)
        {

            this.DialogResult = false;
        }

        private void OnHelp(object sender, RoutedEventArgs e)
        {
            // Uses the same help context ID as HelpCommand_Executed, so the button and the help
            // command open the same topic.
            int helpContextId = 155;
            Win32Helpers.ShowContextHelp(this, helpContextId);
        }

        private void HelpCommand_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Marks the help command as always available and as handled, so it routes no further.
            e.CanExecute = true;

            e.Handled = true;
        }

        private void HelpCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            int helpContextId = 155;
            Win32Helpers.ShowContextHelp(this, helpContextId);

            e.Handled = true;
        }
        #endregion
    }

    /// <summary>
    /// One entry of the mapping list: a document tag name, the index of its chosen source field
    /// within ListFieldName, and the field names offered. Entries built in one
    /// InitializeMatchUpFieldItem call share a single ListFieldName list.
    /// </summary>
    public class TagFieldMapItem
    {
        public TagFieldMapItem()
        {
            this.ListFieldName = new List<string>();
        }

        public string TagName { get; set; }
        public int FieldID { get; set; }
        public List<string> ListFieldName { get; set; }
    }

    /// <summary>
    /// Holds one record for the grid, exposing up to 20 values as fixed properties that columns can
    /// bind to.
    /// </summary>
    public class RowDataForRecordsListView
    {
        /// <summary>
        /// Pads the given list with empty strings up to 20 entries, which changes the caller's
        /// list, then copies the first 20 entries in order; values past the 20th are ignored.
        /// Example: a 3-value row gives Field_01 to Field_03, with Field_04 to Field_20 empty.
        /// </summary>
        public RowDataForRecordsListView(bool selected, int recordId, List<string> rowData)
        {
            Selected = selected;
            RecordID = recordId;

            for (int i = rowData.Count; i < 20; i++)
            {
                rowData.Add("");
            }

            int j = 0;
            this.Field_01 = rowData[j++];
            this.Field_02 = rowData[j++];
            this.Field_03 = rowData[j++];
            this.Field_04 = rowData[j++];
            this.Field_05 = rowData[j++];
            this.Field_06 = rowData[j++];
            this.Field_07 = rowData[j++];
            this.Field_08 = rowData[j++];
            this.Field_09 = rowData[j++];
            this.Field_10 = rowData[j++];
            this.Field_11 = rowData[j++];
            this.Field_12 = rowData[j++];
            this.Field_13 = rowData[j++];
            this.Field_14 = rowData[j++];
            this.Field_15 = rowData[j++];
            this.Field_16 = rowData[j++];
            this.Field_17 = rowData[j++];
            this.Field_18 = rowData[j++];
            this.Field_19 = rowData[j++];
            this.Field_20 = rowData[j++];
        }

        /// <summary>
        /// Checkbox state that SelectRecordIDList reads to build the merge's record IDs.
        /// </summary>
        public bool Selected { get; set; }
        /// <summary>
        /// Position-based ID assigned by InitializeRecordItem and passed to the merge when the row
        /// is checked.
        /// </summary>
        public int RecordID { get; set; }

        public string Field_01 { get; set; }
        public string Field_02 { get; set; }
        public string Field_03 { get; set; }
        public string Field_04 { get; set; }
        public string Field_05 { get; set; }
        public string Field_06 { get; set; }
        public string Field_07 { get; set; }
        public string Field_08 { get; set; }
        public string Field_09 { get; set; }
        public string Field_10 { get; set; }
        public string Field_11 { get; set; }
        public string Field_12 { get; set; }
        public string Field_13 { get; set; }
        public string Field_14 { get; set; }
        public string Field_15 { get; set; }
        public string Field_16 { get; set; }
        public string Field_17 { get; set; }
        public string Field_18 { get; set; }
        public string Field_19 { get; set; }
        public string Field_20 { get; set; }
    }
}
