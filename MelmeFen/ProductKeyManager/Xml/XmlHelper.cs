using System;
using System.IO;
using System.Linq;
using System.Text;

using System.Xml;
using System.Xml.Linq;

using MelmeFen.ProductKeyManager.Data;

namespace MelmeFen.ProductKeyManager.Xml
{
	// ********************************************************************
	// XmlHelper:	This class handles taking an xml file name, from a known
	//              location, loading it into a product collection and
	//				returning the instance of that data.
	// ********************************************************************
	#region class XmlHelper

    public static class XmlHelper
    {
        #region Public Methods...
        /// <summary>
        /// Loading the same document with each reader in turn, the first that yields at least one
        /// product is returned.
        /// </summary>
        public static IXmlHandler Load(Uri fileUri)
        {
            var xDocument = XDocument.Load(fileUri.ToString());
            return Load(xDocument);
        }

        public static IXmlHandler Load(string xml)
        {
            var xDocument = XDocument.Load(new StringReader(xml));
            return Load(xDocument);
        }

        public static IXmlHandler Load(XDocument xmlDocument)
        {
            IXmlHandler xh = new ProductKeyManagerXmlHandler();
            xh.Load(xmlDocument);
            // A reader that finds no products means the document is not in its format, so the next
            // reader is tried.
            if (xh.Products.Count > 0)
                return xh;

            xh = new MsdnXmlHandler();
            xh.Load(xmlDocument);
            if (xh.Products.Count > 0)
                return xh;

            xh = new XamlHandler();
            xh.Load(xmlDocument);
            if (xh.Products.Count > 0)
                return xh;

            // Null when no reader finds any product, including a well-formed but empty file.
            return null;
        }

        public static void SaveProductKeyXml(bool generateStyleSheet, string fileName, string xml, string xmlStyleSheet)
        {
            // UTF-8 is what a reader assumes for XML that declares no encoding.
            File.WriteAllText(fileName, xml, Encoding.UTF8);

            if (generateStyleSheet)
                File.WriteAllText(fileName + ".xsl", xmlStyleSheet, Encoding.UTF8);
	    }
        #endregion
    }
	#endregion
}
