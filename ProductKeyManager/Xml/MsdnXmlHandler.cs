/*
 * Holds the products read from an MSDN-layout file and the XML last generated for a product list,
 * both produced by XML.XmlHandler and kept until the next call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProductKeyManager.DB;

namespace ProductKeyManager.Xml
{
    /// <summary>
    /// Reads and writes the MSDN layout, one Product_Key element per key, through XML.XmlHandler.
    /// </summary>
    public class MsdnXmlHandler : IXmlHandler
    {
        private List<Product> _Products;
        private string _GeneratedXml;

        public IEnumerable<Product> Products
        {
            get { return _Products; }
        }

        public void ImportXml(Uri fileUri)
        {
            // ToList reads the imported sequence once; an import with no products leaves Products
            // null rather than empty, so callers test for null to tell that nothing was read.
            _Products = XML.XmlHandler.ImportMsdnXml(fileUri).ToList();

            if (_Products.Count <= 0)
                _Products = null;
        }

        public string GeneratedXml
        {
            get { return _GeneratedXml; }
        }

        public void GenerateXml(IEnumerable<Product> products)
        {
            GenerateXml(products, false, "");
        }

        public void GenerateXml(IEnumerable<Product> products, bool generateStyleSheet, string fileName)
        {
            _GeneratedXml = XML.XmlHandler.ExportMsdnXml(products, generateStyleSheet, fileName);
        }
    }
}
