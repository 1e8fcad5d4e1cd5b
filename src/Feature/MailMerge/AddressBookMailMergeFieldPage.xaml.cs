/*
 * Lets the user build an ordered list of address-book merge fields by copying names from one list
 * box into a second one and removing them again. The source list is filled once from
 * MailMergeController when the control is created outside the designer. Each add, and each remove
 * attempt, raises AddressBookMaergeFieldChanged, and GetInsertTags reads the second list back in
 * display order.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.ComponentModel;
using MonetEngine.Controller;

namespace PAShell.Feature.MailMerge
{
	/// <summary>
	/// Interaction logic for AddressBookMailMergeFieldPage.xaml
	/// </summary>
	public partial class AddressBookMailMergeFieldPage : System.Windows.Controls.UserControl
	{
		public delegate void OnAddressBookMaergeFieldChanged();
		public event OnAddressBookMaergeFieldChanged AddressBookMaergeFieldChanged;

		public AddressBookMailMergeFieldPage()
		{
			InitializeComponent();
			// The controller is skipped in the designer. When it returns no names, ItemsSource
			// stays unset and nothing is preselected.
			if (!DesignerProperties.GetIsInDesignMode(this))
			{
				List<string> fieldNames = MailMergeController.GetAddressBookFieldNames();
				if (fieldNames.Count > 0)
				{
					_lbxAddressBookField.ItemsSource = fieldNames;
					_lbxAddressBookField.SelectedIndex = 0;
				}
			}
		}

		private void btnAdd_Click(object sender, RoutedEventArgs e)
		{
			string itemToCopy = _lbxAddressBookField.SelectedItem as string;
			// Duplicates are refused with a message here, whereas the double-click path below
			// refuses them silently.
			if (!_lbxInsertFied.Items.Contains(itemToCopy))
			{
				_lbxInsertFied.Items.Add(itemToCopy);
				if (AddressBookMaergeFieldChanged != null)
					AddressBookMaergeFieldChanged();
			}
			else
			{
                CommonWindow.StyleMessageBox.Show(App.StrDict["strFieldAlreadyAdded"]);
			}
		}

		private void btnRemove_Click(object sender, RoutedEventArgs e)
		{
			string itemToCopy = _lbxInsertFied.SelectedItem as string;
			// Items.Remove does nothing for an item that is not in the list, yet the change event
			// is still raised below.
			_lbxInsertFied.Items.Remove(itemToCopy);
			if (AddressBookMaergeFieldChanged != null)
				AddressBookMaergeFieldChanged();
		}

		public List<string> GetInsertTags()
		{
			List<string> insertTags = new List<string>();
			for (int i = 0, count = _lbxInsertFied.Items.Count; i < count; i++)
			{
				string toAdd = _lbxInsertFied.Items.GetItemAt(i) as string;
				insertTags.Add(toAdd);
			}
			return insertTags;
		}

		private void AddressBookField_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			string itemToCopy = _lbxAddressBookField.SelectedItem as string;
			if (_lbxInsertFied.Items.Contains(itemToCopy))
				return;
			_lbxInsertFied.Items.Add(itemToCopy);
			if (AddressBookMaergeFieldChanged != null)
				AddressBookMaergeFieldChanged();
		}

		private void InsertFied_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			string itemToRemove = _lbxInsertFied.SelectedItem as string;
			_lbxInsertFied.Items.Remove(itemToRemove);
			if (AddressBookMaergeFieldChanged != null)
				AddressBookMaergeFieldChanged();
		}
	}
}
