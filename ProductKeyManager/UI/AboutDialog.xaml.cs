using System;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace ProductKeyManager.UI
{
    /// <summary>
    ///   Interaction logic for AboutDialog.xaml
    /// </summary>
    public partial class AboutDialog
    {
        /// <summary>
        ///   Initializes a new instance of the AboutDialog class.
        /// </summary>
        public AboutDialog()
        {
            // Must run first so the named labels and text box exist before they are filled in.
            InitializeComponent();
            
            // Every field comes from the assembly attributes, so changing the text shown here
            // means changing those attributes.
            Title = string.Format(CultureInfo.CurrentCulture, "About {0}", Utility.AssemblyInformation.AssemblyTitle);
            lblProductName.Content = Utility.AssemblyInformation.AssemblyProduct;
            lblVersion.Content = string.Format(CultureInfo.CurrentCulture, "Version {0}", Utility.AssemblyInformation.AssemblyVersion);
            lblCopyright.Content = Utility.AssemblyInformation.AssemblyCopyright;
            lblCompanyName.Content = Utility.AssemblyInformation.AssemblyCompany;
            txtDescription.Text = Utility.AssemblyInformation.AssemblyDescription;
        }

        /// <summary>
        /// Handles the Click event of the okButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing is the dialog's only result, since no DialogResult is set.
            Close();
        }
    }
}
