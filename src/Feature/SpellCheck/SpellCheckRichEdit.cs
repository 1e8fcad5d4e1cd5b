/*
 * Adapts a WPF RichTextBox to ISpellCheckRichEdit so spell-check code can read, select and replace
 * its text. Most methods work through the box's Selection, so SetText, GetRichText and SetRichText
 * leave the whole document selected. Rich text travels as RTF strings converted with UTF-8.
 */
using System.IO;
using System.Text;
using MonetData.SpellCheck;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Documents;

namespace PAShell.Feature.SpellCheck
{
    class SpellCheckRichEdit : ISpellCheckRichEdit
    {
        private RichTextBox _richTextBox;

        public SpellCheckRichEdit(RichTextBox richTextBox)
        {
            _richTextBox = richTextBox;
        }

        public void SetText(string str)
        {

            _richTextBox.SelectAll();
            _richTextBox.Selection.Text = str;
        }

        public void SetSel(int begin, int end)
        {
            // An offset beyond the end yields null, and then the selection is left unchanged.
            TextPointer start = GetPositionAtCharOffset(begin);
            TextPointer stop = GetPositionAtCharOffset(end);

            if (start != null && stop != null)
            {
                _richTextBox.Selection.Select(start, stop);
            }
        }

        // The offsets count characters from the start of the text; a TextPointer offset would
        // also count the paragraph and run boundaries.
        private TextPointer GetPositionAtCharOffset(int offset)
        {
            TextPointer position = _richTextBox.Document.ContentStart.GetInsertionPosition(LogicalDirection.Forward);
            // Walks from the start each call; offset 3 steps three insertion positions forward
            // from the first one.
            for (int i = 0; i < offset && position != null; i++)
            {
                position = position.GetNextInsertionPosition(LogicalDirection.Forward);
            }
            return position;
        }

        public void ReplaceSel(string str)
        {
            _richTextBox.Selection.Text = str;

        }

        public string GetRichText()
        {

            // Save serializes only the selection, so the whole document must be selected first.
            _richTextBox.SelectAll();
            using (MemoryStream stream = new MemoryStream())
            {
                if (_richTextBox.Selection.CanSave(DataFormats.Rtf))
                {
                    _richTextBox.Selection.Save(stream, DataFormats.Rtf);
                }
                // If RTF cannot be saved the stream stays empty and an empty string is returned.
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public void SetRichText(string richTxt)
        {
            _richTextBox.SelectAll();
            // UTF-8 matches the encoding GetRichText uses to turn the saved bytes into a string.
            byte[] arrByte = Encoding.UTF8.GetBytes(richTxt.ToCharArray());
            MemoryStream stream = new MemoryStream(arrByte);

            // When RTF cannot be loaded the content is unchanged but remains fully selected.
            if (_richTextBox.Selection.CanLoad(DataFormats.Rtf))
            {
                _richTextBox.Selection.Load(stream, DataFormats.Rtf);
            }

            stream.Close();
        }

        public void ShowWindow(bool bShow)
        {
            // Collapsed also removes the box from layout, not just from view.
            _richTextBox.Visibility = bShow
                            ? Visibility.Visible
                            : Visibility.Collapsed;
        }
    }
}
