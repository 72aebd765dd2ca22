using System;
using System.Collections.Generic;
using System.Linq;

namespace MelmeFen.ProductKeyManager.UI {
    public sealed class MainWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        private SortDirection nameSort;
        private SortDirection keyCountSort;
        internal System.Windows.Controls.MenuItem MenuFileNew;
        internal System.Windows.Controls.MenuItem MenuFileImport;
        internal System.Windows.Controls.MenuItem MenuFileExportPKM;
        internal System.Windows.Controls.MenuItem MenuFileExportMSDN;
        internal System.Windows.Controls.MenuItem MenuFileExportXAML;
        internal System.Windows.Controls.MenuItem MenuFileExit;
        internal System.Windows.Controls.MenuItem MenuEdit;
        internal System.Windows.Controls.MenuItem MenuViewSortNameNone;
        internal System.Windows.Controls.MenuItem MenuViewSortNameAsc;
        internal System.Windows.Controls.MenuItem MenuViewSortNameDsc;
        internal System.Windows.Controls.MenuItem MenuViewSortKeyCountNone;
        internal System.Windows.Controls.MenuItem MenuViewSortKeyCountAsc;
        internal System.Windows.Controls.MenuItem MenuViewSortKeyCountDsc;
        internal System.Windows.Controls.MenuItem MenuToolsSettings;
        internal System.Windows.Controls.MenuItem MenuToolsLogViewer;
        internal System.Windows.Controls.MenuItem MenuHelpAbout;
        internal System.Windows.Controls.Button toolbEdit;
        internal System.Windows.Controls.TextBox txtSearch;
        internal System.Windows.Controls.CheckBox chkSearch;
        internal System.Windows.Controls.ListBox listProductKeys;
        private bool _contentLoaded;
        public MainWindow() {
            Logging.Logger.WriteLine(Logging.LogItemType.ApplicationStart);
            this.InitializeComponent();
            this.Loaded += WindowOnLoaded;
            this.Closing += Window_Closing;
            
            try {
                Products.CollectionChanged += Products_CollectionChanged;
            }
            catch(Exception x) {
                Logging.Logger.WriteLine(Logging.LogItemType.Exception, x);
            }
        }
        private static string SearchText {
            get {
                return Properties.Settings.Default.LastSearch;
            }
            set {
                Properties.Settings.Default.LastSearch = value;
                Properties.Settings.Default.Save();
            }
        }
        private static Data.ProductCollection Products {
            get {
                if((Properties.Settings.Default.Products == null)) {
                    Properties.Settings.Default.Products = new Data.ProductCollection();
                    Properties.Settings.Default.Save();
                }
                return Properties.Settings.Default.Products;
            }
        }
        private static SortDirection ParseSortName(string name) {
            try {
                return ((SortDirection)(Enum.Parse(typeof(SortDirection), name, true)));
            }
            catch(ArgumentException) {
                return SortDirection.None;
            }
        }
        private static bool PromptExportXsl() {
            bool retVal = false;
            if(Properties.Settings.Default.EnableXslExport) {
                retVal = true;
            }
            else {
                retVal = false;
            }
            return retVal;
        }
        private static void MergeProducts(Data.ProductCollection products) {
            if((products == null)) {
                return;
            }
            foreach(Data.Product p in products) {
                IEnumerable<Data.Product> existing = from Data.Product ep in Products where (ep.Name == p.Name) select ep;
                if((existing.Count() == 0)) {
                    Products.Add(p);
                    if((p.Icon == null)) {
                        p.Icon = Data.ProductIconHelper.GenericApplicationIcon;
                    }
                }
                else {
                    if(Properties.Settings.Default.AlwaysMergeSameNamedImportedProducts) {
                        MergeKeys(existing.First().Keys, p.Keys);
                    }
                }
            }
        }
        private static void MergeKeys(Data.ProductKeyCollection existingProductKeys, Data.ProductKeyCollection importedProductKeys) {
            foreach(Data.ProductKey newPk in importedProductKeys) {
                IEnumerable<Data.ProductKey> match = from Data.ProductKey keyMatch in existingProductKeys where ((keyMatch.Code == newPk.Code) 
                            && ((keyMatch.AllocatedTo == newPk.AllocatedTo) 
                            && (keyMatch.Notes == newPk.Notes))) select keyMatch;
                if((match.Count() == 0)) {
                    existingProductKeys.Add(newPk);
                }
            }
        }
        private void Products_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            Properties.Settings.Default.Save();
        }
        private void WindowOnLoaded(object sender, System.Windows.RoutedEventArgs e) {
            try {
                this.SetView();
                this.nameSort = Properties.Settings.Default.SortNameDirection;
                this.keyCountSort = Properties.Settings.Default.SortKeyCountDirection;
                this.OnNameSort(null, e);
                this.OnKeyCountSort(null, e);
                if((Properties.Settings.Default.SaveLastSearch && (string.IsNullOrEmpty(Properties.Settings.Default.LastSearch) == false))) {
                    this.txtSearch.Text = Properties.Settings.Default.LastSearch;
                    this.chkSearch.IsChecked = true;
                    this.OnSearch(sender, e);
                }
            }
            catch(Exception x) {
                Logging.Logger.WriteLine(Logging.LogItemType.Exception, string.Format(System.Globalization.CultureInfo.CurrentCulture, "Exception: {0} \r\n {1}", x.Message, x.StackTrace));
            }
        }
        /// <summary>
        /// Binds the product collection to the ListBox.
        /// </summary>
        private void SetView() {
            this.listProductKeys.DataContext = Products;
            this.SortAndSearch();
        }
        private System.ComponentModel.ICollectionView GetProductView() {
            return System.Windows.Data.CollectionViewSource.GetDefaultView(this.listProductKeys.DataContext);
        }
        /// <summary>
        /// Performs a sort and search of loaded Product Data
        /// </summary>
        private void SortAndSearch() {
            System.ComponentModel.ICollectionView view = this.GetProductView();
            // remove sorts and groups before re-applying
            view.SortDescriptions.Clear();
            view.GroupDescriptions.Clear();
            if(string.IsNullOrEmpty(SearchText)) {
                view.Filter = null;
            }
            else {
                if((view.Filter == null)) {
                    view.Filter = delegate (object item) {
                        Data.Product i = (item as Data.Product);
                        return ((((i != null) 
                                    && ((string.IsNullOrEmpty(SearchText) == false) 
                                    && Search.SearchExtensionMethods.ContainsKeywords(i.Name, SearchText)))));
                    };
                }
            }
            switch(this.nameSort) {
                case SortDirection.Ascending:
                    view.SortDescriptions.Add(new System.ComponentModel.SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));
                    break;
                case SortDirection.Descending:
                    view.SortDescriptions.Add(new System.ComponentModel.SortDescription("Name", System.ComponentModel.ListSortDirection.Descending));
                    break;
            }
            switch(this.keyCountSort) {
                case SortDirection.Ascending:
                    view.SortDescriptions.Add(new System.ComponentModel.SortDescription("Keys.Count", System.ComponentModel.ListSortDirection.Ascending));
                    break;
                case SortDirection.Descending:
                    view.SortDescriptions.Add(new System.ComponentModel.SortDescription("Keys.Count", System.ComponentModel.ListSortDirection.Descending));
                    break;
            }
        }
        private void OnNameSort(object sender, System.Windows.RoutedEventArgs e) {
            this.MenuViewSortNameNone.IsChecked = false;
            this.MenuViewSortNameAsc.IsChecked = false;
            this.MenuViewSortNameDsc.IsChecked = false;
            if((sender != null)) {
                this.nameSort = MainWindow.ParseSortName(((System.Windows.Controls.MenuItem)(sender)).Header.ToString());
            }
            switch(this.nameSort) {
                case SortDirection.None:
                    this.MenuViewSortNameNone.IsChecked = true;
                    break;
                case SortDirection.Ascending:
                    this.MenuViewSortNameAsc.IsChecked = true;
                    break;
                case SortDirection.Descending:
                    this.MenuViewSortNameDsc.IsChecked = true;
                    break;
            }
            this.SortAndSearch();
            Properties.Settings.Default.SortNameDirection = this.nameSort;
            Properties.Settings.Default.Save();
        }
        private void OnKeyCountSort(object sender, System.Windows.RoutedEventArgs e) {
            this.MenuViewSortKeyCountNone.IsChecked = false;
            this.MenuViewSortKeyCountAsc.IsChecked = false;
            this.MenuViewSortKeyCountDsc.IsChecked = false;
            if((sender != null)) {
                this.keyCountSort = MainWindow.ParseSortName(((System.Windows.Controls.MenuItem)(sender)).Header.ToString());
            }
            switch(this.keyCountSort) {
                case SortDirection.None:
                    this.MenuViewSortKeyCountNone.IsChecked = true;
                    break;
                case SortDirection.Ascending:
                    this.MenuViewSortKeyCountAsc.IsChecked = true;
                    break;
                case SortDirection.Descending:
                    this.MenuViewSortKeyCountDsc.IsChecked = true;
                    break;
            }
            this.SortAndSearch();
            Properties.Settings.Default.SortKeyCountDirection = this.keyCountSort;
            Properties.Settings.Default.Save();
        }
        private void OnSearch(object sender, System.Windows.RoutedEventArgs e) {
            SearchText = this.txtSearch.Text.ToLower(System.Globalization.CultureInfo.CurrentCulture);
            this.SetView();
        }
        private void OnUnSearch(object sender, System.Windows.RoutedEventArgs e) {
            SearchText = null;
            this.SetView();
        }
        private void NewButtonClicked(object sender, System.Windows.RoutedEventArgs e) {
            ProductDialog newProductDialog = new ProductDialog();
            newProductDialog.Owner = this;
            if(newProductDialog.ShowDialog().Value) {
                MainWindow.Products.Add(newProductDialog.Product);
            }
            this.SetView();
        }
        private void EditButtonClicked(object sender, System.Windows.RoutedEventArgs e) {
            ProductDialog dialogProduct = new ProductDialog();
            dialogProduct.Mode = DialogMode.EditProduct;
            dialogProduct.Owner = this;
            dialogProduct.Product = ((Data.Product)(this.listProductKeys.SelectedItem));
            dialogProduct.ShowDialog();
            this.SetView();
        }
        private void DeleteButtonClicked(object sender, System.Windows.RoutedEventArgs e) {
            if((this.listProductKeys.SelectedItem != null)) {
                System.Windows.MessageBoxResult confirmDelete = System.Windows.MessageBox.Show(this, (string.Format(System.Globalization.CultureInfo.CurrentCulture, "Are you sure you want to delete \'{0}\'?", ((Data.Product)(this.listProductKeys.SelectedItem)).Name) + " This will remove the Product and all Keys permanently."), "Delete Product Key?", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Exclamation);
                if((confirmDelete == System.Windows.MessageBoxResult.Yes)) {
                    MainWindow.Products.Remove(((Data.Product)(this.listProductKeys.SelectedItem)));
                    this.SetView();
                }
            }
        }
        private void FileMenuExitClicked(object sender, System.Windows.RoutedEventArgs e) {
            this.Close();
        }
        private void FileMenuImportProductKeyManagerXmlClicked(object sender, System.Windows.RoutedEventArgs e) {
            Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
            ofd.DefaultExt = "xml";
            ofd.Filter = "Xml files (*.xml)|*.xml";
            if(ofd.ShowDialog().Value) {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                Xml.IXmlHandler xmlHandler = Xml.XmlHelper.Load(new Uri(ofd.FileName));
                if((xmlHandler.Products != null)) {
                    MainWindow.MergeProducts(xmlHandler.Products);
                }
            }
            this.SetView();
            System.Windows.Input.Mouse.OverrideCursor = null;
        }
        private void MenuHelpAboutClicked(object sender, System.Windows.RoutedEventArgs e) {
            AboutDialog aboutDialog = new AboutDialog();
            aboutDialog.Owner = this;
            aboutDialog.ShowDialog();
        }
        private void SearchKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if((e.Key == System.Windows.Input.Key.Return)) {
                this.chkSearch.IsChecked = !this.chkSearch.IsChecked;
                if(this.chkSearch.IsChecked.Value) {
                    this.OnSearch(sender, null);
                }
                else {
                    this.OnUnSearch(sender, null);
                }
            }
            if((e.Key == System.Windows.Input.Key.Escape)) {
                if(this.chkSearch.IsChecked.Value) {
                    this.chkSearch.IsChecked = false;
                    this.OnUnSearch(sender, null);
                }
            }
        }
        private void ListBoxKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if((e.Key == System.Windows.Input.Key.Delete)) {
                this.DeleteButtonClicked(sender, e);
            }
        }
        private void ProductKeysList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            try {
                bool isViewEnabled = false;
                if((this.listProductKeys.SelectedIndex > -1)) {
                    isViewEnabled = true;
                }
                this.MenuEdit.IsEnabled = isViewEnabled;
                this.toolbEdit.IsEnabled = isViewEnabled;
            }
            catch(Exception x) {
                Logging.Logger.WriteLine(Logging.LogItemType.Exception, string.Format(System.Globalization.CultureInfo.CurrentCulture, "Exception: {0} \r\n {1}", x.Message, x.StackTrace));
            }
        }
        private void ProductKeysList_DoubleClicked(object sender, System.Windows.RoutedEventArgs e) {
            if((this.listProductKeys.SelectedIndex > -1)) {
                ProductDialog dialogProduct = new ProductDialog();
                dialogProduct.Mode = DialogMode.ViewProduct;
                dialogProduct.Product = ((Data.Product)(this.listProductKeys.SelectedItem));
                dialogProduct.Owner = this;
                dialogProduct.ShowDialog();
            }
        }
        private void FileMenuExportXmlClicked(object sender, System.Windows.RoutedEventArgs e) {
            bool includeXsl = false;
            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
            if((((System.Windows.Controls.MenuItem)(sender)).Name == "MenuFileExportXAML")) {
                sfd.DefaultExt = "xaml";
                sfd.Filter = "XAML files (*.xaml)|*.xaml";
            }
            else {
                includeXsl = PromptExportXsl();
                sfd.DefaultExt = "xml";
                sfd.Filter = "Xml files (*.xml)|*.xml";
            }
            if((((System.Windows.Controls.MenuItem)(sender)).Name == "MenuFileExportXAML")) {
                System.Windows.MessageBox.Show("At this time XAML format exports cannot be imported. The PKM format should be used for backups.");
                if(sfd.ShowDialog().Value) {
                    System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                    Xml.IXmlHandler xamlWriter = new Xml.XamlHandler();
                    Data.ProductCollection products = ((Data.ProductCollection)(this.listProductKeys.DataContext));
                    xamlWriter.GenerateXml(products);
                    Xml.XmlHelper.SaveProductKeyXml(includeXsl, sfd.FileName, xamlWriter.GeneratedXml, string.Empty);
                    System.Windows.Input.Mouse.OverrideCursor = null;
                }
            }
            else {
                if(sfd.ShowDialog().Value) {
                    System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                    string xsl = string.Empty;
                    Xml.IXmlHandler handler = null;
                    if((((System.Windows.Controls.MenuItem)(sender)).Name == "MenuFileExportPKM")) {
                        handler = new Xml.ProductKeyManagerXmlHandler();
                        xsl = Properties.Settings.Default.ProductKeyManagerXmlStylesheet;
                    }
                    else {
                        handler = new Xml.MsdnXmlHandler();
                        xsl = Properties.Settings.Default.MsdnXmlStyleSheet;
                    }
                    Data.ProductCollection products = ((Data.ProductCollection)(this.listProductKeys.DataContext));
                    handler.GenerateXml(products, includeXsl, sfd.FileName);
                    xsl = xsl.Replace("\"\"", "\"");
                    Xml.XmlHelper.SaveProductKeyXml(includeXsl, sfd.FileName, handler.GeneratedXml, xsl);
                }
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            if((Properties.Settings.Default.SaveLastSearch == false)) {
                SearchText = string.Empty;
            }
            try {
                Properties.Settings.Default.Save();
            }
            catch(Exception x) {
                Logging.Logger.WriteLine(Logging.LogItemType.Exception, x);
            }
            Logging.Logger.WriteLine(Logging.LogItemType.ApplicationEnd);
        }
        private void ToolsSettings_Click(object sender, System.Windows.RoutedEventArgs e) {
            Settings settings = new Settings();
            settings.Owner = this;
            settings.ShowDialog();
            this.OnNameSort(null, e);
            this.OnKeyCountSort(null, e);
            this.SetView();
        }
        private void MenuToolsLogViewer_Click(object sender, System.Windows.RoutedEventArgs e) {
            LogViewer lvw = new LogViewer();
            lvw.ShowDialog();
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/ProductKeyManager;component/ui/mainwindow.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\UI\MainWindow.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.MenuFileNew = ((System.Windows.Controls.MenuItem)(target));
            
            #line 34 "..\..\..\UI\MainWindow.xaml"
            this.MenuFileNew.Click += new System.Windows.RoutedEventHandler(this.NewButtonClicked);
            
            #line default
            #line hidden
            return;
            case 2:
            this.MenuFileImport = ((System.Windows.Controls.MenuItem)(target));
            
            #line 35 "..\..\..\UI\MainWindow.xaml"
            this.MenuFileImport.Click += new System.Windows.RoutedEventHandler(this.FileMenuImportProductKeyManagerXmlClicked);
            
            #line default
            #line hidden
            return;
            case 3:
            this.MenuFileExportPKM = ((System.Windows.Controls.MenuItem)(target));
            
            #line 36 "..\..\..\UI\MainWindow.xaml"
            this.MenuFileExportPKM.Click += new System.Windows.RoutedEventHandler(this.FileMenuExportXmlClicked);
            
            #line default
            #line hidden
            return;
            case 4:
            this.MenuFileExportMSDN = ((System.Windows.Controls.MenuItem)(target));
            
            #line 37 "..\..\..\UI\MainWindow.xaml"
            this.MenuFileExportMSDN.Click += new System.Windows.RoutedEventHandler(this.FileMenuExportXmlClicked);
            
            #line default
            #line hidden
            return;
            case 5:
            this.MenuFileExportXAML = ((System.Windows.Controls.MenuItem)(target));
            
            #line 38 "..\..\..\UI\MainWindow.xaml"
            this.MenuFileExportXAML.Click += new System.Windows.RoutedEventHandler(this.FileMenuExportXmlClicked);
            
            #line default
            #line hidden
            return;
            case 6:
            this.MenuFileExit = ((System.Windows.Controls.MenuItem)(target));
            
            #line 39 "..\..\..\UI\MainWindow.xaml"
            this.MenuFileExit.Click += new System.Windows.RoutedEventHandler(this.FileMenuExitClicked);
            
            #line default
            #line hidden
            return;
            case 7:
            this.MenuEdit = ((System.Windows.Controls.MenuItem)(target));
            
            #line 43 "..\..\..\UI\MainWindow.xaml"
            this.MenuEdit.Click += new System.Windows.RoutedEventHandler(this.EditButtonClicked);
            
            #line default
            #line hidden
            return;
            case 8:
            this.MenuViewSortNameNone = ((System.Windows.Controls.MenuItem)(target));
            
            #line 46 "..\..\..\UI\MainWindow.xaml"
            this.MenuViewSortNameNone.Click += new System.Windows.RoutedEventHandler(this.OnNameSort);
            
            #line default
            #line hidden
            return;
            case 9:
            this.MenuViewSortNameAsc = ((System.Windows.Controls.MenuItem)(target));
            
            #line 47 "..\..\..\UI\MainWindow.xaml"
            this.MenuViewSortNameAsc.Click += new System.Windows.RoutedEventHandler(this.OnNameSort);
            
            #line default
            #line hidden
            return;
            case 10:
            this.MenuViewSortNameDsc = ((System.Windows.Controls.MenuItem)(target));
            
            #line 48 "..\..\..\UI\MainWindow.xaml"
            this.MenuViewSortNameDsc.Click += new System.Windows.RoutedEventHandler(this.OnNameSort);
            
            #line default
            #line hidden
            return;
            case 11:
            this.MenuViewSortKeyCountNone = ((System.Windows.Controls.MenuItem)(target));
            
            #line 51 "..\..\..\UI\MainWindow.xaml"
            this.MenuViewSortKeyCountNone.Click += new System.Windows.RoutedEventHandler(this.OnKeyCountSort);
            
            #line default
            #line hidden
            return;
            case 12:
            this.MenuViewSortKeyCountAsc = ((System.Windows.Controls.MenuItem)(target));
            
            #line 52 "..\..\..\UI\MainWindow.xaml"
            this.MenuViewSortKeyCountAsc.Click += new System.Windows.RoutedEventHandler(this.OnKeyCountSort);
            
            #line default
            #line hidden
            return;
            case 13:
            this.MenuViewSortKeyCountDsc = ((System.Windows.Controls.MenuItem)(target));
            
            #line 53 "..\..\..\UI\MainWindow.xaml"
            this.MenuViewSortKeyCountDsc.Click += new System.Windows.RoutedEventHandler(this.OnKeyCountSort);
            
            #line default
            #line hidden
            return;
            case 14:
            this.MenuToolsSettings = ((System.Windows.Controls.MenuItem)(target));
            
            #line 56 "..\..\..\UI\MainWindow.xaml"
            this.MenuToolsSettings.Click += new System.Windows.RoutedEventHandler(this.ToolsSettings_Click);
            
            #line default
            #line hidden
            return;
            case 15:
            this.MenuToolsLogViewer = ((System.Windows.Controls.MenuItem)(target));
            
            #line 57 "..\..\..\UI\MainWindow.xaml"
            this.MenuToolsLogViewer.Click += new System.Windows.RoutedEventHandler(this.MenuToolsLogViewer_Click);
            
            #line default
            #line hidden
            return;
            case 16:
            this.MenuHelpAbout = ((System.Windows.Controls.MenuItem)(target));
            
            #line 60 "..\..\..\UI\MainWindow.xaml"
            this.MenuHelpAbout.Click += new System.Windows.RoutedEventHandler(this.MenuHelpAboutClicked);
            
            #line default
            #line hidden
            return;
            case 17:
            
            #line 65 "..\..\..\UI\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.NewButtonClicked);
            
            #line default
            #line hidden
            return;
            case 18:
            this.toolbEdit = ((System.Windows.Controls.Button)(target));
            
            #line 66 "..\..\..\UI\MainWindow.xaml"
            this.toolbEdit.Click += new System.Windows.RoutedEventHandler(this.EditButtonClicked);
            
            #line default
            #line hidden
            return;
            case 19:
            
            #line 68 "..\..\..\UI\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.DeleteButtonClicked);
            
            #line default
            #line hidden
            return;
            case 20:
            this.txtSearch = ((System.Windows.Controls.TextBox)(target));
            
            #line 70 "..\..\..\UI\MainWindow.xaml"
            this.txtSearch.KeyDown += new System.Windows.Input.KeyEventHandler(this.SearchKeyDown);
            
            #line default
            #line hidden
            return;
            case 21:
            this.chkSearch = ((System.Windows.Controls.CheckBox)(target));
            
            #line 71 "..\..\..\UI\MainWindow.xaml"
            this.chkSearch.Checked += new System.Windows.RoutedEventHandler(this.OnSearch);
            
            #line default
            #line hidden
            
            #line 71 "..\..\..\UI\MainWindow.xaml"
            this.chkSearch.Unchecked += new System.Windows.RoutedEventHandler(this.OnUnSearch);
            
            #line default
            #line hidden
            return;
            case 22:
            this.listProductKeys = ((System.Windows.Controls.ListBox)(target));
            
            #line 72 "..\..\..\UI\MainWindow.xaml"
            this.listProductKeys.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ProductKeysList_SelectionChanged);
            
            #line default
            #line hidden
            
            #line 72 "..\..\..\UI\MainWindow.xaml"
            this.listProductKeys.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.ProductKeysList_DoubleClicked);
            
            #line default
            #line hidden
            
            #line 72 "..\..\..\UI\MainWindow.xaml"
            this.listProductKeys.KeyDown += new System.Windows.Input.KeyEventHandler(this.ListBoxKeyDown);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}
