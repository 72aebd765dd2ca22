/*
 * Lists the database's products and lets the user add, edit, delete, purge, import and export
 * them. SetView rebuilds the products sequence from db and binds it to listProdKeys, ranked by
 * similarity when searchText is set and otherwise ordered by nameSort; the handlers that change
 * the search, the sort or the data call it afterwards. Search text and sort direction are kept in
 * Settings.Default and restored on load, and exports write the products sequence as it currently
 * stands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CalreLia;
using Microsoft.Win32;
using ProductKeyDB;
using ProductKeysWin.Code;
using ProductKeysWin.Properties;
using System.Text;
using System.IO;
using Key = ProductKeyDB.Key;

namespace ProductKeysWin
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Stays null if the constructor could not create it; SetView tries to create it again
        /// before building the view.
        /// </summary>
        private Pkmdb db;
        /// <summary>
        /// Deferred query last bound to the list; the exports read it, so they write only what the
        /// current search shows, in its current order.
        /// </summary>
        protected IEnumerable<Product> products;
        /// <summary>
        /// Lower-cased search text, or null when search is off; any non-null value, even an empty
        /// one, puts SetView in similarity mode and ignores nameSort.
        /// </summary>
        private String searchText;
        private SortDirection nameSort;

        public MainWindow()
        {
            // Without a stored connection string the database defaults to pkmdb.sdf in the current
            // directory, and that path is saved for later runs.
            if (string.IsNullOrEmpty(Settings.Default.ConnectionString))
            {
                Settings.Default.ConnectionString = "Data Source=" + Environment.CurrentDirectory + "\\pkmdb.sdf";
                Settings.Default.Save();
            }

            // A failure is only reported, leaving db null so the window still opens.
            try { db = new Pkmdb(Settings.Default.ConnectionString); }
            catch (Exception e) { MessageBox.Show(e.ToString()); }
            InitializeComponent();
        }

        /// <summary>
        /// Order matters: txtSearch is filled before OnSearch, which reads it, and nameSort is set
        /// before OnNameSort(null, ...), which keeps it instead of reading a menu header. OnSearch
        /// and OnNameSort each call SetView, so the view may be rebuilt three times on load.
        /// </summary>
        protected void WindowOnLoaded(object sender, RoutedEventArgs e)
        {
            if (Settings.Default.SaveLastSearch && !string.IsNullOrEmpty(Settings.Default.LastSearch))
            {
                txtSearch.Text = Settings.Default.LastSearch;
                chkSearch.IsChecked = true;
                OnSearch(sender, e);
            }

            // The stored value is the enum's ToString(), which ParseSortName maps back; a missing
            // or unknown value becomes none.
            nameSort = ParseSortName(Settings.Default.SortNameDirection);
            OnNameSort(null, e);
            SetView();
        }

        /// <summary>
        /// Returns without rebinding when db cannot be created. Each call starts again from all
        /// products, so search and sort never stack across calls.
        /// </summary>
        private void SetView()
        {
            if (db == null)
            {
                try { db = new Pkmdb(Settings.Default.ConnectionString); }
                catch (Exception e) { MessageBox.Show(e.ToString()); return; }
            }
            db.ClearSimilarity();

            products = from p in db.Products select p;

            // calculate search result
            if (searchText != null)
            {
                // OrderByDescending computes GetSimilarity for every product before yielding the
                // first one, so the where clause, which reads SearchSimilarity, sees products only
                // after all scores were computed. Products not scoring above zero are dropped.
                products = from p in products.OrderByDescending(p => p.GetSimilarity(searchText))
                           where p.SearchSimilarity > 0
                           select p;
            }
            else
            {
                // sort by name
                switch (nameSort)
                {
                    case SortDirection.ascending:
                        products = products.OrderBy(k => k.Name);
                        break;
                    case SortDirection.descending:
                        products = products.OrderByDescending(k => k.Name);
                        break;
                    default:
                        break;
                }
            }

            // The query is deferred, so the search and sort actually run when the binding
            // enumerates it.
            listProdKeys.DataContext = products;
        }

        /// <summary>
        /// A null sender keeps nameSort, as on load; otherwise the clicked item's lower-cased
        /// header picks the direction, so "Ascending" gives ascending and an unmatched header gives
        /// none. All three items are unchecked first so exactly one ends up checked.
        /// </summary>
        protected void OnNameSort(object sender, RoutedEventArgs e)
        {
            SortNameNone.IsChecked = false;
            SortNameAsc.IsChecked = false;
            SortNameDsc.IsChecked = false;

            if (sender != null)
            {
                nameSort = ParseSortName(((MenuItem)sender).Header.ToString().ToLower());
            }

            switch (nameSort)
            {
                case SortDirection.none:
                    SortNameNone.IsChecked = true;
                    break;
                case SortDirection.ascending:
                    SortNameAsc.IsChecked = true;
                    break;
                case SortDirection.descending:
                    SortNameDsc.IsChecked = true;
                    break;
            }

            SetView();

            Settings.Default.SortNameDirection = nameSort.ToString();
            Settings.Default.Save();
        }

        /// <summary>
        /// Case-sensitive; null and any other text fall to none, so an unrecognised stored value
        /// starts unsorted.
        /// </summary>
        private SortDirection ParseSortName(string name)
        {
            switch (name)
            {
                case "none":
                    return SortDirection.none;
                case "ascending":
                    return SortDirection.ascending;
                case "descending":
                    return SortDirection.descending;
                default:
                    return SortDirection.none;
            }
        }

        /// <summary>
        /// Saves the lower-cased text as LastSearch whatever SaveLastSearch says; that setting only
        /// decides whether WindowOnLoaded restores it. The event arguments are unused, so
        /// SearchKeyDown passes null.
        /// </summary>
        protected void OnSearch(object sender, RoutedEventArgs e)
        {
            searchText = txtSearch.Text.ToLower();
            Settings.Default.LastSearch = searchText;
            SetView();
            Settings.Default.Save();
        }

        /// <summary>
        /// Clears LastSearch too, so the next start does not restore a search.
        /// </summary>
        protected void OnUnSearch(object sender, RoutedEventArgs e)
        {
            searchText = null;
            Settings.Default.LastSearch = searchText;
            SetView();
            Settings.Default.Save();
        }

        /// <summary>
        /// The product is inserted only if it has a name, so leaving the name blank adds nothing;
        /// the view is rebuilt either way.
        /// </summary>
        protected void NewButtonClicked(object sender, RoutedEventArgs e)
        {
            NewDialog dlg = new NewDialog();
            dlg.Owner = this;
            dlg.ShowDialog();

            if (dlg.NewProduct != null && !string.IsNullOrEmpty(dlg.NewProduct.Name))
            {
                db.Products.InsertOnSubmit(dlg.NewProduct);
                db.SubmitChanges();
            }

            SetView();
        }

        /// <summary>
        /// Reached only with a selection, because menuEdit and toolbEdit are enabled only while
        /// SelectedIndex &gt; -1 and the OldProduct setter reads the product.
        /// </summary>
        protected void EditButtonClicked(object sender, RoutedEventArgs e)
        {
            NewDialog dlg = new NewDialog();
            dlg.Owner = this;
            dlg.OldProduct = (Product)this.listProdKeys.SelectedItem;
            dlg.ShowDialog();

            if (dlg.NewProduct != null && !string.IsNullOrEmpty(dlg.NewProduct.Name))
            {
                // Edit is a replace: the old keys are deleted and submitted, then the old product
                // is swapped for the new one in a second submit. The edited keys survive because
                // the dialog copied them into new Key objects.
                foreach (Key prodKey in dlg.OldProduct.Keys)
                {
                    db.Keys.DeleteOnSubmit(prodKey);
                }
                db.SubmitChanges();

                db.Products.DeleteOnSubmit(dlg.OldProduct);
                db.Products.InsertOnSubmit(dlg.NewProduct);
                db.SubmitChanges();

                SetView();
            }
        }

        protected void DeleteButtonClicked(object sender, RoutedEventArgs e)
        {
            // The Delete button and the Delete key do nothing when no product is selected.
            if (listProdKeys.SelectedItem == null)
                return;

            // The CalreLia task dialog is tried first; any exception in this block leads to the
            // plain MessageBox confirmation below, which deletes the same selected product.
            try
            {
                //yes no dialog
                TaskDialogButtons buttons = TaskDialogButtons.Yes | TaskDialogButtons.No;
                TaskDialogResult result = CalreLia.CalreLia.TaskDialog(this, //parent
                    "Delete Product Key?", //window title
                    "Are you sure you want to delete " + ((Product)listProdKeys.SelectedItem).Name + "?", //main instructions
                    "This will remote the Product and all Keys permanently", //content
                    buttons, //buttons
                    TaskDialogIcon.Warning); //icon

                if (result == TaskDialogResult.Yes)
                {
                    db.Products.DeleteOnSubmit((Product)this.listProdKeys.SelectedItem);
                    db.SubmitChanges();
                    SetView();
                }
            }
            catch (Exception)
            {
                if (MessageBox.Show("Are you sure you want to delete this product key?",
                    "Delete?", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    db.Products.DeleteOnSubmit((Product)this.listProdKeys.SelectedItem);
                    db.SubmitChanges();
                    SetView();
                }
            }
        }

        protected void FileMenuExitClicked(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Single throws both when no product has the name and when several do, so either case
        /// returns false; a name already stored twice makes MergeKeys insert a third product.
        /// </summary>
        private bool DbHasProduct(Product entity, out Product found)
        {
            try
            {
                found = db.Products.Single(p => p.Name == entity.Name);
                return true;
            }
            catch (Exception)
            {
                found = null;
                return false;
            }
        }

        /// <summary>
        /// A key matches only when both KeyCode and AllocatedTo are equal, so the same code
        /// allocated to someone else counts as new; more than one match also returns false.
        /// </summary>
        private bool ProdHasKey(Product prod, Key key)
        {
            try
            {
                prod.Keys.Single(k => k.KeyCode == key.KeyCode && k.AllocatedTo == key.AllocatedTo);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Example: with P holding key A/X in the database, importing P with A/X and B/Y plus an
        /// unknown Q adds only a copy of B/Y to P and inserts Q with its keys. One SubmitChanges
        /// writes the whole import.
        /// </summary>
        private void MergeKeys(IEnumerable<Product> importedProducts)
        {
            Product dbProd;
            foreach (Product prod in importedProducts)
            {
                if (DbHasProduct(prod, out dbProd))
                {
                    foreach (Key key in prod.Keys)
                    {
                        if (!ProdHasKey(dbProd, key))
                            dbProd.Keys.Add(new Key { KeyCode = key.KeyCode, AllocatedTo = key.AllocatedTo });
                    }
                }
                else
                    db.Products.InsertOnSubmit(prod);
            }
            db.SubmitChanges();
        }

        /// <summary>
        /// The wait cursor is set only when a file was chosen, and cleared after the view is
        /// rebuilt in both cases.
        /// </summary>
        protected void FileMenuImportPkmXmlClicked(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.DefaultExt = "xml";
            openFileDialog.Filter = "Xml files (*.xml)|*.xml";
            if (openFileDialog.ShowDialog().Value)
            {
                Mouse.OverrideCursor = Cursors.Wait;
                MergeKeys(ProductKeysWin.Code.XmlHandler.ImportPkmXml(new Uri(openFileDialog.FileName)));
            }
            SetView();
            Mouse.OverrideCursor = null;
        }

        protected void FileMenuImportMsdnXmlClicked(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.DefaultExt = "xml";
            openFileDialog.Filter = "Xml files (*.xml)|*.xml";
            if (openFileDialog.ShowDialog().Value)
            {
                Mouse.OverrideCursor = Cursors.Wait;
                MergeKeys(ProductKeysWin.Code.XmlHandler.ImportMsdnXml(new Uri(openFileDialog.FileName)));
            }
            SetView();
            Mouse.OverrideCursor = null;
        }

        protected void MenuHelpAboutClicked(object sender, RoutedEventArgs e)
        {
            new AboutDialog { Owner = this }.ShowDialog();
        }

        /// <summary>
        /// Removes every product in one submit after confirmation, with the same task dialog and
        /// MessageBox fallback as the delete handler.
        /// </summary>
        protected void ToolsPurgeDbClicked(object sender, RoutedEventArgs e)
        {
            try
            {
                //yes no dialog
                TaskDialogButtons buttons = TaskDialogButtons.Yes | TaskDialogButtons.No;
                TaskDialogResult result = CalreLia.CalreLia.TaskDialog(this, //parent
                    "Purge Databse?", //window title
                    "Are you sure you want to the contents of the PKM database?", //main instructions
                    "This will remote all Products and all Keys permanently", //content
                    buttons, //buttons
                    TaskDialogIcon.Warning ); //icon

                if (result == TaskDialogResult.Yes)
                {
                    db.Products.DeleteAllOnSubmit(db.Products);
                    db.SubmitChanges();
                    SetView();
                }
            }
            catch (Exception)
            {
                if (MessageBox.Show("Are you sure you want to the contents of the PKM database?",
                    "Purge Databse?", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    db.Products.DeleteAllOnSubmit(db.Products);
                    db.SubmitChanges();
                    SetView();
                }
            }
        }

        /// <summary>
        /// Return toggles search, so pressing it once searches and again clears, even if the text
        /// changed in between; Escape only clears an active search.
        /// </summary>
        protected void SearchKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                chkSearch.IsChecked = !chkSearch.IsChecked;
                if ((bool)chkSearch.IsChecked)
                    OnSearch(sender, null);
                else
                    OnUnSearch(sender, null);
            }

            if (e.Key == System.Windows.Input.Key.Escape)
            {
                if ((bool)chkSearch.IsChecked)
                {
                    chkSearch.IsChecked = false;
                    OnUnSearch(sender, null);
                }
            }
        }

        protected void ListBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Delete)
                DeleteButtonClicked(sender, e);
        }

        private void listProdKeys_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            bool sel = false;

            if (this.listProdKeys.SelectedIndex > -1)
                sel = true;

            this.menuEdit.IsEnabled = sel;
            this.toolbEdit.IsEnabled = sel;
        }

        protected void listProdKeys_DoubleClicked(object sender, RoutedEventArgs e)
        {
            if (this.listProdKeys.SelectedIndex > -1)
                new ViewKey { DataContext = this.listProdKeys.SelectedItem, Owner = this }.ShowDialog();
        }

        /// <summary>
        /// The XML is built from products before a file is chosen, so it holds the current list,
        /// search filter included; cancelling discards it.
        /// </summary>
        protected void FileMenuExportPkmXmlClicked(object sender, RoutedEventArgs e)
        {
            string xml = XmlHandler.ExportPkmXml(products);
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = "xml";
            saveFileDialog.Filter = "Xml files (*.xml)|*.xml";

            if (saveFileDialog.ShowDialog().Value)
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // UTF-8 is what a reader assumes for XML that declares no encoding.
                File.WriteAllText(saveFileDialog.FileName, xml, Encoding.UTF8);
            }
            Mouse.OverrideCursor = null;
        }

        protected void FileMenuExportMsdnXmlClicked(object sender, RoutedEventArgs e)
        {
            string xml = XmlHandler.ExportMsdnXml(products);
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = "xml";
            saveFileDialog.Filter = "Xml files (*.xml)|*.xml";

            if (saveFileDialog.ShowDialog().Value)
            {
                Mouse.OverrideCursor = Cursors.Wait;
                File.WriteAllText(saveFileDialog.FileName, xml, Encoding.UTF8);
            }
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// The wizard is pointed at its first page by a relative URI before being shown modally.
        /// </summary>
        protected void FileImportExportClicked(object sender, RoutedEventArgs e)
        {
            ImportExportWizard window = new ImportExportWizard();
            window.Navigate(new Uri("ImportExport1.xaml", UriKind.Relative));
            window.ShowDialog();
        }
    }
}
