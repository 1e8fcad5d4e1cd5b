using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using MonetData.Struct;
using MonetEngine;
using System.Windows.Data;
using PAShell.CommonWindow;
using PAShell.PASystem;

namespace PAShell.Feature.Paper
{
	/// <summary>
	/// Interaction logic for ChangePaperStockWindow.xaml
	/// </summary>
	public partial class ChangePaperStockWindow : Window
	{
		public PaperStockInfo CurrentStockInfo { get; set; }

		const int _gridColumn = 4;

		private List<PaperStockInfoItem> _listWholeStockInfoItem = new List<PaperStockInfoItem>();

		private MonetDocument _document;

		// The Current Document
		public MonetDocument Document
		{
			get { return _document; }
			set	{ _document = value; }
		}

		#region Banner Ad
		private void wbBannerAd_NewWindow3(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl)
		{
			ProcessStartInfo info = new ProcessStartInfo();
			info.FileName = bstrUrl;
			info.UseShellExecute = true;
			try
			{
				Uri target;
				if (Uri.TryCreate(bstrUrl, UriKind.Absolute, out target)
					&& (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps))
				{
					Process.Start(bstrUrl);
				}
			}
			catch (System.ComponentModel.Win32Exception ex)
			{
                StyleMessageBox.Show(ex.Message, this.Title, MessageBoxButton.OK, MessageBoxImage.Error);
			}
			finally
			{
				Cancel = true;
			}
		}
		#endregion Banner Ad


		#region Sort Column

		private GridViewColumnHeader _lastHeaderClicked = null;
		private ListSortDirection _lastDirection = ListSortDirection.Ascending;

		void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
		{
			GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;
			ListSortDirection direction;

			if (headerClicked != null)
			{
				if (headerClicked.Role != GridViewColumnHeaderRole.Padding)
				{
					if (headerClicked != _lastHeaderClicked)
					{
						direction = ListSortDirection.Ascending;
					}
					else
					{
						if (_lastDirection == ListSortDirection.Ascending)
						{
							direction = ListSortDirection.Descending;
						}
						else
						{
							direction = ListSortDirection.Ascending;
						}
					}

					string header = ((Binding)headerClicked.Column.DisplayMemberBinding).Path.Path;
					Sort(header, direction);

					if (direction == ListSortDirection.Ascending)
					{
						headerClicked.Column.HeaderTemplate = Resources["HeaderTemplateArrowUp"] as DataTemplate;
					}
					else
					{
						headerClicked.Column.HeaderTemplate = Resources["HeaderTemplateArrowDown"] as DataTemplate;
					}

					// Remove arrow from previously sorted header 
					if (_lastHeaderClicked != null && _lastHeaderClicked != headerClicked)
					{
						_lastHeaderClicked.Column.HeaderTemplate = null;
					}


					_lastHeaderClicked = headerClicked;
					_lastDirection = direction;
					_listPaperStock.ScrollIntoView(_listPaperStock.SelectedItem);
				}
			}
		}

		private void Sort(string sortBy, ListSortDirection direction)
		{
			ICollectionView dataView = CollectionViewSource.GetDefaultView(_listPaperStock.ItemsSource);

			dataView.SortDescriptions.Clear();
			SortDescription sd = new SortDescription(sortBy, direction);
			dataView.SortDescriptions.Add(sd);
			dataView.Refresh();
		}

		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="ChangePaperStockWindow"/> class.
		/// </summary>
		public ChangePaperStockWindow()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Update the list of available stock papers
		/// </summary>
		private void InitializePaperStocks()
		{
			if (_document == null)
			{
				return;
			}

			List<string> StockHeaders = new List<string>();
			MonetDocument.GetPaperStockHeader(ref StockHeaders);

			GridView StockTable = _listPaperStock.View as GridView;

			int count = StockTable.Columns.Count;
			for (int i = 0; i < count; i++)
			{
				if (StockHeaders.Count <= i)
				{
					break;
				}

				GridViewColumn c = StockTable.Columns[i];
				c.Header = StockHeaders[i];
			}

			List<PaperStockInfo> AvailableStock = new List<PaperStockInfo>();
			_document.GetPaperStocks(ref AvailableStock);

			foreach (PaperStockInfo info in AvailableStock)
			{
				List<string> StockDesc = new List<string>();

				MonetDocument.GetPaperStockDesc(info, ref StockDesc);

				if (StockDesc.Count < _gridColumn)
				{
					break;
				}

				string[] descs = StockDesc.ToArray();

				PaperStockInfoItem row = new PaperStockInfoItem();

				row.Product = descs[0];
				row.Brand = descs[1];
				row.Size = descs[2];
				row.Description = descs[3];
				row.StockInfo = info;

				_listWholeStockInfoItem.Add(row);
			}

			_listPaperStock.ItemsSource = _listWholeStockInfoItem;

			// then start to set the current selected item
			this.SetCurrentUsedStock();
		}

		/// <summary>
		/// Choose current selected stock.
		/// </summary>
		private void SetCurrentUsedStock()
		{
			string currentUsedPartNo = null;
			this._document.GetPaperStockPartNo(ref currentUsedPartNo);
			string paperstockpartname = null;
			int Width = 0;
			int Height = 0;
			this._document.GetPaperStockMatchedPartNo2(ref paperstockpartname, ref Width, ref Height);
			// to get the stock
			if (!String.IsNullOrEmpty(currentUsedPartNo) && paperstockpartname != currentUsedPartNo)
			{
				// first, try to set the ( preferred ) paper stock Part# as current.
				foreach (var v in this._listWholeStockInfoItem)
				{
					PaperStockInfo stockinfo = v.StockInfo;
					if (stockinfo.Part == currentUsedPartNo)
					{
						this._listPaperStock.SelectedItem = v;
						this._listPaperStock.ScrollIntoView(v);
						return;
					}
				}

			}
			if (String.IsNullOrEmpty(paperstockpartname))
			{
				return;
			}

			// if not found, then try to get from the matched stock
			// try to set the matched paper stock Part# as current.
			foreach (var v in this._listWholeStockInfoItem)
			{
				PaperStockInfo stockinfo = v.StockInfo;
				if (stockinfo.Part == paperstockpartname && stockinfo.lFace_Width == Width && stockinfo.lFace_Height == Height)
				{
					this._listPaperStock.SelectedItem = v;
					this._listPaperStock.ScrollIntoView(v);
					return;
				}
			}
            // If not found, we ignore the size.
			foreach (var v in this._listWholeStockInfoItem)
			{
				PaperStockInfo stockinfo = v.StockInfo;
				if (stockinfo.Part == paperstockpartname)
				{
					this._listPaperStock.SelectedItem = v;
					this._listPaperStock.ScrollIntoView(v);
					return;
				}
			}
		}

		/// <summary>
		/// Handles the Loaded event of the Window control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Make Window dragable
			MouseLeftButtonDown += (s, args)
				 =>
			{
				this.DragMove();
			};
			this.InitializePaperStocks();

			if (ConfigReader.AssemblyConfiguration == "Lorroza")
			{
				PresentationSource source = PresentationSource.FromVisual(this);
				System.Windows.Media.Matrix m = source.CompositionTarget.TransformToDevice;
				double scale = 1 / m.M11;

				double width = bdrBannerAd.Width * scale;
				bdrBannerAd.Width = width;
				double height = bdrBannerAd.Height * scale;
				bdrBannerAd.Height = height;

				scale = 1 / m.M11;
				width = bdrTopBannerAd.Width * scale;
				bdrTopBannerAd.Width = width;
				height = bdrTopBannerAd.Height * scale;
				// Not sure why the next constant is necessary, but there seems to be a 1 pixel
				// separation between the top of the window and the bottom of this banner
				bdrTopBannerAd.Height = height + 1;
			}
		}

		/// <summary>
		/// Called when [ok].
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		void OnOK(object sender, System.Windows.RoutedEventArgs e)
		{
			PaperStockInfoItem item = _listPaperStock.SelectedItem as PaperStockInfoItem;

			if (item == null)
			{
				CurrentStockInfo = null;
				return;
			}

			CurrentStockInfo = item.StockInfo;

			this.DialogResult = true;
		}

		/// <summary>
		/// Called when [cancel].
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		void OnCancel(object sender, System.Windows.RoutedEventArgs e)
		{
			CurrentStockInfo = null;

			this.DialogResult = false;
		}

		/// <summary>
		/// Called when [help].
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		void OnHelp(object sender, RoutedEventArgs e)
		{
		    var cshid = 280; // 'Changing the page size and stock' help page
            Win32Helpers.ShowContextHelp ( this, cshid );
		}
		
		/// <summary>
		/// Handles the CanExecute event of the HelpCommand control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Input.CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
		private void HelpCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
			e.Handled = true;
		}

		/// <summary>
		/// Handles the Executed event of the HelpCommand control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
		private void HelpCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			var cshid = 280; // 'Changing the page size and stock' help page
			Win32Helpers.ShowContextHelp(this, cshid);
			e.Handled = true;
		}

		/// <summary>
		/// Handles the Unchecked event of the MatchingStock control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void MatchingStock_Unchecked(object sender, RoutedEventArgs e)
		{
			// rollback
			_listPaperStock.ItemsSource = _listWholeStockInfoItem;
			_listPaperStock.ScrollIntoView(_listPaperStock.SelectedItem);
		}

		/// <summary>
		/// Handles the Checked event of the MatchingStock control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void MatchingStock_Checked(object sender, RoutedEventArgs e)
		{
			PaperStockInfoItem currentItem = _listPaperStock.SelectedItem as PaperStockInfoItem;
			if (currentItem == null)
			{
				return;
			}

			List<PaperStockInfoItem> sizeListWholeStockInfoItem = new List<PaperStockInfoItem>();
			foreach (PaperStockInfoItem iter in _listWholeStockInfoItem)
			{
				if (iter.Size == currentItem.Size)
				{
					sizeListWholeStockInfoItem.Add(iter);
				}
			}

			// To hide scroll bar
			ScrollViewer.SetVerticalScrollBarVisibility(_listPaperStock, ScrollBarVisibility.Hidden);
			_listPaperStock.ItemsSource = null;
			_listPaperStock.ItemsSource = sizeListWholeStockInfoItem;
			_listPaperStock.ScrollIntoView(sizeListWholeStockInfoItem[0]);
			ScrollViewer.SetVerticalScrollBarVisibility(_listPaperStock, ScrollBarVisibility.Auto);
			_listPaperStock.SelectedItem = currentItem;
		}

		/// <summary>
		/// Handles the SelectionChanged event of the PaperStock control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
		private void PaperStock_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			PaperStockInfoItem currentItem = _listPaperStock.SelectedItem as PaperStockInfoItem;
			if (currentItem == null)
			{
				return;
			}

			PaperStockInfo currentInfo = currentItem.StockInfo;
			if (currentInfo.FaceLocations.Count() < 1)
			{
				return;
			}

			// Start the work
			Point[] faceLocations = currentInfo.FaceLocations;
			long canvas_height = currentInfo.lCanvas_Height;
			long canvas_width = currentInfo.lCanvas_Width;
			long face_height = currentInfo.lFace_Height;
			long face_width = currentInfo.lFace_Width;
			double factor = 1;

			double _hPreview = _preview.Height - 3;
			double _wPreview = _preview.Width - 3;

			if (canvas_height >= canvas_width && canvas_width > 0)
			{
				factor = _hPreview / (double)canvas_height;
			}
			else
			{
				factor = _wPreview / (double)canvas_width;
			}

			face_height = (long)(face_height * factor);
			face_width = (long)(face_width * factor);

			// Set background of preview
			_preview.Background = Brushes.Gray;

			// Create a canvas
			Canvas rect_canvas = new Canvas();
			_preview.Content = rect_canvas;

			// Create a white rectangle
			System.Windows.Shapes.Rectangle rect = new System.Windows.Shapes.Rectangle();
			rect.Stroke = Brushes.Red;
			rect.StrokeThickness = 1;
			rect.Fill = Brushes.White;

			Point beginPos = new Point(0, 0);

			if (canvas_height >= canvas_width)
			{
				beginPos.X = (int)((_wPreview - canvas_width * factor) / 2);
				beginPos.Y = 1;
				Canvas.SetLeft(rect, beginPos.X);
				Canvas.SetTop(rect, beginPos.Y);
				rect.Width = canvas_width * factor;
				rect.Height = _hPreview;
			}
			else
			{
				beginPos.X = 1;
				beginPos.Y = (int)((_hPreview - canvas_height * factor) / 2);
				Canvas.SetLeft(rect, beginPos.X);
				Canvas.SetTop(rect, beginPos.Y);
				rect.Width = _wPreview;
				rect.Height = canvas_height * factor;
			}

			rect_canvas.Children.Add(rect);

			// Create the black rectangles one by one
			for (int i = 0; i < faceLocations.Count(); i++)
			{
				long left, top, right, bottom;
				Point start = faceLocations[i];
				left = (long)(start.X * factor + beginPos.X);
				top = (long)(start.Y * factor + beginPos.Y);
				right = (long)(left + face_width);
				bottom = (long)(top + face_height);

				// Ignore what out of the range
				if (left > Canvas.GetRight(rect) || top > Canvas.GetBottom(rect))
				{
					continue;
				}

				// Calibration
				if (left < Canvas.GetLeft(rect))
				{
					left = (long)Canvas.GetLeft(rect) + 1;
				}

				if (top < Canvas.GetTop(rect))
				{
					top = (long)Canvas.GetTop(rect) + 1;
				}

				if (right > Canvas.GetRight(rect))
				{
					right = (long)Canvas.GetRight(rect) - 1;
				}

				if (bottom > Canvas.GetBottom(rect))
				{
					bottom = (long)Canvas.GetBottom(rect) - 1;
				}

				System.Windows.Shapes.Rectangle face = new System.Windows.Shapes.Rectangle();
				face.Stroke = Brushes.Black;
				face.StrokeThickness = 1;
				Canvas.SetLeft(face, left);
				Canvas.SetTop(face, top);
				face.Width = right - left;
				face.Height = bottom - top;

				rect_canvas.Children.Add(face);
			}
		}

		/// <summary>
		/// Handles the KeyDown event of the ChangePaperStockWindow1 control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
		private void ChangePaperStockWindow1_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
			{
				this.Close();
				e.Handled = true;
			}
		}

		/// <summary>
		/// Handles the MouseDoubleClick event of the _listPaperStock control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
		private void _listPaperStock_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			bool bHitType = HitTestOnType<ListViewItem>.Test(e, _listPaperStock);
			if (bHitType)
			{
				var item = _listPaperStock.SelectedItem;
				if (item != null)
				{
					OnOK(null, null);
				}
			}
		}
	}

	/// <summary>
	/// All the info about PaperStock
	/// </summary>
	class PaperStockHeader
	{
		public string Product { get; set; }

		public string Brand { get; set; }

		public string Size { get; set; }

		public string Description { get; set; }
	}

	class PaperStockInfoItem
	{
		public PaperStockInfoItem()
		{
			StockInfo = new PaperStockInfo();
		}

		public string Product { get; set; }

		public string Brand { get; set; }

		public string Size { get; set; }

		public string Description { get; set; }

		public PaperStockInfo StockInfo { get; set; }
	}
}
