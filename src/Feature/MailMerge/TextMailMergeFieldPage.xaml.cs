/*
 * Collects merge tags typed as free text and notifies the owner on every edit through
 * TextMailMergeFieldChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

namespace PAShell.Feature.MailMerge
{
    /// <summary>
    /// Interaction logic for TextMailMergeFieldPage.xaml
    /// </summary>
    public partial class TextMailMergeFieldPage : System.Windows.Controls.UserControl
    {
        public delegate void OnTextMailMergeFieldChanged();
        public event OnTextMailMergeFieldChanged TextMailMergeFieldChanged;

        public TextMailMergeFieldPage()
        {
            InitializeComponent();
        }

        public List<string> GetInsertTags()
        {
            List<string> insertTags = new List<string>();
            string text = _tbxText.Text;
            text = text.TrimStart();
            text = text.TrimEnd();
            // Splitting only on single spaces leaves empty tokens for runs of spaces, and the loop
            // drops them. For example, "  Name   City " trims to "Name   City", splits into Name,
            // two empty strings and City, and yields Name and City. Tabs or line breaks between
            // words with no space stay inside one token.
            string[] tokens = text.Split(' ');
            foreach (string token in tokens)
            {
                string trimmedToken = token.TrimStart();
                trimmedToken = trimmedToken.TrimEnd();
                if (string.IsNullOrEmpty(trimmedToken)) continue;
                insertTags.Add(trimmedToken);
            }
            return insertTags;
        }

        private void tbxText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TextMailMergeFieldChanged != null)
                TextMailMergeFieldChanged();
        }
    }
}
