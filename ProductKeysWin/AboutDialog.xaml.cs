using System.Windows;

namespace ProductKeysWin
{
    /// <summary>
    /// Interaction logic for AboutDialog.xaml
    /// </summary>
    public partial class AboutDialog : Window
    {
        public AboutDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rows are added on load, and the version row reads the executing assembly's version
        /// number.
        /// </summary>
        protected void WindowLoaded(object sender, RoutedEventArgs e)
        {
            lstAbout.Items.Add("Product Key Manager");
            lstAbout.Items.Add("Copyright © 2007 Jane Sample");
            lstAbout.Items.Add("Version " +
                System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
        }
    }
}
