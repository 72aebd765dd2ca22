using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using MelmeFen.ProductKeyManager.Data;
using MelmeFen.ProductKeyManager.Logging;
using MelmeFen.ProductKeyManager.Properties;

namespace MelmeFen.ProductKeyManager.UI
{
	/// <summary>
	/// default Icon Dialog
	/// </summary>
	public partial class IconDialog : Window
	{
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the IconDialog class
		/// </summary>
		public IconDialog()
		{
			InitializeComponent();
			Loaded += new RoutedEventHandler(IconDialog_Loaded);
			Closing += new CancelEventHandler(IconDialog_Closing);
			btnOk.Click += new RoutedEventHandler(OkButton_Click);
			btnCancel.Click += new RoutedEventHandler(CancelButton_Click);
			btnBrowse.Click += new RoutedEventHandler(BrowseButton_Click);

			try
			{
				if (Icons == null)
				{
					// Icons is backed by application settings, so on first use the collection may
					// be absent and must be created before defaults are added; assigning it also
					// saves the settings.
					Icons = new ProductIconCollection();
				}

				// Defaults are loaded only when the stored collection is empty, so icons kept from
				// earlier sessions are not duplicated.
				if (Icons.Count <= 0)
				{
					ProductIconHelper.LoadDefaultIcons(Icons);
				}
			}
			catch (Exception ex)
			{
				Logger.WriteLine(LogItemType.Exception, ex);
			}

		}
		#endregion
		#region Properties
		/// <summary>
		/// Gets the selected icon
		/// </summary>
		public ProductIcon SelectedIcon
		{
			get
			{
				// With no explicit selection the first listed icon is returned, so callers get an
				// icon whenever the list is not empty; null only when it is.
				if (lstIcons.SelectedItem != null)
				{
					return lstIcons.SelectedItem as ProductIcon;
				}
				else if (lstIcons.Items.Count >= 1)
				{
					return lstIcons.Items[0] as ProductIcon;
				}
				return null;
			}
		}
		#endregion
		#region Private Properties

		/// <summary>
		/// Gets or sets the Icons
		/// </summary>
		private static ProductIconCollection Icons
		{
			get { return Properties.Settings.Default.Icons; }
			set
			{
				Properties.Settings.Default.Icons = value;
				Properties.Settings.Default.Save();
			}
		}

		#endregion
		#region Private Event Handlers Region

		/// <summary>
		/// Handles the Click event of the BrowseButton control
		/// </summary>
		/// <param name="sender">source of the event</param>
		/// <param name="e">event arguments</param>
		private void BrowseButton_Click(object sender, RoutedEventArgs e)
		{
			OpenFileDialog browse = new OpenFileDialog();
			browse.CheckFileExists = true;
			
			//set filter to show only Icon files (.ico)
			browse.Filter = "Icon file (.ico)|*.ico";

			bool? result = browse.ShowDialog();

			// ShowDialog returns false when the user cancels, and only a true result adds the
			// chosen file.
			if (result.Value)
			{
				ProductIcon icon = new ProductIcon();
				icon.IconUrl = browse.FileName;
				// The browsed icon is added to the stored collection itself, so it stays in the
				// list for later sessions once settings are saved on closing.
				Icons.Add(icon);
				lstIcons.SelectedItem = icon;
			}
		}

		/// <summary>
		/// Handles the Click event of the CancelButton control
		/// </summary>
		/// <param name="sender">source of the event</param>
		/// <param name="e">event arguments</param>
		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}

		/// <summary>
		/// Handles the Click event of the OkButton control
		/// </summary>
		/// <param name="sender">source of the event</param>
		/// <param name="e">event arguments</param>
		private void OkButton_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}

		/// <summary>
		/// Handles the Loaded event of the Window control
		/// </summary>
		/// <param name="sender">source of the event</param>
		/// <param name="e">event arguments</param>
		private void IconDialog_Loaded(object sender, RoutedEventArgs e)
		{
			// The list binds to the shared settings collection, so icons added by Browse appear
			// without rebinding.
			lstIcons.DataContext = Icons;
		}

		void IconDialog_Closing(object sender, CancelEventArgs e)
		{
			try
			{
				// Saving on every close, including Cancel, persists icons added by Browse even
				// when no icon is chosen; a failed save is logged and rethrown.
				Properties.Settings.Default.Save();
			}
			catch (Exception ex)
			{
				Logger.WriteLine(LogItemType.Exception, ex);
				throw;
			}
		}
		#endregion

	}
}
