using System;
using System.IO;
using System.Text;

namespace ProductKeyManager.Xml
{
    public static class XmlHelper
    {
        /// <summary>
        /// Reads the file in the ProductKeyManager layout; a file in any other layout, or one
        /// without products, is read in the MSDN layout instead.
        /// </summary>
        public static IXmlHandler ImportXml(Uri fileUri)
        {
            IXmlHandler handler = new ProductKeyManagerXmlHandler();
            try
            {
                handler.ImportXml(fileUri);
                if (handler.Products != null)
                    return handler;
            }
            catch (NullReferenceException)
            {
                // The file has no ProductKeys root, so it is not in this layout.
            }

            handler = new MsdnXmlHandler();
            handler.ImportXml(fileUri);
            return handler;
        }

        /// <summary>
        /// Writes the xml to the file and, when asked, the stylesheet beside it as fileName.xsl.
        /// </summary>
        public static void SaveProductKeyXml(bool generateStyleSheet, string fileName, string xml, string xmlStyleSheet)
        {
            // UTF-8 is what a reader assumes for XML that declares no encoding.
            File.WriteAllText(fileName, xml, Encoding.UTF8);

            if (generateStyleSheet)
                File.WriteAllText(fileName + ".xsl", xmlStyleSheet, Encoding.UTF8);
        }
    }
}
