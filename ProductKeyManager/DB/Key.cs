/*
 * Maps rows of the Key table for LINQ to SQL, each key belonging to one product through ProductId;
 * the Product setter keeps both sides of that link in step.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ProductKeyManager.DB
{
    [Table(Name = "Key")]
    public partial class Key
    {
        private EntityRef<Product> _Product;

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int Id { get; set; }

        [Column]
        public int ProductId { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public string AllocatedTo { get; set; }

        [Association(Name = "Product_Key", Storage = "_Product", ThisKey = "ProductId", OtherKey = "Id", IsForeignKey = true)]
        public Product Product
        {
            get { return _Product.Entity; }
            // Setting a product detaches the key from the previous product's Keys, adds it to the
            // new product's Keys and copies that product's Id into ProductId; setting null clears
            // ProductId to 0.
            set
            {
                Product previous = _Product.Entity;
                // The HasLoadedOrAssignedValue check lets a first assignment go through even when
                // it equals the unset entity, as a first null does.
                if (previous != value || !_Product.HasLoadedOrAssignedValue)
                {
                    if (previous != null)
                    {
                        _Product.Entity = null;
                        previous.Keys.Remove(this);
                    }
                    _Product.Entity = value;
                    if (value != null)
                    {
                        value.Keys.Add(this);
                        ProductId = value.Id;
                    }
                    else
                    {
                        ProductId = default(int);
                    }
                }
            }
        }
    }
}
