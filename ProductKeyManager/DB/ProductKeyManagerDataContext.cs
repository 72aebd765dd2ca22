/*
 * Opens LINQ to SQL contexts over the product and key tables, either on a given connection string
 * or on the one saved in the settings.
 */
using System.Data.Linq;

namespace ProductKeyManager.DB
{
    public class ProductKeyManagerDataContext : DataContext
    {
        public ProductKeyManagerDataContext(string connectionString) : base(connectionString)
        {
        }

        /// <summary>
        /// GetTable hands out the context's table, against which LINQ queries are translated to
        /// SQL.
        /// </summary>
        public Table<Product> Products
        {
            get { return GetTable<Product>(); }
        }

        public Table<Key> Keys
        {
            get { return GetTable<Key>(); }
        }

        public static ProductKeyManagerDataContext GetContext(string connectionString)
        {
            return new ProductKeyManagerDataContext(connectionString);
        }

        // A context on the connection string saved in the settings.
        public static ProductKeyManagerDataContext GetContext()
        {
            return GetContext(Properties.Settings.Default.ConnectionString);
        }
    }
}
