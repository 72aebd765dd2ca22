using System;
using System.Windows;

namespace ProductKeyManager.UI
{
    public static class NewMessageBox
    {
        /// <summary>
        /// Shows a Yes/No warning dialog and falls back to a plain message box if the task dialog
        /// throws.
        /// </summary>
        public static TaskDialog.TaskDialogResults ShowYesNoDialog(Window parent, string title, string instruction, string content)
        {
            try
            {
                return TaskDialog.TaskDialogHelper.ShowDialog(parent, title, instruction, content, TaskDialog.TaskDialogButtons.Yes | TaskDialog.TaskDialogButtons.No, TaskDialog.TaskDialogIcon.Warning);
            }
            catch (Exception)
            {
                // The message box has no separate instruction area, so instruction and content are
                // joined with a space.
                var result = MessageBox.Show(parent, instruction + " " + content, title, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                if (result == MessageBoxResult.Yes)
                {
                    return TaskDialog.TaskDialogResults.Yes;
                }
                return TaskDialog.TaskDialogResults.No;
            }
        }
    }
}
