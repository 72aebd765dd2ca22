using System.Windows.Controls;

namespace ProductKeysWin
{
    /// <summary>
    /// Interaction logic for ImportExport1.xaml
    /// </summary>
    public partial class ImportExport1 : Page
    {
        /// <summary>
        /// The first page of ImportExportWizard, which MainWindow opens through a relative URI.
        /// </summary>
        public ImportExport1()
        {
            InitializeComponent();
        }
    }
}
