namespace MelmeFen.ProductKeyManager.Logging
{
	/// <summary>
	/// Logging types
	/// </summary>
	public enum LogItemType
	{
		/// <summary>
		/// Application setup
		/// </summary>
		ApplicationStart,

		/// <summary>
		/// Application tear down
		/// </summary>
		ApplicationEnd,

		/// <summary>
		/// An Exception occured
		/// </summary>
		Exception
	}
}
