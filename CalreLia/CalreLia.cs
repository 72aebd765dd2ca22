using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace CalreLia
{
    public static class CalreLia
    {
        #region "Interop"

        /// <summary>
        /// PreserveSig is false, so a failing HRESULT from the native call is thrown as a .NET
        /// exception and the returned value is the button pressed.
        /// </summary>
        [DllImport("comctl32.dll", CharSet = CharSet.Unicode, PreserveSig = false)]
        private static extern TaskDialogResult TaskDialog(
            IntPtr hwndParent,
            IntPtr hInstance,
            string title,
            string mainInstruction,
            string content,
            TaskDialogButtons buttons,
            TaskDialogIcon icon);

        #endregion

        /// <summary>
        /// Gets a value indicating whether the current operating system supports TaskDialog.
        /// </summary>
        public static bool IsSupportedOS
        {
            // Major version 6 or higher is accepted; anything below makes TaskDialog throw before
            // any native call.
            get { return Environment.OSVersion.Version.Major >= 6; }
        }

        /// <summary>
        /// Displays a message box that has a title, instruction, content, buttons, and symbols that you specify.
        /// </summary>
        /// <param name="parent">The owner window.</param>
        /// <param name="title">The title.</param>
        /// <param name="mainInstruction">The main instruction.</param>
        /// <param name="content">The content.</param>
        /// <param name="buttons">The buttons.</param>
        /// <param name="icon">The icon.</param>
        /// <returns>The TaskDialogResult</returns>
        public static TaskDialogResult TaskDialog(Window parent, string title, string mainInstruction, string content, TaskDialogButtons buttons, TaskDialogIcon icon)
        {
            // Checked first so older systems get UnsupportedOsException instead of a failure from
            // the native entry point.
            if (!IsSupportedOS)
                throw new UnsupportedOsException();

            try
            {
                // The helper supplies the owner window's handle; a window without a handle yet
                // gives IntPtr.Zero.
                var helper = new WindowInteropHelper(parent);
                return TaskDialog(helper.Handle, IntPtr.Zero, title, mainInstruction, content, buttons, icon);
            }
            catch (Exception ex)
            {
                // Every failure from the native call is wrapped in an Exception that keeps it as
                // the inner exception.
                throw new Exception(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// Thrown when an unsupported OS is encountered.
    /// </summary>
    public class UnsupportedOsException : Exception
    {
    }
}
