// Stand-in for the document engine's data library: the interfaces through which its spell checker drives the program's dialog (a stand-in, not the engine).
using System;

namespace MonetData.SpellCheck
{
	public interface ISpellCheckEdit
	{
		string GetText();
		void SetText(string str);
		void GetSel(ref int begin, ref int end);
		void SetSel(int begin, int end);
	}

	public interface ISpellCheckRichEdit
	{
		void SetText(string str);
		void SetSel(int begin, int end);
		void ReplaceSel(string str);
		string GetRichText();
		void SetRichText(string richTxt);
		void ShowWindow(bool bShow);
	}

	public interface ISpellCheckButton
	{
		void SetEnable(bool enabled);
		void BindClickEvent(EventHandler handler);
	}

	public interface ISpellCheckCheckBox
	{
		void SetCheck(bool bCheck);
		bool GetCheck();
		void BindClickEvent(EventHandler handler);
	}

	public interface ISpellCheckListBox
	{
		string GetSelectionText();
		void ResetContent();
		void AddString(string str);
		void SetCurSel(int sel);
		void BindDbClickEvent(EventHandler handler);
		void BindSelectEvent(EventHandler handler);
	}

	public interface ISpellCheckUI
	{
		ISpellCheckRichEdit RichTextProxy { get; }
		ISpellCheckEdit TextContent { get; }
		ISpellCheckListBox AlternativesList { get; }
		ISpellCheckEdit TextNotFound { get; }
		ISpellCheckEdit TextReplace { get; }
		ISpellCheckButton AddToDictionaryButton { get; }
		ISpellCheckCheckBox IgnoreNumbersCheckBox { get; }
		void ShowUI();
		void EndUI();
		bool IsUserBreak { get; set; }
		EventHandler ClickAddToDictionaryHandler { get; set; }
		EventHandler ClickIgnoreHandler { get; set; }
		EventHandler ClickIgnoreAllHandler { get; set; }
		EventHandler ClickReplaceHandler { get; set; }
		EventHandler ClickReplaceAllHandler { get; set; }
		EventHandler ClickIgnoreNumbersHandler { get; set; }
		EventHandler SelectAlternativeHandler { get; set; }
		EventHandler DoubleClickAlternativesListHandler { get; set; }
	}
}
