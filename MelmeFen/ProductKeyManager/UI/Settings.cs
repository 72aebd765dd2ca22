using System;
using System.Windows;
using System.Windows.Controls;
using MelmeFen.ProductKeyManager.Properties;
using System.Reflection;
using MelmeFen.ProductKeyManager.Logging;

namespace MelmeFen.ProductKeyManager.UI
{
	/// <summary>
	/// Interaction logic for Settings.xaml
	/// </summary>
	public partial class Settings
	{
		/// <summary>
		/// Both sort combo boxes share this array; the stored enum values must be among these for
		/// SelectedItem to match an entry.
		/// </summary>
		private SortDirection[] sortDirections = 
		{ 
			SortDirection.None, 
			SortDirection.Ascending, 
			SortDirection.Descending 
		};

		/// <summary>
		/// Initializes a new instance of the Settings class
		/// </summary>
		public Settings()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Load setting into ui
		/// </summary>
		/// <param name="sender">object that caused the event</param>
		/// <param name="e">event arguments</param>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			Assembly assembly = Assembly.GetExecutingAssembly();

			// The log path is built by swapping the executable file name in the assembly path for
			// the log file name; if the executable is renamed, no replacement happens and the box
			// shows the executable path.
			mLogFile.Text = assembly.Location.Replace(
				"ProductKeyManager.exe", Logger.LogFile);

			chkSaveLastSearch.IsChecked = Properties.Settings.Default.SaveLastSearch;
			chkEnableXsl.IsChecked = Properties.Settings.Default.EnableXslExport;

			cmbSortName.ItemsSource = sortDirections;
			cmbSortName.SelectedItem = Properties.Settings.Default.SortNameDirection;

			cmbSortKeyCount.ItemsSource = sortDirections;
			cmbSortKeyCount.SelectedItem = Properties.Settings.Default.SortKeyCountDirection;
		}

		/// <summary>
		/// Save current ui settings
		/// </summary>
		/// <param name="sender">object that caused the event</param>
		/// <param name="e">event arguments</param>
		private void SettingsApply_Click(object sender, RoutedEventArgs e)
		{
			// The check boxes are two-state, so IsChecked is expected to hold a value here.
			Properties.Settings.Default.SaveLastSearch = chkSaveLastSearch.IsChecked.Value;
			Properties.Settings.Default.EnableXslExport = chkEnableXsl.IsChecked.Value;
			// The cast fails if a combo box has no selection, which happens when the stored value
			// is not in sortDirections.
			Properties.Settings.Default.SortKeyCountDirection = 
				(SortDirection)cmbSortKeyCount.SelectedItem;
			Properties.Settings.Default.SortNameDirection = 
				(SortDirection)cmbSortName.SelectedItem;
			Properties.Settings.Default.Save();
		}

		/// <summary>
		/// Cancel ui and close the form
		/// </summary>
		/// <param name="sender">object that caused the event</param>
		/// <param name="e">event arguments</param>
		private void SettingsCancel_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Handles the Click event of the SettingsOk control.
		/// </summary>
		/// <param name="sender">source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> 
		/// instance containing the event data.</param>
		private void SettingsOk_Click(object sender, RoutedEventArgs e)
		{
			// OK applies the settings the same way Apply does, then closes.
			this.SettingsApply_Click(sender, e);
			this.Close();
		}
	}
}
