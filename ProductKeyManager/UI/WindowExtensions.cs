using System;
using System.Globalization;
using System.Windows;

namespace ProductKeyManager.UI
{
    /// <summary>
    /// Resource keys follow the pattern TypeName.Name or TypeName.Menu.Name. For example, a
    /// MainWindow asking for "File" from the menu looks up "MainWindow.Menu.File".
    /// </summary>
    public static class WindowExtensions
    {
        /// <summary>
        /// Loads the window title from a resource snippet using Application.Current.FindResource
        /// with a known convention
        /// </summary>
        /// <param name="window">Window to lookup resource on</param>
        /// <param name="resourceName">Simple name of resource</param>
        /// <returns>Window title</returns>
        public static string LoadStringResource(this Window window, string resourceName)
        {
            // Uses the runtime type name, so a derived window looks up keys under its own name,
            // not its base class name.
            Type type = window.GetType();
            // FindResource throws when the key is missing. A resource that is not a string makes
            // the cast throw.
            return (string)Application.Current.FindResource(string.Format(CultureInfo.CurrentCulture, "{0}.{1}", type.Name, resourceName));
        }


        /// <summary>
        /// Loads the window menu resource from a resource snippet using Application.Current.FindResource
        /// with a known convention
        /// </summary>
        /// <param name="window">Window to lookup resource on</param>
        /// <param name="resourceName">Simple name of resource</param>
        /// <returns>Window Menu Resource</returns>
        public static string LoadMenuResource(this Window window, string resourceName)
        {
            Type type = window.GetType();
            return (string)Application.Current.FindResource(string.Format(CultureInfo.CurrentCulture, "{0}.Menu.{1}", type.Name, resourceName));
        }


        /// <summary>
        /// Loads the window menu resource from a resource snippet using Application.Current.FindResource
        /// with a known convention
        /// </summary>
        /// <param name="windowName">Window name to lookup resource on</param>
        /// <param name="resourceName">Simple name of resource</param>
        /// <returns>Window Menu Resource</returns>
        public static string LoadMenuResource(string windowName, string resourceName)
        {
            // Takes the name directly, so the same keys can be looked up without a window
            // instance.
            return (string)Application.Current.FindResource(string.Format(CultureInfo.CurrentCulture, "{0}.Menu.{1}", windowName, resourceName));
        }

    }
}
