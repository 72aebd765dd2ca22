using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Globalization;
using System.Runtime.Serialization;
using ProductKeysWin;

namespace ProductKeyManager.DB
{
    [Table(Name = "Product")]
    [DataContract(IsReference = true)]
    public partial class Product
    {
        private EntitySet<Key> _Keys;

        public Product()
        {
            // Adding a key to the set points it at this product; removing it clears that link.
            _Keys = new EntitySet<Key>(key => key.Product = this, key => key.Product = null);
        }

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int Id { get; set; }

        [Column]
        public string Name { get; set; }

        [Column]
        public string Notes { get; set; }

        // Relative path of the product's icon, such as "Icons/Keys.ico".
        [Column]
        public string Icon { get; set; }

        [Column]
        public string UserName { get; set; }

        [Association(Name = "Product_Key", Storage = "_Keys", ThisKey = "Id", OtherKey = "ProductId")]
        public EntitySet<Key> Keys
        {
            get { return _Keys; }
        }

        // The search text the products are scored against; MainWindow lower-cases it.
        public static string SearchTerm { get; set; }

        // How closely SearchTerm matches the lower-cased name, from 0 to 1.
        public decimal SearchSimilarity
        {
            get { return SearchTerm.CalculateSimilarity(Name.ToLower(CultureInfo.CurrentCulture)); }
        }

        // The icon as a relative URI; a product without one shows the generic application icon.
        public Uri IconUri
        {
            get { return new Uri(string.IsNullOrEmpty(Icon) ? "Icons/Generic_Application.ico" : Icon, UriKind.Relative); }
        }
    }
}
