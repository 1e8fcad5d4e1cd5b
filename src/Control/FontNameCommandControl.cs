/*
 * Font-name combo box that sends SetFontNameCommand to App.Shell. Whenever its data context
 * changes, it reads the data object's FontName property by reflection. If that name is not in the
 * combo list, it substitutes the first listed font that starts with the name's first word, or
 * "Arial" if none does, and writes the result back to the data object. It then binds the combo's
 * selected item to FontName.
 */
using PAShell.Commands;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace PAShell.Control
{
    public class FontNameCommandControl : FontNameControl
    {
        public FontNameCommandControl()
        {
            // Use command
            CommandLink.SetCommand(FontListComboBox, EditCommands.SetFontNameCommand);
            CommandLink.SetCommandTarget(FontListComboBox, App.Shell);

            // Bind to data
            DataContextChanged += new DependencyPropertyChangedEventHandler(FontNameCommandControl_DataContextChanged);
        }

        /// <summary>
        /// Reflection lets any data object with a FontName property work here. Objects without that
        /// property still get the binding below.
        /// </summary>
        void FontNameCommandControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                // Get font name
                var type = e.NewValue.GetType();
                PropertyInfo info = type.GetProperty("FontName");
                if (null != info)
                {
                    string name = info.GetValue(e.NewValue, null) as string;

                    // If the current font name is NOT in the combobox list. 
                    // Then we try to find font family name.
                    // ( For example: The original font name is "TH Sarabun New MIVOLIX"
                    //    This name is NOT in the combobox list
                    //    We also try to find "TH Sarabun New"  )
                    bool bFontExist = false;
                    // An empty name skips the matching and the write-back.
                    if (!string.IsNullOrEmpty(name))
                    {
                        foreach (string font in FontListComboBox.Items)
                        {
                            // The exact match ignores case.
                            if (string.Compare(name, font, true) == 0)
                            {
                                bFontExist = true;
                                break;
                            }
                        }

                        if (bFontExist == false)
                        {
                            // Try to find font family name.
                            // Take the first word of the font name.

                            bool bAlreadyFoundFont = false;
                            // Takes the text before the first space. For example, "Times New Roman
                            // X" gives "Times", which matches the first listed font starting with
                            // "Times" (case-sensitive).
                            string fontFamilyName = name.Split(new char[] { ' ' })[0];
                            if (!string.IsNullOrEmpty(fontFamilyName))
                            {
                                foreach (string font in FontListComboBox.Items)
                                {
                                    if (font.StartsWith(fontFamilyName))
                                    {
                                        name = font;
                                        bAlreadyFoundFont = true;
                                        break;
                                    }
                                }
                            }

                            // If not found means that the font is not supported. Set to Arial 
                            if (!bAlreadyFoundFont)
                            {
                                // This fallback is reached when the first word is empty or no
                                // listed font starts with it.
                                name = "Arial";
                            }

                            // This changes the font again
                            info.SetValue(e.NewValue, name, null);
                        }
                    }
                }

                // Bind the value
                FontListComboBox.SetBinding(
                    System.Windows.Controls.ComboBox.SelectedItemProperty,
                    "FontName");
            }
        }
    }
}
