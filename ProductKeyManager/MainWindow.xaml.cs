/*
 * Main window of a product-key manager that lists database products and lets the user sort,
 * search, add, edit, delete, import, export and purge them. On first run the constructor creates a
 * per-user data folder, connection string and SQL Server Compact database; later the data context
 * is opened lazily by SetView. SetView is the central refresh: it persists toolbar positions,
 * rebinds the list to all products, then SortAndSearch applies either a name sort or a similarity
 * filter driven by the shared Product.SearchTerm and the slider. Menu, toolbar and keyboard
 * handlers change the database or the search state and then call SetView, and most user choices
 * are saved to application settings as they change.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.SqlServerCe;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Bindable.Linq;
using ZenvoVel.Logging.Config;
using ZenvoVel.Logging.Logs;
using Microsoft.Win32;
using ProductKeyManager.DB;
using ProductKeyManager.Utility;
using ProductKeyManager.Xml;
using ProductKeyManager.UI;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using Settings = ProductKeyManager.Settings;
using UserControl = System.Windows.Controls.UserControl;
using Key = ProductKeyManager.DB.Key;
using ZenvoVel.Logging;

#endregion

namespace ProductKeyManager
{
    public sealed partial class MainWindow : IDisposable
    {
        /// <summary>
        /// Log file name, passed to the file log that becomes the default log in the constructor.
        /// </summary>
        internal static string logFile = "pkmlog.log";
        /// <summary>
        /// Database file name only; the constructor joins it to the per-user data folder to build
        /// the connection string.
        /// </summary>
        internal static string dbFile = "pkmdb3.sdf";
        /// <summary>
        /// Created in the constructor on first run, otherwise on the first SetView; stays null if
        /// connecting fails.
        /// </summary>
        private ProductKeyManagerDataContext db;
        private Log log;
        /// <summary>
        /// Lower-cased search text; null or empty means no search is active, and SortAndSearch then
        /// sorts by name instead of filtering.
        /// </summary>
        private string searchText;
        /// <summary>
        /// Current name sort, restored from and written back to the SortNameDirection setting as
        /// its enum name.
        /// </summary>
        private SortDirection nameSort;

        public MainWindow()
        {
            // The log is set up before the try block so any failure below, including in
            // InitializeComponent, can still be logged.
            Configuration.DefaultLog = new FileLog(logFile, true);
            log = Configuration.DefaultLog;
            try
            {
                // The folder, connection string and database file are set up only on the first
                // run, when no connection string has been saved yet. Later runs skip creation,
                // unless it failed: then the saved connection string is cleared again.
                if (String.IsNullOrEmpty(Properties.Settings.Default.ConnectionString))
                {
                    string dataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\ProductKeyManager\";
                    if (!Directory.Exists(dataFolder))
                        Directory.CreateDirectory(dataFolder);
                    // For example "...\AppData\Roaming\ProductKeyManager\pkmdb3.sdf" under the
                    // current user's application data folder; it is saved before creation is
                    // tried.
                    Properties.Settings.Default.ConnectionString = @"Data Source=" + dataFolder + dbFile;
                    Properties.Settings.Default.Save();
                    db = ProductKeyManagerDataContext.GetContext(Properties.Settings.Default.ConnectionString);
                    if (!db.DatabaseExists())
                    {
                        try
                        {
                            db.CreateDatabase();
                        }
                        catch (SqlCeException ex)
                        {
                            log.WriteLine(String.Format("SqlCeException: {0} \r\n {1}", ex.Message, ex.StackTrace));
                            MessageBox.Show("Unable to create db file");
                            // Clearing the saved connection string makes the next start run this
                            // first-run block again.
                            Properties.Settings.Default.ConnectionString = String.Empty;
                            Properties.Settings.Default.Save();
                        }
                    }
                }
                InitializeComponent();
                Loaded += WindowOnLoaded;
                Closing += Window_Closing;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so the constructor returns even if the
                // window was only partly built.
                log.WriteLine(String.Format("Exception: {0} \r\n {1}", ex.Message, ex.StackTrace));
            }
        }

        private void WindowOnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stored toolbar positions must be loaded before SetView, because SetView starts
                // by saving the current positions and would otherwise overwrite them with the
                // markup defaults.
                LoadToolbarLocations();
                SetView();

                // An unreadable saved value falls back to no sorting; a null sender makes
                // OnNameSort keep this value instead of reading a menu header.
                nameSort = ParseSortName(Properties.Settings.Default.SortNameDirection);
                OnNameSort(null, e);
                // The slider handler is attached only once the list is bound, so earlier value
                // changes do not re-filter.
                sldSearchLimit.ValueChanged += sldSearchLimit_ValueChanged;

                // Restoring the last search ticks the checkbox as well, so the search box state
                // matches the restored filter.
                if (Properties.Settings.Default.SaveLastSearch && !String.IsNullOrEmpty(Properties.Settings.Default.LastSearch))
                {
                    txtSearch.Text = Properties.Settings.Default.LastSearch;
                    chkSearch.IsChecked = true;
                    OnSearch(sender, e);
                }
                
            }
            catch (Exception ex)
            {
                log.WriteLine(String.Format("Exception: {0} \r\n {1}", ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Loads toolbar locations. Historical band and index locations are stored for the 2 toolbars
        /// </summary>
        private void LoadToolbarLocations()
        {
            // Positions for the two toolbars and the lock state come from settings; the lock menu
            // check is kept in step with the tray.
            toolAddEditDelete.Band = Properties.Settings.Default.AddEditDeleteBand;
            toolAddEditDelete.BandIndex = Properties.Settings.Default.AddEditDeleteBandIndex;
            toolSearch.Band = Properties.Settings.Default.SearchBand;
            toolSearch.BandIndex = Properties.Settings.Default.SearchBandIndex;
            toolTrayBottom.IsLocked = Properties.Settings.Default.LockToolBars;
            MenuViewLockToolBars.IsChecked = Properties.Settings.Default.LockToolBars;
        }

        /// <summary>
        /// Sets the view.
        /// </summary>
        private void SetView()
        {
            // Every refresh also persists the toolbar positions, so a layout change is kept even
            // without a clean close.
            SaveToolbarLocations();
            if (db == null)
            {
                try
                {
                    db = ProductKeyManagerDataContext.GetContext(Properties.Settings.Default.ConnectionString);
                }
                catch (SqlCeException ex)
                {
                    log.WriteLine(String.Format("SqlCeException: {0} \r\n {1}", ex.Message, ex.StackTrace));
                    MessageBox.Show("An error has occured connecting to the database");
                    // On a connection failure the list keeps its previous binding and nothing is
                    // sorted or filtered.
                    return;
                }
                catch (Exception ex)
                {
                    log.WriteLine(String.Format("Exception: {0} \r\n {1}", ex.Message, ex.StackTrace));
                    // Other exceptions are rethrown after logging, so the caller's handler, such
                    // as WindowOnLoaded, decides what happens next.
                    throw;
                }
            }
            // Each call assigns a new collection of all products, so the default view fetched from
            // it starts with no filter and no sorting.
            listProdKeys.DataContext = db.Products.AsBindable().Select(p => p);

            // Sorting or filtering is applied to that fresh view right after binding.
            SortAndSearch();
        }

        private ICollectionView GetProductView()
        {
            return CollectionViewSource.GetDefaultView(listProdKeys.DataContext);
        }

        private void SortAndSearch()
        {
            // Sorting and filtering act on the default collection view of the bound collection,
            // not on the collection itself.
            ICollectionView view = GetProductView();
            view.SortDescriptions.Clear();

            // Product.SearchTerm is static and shared by all products, so it is set here, never
            // null, before any SearchSimilarity is read.
            Product.SearchTerm = string.IsNullOrEmpty(searchText) ? string.Empty : searchText;

            if (string.IsNullOrEmpty(searchText))
            {
                view.Filter = null;
                // Sorting applies only when not searching; SortDirection.None adds no description,
                // leaving the list in the order the source returns it.
                switch (nameSort)
                {
                    case SortDirection.Ascending:
                        view.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                        break;
                    case SortDirection.Descending:
                        view.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Descending));
                        break;
                }
            }
            else
            {
                // The slider holds a fraction, so a value of 0.75 shows as "75% or more
                // similarity".
                lblSearchLimit.Content = String.Format(CultureInfo.CurrentCulture, "{0}% or more similarity", sldSearchLimit.Value * 100);
                
                if (view.Filter == null)
                {
                    // The predicate reads the slider when each item is tested, not when it is
                    // installed, so it is set only once per view; a product scoring 0.8 passes at
                    // a limit of 0.75 and is hidden at 0.9.
                    view.Filter = item => ((Product)item).SearchSimilarity >= (decimal)sldSearchLimit.Value;
                }
            }
        }

        /// <summary>
        /// Saves the toolbar locations.
        /// </summary>
        private void SaveToolbarLocations()
        {
            // Writes band, band index and lock state back to settings and saves them at once.
            Properties.Settings.Default.AddEditDeleteBand = toolAddEditDelete.Band;
            Properties.Settings.Default.AddEditDeleteBandIndex = toolAddEditDelete.BandIndex;
            Properties.Settings.Default.SearchBand = toolSearch.Band;
            Properties.Settings.Default.SearchBandIndex = toolSearch.BandIndex;
            Properties.Settings.Default.LockToolBars = toolTrayBottom.IsLocked;
            Properties.Settings.Default.Save();
        }

        private void OnNameSort(object sender, RoutedEventArgs e)
        {
            // All three menu checks are cleared first so exactly one ends up checked for the
            // current direction.
            MenuViewSortNameNone.IsChecked = false;
            MenuViewSortNameAsc.IsChecked = false;
            MenuViewSortNameDsc.IsChecked = false;
            if (sender != null)
            {
                var item = (MenuItem)sender;
                // The clicked item's header text is parsed as the direction; a header that is not
                // an enum name gives SortDirection.None.
                nameSort = ParseSortName(item.Header.ToString());
            }

            switch (nameSort)
            {
                case SortDirection.None:
                    MenuViewSortNameNone.IsChecked = true;
                    break;
                case SortDirection.Ascending:
                    MenuViewSortNameAsc.IsChecked = true;
                    break;
                case SortDirection.Descending:
                    MenuViewSortNameDsc.IsChecked = true;
                    break;
            }

            SortAndSearch();
            // Stored as the enum name, the form ParseSortName reads back on the next load.
            Properties.Settings.Default.SortNameDirection = nameSort.ToString();
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Parses the name of the sort.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        private static SortDirection ParseSortName(string name)
        {
            try
            {
                // Matching ignores case, so "descending" gives Descending; "" or an unknown name
                // throws ArgumentException and null throws its subclass ArgumentNullException,
                // both caught below.
                return (SortDirection)Enum.Parse(typeof(SortDirection), name, true);
            }
            catch (ArgumentException)
            {
                return SortDirection.None;
            }
        }

        /// <summary>
        /// Called when [search].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void OnSearch(object sender, RoutedEventArgs e)
        {
            // Lower-casing here matches SearchSimilarity, which compares against the lower-cased
            // product name.
            searchText = txtSearch.Text.ToLower(CultureInfo.CurrentCulture);
            Properties.Settings.Default.LastSearch = searchText;
            // searchText is set first, because resetting the slider can raise ValueChanged, which
            // calls SortAndSearch before SetView rebinds.
            sldSearchLimit.Value = Properties.Settings.Default.DefaultSearchLimit;
            stkSearchLimit.Visibility = Visibility.Visible;
            SetView();

            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Called when [un search].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void OnUnSearch(object sender, RoutedEventArgs e)
        {
            // Storing null as LastSearch means nothing is restored on the next start, since
            // WindowOnLoaded skips an empty value.
            searchText = null;
            Properties.Settings.Default.LastSearch = searchText;
            stkSearchLimit.Visibility = Visibility.Collapsed;
            SetView();

            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Handles the Click event of the NewButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void NewButtonClicked(object sender, RoutedEventArgs e)
        {
            var productDialog = new ProductDialog { Owner = this };
            productDialog.ShowDialog();
            productDialog.DB = db;

            // SetView rebuilds the list from the database so a product added in the dialog
            // appears.
            SetView();
        }

        /// <summary>
        /// Handles the Click event of the EditButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void EditButtonClicked(object sender, RoutedEventArgs e)
        {
            // Relies on a selected item; edit controls are only enabled while one exists, see
            // listProdKeys_SelectionChanged.
            var productDialog = new ProductDialog { DB = db, Mode = DialogMode.EditProduct, Owner = this, ProductId = ((Product)listProdKeys.SelectedItem).Id };
            productDialog.ShowDialog();

            SetView();
        }

        /// <summary>
        /// Handles the Click event of the DeleteButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void DeleteButtonClicked(object sender, RoutedEventArgs e)
        {
            // Also reached from the Delete key, where nothing may be selected.
            if (listProdKeys.SelectedItem == null)
                return;

            MessageBoxResult result = MessageBox.Show(
                this,
                String.Format(CultureInfo.CurrentCulture, "Are you sure you want to delete'{0}'?", ((Product)listProdKeys.SelectedItem).Name) +
                " This will remove the Product and all Keys permanently.", "Delete Product Key?", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);

            if (result == MessageBoxResult.Yes)
            {
                // The product's keys are removed before the product itself, so no stored key is
                // left with a ProductId that no longer exists.
                foreach (Key key in db.Keys.Where(key => key.ProductId == ((Product)listProdKeys.SelectedItem).Id))
                {
                    db.Keys.DeleteOnSubmit(key);
                    db.SubmitChanges();
                }
                // The product row is removed in its own submit after all of its keys.
                db.Products.DeleteOnSubmit((Product)listProdKeys.SelectedItem);
                db.SubmitChanges();

                SetView();
            }
        }

        /// <summary>
        /// Handles the Click event of the FileMenuExit control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void FileMenuExitClicked(object sender, RoutedEventArgs e)
        {
            Close();
        }

        // This is required because a linq to SQL Product entity can not be attached to another context, but can
        // be detached.
        private bool DbHasProduct(Product entity, out Product found)
        {
            try
            {
                // Products are matched by Name, not Id, since imported products carry Ids from
                // elsewhere; Single throws when there is no match or more than one, so two stored
                // products named "Office" count as not found.
                found = db.Products.Single(p => p.Name == entity.Name);
                return true;
            }
            catch (InvalidOperationException)
            {
                found = null;
                return false;
            }
        }

        private static bool ProdHasKey(Product prod, Key key)
        {
            try
            {
                // A key counts as present only when both Code and AllocatedTo match exactly one
                // key of the product; no match or several matches give false.
                var found = prod.Keys.Single(k => k.Code == key.Code && k.AllocatedTo == key.AllocatedTo);
                return found != null;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>
        /// Merge new keys with existing ones and skip duplicates.
        /// </summary>
        /// <param name="importedProducts"></param>
        private void MergeKeys(IEnumerable<Product> importedProducts)
        {
            Product product;
            foreach (Product prod in importedProducts)
            {
                // For a product already stored, only keys it lacks are added, as new Key objects
                // rather than the imported ones, which belong to no context here.
                if (DbHasProduct(prod, out product))
                {
                    foreach (Key key in prod.Keys)
                    {
                        if (!ProdHasKey(product, key))
                        {
                            // Adding to the EntitySet links the key to the stored product, and
                            // because the set already holds it, a key repeated later in the same
                            // import is found and skipped.
                            product.Keys.Add(new Key { Code = key.Code, AllocatedTo = key.AllocatedTo }); 
                        }
                    }
                }
                else
                {
                    // Products not found by name are inserted whole with their keys, stamped with
                    // the current user.
                    prod.UserName = UserInformation.CurrentUser();
                    db.Products.InsertOnSubmit(prod);
                }
            }
            // All merges and inserts are written in one submit after the loop.
            db.SubmitChanges();
        }

        private void FileMenuImportProductKeyManagerXmlClicked(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { DefaultExt = "xml", Filter = "Xml files (*.xml)|*.xml" };
            if (dialog.ShowDialog() == true)
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // The handler's Products may be null, for example when nothing was read, in which
                // case nothing is merged.
                IXmlHandler handler = XmlHelper.ImportXml(new Uri(dialog.FileName));
                if (handler.Products != null)
                    MergeKeys(handler.Products);
            }

            // The view is refreshed and the wait cursor cleared whether or not a file was chosen.
            SetView();

            Mouse.OverrideCursor = null;
        }

        private void MenuHelpAboutClicked(object sender, RoutedEventArgs e)
        {
            var dialog = new UI.AboutDialog { Owner = this };
            dialog.ShowDialog();
        }

        private void ToolsPurgeDBClicked(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show(
                    this,
                    "Are you sure you want to the contents of the PKM database? This will remove all Products and all Keys permanently.",
                    "Delete Product Key?",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Exclamation);

            if (result == MessageBoxResult.Yes)
            {
                // Keys are deleted and submitted before products, the same order as a single
                // delete.
                db.Keys.DeleteAllOnSubmit(db.Keys.Select(k => k));
                db.SubmitChanges();
                db.Products.DeleteAllOnSubmit(db.Products.Select(p => p));
                db.SubmitChanges();
                SetView();
            }
        }
        
        #region Key Handlers
        private void SearchKeyDown(object sender, KeyEventArgs e)
        {
            // Enter toggles search on and off through the checkbox; the handlers get null event
            // args, which they do not use.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                chkSearch.IsChecked = !chkSearch.IsChecked;
                if (chkSearch.IsChecked.Value)
                {
                    OnSearch(sender, null);
                }
                else
                {
                    OnUnSearch(sender, null);
                }
            }
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                // Escape only ends an active search; with search off it does nothing.
                if (chkSearch.IsChecked.Value)
                {
                    chkSearch.IsChecked = false;
                    OnUnSearch(sender, null);
                }
            }
        }

        private void ListBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Delete)
            {
                // Goes through the same confirmation and delete path as the delete button.
                DeleteButtonClicked(sender, e);
            }
        }
        #endregion

        #region ListBox Event Handlers

        private void listProdKeys_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                bool enable = false;
                // Edit controls are enabled only while a product is selected, which keeps the cast
                // in EditButtonClicked from failing on null.
                if (listProdKeys.SelectedIndex > -1)
                {
                    enable = true;
                }
                MenuEdit.IsEnabled = enable;
                toolbEdit.IsEnabled = enable;
            }
            catch (Exception ex)
            {
                log.WriteLine(String.Format("Exception: {0} \r\n {1}", ex.Message, ex.StackTrace));
            }
        }

        private void listProdKeys_DoubleClicked(object sender, RoutedEventArgs e)
        {
            if (listProdKeys.SelectedIndex > -1)
            {
                // Opens the dialog read-only in view mode for the selected product.
                var productDialog = new ProductDialog
                {
                    Mode = DialogMode.ViewProduct, ProductId = ((Product)listProdKeys.SelectedItem).Id, Owner = this
                };
                productDialog.ShowDialog();
            }
        } 
        #endregion

        private void FileMenuExportXmlClicked(object sender, RoutedEventArgs e)
        {
            bool generateStyleSheet = false;
            var dialog = new SaveFileDialog();
            // The clicked menu item's name picks the format; only non-XAML exports ask about an
            // XSL stylesheet, so XAML keeps generateStyleSheet false.
            if (((MenuItem)sender).Name == "MenuFileExportXAML")
            {
                dialog.DefaultExt = "xaml";
                dialog.Filter = "XAML files (*.xaml)|*.xaml";
            }
            else 
            {
                generateStyleSheet = PromptExportXsl();
                dialog.DefaultExt = "xml";
                dialog.Filter = "Xml files (*.xml)|*.xml";
            }

            // Generate XAML Export File
            if (((MenuItem)sender).Name == "MenuFileExportXAML")
            {
                MessageBox.Show("At this time XAML format exports cannot be imported. The PKM format should be used for backups.");
                if (dialog.ShowDialog() == true)
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    IXmlHandler xh = new XamlHandler();
                    // Exports the bound collection itself, not the filtered view, so all products
                    // are written regardless of the current search.
                    var products = (IEnumerable<Product>)listProdKeys.DataContext;
                    xh.GenerateXml(products);

                    // XAML exports are saved with no stylesheet.
                    XmlHelper.SaveProductKeyXml(generateStyleSheet, dialog.FileName, xh.GeneratedXml, string.Empty);
                    Mouse.OverrideCursor = null;
                }
            }
            else
            {
                if (dialog.ShowDialog() == true)
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    var stylesheet = "";
                    IXmlHandler xh = null;

                    // The PKM item uses its own handler and stylesheet setting; any other menu
                    // name falls through to the MSDN handler.
                    if (((MenuItem) sender).Name == "MenuFileExportPKM")
                    {
                        xh = new ProductKeyManagerXmlHandler();
                        stylesheet = Properties.Settings.Default.ProductKeyManagerXmlStylesheet;
                    }
                    else // "MenuFileExportMSDN"
                    {
                        xh = new MsdnXmlHandler();
                        stylesheet = Properties.Settings.Default.MsdnXmlStyleSheet;
                    }

                    var products = (IEnumerable<Product>)listProdKeys.DataContext;
                    xh.GenerateXml(products, generateStyleSheet, dialog.FileName);

                    // Clean up disabled stylesheets, the XmlTextWriter expects "" in the string so QNames are properly generated.
                    stylesheet = stylesheet.Replace("\"\"", "\"");

                    XmlHelper.SaveProductKeyXml(generateStyleSheet, dialog.FileName, xh.GeneratedXml, stylesheet);
                }

                // Reset outside the dialog check, so it runs whether or not a file was chosen.
                Mouse.OverrideCursor = null;
            }
        }
        
        /// <summary>
        /// Disabled XSL export gives false, enabled with prompting asks the user, and enabled
        /// without prompting always gives true.
        /// </summary>
        private static bool PromptExportXsl()
        {
            var generateStyleSheet = false;
            if (Properties.Settings.Default.EnableXslExport && Properties.Settings.Default.PromptXsl)
            {
                generateStyleSheet = MessageBox.Show(
                    "Would you like a XSL stylesheet generated? This will make the results easier to view results when opened in some applications such as Internet Explorer and FireFox.", "Generate Stylesheet?",
                    MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
            }
            else
                if (Properties.Settings.Default.EnableXslExport && !Properties.Settings.Default.PromptXsl)
                {
                    generateStyleSheet = true;
                }
            return generateStyleSheet;
        }

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Releases the data context opened in the constructor or SetView.
            db.Dispose();
        }

        #endregion

        #region Window event handlers

        /// <summary>
        /// Handles the Closing event of the Window control.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Saves toolbar positions so a rearranged layout survives to the next start.
            SaveToolbarLocations();
        }
        #endregion
        #region Lock Toolbars

        /// <summary>
        /// Handles the Click event of the LockToolBars control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void LockToolBars_Click(object sender, RoutedEventArgs e)
        {
            // The lock state is persisted on the next SaveToolbarLocations, at the next refresh or
            // when closing.
            toolTrayBottom.IsLocked = ((MenuItem)sender).IsChecked;
        }
        #endregion

        #region Settings Dialog

        /// <summary>
        /// Handles the Click event of the ToolsSettings control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void ToolsSettings_Click(object sender, RoutedEventArgs e)
        {
            var settings = new Settings { Owner = this };
            settings.ShowDialog();

            // Settings may have changed toolbar positions or lock state, so they are reloaded
            // before SetView saves them again.
            LoadToolbarLocations();
            SetView();

        }
        #endregion

        #region SearchLimit ValueChanged
        /// <summary>
        /// Handles the ValueChanged event of the sldSearchLimit control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedPropertyChangedEventArgs{System.Double}"/> instance containing the event data.</param>
        private void sldSearchLimit_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                // Before the first SetView there is no bound collection, so there is nothing to
                // sort or filter.
                if (listProdKeys.DataContext != null)
                {
                    // Runs SortAndSearch again so the label and filter reflect the new limit.
                    SortAndSearch();
                }
            }

            catch (Exception ex)
            {
                log.WriteLine(String.Format("Exception: {0} \r\n {1}", ex.Message, ex.StackTrace));
            }
        }
        #endregion
    }
}
