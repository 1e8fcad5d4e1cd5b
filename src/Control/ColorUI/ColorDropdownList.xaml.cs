using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;

namespace PAShell.Control.ColorUI
{
    /// <summary>
    /// A drop-down of the named colours. A colour set from code that is not in the list is added
    /// to it under its #AARRGGBB name.
    /// </summary>
    public partial class ColorDropdownList : UserControl
    {
        public ColorDropdownList()
        {
            InitializeComponent();
            foreach (PropertyInfo p in typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static))
            {
                _comboBox.Items.Add(new KeyValuePair<string, Color>(p.Name, (Color)p.GetValue(null, null)));
            }
        }

        public ComboBox ComboBox
        {
            get { return _comboBox; }
        }

        /// <summary>
        /// True while Color is being set from code, so that selection handlers can tell that change
        /// from the user's.
        /// </summary>
        public bool IgnoreSelectChanged { get; private set; }

        public Color Color
        {
            get
            {
                return _comboBox.SelectedItem is KeyValuePair<string, Color> ? ((KeyValuePair<string, Color>)_comboBox.SelectedItem).Value : Colors.Transparent;
            }
            set
            {
                IgnoreSelectChanged = true;
                object item = _comboBox.Items.Cast<KeyValuePair<string, Color>>().FirstOrDefault(i => i.Value == value);
                if (((KeyValuePair<string, Color>)item).Key == null)
                {
                    item = new KeyValuePair<string, Color>(value.ToString(), value);
                    _comboBox.Items.Add(item);
                }
                _comboBox.SelectedItem = item;
                IgnoreSelectChanged = false;
            }
        }
    }
}
