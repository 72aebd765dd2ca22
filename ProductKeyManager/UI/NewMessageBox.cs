/*
 * Asks a yes/no warning question through CalreLia.TaskDialog. If that call throws any exception,
 * it falls back to a standard WPF MessageBox and maps its answer back to
 * CalreLia.TaskDialogResult.
 */
using System;
using System.Windows;

namespace ProductKeyManager.UI
{
    public static class NewMessageBox
    {
        public static CalreLia.TaskDialogResult ShowYesNoDialog(Window parent, string title, string instruction, string content)
        {
            try
            {
                return CalreLia.CalreLia.TaskDialog(parent, title, instruction, content, CalreLia.TaskDialogButtons.Yes | CalreLia.TaskDialogButtons.No, CalreLia.TaskDialogIcon.Warning);
            }
            catch (Exception)
            {
                // MessageBox has a single text area, so instruction and content are joined with a
                // space.
                var result = MessageBox.Show(parent, instruction + " " + content, title, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                if (result == MessageBoxResult.Yes)
                {
                    return CalreLia.TaskDialogResult.Yes;
                }
                return CalreLia.TaskDialogResult.No;
            }
        }
    }
}
