using System.Windows.Navigation;

namespace ProductKeysWin
{
    /// <summary>
    /// Interaction logic for ImportExportWizard.xaml
    /// </summary>
    public partial class ImportExportWizard : NavigationWindow
    {
        /// <summary>
        /// The navigation host; MainWindow navigates it to ImportExport1.xaml before showing it.
        /// </summary>
        public ImportExportWizard()
        {
            InitializeComponent();
        }

    }
}
