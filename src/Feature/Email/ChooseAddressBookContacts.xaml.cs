/*
 * Lets the user pick address book contacts. Window_Loaded turns each address book row into a
 * SimpleContact with IsChosen false and binds the list to lstContacts. The select-all and
 * unselect-all handlers set IsChosen on every item, and after OK the caller reads Contacts to see
 * which were chosen. Both the help button and the Help command open context help topic 450.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telranix.AddressBook;

namespace PAShell.Feature.Email
{
    /// <summary>
    /// Interaction logic for ChooseAddressBookContacts.xaml
    /// </summary>
    public partial class ChooseAddressBookContacts : Window
    {
        /// <summary>
        /// Each setter raises PropertyChanged, so views bound to an item refresh when the
        /// select-all handlers change IsChosen in code.
        /// </summary>
        internal class SimpleContact:System.ComponentModel.INotifyPropertyChanged
        {
            private bool _IsChosen;
            public bool IsChosen
            {
                get { return _IsChosen; }
                set { _IsChosen = value;
                      RaisPropChgEvt("IsChosen");
                    }
            }
            private string _Name;
            public string Name
            {
                get{return _Name;}
                set{_Name=value; RaisPropChgEvt("Name");}
            }
            private string _Email;
            public string Email
            {
                get { return _Email; }
                set { _Email = value; RaisPropChgEvt("Email"); }
            }
            
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            private void RaisPropChgEvt(string propName)
            {
                if(PropertyChanged!=null)
                {
                    PropertyChanged(this,new System.ComponentModel.PropertyChangedEventArgs(propName));
                }
 
            }
        }
        private List<SimpleContact> _contacts = new List<SimpleContact>();
        public ChooseAddressBookContacts()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Data.DataTable allContactsTable = Telranix.AddressBook.AddressBookCore.GetAllData();
                if (allContactsTable != null)
                {
                    foreach (System.Data.DataRow row in allContactsTable.Rows)
                    {
                        SimpleContact contact = new SimpleContact();

                        // Joins first and last name with a space. A DBNull part formats as empty
                        // text, which leaves the other name plus the space.
                        contact.Name = string.Format("{0} {1}", row["FirstName"], row["LastName"]);
                        // Using "as string" yields null when the column holds DBNull or a value
                        // that is not a string.
                        contact.Email = row["EmailAddress"] as string;
                        contact.IsChosen = false;
                        _contacts.Add(contact);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // If reading fails partway, the contacts added so far stay in the list and are
                // still bound below.
                MessageBox.Show(this, "Unable to load address book contacts: " + ex.Message, this.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            // The list is bound only after it is filled, since a List<T> sends no notice of items
            // added later.
            lstContacts.ItemsSource = _contacts;
        }

        /// <summary>
        /// This is the same list instance shown in the dialog, so each IsChosen reflects the user's
        /// ticks.
        /// </summary>
        internal List<SimpleContact> Contacts
        {
            get { return _contacts; }
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
        private void OnCancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void OnHelp(object sender, RoutedEventArgs e)
        {
            int iHelpId = 450;

            Win32Helpers.ShowContextHelp(this, iHelpId);
        }

        private void HelpCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The Help command is enabled at all times and marked handled so it does not route
            // further.
            e.CanExecute = true;
            e.Handled = true;
        }

        private void HelpCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            int helpId = 450;
            Win32Helpers.ShowContextHelp(this, helpId);
            e.Handled = true;
        }


        private void OnSelectAll(object sender, RoutedEventArgs e)
        {
            foreach (var contact in _contacts)
            {
                contact.IsChosen = true;
            }
        }

        private void OnUnselectAll(object sender, RoutedEventArgs e)
        {
            foreach (var contact in _contacts)
            {
                contact.IsChosen = false;
            }
        }
    }
}
