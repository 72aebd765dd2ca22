/*
 * Converts between an XML layout of products and their keys and in-memory Product objects.
 * ImportXml reads a file into the Products list, and GenerateXml builds an XML string from
 * products and stores it in GeneratedXml for the caller to read afterwards. Each property reflects
 * only the latest call to its method and is unset before that call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using ProductKeyManager.DB;

namespace ProductKeyManager.Xml
{
    public class ProductKeyManagerXmlHandler : IXmlHandler
    {
        private List<Product> _Products;
        private string _GeneratedXml;

        public IEnumerable<Product> Products
        {
            get { return _Products; }
        }

        public void ImportXml(Uri fileUri)
        {
            _Products = new List<Product>();
            var xDoc = new XmlDocument();
            // With XmlResolver set to null, external entities and DTDs are not resolved while the
            // file loads.
            xDoc.XmlResolver = null;
            xDoc.Load(fileUri.ToString());

            // A bare name selects only a root element called ProductKeys, and every child of it is
            // read as a product whatever its element name.
            var productKeysNode = xDoc.SelectSingleNode("ProductKeys");
            var productNodes = productKeysNode.ChildNodes;
            foreach (XmlNode node in productNodes)
            {
                // Name is read without a null check, so each product element must carry it; Notes
                // and Icon below fall back to an empty string when missing.
                var productName = node.Attributes["Name"].Value;

                var notes = string.Empty;
                if (node.Attributes["Notes"] != null)
                    notes = string.IsNullOrEmpty(node.Attributes["Notes"].Value) ? string.Empty : node.Attributes["Notes"].Value;

                var iconPath = string.Empty;
                if (node.Attributes["Icon"] != null)
                    iconPath = string.IsNullOrEmpty(node.Attributes["Icon"].Value) ? string.Empty : node.Attributes["Icon"].Value;

                var product = new Product
                    {
                        Name = productName,
                        Notes = notes,
                        Icon = iconPath
                    };

                foreach (XmlNode productKey in node.ChildNodes)
                {
                    // Every child of a product is read as a key and must carry both KeyCode and
                    // AllocatedTo.
                    product.Keys.Add(new Key { Code = productKey.Attributes["KeyCode"].Value, AllocatedTo = productKey.Attributes["AllocatedTo"].Value });
                }

                _Products.Add(product);
            }

            // An empty ProductKeys element leaves Products null rather than an empty list, so
            // callers must check for null.
            if (_Products.Count() <= 0)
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
            var xml = "<?xml version=\"1.0\" standalone=\"yes\" ?>" + Environment.NewLine;
            // The stylesheet instruction is added only when requested and a name is given; for
            // fileName keys the href becomes keys.xsl.
            if (generateStyleSheet && !string.IsNullOrEmpty(fileName))
                xml += "<?xml-stylesheet type=\"text/xsl\" href=\"" + fileName + ".xsl\"?>" + Environment.NewLine;
            
            var xmlData = new XElement("ProductKeys",
                                       from p in products
                                       select new XElement("Product",
                                                           new XAttribute("Name", p.Name),
                                                           new XAttribute("Notes", string.IsNullOrEmpty(p.Notes) ? string.Empty : p.Notes),
                                                           new XAttribute("Icon", string.IsNullOrEmpty(p.Icon) ? string.Empty : p.Icon),
                                                           from k in p.Keys
                                                           select new XElement("Key",
                                                                               new XAttribute("KeyCode", k.Code),
                                                                               new XAttribute("AllocatedTo", k.AllocatedTo))));

            // The declaration is prepended as text because XElement.ToString does not write one.
            _GeneratedXml = xml + xmlData.ToString();
        }
    }
}
