// Stand-in for the engine's mail-merge and e-card controllers: it keeps the merge fields, data source and
// e-card choices the shell sets and answers from them; no merged document or movie is rendered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MonetData.Enum;
using MonetData.ObjectProperty.ElementProperty;
using MonetData.Struct;

namespace MonetEngine.Controller
{
	public class MailMergeController
	{
		static string _sourceFile = "";
		static MailMergeSource _mode;
		// The fields the address book offers for merging.
		static readonly List<string> _addressBookFields = new List<string> { "First Name", "Last Name", "Company", "Address", "City", "State", "Zip", "Country", "Phone", "Email" };
		readonly MonetView _view;
		readonly List<MailMergeTag> _tags = new List<MailMergeTag>();
		public MailMergeController(MonetView view) { _view = view; }

		public static string GetSourceTextFileName() => _sourceFile;
		public static void SetSourceTextFileName(string path) { _sourceFile = path ?? ""; }
		public static MailMergeSource GetDataSourceMode() => _mode;
		public static void SetDataSourceMode(MailMergeSource mode) { _mode = mode; }
		public static List<string> GetAddressBookFieldNames() => new List<string>(_addressBookFields);
		public static void MapAddressBookFieldID(ref List<MailMergeTag> tags) { foreach (MailMergeTag t in tags) t.FieldID = _addressBookFields.IndexOf(t.TagName); }

		// Text files and clipboard tables hold one record a line, fields split by tabs (or commas), the field names first.
		static List<List<string>> Rows(IEnumerable<string> lines) => lines.Where(l => l.Trim().Length > 0).Select(l => l.Split(l.Contains('\t') ? '\t' : ',').Select(f => f.Trim()).ToList()).ToList();
		static List<List<string>> FileRows() => File.Exists(_sourceFile) ? Rows(File.ReadAllLines(_sourceFile)) : new List<List<string>>();
		static List<List<string>> ClipboardRows() => Rows((System.Windows.Clipboard.ContainsText() ? System.Windows.Clipboard.GetText() : "").Split('\n'));
		public static List<string> GetFieldNamesFromFile() => FileRows().FirstOrDefault() ?? new List<string>();
		public static List<string> GetFieldNamesFromClipBoard() => ClipboardRows().FirstOrDefault() ?? new List<string>();
		// Text-file records come with their header line; clipboard records without it. The address book gives none here.
		public static List<List<string>> GetRecordsFromDataSource2(MailMergeSource source, List<MailMergeTag> tags)
			=> source == MailMergeSource.TextFile ? FileRows() : source == MailMergeSource.ClipboardTable ? ClipboardRows().Skip(1).ToList() : new List<List<string>>();
		public static string ReplaceTag(string tagName, string fieldName, string siteText) => string.IsNullOrEmpty(siteText) ? fieldName : siteText.Replace(tagName, fieldName);

		public bool CanInsertMailMergeField() { object p = ViewState.Target(_view); return p is TitleText || p is BodyText; }
		public void InsertMailMergeFields(List<string> names)
		{
			if (!CanInsertMailMergeField() || names == null || names.Count == 0) return;
			foreach (string n in names) _tags.Add(new MailMergeTag(-1, n) { SiteText = n });
			ViewState.Edited(_view);
		}
		public bool CanDoMailMerge() => _tags.Count > 0;
		public List<MailMergeTag> LoadMergeTags() => _tags.Select(t => new MailMergeTag(t.FieldID, t.TagName) { SiteText = t.SiteText }).ToList();
		// Building the merged document is the engine's layout work: the stand-in hands back an empty one.
		public MonetDocDocument PrepareMailMerge(MailMergeSource source, List<MailMergeTag> tags, List<int> records) => new MonetDocDocument();
	}

	public class EcardController
	{
		const long FaceMilliseconds = 3000;
		readonly MonetView _view;
		EcardData _data = new EcardData();
		public EcardController(MonetView view) { _view = view; }

		public bool IsMediaObsolete { get; private set; } = true;
		public EcardData GetEcardData() => _data;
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
		// Making the movie renders the pages: the stand-in renders nothing and leaves an empty placeholder file.
		public void UpdateMovie()
		{
			if (_data.AVIFileName == null || !File.Exists(_data.AVIFileName)) { _data.AVIFileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".avi"); File.WriteAllBytes(_data.AVIFileName, new byte[0]); }
			IsMediaObsolete = false;
		}
		public void Uninitialize()
		{
			if (_data.AVIFileName != null && File.Exists(_data.AVIFileName)) File.Delete(_data.AVIFileName);
			_data = new EcardData();
			IsMediaObsolete = true;
		}
	}
}
