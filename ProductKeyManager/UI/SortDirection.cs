namespace ProductKeyManager.UI
{
    // Determines the direction of sort
    public enum SortDirection
    {
        /// <summary>
        /// None is zero, so the default value means the list is unsorted.
        /// </summary>
        None = 0, Ascending, Descending
    }
}
