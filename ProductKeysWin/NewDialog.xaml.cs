/*
 * Edits a product and its key list for MainWindow, which reads NewProduct after the dialog closes.
 * Setting OldProduct before showing copies the old name into a fresh product and each old key into
 * a new Key in _KeyCodes, so edits never touch the stored product. The list and toolbar bind to
 * _KeyCodes, and its keys are added to the new product only when NewProduct is read.
 */
using System.Collections.ObjectModel;
using System.Windows;
using ProductKeyDB;

namespace ProductKeysWin
{
    /// <summary>
    /// Interaction logic for NewDialog.xaml
    /// </summary>
    public partial class NewDialog : Window
    {
        private Product _OldProduct;

        private Product _NewProduct = new Product();
        private ObservableCollection<Key> _KeyCodes = new ObservableCollection<Key>();

        public NewDialog()
        {
            InitializeComponent();
        }

        public Product NewProduct
        {
            get
            {
                foreach (Key key in _KeyCodes)
                {
                    _NewProduct.Keys.Add(key);
                }
                return _NewProduct;
            }
        }

        public Product OldProduct
        {
            get { return _OldProduct; }
            // Must be set before the window loads, since WindowLoaded binds whatever _NewProduct
            // is at that time; a null value throws here.
            set
            {
                _OldProduct = value;
                _NewProduct = new Product { Name = _OldProduct.Name };
                foreach (Key key in _OldProduct.Keys)
                {
                    _KeyCodes.Add(new Key { KeyCode = key.KeyCode, AllocatedTo = key.AllocatedTo });
                }
            }
        }

        protected void WindowLoaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = _NewProduct;
            lstProdKeys.DataContext = _KeyCodes;
            AddEditToolbar.DataContext = _KeyCodes;
        }

        protected void AddKeyCode(object sender, RoutedEventArgs e)
        {
            Key newKey = new Key { KeyCode = "New Key", AllocatedTo = "Not Allocated" };
            _KeyCodes.Add(newKey);
            lstProdKeys.SelectedItem = newKey;
        }

        protected void RemoveKeyCode(object sender, RoutedEventArgs e)
        {
            _KeyCodes.Remove((Key)lstProdKeys.SelectedItem);
        }
    }
}
