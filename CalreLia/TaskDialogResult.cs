namespace CalreLia
{
    public enum TaskDialogResult
    {
        /// <summary>
        /// Values are the ids of the native dialog's buttons, returned unchanged for the button
        /// pressed.
        /// </summary>
        Ok = 1,
        Cancel = 2,
        Retry = 4,
        Yes = 6,
        No = 7,
        Close = 8
    }
}
