using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using MelmeFen.ProductKeyManager.Utility;


namespace MelmeFen.ProductKeyManager.UI
{
	/// <summary>
	/// Interaction logic for AboutDialog.xaml
	/// </summary>
	public partial class AboutDialog : Window
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the AboutDialog class
		/// </summary>
		public AboutDialog()
		{
			InitializeComponent();
			// Every text comes from the assembly attributes via AssemblyInformation, so the dialog
			// follows the assembly metadata with no extra edits.
			Title = String.Format(CultureInfo.CurrentCulture, "About {0}", AssemblyInformation.AssemblyTitle);
			lblProductName.Content = AssemblyInformation.AssemblyProduct;
			// Formatting uses the current culture, so the version string follows the user's
			// locale.
			lblVersion.Content = String.Format(CultureInfo.CurrentCulture, "Version {0}", AssemblyInformation.AssemblyVersion);
			lblCopyright.Content = AssemblyInformation.AssemblyCopyright;
			lblCompanyName.Content = AssemblyInformation.AssemblyCompany;
			txtDescription.Text = AssemblyInformation.AssemblyDescription;

		}
		#endregion

		#region Private Event Handlers
		/// <summary>
		/// Handles the Click event of the OkButton control.
		/// </summary>
		/// <param name="sender">source of the event.</param>
		/// <param name="e">event arguments</param>
		private void OkButton_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		#endregion

    }
}
