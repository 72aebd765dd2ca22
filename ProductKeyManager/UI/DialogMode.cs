namespace ProductKeyManager.UI
{
    // enum of the actions a dialog can take
    public enum DialogMode
    {
        /// <summary>
        /// NewProduct is zero, so a dialog whose Mode is never set opens as a new product.
        /// </summary>
        NewProduct = 0, EditProduct, ViewProduct
    }
}
