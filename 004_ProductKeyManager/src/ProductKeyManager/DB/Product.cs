using System.Data.Linq.Mapping;
using System.Runtime.Serialization;

namespace ProductKeyManager.DB
{
    [Table(Name = "Product")]
    [DataContract(IsReference = true)]
    public partial class Product
    {
    }
}
