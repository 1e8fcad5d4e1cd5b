// Stand-in for the engine's mail-merge and e-card controllers: it keeps the merge fields, data source and
// e-card choices the shell sets and answers from them (and from the <<name>> tags in the document's title texts, where a
// field inserted into a title text goes); no merged document or movie is rendered.
// The address-book source is the address book's own contacts (Telranix.AddressBook.AddressBookCore.GetAllData:
// the XML file that HKCU\Software\AddressBook\DataFile names); its fields are that table's columns.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MonetData.Enum;
using MonetData.ObjectProperty.ElementProperty;
using MonetData.Struct;

namespace MonetEngine.Controller
{
	public class MailMergeController
	{
		static string _sourceFile = "";
		static MailMergeSource _mode;
		// The fields the address book offers for merging: its contacts' columns, or these when it has no contacts file.
		static readonly List<string> _addressBookFields = new List<string> { "FirstName", "LastName", "EmailAddress" };
		static DataTable Contacts() => Telranix.AddressBook.AddressBookCore.GetAllData();
		static List<string> AddressBookFields(DataTable contacts) => contacts?.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList() ?? new List<string>(_addressBookFields);
		readonly MonetView _view;
		readonly List<MailMergeTag> _tags = new List<MailMergeTag>();
		public MailMergeController(MonetView view) { _view = view; }

		public static string GetSourceTextFileName() => _sourceFile;
		public static void SetSourceTextFileName(string path) { _sourceFile = path ?? ""; }
		public static MailMergeSource GetDataSourceMode() => _mode;
		public static void SetDataSourceMode(MailMergeSource mode) { _mode = mode; }
		public static List<string> GetAddressBookFieldNames() => AddressBookFields(Contacts());
		public static void MapAddressBookFieldID(ref List<MailMergeTag> tags) { List<string> fields = GetAddressBookFieldNames(); foreach (MailMergeTag t in tags) t.FieldID = fields.IndexOf(t.TagName); }

		// Text files and clipboard tables hold one record a line, fields split by tabs (or commas), the field names first.
		static List<List<string>> Rows(IEnumerable<string> lines) => lines.Where(l => l.Trim().Length > 0).Select(l => l.Split(l.Contains('\t') ? '\t' : ',').Select(f => f.Trim()).ToList()).ToList();
		static List<List<string>> FileRows() => File.Exists(_sourceFile) ? Rows(File.ReadAllLines(_sourceFile)) : new List<List<string>>();
		static List<List<string>> ClipboardRows() => Rows((System.Windows.Clipboard.ContainsText() ? System.Windows.Clipboard.GetText() : "").Split('\n'));
		public static List<string> GetFieldNamesFromFile() => FileRows().FirstOrDefault() ?? new List<string>();
		public static List<string> GetFieldNamesFromClipBoard() => ClipboardRows().FirstOrDefault() ?? new List<string>();
		// Text-file records come with their header line; clipboard and address-book records without it.
		public static List<List<string>> GetRecordsFromDataSource2(MailMergeSource source, List<MailMergeTag> tags)
			=> source == MailMergeSource.TextFile ? FileRows() : source == MailMergeSource.ClipboardTable ? ClipboardRows().Skip(1).ToList() : ContactRows();
		static List<List<string>> ContactRows()
		{
			DataTable contacts = Contacts();
			return contacts == null ? new List<List<string>>() : contacts.Rows.Cast<DataRow>().Select(r => r.ItemArray.Select(v => v?.ToString() ?? "").ToList()).ToList();
		}
		public static string ReplaceTag(string tagName, string fieldName, string siteText) => string.IsNullOrEmpty(siteText) ? fieldName : siteText.Replace(tagName, fieldName);

		public bool CanInsertMailMergeField() { object p = ViewState.Target(_view); return p is TitleText || p is BodyText; }
		// Into a title text the fields go as <<name>> at its end (as the title text dialog inserts them), so undo and save carry
		// them; a body text's are kept here (the stand-in keeps no body text).
		public void InsertMailMergeFields(List<string> names)
		{
			if (!CanInsertMailMergeField() || names == null || names.Count == 0) return;
			if (ViewState.Target(_view) is TitleText t) t.Text += string.Concat(names.Select(n => "<<" + n + ">>"));
			else foreach (string n in names) _tags.Add(new MailMergeTag(0, n) { SiteText = n });
			ViewState.Edited(_view);
		}
		public bool CanDoMailMerge() => LoadMergeTags().Count > 0;
		// The fields inserted into body texts through the controller, then each <<name>> in the document's title texts on every page, grouped ones
		// included (the stand-in keeps no body text). A tag's field id is the place of its name among the document's tag names, so it
		// maps to that column of the source.
		public List<MailMergeTag> LoadMergeTags()
		{
			List<MailMergeTag> tags = _tags.Select(t => new MailMergeTag(0, t.TagName) { SiteText = t.SiteText }).ToList();
			foreach (TitleText t in MonetDocument.All(_view.Document.Kept).Select(i => i.Prop).OfType<TitleText>())
				tags.AddRange(Regex.Matches(t.Text ?? "", "<<(.+?)>>").Cast<Match>().Select(m => new MailMergeTag(0, m.Groups[1].Value) { SiteText = t.Text }));
			List<string> names = tags.Select(t => t.TagName).Distinct().ToList();
			tags.ForEach(t => t.FieldID = names.IndexOf(t.TagName));
			return tags;
		}
		// Laying out the merged document is the engine's work: the stand-in's keeps only the number of records chosen, which
		// the print counts read.
		public MonetDocDocument PrepareMailMerge(MailMergeSource source, List<MailMergeTag> tags, List<int> records) => new MonetDocDocument { Records = records.Count };
	}

	public class EcardController
	{
		const long FaceMilliseconds = 3000;
		readonly MonetView _view;
		EcardData _data = new EcardData();
		public EcardController(MonetView view) { _view = view; }

		public bool IsMediaObsolete { get; private set; } = true;
		// A copy each time, as the engine hands its data out: the window rebinds to it, so what was set shows.
		public EcardData GetEcardData() => new EcardData { AVIFileName = _data.AVIFileName, EcardBackgoundMusicName = _data.EcardBackgoundMusicName, MovieTiming = _data.MovieTiming,
			EcardFaceDataList = _data.EcardFaceDataList.Select(f => new EcardFaceData { SoundName = f.SoundName, FrameStartTime = f.FrameStartTime }).ToList() };
		// One face a page of the project.
		public void Initialize(object progress)
		{
			int pages = 1;
			_view?.FaceNavigationController.GetPageCount(ref pages);
			_data = new EcardData { EcardFaceDataList = Enumerable.Range(0, pages).Select(i => new EcardFaceData { FrameStartTime = i * FaceMilliseconds }).ToList() };
			IsMediaObsolete = true;
		}
		public void SetMovieTiming(EcardData.MovieTimingEnum timing) { _data.MovieTiming = timing; IsMediaObsolete = true; }
		public void SetFaceSoundFile(int face, string path) { if (face >= 0 && face < _data.EcardFaceDataList.Count) { _data.EcardFaceDataList[face].SoundName = path; IsMediaObsolete = true; } }
		public void SetBackgoundSoundFile(string path) { _data.EcardBackgoundMusicName = path; IsMediaObsolete = true; }
		// Making the movie renders the pages: the stand-in renders nothing, so the movie name stays empty.
		public void UpdateMovie()
		{
			_data.AVIFileName = string.Empty;
			IsMediaObsolete = false;
		}
		public void Uninitialize()
		{
			_data = new EcardData();
			IsMediaObsolete = true;
		}
	}
}
