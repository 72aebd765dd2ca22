/*
 * Shows the saved application settings in a window and lets the user change them. On load, the
 * controls are filled from Properties.Settings.Default. Apply writes the checkbox and slider
 * values back and saves them. OK applies and then closes, while Cancel only closes.
 */
using System.Globalization;
using System.Reflection;
using System.Windows;

namespace ProductKeyManager
{
    public partial class Settings : Window
    {
        public Settings()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            // Swaps the executable's file name in the assembly path for MainWindow.logFile, so the
            // displayed log path sits beside the executable, e.g. C:\App\ProductKeyManager.exe
            // becomes C:\App\ followed by logFile.
            mLogFile.Text = assembly.Location.Replace("ProductKeyManager.exe", MainWindow.logFile);
            chkSaveLastSearch.IsChecked = Properties.Settings.Default.SaveLastSearch;
            chkLockToolbars.IsChecked = Properties.Settings.Default.LockToolBars;
            chkEnableXsl.IsChecked = Properties.Settings.Default.EnableXslExport;
            // The prompt option only matters when XSL export is on, so its checkbox is enabled
            // only in that case.
            chkXslPrompt.IsEnabled = Properties.Settings.Default.EnableXslExport;
            chkXslPrompt.IsChecked = Properties.Settings.Default.PromptXsl;
            sldSearchMinimum.Value = Properties.Settings.Default.DefaultSearchLimit;
            mConnectionString.Text = Properties.Settings.Default.ConnectionString;
        }

        private void chkEnableXsl_Checked(object sender, RoutedEventArgs e)
        {
            chkXslPrompt.IsEnabled = chkEnableXsl.IsChecked.Value;
        }

        private void SettingsApply_Click(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.SaveLastSearch = chkSaveLastSearch.IsChecked.Value;
            Properties.Settings.Default.LockToolBars = chkLockToolbars.IsChecked.Value;
            Properties.Settings.Default.EnableXslExport = chkEnableXsl.IsChecked.Value;
            Properties.Settings.Default.PromptXsl = chkXslPrompt.IsChecked.Value;
            Properties.Settings.Default.DefaultSearchLimit = sldSearchMinimum.Value;
            Properties.Settings.Default.Save();
        }

        private void SettingsCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void SettingsOk_Click(object sender, RoutedEventArgs e)
        {
            // OK reuses Apply, so both buttons save through the same path.
            SettingsApply_Click(sender, e);
            Close();
        }

        private void sldSearchMinimum_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider holds a fraction, so 0.25 is shown as " 25%".
            lblCurrentSetting.Content = string.Format(CultureInfo.CurrentCulture, " {0}%", sldSearchMinimum.Value * 100d);
        }
    }
}
