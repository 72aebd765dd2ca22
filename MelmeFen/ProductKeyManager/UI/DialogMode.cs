/*
 * Three modes for a product dialog: creating, editing or only viewing a product.
 */
namespace MelmeFen.ProductKeyManager.UI
{
	public enum DialogMode
	{
		NewProduct,
		EditProduct,
		ViewProduct
	}
}
