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
        private static readonly Assembly Program = Assembly.GetExecutingAssembly();

        public static string AssemblyTitle
        {
            get
            {
                var attribute = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(Program, typeof(AssemblyTitleAttribute));
                if (attribute != null && !string.IsNullOrEmpty(attribute.Title))
                    return attribute.Title;
                // Without a title the file name stands in.
                return Path.GetFileNameWithoutExtension(Program.Location);
            }
        }

        public static string AssemblyProduct
        {
            get { return ((AssemblyProductAttribute)Attribute.GetCustomAttribute(Program, typeof(AssemblyProductAttribute))).Product; }
        }

        public static string AssemblyVersion
        {
            get { return Program.GetName().Version.ToString(); }
        }

        public static string AssemblyCopyright
        {
            get { return ((AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Program, typeof(AssemblyCopyrightAttribute))).Copyright; }
        }

        public static string AssemblyCompany
        {
            get { return ((AssemblyCompanyAttribute)Attribute.GetCustomAttribute(Program, typeof(AssemblyCompanyAttribute))).Company; }
        }

        public static string AssemblyDescription
        {
            get { return ((AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(Program, typeof(AssemblyDescriptionAttribute))).Description; }
        }
    }
}
