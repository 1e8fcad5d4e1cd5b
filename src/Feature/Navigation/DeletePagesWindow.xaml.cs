/*
 * Dialog that lists the pages of the FaceNavigation data and lets the user pick the ones to
 * delete. PagesIndexSelected yields the chosen positions from the last to the first, so that
 * deleting them one after the other never shifts a page that is still to be deleted.
 */
using MonetData.Struct;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PAShell.Feature.Navigation
{
	public partial class DeletePagesWindow : Window
	{
		FaceNavigation _navigationData;

		public List<NavigationPageInfo> PageInfoList
		{
			get { return _navigationData.PageInfoList; }
		}

		public IEnumerable<int> PagesIndexSelected
		{
			get { return _listPages.SelectedItems.Cast<NavigationPageInfo>().Select(p => p.Position).OrderByDescending(p => p).ToList(); }
		}

		public DeletePagesWindow(FaceNavigation navigationData)
		{
			InitializeComponent();
			_navigationData = navigationData;
			this.DataContext = this;
		}

		private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			_buttonOk.IsEnabled = _listPages.SelectedItems.Count > 0;
		}

		private void OnOK(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}
	}
}
