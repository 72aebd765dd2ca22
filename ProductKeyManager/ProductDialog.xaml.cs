/*
 * Shows one product record and its keys in a window, and inserts a new product into the database
 * during loading when none was supplied. WindowLoaded attaches handlers, sets the title and
 * editability from Mode, fills the icon list, then calls SetView. SetView gets a data context if
 * none was given, loads or creates the product, and binds the window, icon combo and key list to
 * it. Adding or removing a key submits at once and calls SetView again to rebind the key query.
 * Name and icon edits are copied back and submitted when the window closes.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using System.ComponentModel;

using ProductKeyManager.DB;
using ProductKeyManager.UI;
using ProductKeyManager.Utility;


namespace ProductKeyManager
{
    /// <summary>
    /// Interaction logic for ProductDialog.xaml
    /// </summary>
    public partial class ProductDialog : Window
    {
        /// <summary>
        /// The one data context for this dialog. A caller may set it through DB before the window
        /// loads; otherwise SetView creates one. Every insert, delete and close-time save goes
        /// through it.
        /// </summary>
        private ProductKeyManagerDataContext db;
        #region Constructors
        public ProductDialog()
        {
            // Subscribed before InitializeComponent. The handler saves edits on every close,
            // whatever the Mode is.
            this.Closing += new CancelEventHandler(ProductDialog_Closing);
            InitializeComponent();
        }
        #endregion

        public ProductKeyManagerDataContext DB
        {
            get { return db; }
            set { db = value; }
        }

        /// <summary>
        /// Icon paths that become the combo box's DataContext. They are added by PopulateIcons each
        /// time the window loads.
        /// </summary>
        ObservableCollection<string> icons = new ObservableCollection<string>();

        #region Events

        /// <summary>
        /// Copies the name text and the selected icon string into the tracked product, then
        /// submits. SelectedItem must be non-null here, because ToString is called on it.
        /// </summary>
        void ProductDialog_Closing(object sender, CancelEventArgs e)
        {
            // store edits here
            _Product.Name = txtProductName.Text;
            _Product.Icon = cmbIcon.SelectedItem.ToString();
            db.SubmitChanges();            
        }

        #endregion

        /// <summary>
        /// Only read in WindowLoaded, so it must be set before the window is shown.
        /// </summary>
        private DialogMode _Mode;
        /// <summary>
        /// Gets or sets the actions this dialog can do; eg New, Edit, View.
        /// </summary>
        public DialogMode Mode
        {
            get { return _Mode; }
            set { _Mode = value; }
        }

        // Private member-backing variable for ProductId
        private int _ProductId;
        // Id of the product shown in the dialog
        public int ProductId
        {
            // Zero means the product is not stored yet. SetView then inserts one and writes the
            // generated Id back here.
            get { return _ProductId; }
            set { _ProductId = value; }
        }

        // Private member-backing variable for Product
        private Product _Product;
        // The product shown in the dialog
        public Product Product
        {
            // Read-only and filled by SetView, so it is null until the window has loaded.
            get { return _Product; }
        }


        #region Form Events
        /// <summary>
        /// Handle loaded, read resource according to Window.Name / DialogMode
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Handlers are attached at load time rather than in the constructor.
            this.btnNotes.Checked += new RoutedEventHandler(btnNotes_Checked);
            this.btnNotes.Unchecked += new RoutedEventHandler(btnNotes_Unchecked);
            lstProdKeys.SelectionChanged += new SelectionChangedEventHandler(lstProdKeys_SelectionChanged);

            // Only ViewProduct makes the name read-only, hides the key toolbar and disables the
            // icon combo. NewProduct and any other value fall through to the default title.
            switch (Mode)
            {
                case DialogMode.EditProduct:                    
                    Title = "Edit Product";
                    break;
                case DialogMode.ViewProduct:                    
                    Title = "View Product Key(s)";
                    txtProductName.IsReadOnly = true;
                    AddEditToolbar.Visibility = Visibility.Collapsed;
                    cmbIcon.IsEnabled = false;
                    break;

                // new default
                case DialogMode.NewProduct:
                default:                    
                    Title = "New Product";
                    break;
            }
           
            lblProductName.Content = string.Format(CultureInfo.CurrentCulture, "{0}:", "Product Name");

            // Icons are filled before SetView, which then selects one of them by its path string.
            PopulateIcons();

            SetView();
        }

        private void PopulateIcons()
        {
            icons.Add("Icons/autoList.ico");
            icons.Add("Icons/autorun.ico");
            icons.Add("Icons/cmd.ico");
            icons.Add("Icons/computer.ico");
            icons.Add("Icons/Favorites.ico");
            icons.Add("Icons/Gear.ico");
            icons.Add("Icons/Generic_Application.ico");
            icons.Add("Icons/Generic_Device.ico");
            icons.Add("Icons/Generic_Document.ico");
            icons.Add("Icons/Globe.ico");
            icons.Add("Icons/journal.ico");
            icons.Add("Icons/Keys.ico");
            icons.Add("Icons/Laptop.ico");
            icons.Add("Icons/Monitor.ico");
            icons.Add("Icons/personalization.ico");
            icons.Add("Icons/VPN.ico");
            icons.Add("Icons/SecurityLock.ico");

            cmbIcon.DataContext = icons;
        }

        /// <summary>
        /// The remove button is enabled only while a key is selected.
        /// </summary>
        void lstProdKeys_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lstProdKeys.SelectedItem == null)
            {
                btnRemoveKeyCode.IsEnabled = false;
                return;
            }

            btnRemoveKeyCode.IsEnabled = true;
        }


        /// <summary>
        /// The steps run in this order: ensure a context, load by id if only an id was given,
        /// create a product if neither was given, insert any product whose id is still zero, then
        /// bind. Example: a new dialog with ProductId 0 and an empty name box inserts a product
        /// named "New Product" and takes its generated Id. On later calls after a key add or
        /// remove, both fields are already set, so only the binding steps run.
        /// </summary>
        private void SetView()
        {
            if (db == null)                 // called from Main Window
            {
                db = ProductKeyManagerDataContext.GetContext();
            }

            // First() throws if no row has this Id.
            if (_ProductId != 0 && _Product == null)
            {
                // called from main window - view product
                _Product = (from p in db.Products
                           where p.Id == _ProductId
                           select p).First();
            }
            
            if (_Product == null)
            {
                // called from main window - new product
                _Product = new Product();
                // A new product records the current user's name.
                _Product.UserName = UserInformation.CurrentUser();
            }

            // not yet in db, insert it so the primary key property Id is set
            if (_ProductId == 0 && _Product != null)
            {
                _ProductId = _Product.Id;
                if (!string.IsNullOrEmpty(txtProductName.Text))
                {
                    _Product.Name = txtProductName.Text;
                }
                else
                {
                    _Product.Name = "New Product";
                }

                _Product.Notes = txtNotes.Text;

                db.Products.InsertOnSubmit(_Product);
                // Submitting assigns the database-generated Id, which the key query and new keys
                // depend on.
                db.SubmitChanges();             // now id is set
                _ProductId = _Product.Id;
            }
            
            this.DataContext = _Product;
            this.cmbIcon.SelectedItem = _Product.IconUri.ToString();
            // A fresh query is built on each call. Rebinding it after a submit makes the list show
            // added or deleted keys.
            lstProdKeys.DataContext =   from k in db.Keys
                                        where k.ProductId == _Product.Id
                                        select k;

            // The key toolbar shares the key list's data context.
            this.AddEditToolbar.DataContext = this.lstProdKeys.DataContext;
        }

        void btnNotes_Unchecked(object sender, RoutedEventArgs e)
        {
            pnlProductNotes.Visibility = Visibility.Collapsed;
        }

        void btnNotes_Checked(object sender, RoutedEventArgs e)
        {
            pnlProductNotes.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The new key is submitted before SetView so the rebuilt query includes it. It is then
        /// selected, which enables the remove button through SelectionChanged.
        /// </summary>
        private void AddKeyCode(object sender, RoutedEventArgs e)
        {
            // First create new key
            Key key = new Key { ProductId = this._Product.Id, Code="New Key", AllocatedTo="Not Allocated" };

            db.Keys.InsertOnSubmit(key);
            db.SubmitChanges();

            SetView();

            // set selection to new key
            lstProdKeys.SelectedItem = key;

        }

        /// <summary>
        /// Does nothing when no key is selected. Otherwise it deletes the key, submits, and rebinds
        /// the list.
        /// </summary>
        private void RemoveKeyCode(object sender, RoutedEventArgs e)
        {
            if (lstProdKeys.SelectedItem != null)
            {
                Key key = (Key) lstProdKeys.SelectedItem;

                db.Keys.DeleteOnSubmit(key);
                db.SubmitChanges();
                SetView();
            }
        }

        #endregion
    }
}
