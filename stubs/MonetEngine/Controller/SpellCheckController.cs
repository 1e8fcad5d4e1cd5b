// Stand-in for the engine's spell-check controller: it hands on to the WeCantSpell.Hunspell package, with the dictionary
// (a .dic with its .aff beside it) that the engine setting SpellCheckDictionary names. It walks the title texts (the
// stand-in keeps no body text) in the program's dialogs, fills them with each unknown word and its suggestions, and acts on
// their buttons; a replacement is written into the text as an edit.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MonetData.ObjectProperty.ElementProperty;
using MonetData.SpellCheck;
using WeCantSpell.Hunspell;

namespace MonetEngine.Controller
{
	public class SpellCheckController
	{
		public interface IContinueRunCheckPromptUI { bool Prompt(); }
		public interface ICompleteCheckPromptUI { void Prompt(); }

		// A word: letters and digits, with apostrophes inside (don't, it’s).
		static readonly Regex Word = new Regex(@"[\p{L}\p{N}]+(?:['’][\p{L}\p{N}]+)*");
		static WordList _words;
		static string _wordsPath;
		readonly MonetView _view;
		// Kept for the view's later checks, as the dialog's check box shows it.
		bool _ignoreNumbers;
		// What Ignore All and Replace All named, for the rest of one check (both dialogs).
		readonly HashSet<string> _ignored = new HashSet<string>();
		readonly Dictionary<string, string> _replaceAll = new Dictionary<string, string>();

		public SpellCheckController(MonetView view) { _view = view; }
		public ICompleteCheckPromptUI CompleteCheckPromptUI { get; set; }
		public IContinueRunCheckPromptUI ContinueRunCheckPromptUI { get; set; }

		// The dictionary the setting names, loaded once: words added to it hold while the program runs. Null while its files are missing.
		static WordList Words()
		{
			string path = UserPreferenceController.Setting("SpellCheckDictionary") as string;
			if (_words != null && path == _wordsPath) return _words;
			_wordsPath = path;
			return _words = File.Exists(path) && File.Exists(Path.ChangeExtension(path, ".aff")) ? WordList.CreateFromFiles(path) : null;
		}

		// The title texts among the items, grouped ones included.
		static List<MonetView.Item> Texts(IEnumerable<MonetView.Item> items) => MonetDocument.All(items).Where(i => i.Prop is TitleText).ToList();
		// Every title text of the document, on all its pages.
		List<MonetView.Item> DocumentTexts() => Texts(_view.Document.Kept.Pages.SelectMany(p => p.Items));

		// The selected texts in the selection dialog, then, when the user wants to go on, the document's other texts in the
		// document dialog; with no text selected, all of the document's in the document dialog. Closing a dialog ends the
		// check; otherwise it reports that it is complete. Without a dictionary no word is unknown.
		public void DoSpellCheck(ISpellCheckUI selectionUI, ISpellCheckUI documentUI)
		{
			_ignored.Clear();
			_replaceAll.Clear();
			List<MonetView.Item> selected = Texts(_view.Selected), rest = DocumentTexts().Except(selected).ToList();
			if (selected.Count > 0)
			{
				if (!new Run(this, selectionUI, selected).Go()) return;
				if (rest.Count > 0 && ContinueRunCheckPromptUI?.Prompt() == true && !new Run(this, documentUI, rest).Go()) return;
			}
			else if (!new Run(this, documentUI, rest).Go()) return;
			CompleteCheckPromptUI?.Prompt();
		}

		// One dialog's walk over its texts: the text and place reached, and the unknown word it shows.
		class Run
		{
			readonly SpellCheckController _owner;
			readonly ISpellCheckUI _ui;
			readonly List<MonetView.Item> _texts;
			readonly WordList _words = Words();
			int _text, _at;
			Match _word;
			bool _changed, _done;

			public Run(SpellCheckController owner, ISpellCheckUI ui, List<MonetView.Item> texts) { _owner = owner; _ui = ui; _texts = texts; }

			static string Text(MonetView.Item item) => ((TitleText)item.Prop).Text ?? "";
			bool Unknown(string word) => _words != null && !_owner._ignored.Contains(word) && !(_owner._ignoreNumbers && word.Any(char.IsDigit)) && !_words.Check(word);

			// Binds the dialog's handlers and shows it on the first unknown word (not at all when there is none); true unless the
			// user closed it before the end.
			public bool Go()
			{
				_ui.ClickIgnoreHandler = (s, e) => { _at = _word.Index + _word.Length; Step(); };
				_ui.ClickIgnoreAllHandler = (s, e) => { _owner._ignored.Add(_word.Value); Step(); };
				_ui.ClickReplaceHandler = (s, e) => { Write(_word, _ui.TextReplace.GetText()); Step(); };
				_ui.ClickReplaceAllHandler = (s, e) => { _owner._replaceAll[_word.Value] = _ui.TextReplace.GetText(); Step(); };
				_ui.ClickAddToDictionaryHandler = (s, e) => { _words.Add(_word.Value); Step(); };
				_ui.ClickIgnoreNumbersHandler = (s, e) => { _owner._ignoreNumbers = _ui.IgnoreNumbersCheckBox.GetCheck(); if (_owner._ignoreNumbers && _word.Value.Any(char.IsDigit)) Step(); };
				_ui.SelectAlternativeHandler = (s, e) => { string a = _ui.AlternativesList.GetSelectionText(); if (!string.IsNullOrEmpty(a)) _ui.TextReplace.SetText(a); };
				_ui.DoubleClickAlternativesListHandler = (s, e) => { string a = _ui.AlternativesList.GetSelectionText(); if (!string.IsNullOrEmpty(a)) { Write(_word, a); Step(); } };
				_ui.IgnoreNumbersCheckBox.SetCheck(_owner._ignoreNumbers);
				_ui.IsUserBreak = false;
				bool found = Next();
				Edit();
				if (!found) return true;
				_ui.ShowUI();
				return _done && !_ui.IsUserBreak;
			}

			// Moves from the place reached to the next unknown word and shows it, writing on the way what Replace All named;
			// false at the end of the texts.
			bool Next()
			{
				for (; _text < _texts.Count; _text++, _at = 0)
					for (Match m = Word.Match(Text(_texts[_text]), _at); m.Success; m = Word.Match(Text(_texts[_text]), _at))
					{
						_at = m.Index + m.Length;
						if (_owner._replaceAll.TryGetValue(m.Value, out string with)) Write(m, with);
						else if (Unknown(m.Value))
						{
							_word = m;
							_at = m.Index;
							Show();
							return true;
						}
					}
				_word = null;
				return false;
			}

			// The text with the word marked, the word, its suggestions and the first of them (else the word) as the replacement.
			void Show()
			{
				List<string> alternatives = _words.Suggest(_word.Value).ToList();
				_ui.TextContent.SetText(Text(_texts[_text]));
				_ui.TextContent.SetSel(_word.Index, _word.Index + _word.Length);
				_ui.TextNotFound.SetText(_word.Value);
				_ui.AlternativesList.ResetContent();
				alternatives.ForEach(_ui.AlternativesList.AddString);
				_ui.TextReplace.SetText(alternatives.FirstOrDefault() ?? _word.Value);
				if (alternatives.Count > 0) _ui.AlternativesList.SetCurSel(0);
			}

			// Puts the replacement in the word's place in the current text; the walk goes on after it.
			void Write(Match word, string with)
			{
				with = with ?? "";
				_at = word.Index + with.Length;
				if (with == word.Value) return;
				TitleText text = (TitleText)_texts[_text].Prop;
				text.Text = Text(_texts[_text]).Remove(word.Index, word.Length).Insert(word.Index, with);
				_changed = true;
			}

			// What one button changed in the texts is one edit.
			void Edit()
			{
				if (_changed) ViewState.Edited(_owner._view);
				_changed = false;
			}

			// After a button: on to the next unknown word, or the dialog ends.
			void Step()
			{
				bool found = Next();
				Edit();
				if (found) return;
				_done = true;
				_ui.EndUI();
			}
		}
	}
}
