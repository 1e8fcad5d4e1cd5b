/*
 * Edits the active view's tab settings: a default tab interval and a list of specific tab stops.
 * Both are read from the view's TabStopsController on open and shown as two-decimal strings. The
 * list box holds those strings, and SetTabStops parses them back to floats for the controller. OK
 * and Clear apply the list, while Clear All asks the controller to clear it before emptying the
 * box. Text-changed handlers cap entries, and EnableOrDisableControl keeps the buttons in step.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MonetFramework;

namespace PAShell.Feature.Preference
{
	/// <summary>
	/// Interaction logic for TabStopsWindow.xaml
	/// </summary>
	public partial class TabStopsWindow : Window
	{
		/// <summary>
		/// Larger default entries are rewritten to 20.00.
		/// </summary>
		double _maxDefaultTabs = 20;	//maximum for users to enter
		double _maxTabStops = 10000;		//maximum for users to enter for Specific tab stop
		public TabStopsWindow()
		{
			InitializeComponent();
			InitializeControl();
		}

		private void InitializeControl()
		{
			// Keeps the designer from reaching the application's active view.
			if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
				return;

			//We won't use XAML binding because the contrl's value range is controled by UserPreferenceControlle.MeasurementUnit
			float defaultTabStop = MonetFramework.MonetApplication.Me.ActiveView.TabStopsController.GetDefaultTabStop();
			_tbxDefault.Text = defaultTabStop.ToString("F02");

			System.Collections.Generic.List<float> lst = MonetFramework.MonetApplication.Me.ActiveView.TabStopsController.GetTabStops();

			foreach (float stop in lst)
			{
				float value = (float)stop;  //make it non-ref parameter
				_lbxTabStop.Items.Add(value.ToString("F02"));
			}
			EnableOrDisableControl();
		}

		/// <summary>
		/// Set needs text above 0.00001, Clear needs a selection, Clear All a non-empty list.
		/// </summary>
		private void EnableOrDisableControl()
		{
			bool bSetEnable = false;
			string strValue = _tbxTabStop.Text;
			if (!String.IsNullOrEmpty(strValue))
			{
				double dbl = 0.500;
				bool bOK = double.TryParse(strValue, out dbl);
				if (bOK && dbl > 0.00001)
				{
					bSetEnable = true;
				}
			}
			_btnSet.IsEnabled = bSetEnable;

			_btnClear.IsEnabled = (_lbxTabStop.SelectedItem != null);
			
			_btnClearAll.IsEnabled = _lbxTabStop.Items.Count > 0;
		}

		private void SetTabStops(bool bSetOrClear)
		{
			float defaultValue = 0.500f;
			// TryParse leaves 0 when it fails, so 0.5 has to be assigned again.
			if (!float.TryParse(_tbxDefault.Text, out defaultValue))
				defaultValue = 0.500f;

			List<float> lst = new List<float>();
			for (int iIndex = 0, nCount = _lbxTabStop.Items.Count; iIndex < nCount; iIndex++)
			{
				//it will show you the value in format "F02", we need it backe
				string str = _lbxTabStop.Items[iIndex] as string;
				// Stops reach the controller rounded as displayed, e.g. 1.257 entered becomes
				// 1.26.
				lst.Add(float.Parse(str));
			}

			if (bSetOrClear)
				MonetApplication.Me.ActiveView.TabStopsController.SetTabStops(defaultValue, lst);
			else
				MonetApplication.Me.ActiveView.TabStopsController.ClearTabStops(defaultValue, lst);
		}

		private void OnOK(object sender, RoutedEventArgs e)
		{
			SetTabStops(true);
			this.DialogResult = true;
		}

		private void OnCancel(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
		}

		private void OnHelp(object sender, RoutedEventArgs e)
		{
			const int context = 340;
			Win32Helpers.ShowContextHelp(this, context);
		}
		private void HelpCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
			e.Handled = true;
		}

		private void HelpCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			Win32Helpers.ShowContextHelp(this, 340);
			e.Handled = true;
		}
		/// <summary>
		/// The check comes before the step, so the cap can be passed once: 19.95 becomes 20.05, and
		/// _tbxDefault_TextChanged then caps it at 20.00.
		/// </summary>
		private void Increase_Click(object sender, RoutedEventArgs e)
		{
			double dbl = 0.50;
			bool bOK = double.TryParse(_tbxDefault.Text, out dbl);
			if (bOK && dbl > 0.00001 && dbl < _maxDefaultTabs)
			{
				dbl += 0.10f;
				_tbxDefault.Text = dbl.ToString("F02");
			}
		}

		private void Decrease_Click(object sender, RoutedEventArgs e)
		{
			double dbl = 0.50;
			bool bOK = double.TryParse(_tbxDefault.Text, out dbl);
			if (bOK && dbl > 0.00001)
			{
				// The result is only shown if it stays above 0.000001, so 0.10 stays 0.10 instead
				// of reaching zero.
				dbl -= 0.10f;
				//block the value equal 0
				if (dbl > 0.000001)
					_tbxDefault.Text = dbl.ToString("F02");
			}
		}

		private void Set_Click(object sender, RoutedEventArgs e)
		{
			string strValue = _tbxTabStop.Text;
			if (!String.IsNullOrEmpty(strValue))
			{
				double dbl = 0.500;
				bool bOK = double.TryParse(strValue, out dbl);
				if (bOK && dbl > 0.00001)
				{
					string strText = dbl.ToString("F02");
					// Duplicates are matched by the formatted string, so 1.004 and 1.00 count as
					// one stop.
					if (_lbxTabStop.Items.Contains(strText) == false)
					{
						_lbxTabStop.Items.Add(strText);
					}

					// An empty default takes the first stop entered.
					if (String.IsNullOrEmpty(_tbxDefault.Text))
						_tbxDefault.Text = dbl.ToString("F02");
				}
			}
			EnableOrDisableControl();
		}

		private void Clear_Click(object sender, RoutedEventArgs e)
		{
			if (_lbxTabStop.SelectedItem != null)
			{
				this._lbxTabStop.Items.Remove(this._lbxTabStop.SelectedItem);
			}
			// The remaining list reaches the view at once, before OK.
			SetTabStops(true);
			EnableOrDisableControl();
		}

		private void ClearAll_Click(object sender, RoutedEventArgs e)
		{
			// The controller receives the stops before the list is emptied.
			SetTabStops(false);
			this._lbxTabStop.Items.Clear();
			EnableOrDisableControl();
		}

		private void lbxTabStop_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			EnableOrDisableControl();
		}

		private void tbxTabStop_TextChanged(object sender, TextChangedEventArgs e)
		{
			//restrict user's input
			string strText = _tbxTabStop.Text;
			if (!string.IsNullOrEmpty(strText))
			{
				double value = 0.0;
				if (double.TryParse(strText, out value) && value > _maxTabStops)
				{
					value = _maxTabStops;
					_tbxTabStop.Text = value.ToString("F02");
				}
			}
			EnableOrDisableControl();
		}

		private void _tbxDefault_TextChanged(object sender, TextChangedEventArgs e)
		{
			//restrict user's input
			string strText = _tbxDefault.Text;
			if (!string.IsNullOrEmpty(strText))
			{
				double value = 0.0;
				if (double.TryParse(strText, out value) && value > this._maxDefaultTabs)
				{
					value = _maxDefaultTabs;
					_tbxDefault.Text = value.ToString("F02");
				}
			}
		}
	}
}
