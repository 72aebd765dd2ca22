/*
 * Sort orders that the settings window lists and saves for the name and key count columns.
 */
namespace MelmeFen.ProductKeyManager.UI
{
	public enum SortDirection
	{
		None,
		Ascending,
		Descending
	}
}
