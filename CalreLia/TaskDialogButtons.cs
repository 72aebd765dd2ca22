/*
 * Flags naming which buttons the native task dialog shows; OR them together.
 */
using System;

namespace CalreLia
{
    [Flags]
    public enum TaskDialogButtons
    {
        /// <summary>
        /// Each value is its own bit, so Yes | No gives 6.
        /// </summary>
        Ok = 1,
        Yes = 2,
        No = 4,
        Cancel = 8,
        Retry = 16,
        Close = 32
    }
}
