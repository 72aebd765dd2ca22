/*
 * Reads the program assembly's attributes through reflection on every property access; only the
 * title has a fallback, the assembly's file name without its extension.
 */
using System;
using System.IO;
using System.Reflection;

namespace ProductKeyManager.Utility
{
    /// <summary>
    /// The program assembly's title, product, version, copyright, company and description.
    /// </summary>
    public static class AssemblyInformation
    {
        /// <summary>
        /// GetExecutingAssembly is the assembly holding this class, so the values describe the
        /// program rather than whichever assembly calls in.
        /// </summary>
        private static readonly Assembly Program = Assembly.GetExecutingAssembly();

        private static T GetAttribute<T>() where T : Attribute
        {
            // GetCustomAttribute returns null when the assembly lacks the attribute, which the
            // title getter checks for.
            return (T)Attribute.GetCustomAttribute(Program, typeof(T));
        }

        public static string AssemblyTitle
        {
            get
            {
                var attribute = GetAttribute<AssemblyTitleAttribute>();
                if (attribute != null && !string.IsNullOrEmpty(attribute.Title))
                    return attribute.Title;
                // Without a title the file name stands in.
                return Path.GetFileNameWithoutExtension(Program.Location);
            }
        }

        public static string AssemblyProduct
        {
            get { return GetAttribute<AssemblyProductAttribute>().Product; }
        }

        public static string AssemblyVersion
        {
            get { return Program.GetName().Version.ToString(); }
        }

        public static string AssemblyCopyright
        {
            get { return GetAttribute<AssemblyCopyrightAttribute>().Copyright; }
        }

        public static string AssemblyCompany
        {
            get { return GetAttribute<AssemblyCompanyAttribute>().Company; }
        }

        public static string AssemblyDescription
        {
            get { return GetAttribute<AssemblyDescriptionAttribute>().Description; }
        }
    }
}
