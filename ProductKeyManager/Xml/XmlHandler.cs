/*
 * Reads and writes product keys as XML in two layouts. The flat layout repeats Product_Key
 * elements that carry Name, Key and optional AllocatedTo attributes. The nested layout has
 * ProductKeys holding Product elements, each with Key children. The nested importer is tried first
 * and hands any failure to the flat importer, so callers can pass either layout. Both exporters
 * return a string made of an XML declaration, an optional stylesheet instruction and a LINQ to XML
 * tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ProductKeyManager.DB;
using System.Xml.Linq;

namespace ProductKeyManager.XML
{
    public static class XmlHandler
    {
        public static IEnumerable<Product> ImportMsdnXml(Uri fileUri)
        {
            List<Product> importedProducts = new List<Product>();
            // productNames is kept index for index with importedProducts, so IndexOf on a name
            // finds its product. For example, rows A, B, A give products [A, B], and A holds two
            // keys.
            List<string> productNames = new List<string>();
            using (XmlReader reader = XmlReader.Create(fileUri.ToString()))
            {
                // ReadToFollowing finds Product_Key at any depth, whatever the root is called.
                while (reader.ReadToFollowing("Product_Key"))
                {
                    Product p = null;

                    // Elements missing Name or Key are skipped without error.
                    if (reader.GetAttribute("Name") != null && reader.GetAttribute("Key") != null)
                    {
                        string allocatedTo = "Not Allocated";

                        if(reader.GetAttribute("AllocatedTo") != null)
                        {
                            allocatedTo = reader.GetAttribute("AllocatedTo");
                        }

                        // Matching is by exact, case-sensitive name through a linear search of the
                        // list.
                        if (productNames.Contains(reader.GetAttribute("Name")))
                        {
                            importedProducts[productNames.IndexOf(reader.GetAttribute("Name"))].Keys.Add(
                                new Key
                                    {
                                        Code=reader.GetAttribute("Key"),
                                        AllocatedTo=allocatedTo
                                    });
                        }
                        else
                        {
                            p = new Product { Name = reader.GetAttribute("Name") };
                            p.Keys.Add(new Key { Code = reader.GetAttribute("Key"), AllocatedTo = allocatedTo });
                            importedProducts.Add(p);
                            productNames.Add(p.Name);
                        }
                    }
                }
            }
            return importedProducts;
        }

        public static IEnumerable<Product> ImportProductKeyManagerXml(Uri fileUri)
        {
            List<Product> importedProducts = new List<Product>();

            try
            {
                XmlDocument doc = new XmlDocument();
                // With a null resolver, Load does not fetch external DTDs or entities that the
                // file refers to.
                doc.XmlResolver = null;
                doc.Load(fileUri.ToString());

                // If the root is not ProductKeys, SelectSingleNode returns null and the next line
                // throws. The same happens for any child lacking the expected attributes, and
                // either case sends the file to the flat importer.
                XmlNode rootKeys = doc.SelectSingleNode("ProductKeys");
                XmlNodeList products = rootKeys.ChildNodes;

                foreach (XmlNode product in products)
                {
                    Product p = new Product { Name = product.Attributes["Name"].Value };

                    foreach (XmlNode keyNode in product.ChildNodes)
                    {
                        p.Keys.Add(new Key { Code = keyNode.Attributes["KeyCode"].Value, AllocatedTo = keyNode.Attributes["AllocatedTo"].Value });
                    }
                    importedProducts.Add(p);
                }
            }
            catch (Exception)
            {
                // Reassigning drops any products parsed before the failure. If the flat import
                // also throws, the partial list from the first attempt is what gets returned.
                try
                {
                    // The cast holds because ImportMsdnXml builds and returns a List<Product>.
                    importedProducts = (List<Product>)ImportMsdnXml(fileUri);
                }
                catch (Exception) { }
            }

            return importedProducts;
        }

        public static string ExportProductKeyManagerXml(IEnumerable<Product> ProductKeys)
        {
            return ExportProductKeyManagerXml(ProductKeys, false, "");
        }

        /// <summary>
        /// Export the product keys as an xml string
        /// </summary>
        /// <param name="ProductKeys">collection of product keys to export</param>
        /// <param name="GenerateStyleSheet">True to add a stylesheet reference</param>
        /// <param name="filename">Name of the stylesheet without the .xsl extension (not required if GenerateStyleSheet is false)</param>
        public static string ExportProductKeyManagerXml(IEnumerable<Product> ProductKeys, bool GenerateStyleSheet, string filename)
        {
            // The declaration is prepended as text because XElement.ToString writes no
            // declaration.
            string output = @"<?xml version=""1.0"" standalone=""yes"" ?>" + Environment.NewLine;

            if (GenerateStyleSheet && !string.IsNullOrEmpty(filename))
            {
                // A filename of "keys" yields href="keys.xsl". With GenerateStyleSheet false, or
                // an empty filename, no instruction is written.
                output += @"<?xml-stylesheet type=""text/xsl"" href=""" + filename + @".xsl""?>" + Environment.NewLine;
            }

            // Products with no keys still get an empty Product element. XAttribute rejects null
            // values, so a null Name or AllocatedTo throws here.
            XElement xroot = new XElement("ProductKeys", from p in ProductKeys
                                                         select
                                                             new XElement("Product",
                                                                         new XAttribute("Name", p.Name),
                                                                         from k in p.Keys
                                                                         select
                                                                             new XElement("Key",
                                                                                          new XAttribute("KeyCode", k.Code),
                                                                                          new XAttribute("AllocatedTo", k.AllocatedTo)
                                                                                          )));

            return output + xroot.ToString();
        }

        public static string ExportMsdnXml(IEnumerable<Product> ProductKeys)
        {
            return ExportMsdnXml(ProductKeys, false, "");
        }

        /// <summary>
        /// Export the product keys as an xml string
        /// </summary>
        /// <param name="ProductKeys">collection of product keys to export</param>
        /// <param name="GenerateStyleSheet">True to add a stylesheet reference</param>
        /// <param name="filename">Name of the stylesheet without the .xsl extension (not required if GenerateStyleSheet is false)</param>
        public static string ExportMsdnXml(IEnumerable<Product> ProductKeys, bool GenerateStyleSheet, string filename)
        {
            string output = @"<?xml version=""1.0"" standalone=""yes"" ?>" + Environment.NewLine;


            if (GenerateStyleSheet && !string.IsNullOrEmpty(filename))
            {
                output += @"<?xml-stylesheet type=""text/xsl"" href=""" + filename + @".xsl""?>" + Environment.NewLine;
            }

            // Each key becomes its own Product_Key element that repeats the product name. A
            // product with three keys yields three elements, and a product with none disappears
            // from the output.
            List<object> customerproductkeys = new List<object>();
            foreach (Product p in ProductKeys)
            {
                foreach (Key k in p.Keys)
                {
                    customerproductkeys.Add(new XElement("Product_Key",
                                                    new XAttribute("Name", p.Name),
                                                    new XAttribute("Key", k.Code),
                                                    new XAttribute("AllocatedTo", k.AllocatedTo)
                                                    ));
                }
            }

            // ImportMsdnXml reads this root's children back and regroups them by name, restoring
            // the product list.
            XElement xroot = new XElement("Your_Product_Keys", customerproductkeys.ToArray());

            return output + xroot.ToString();
        }
    }
}
