/*
 * Reads and writes a nested product key layout: a ProductKeys root with a version attribute,
 * Product elements, and Key children under each one. Load takes a string, a URI or an XDocument,
 * reads the version, and then rebuilds Products through LoadVersion1. That step creates one
 * product per Product element, with its keys in document order. GenerateXml builds the same tree
 * from a collection, using one static helper per level, and stores the text in GeneratedXml. The
 * element and attribute names match on both sides, so generated text is read back by the same
 * attribute names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using MelmeFen.ProductKeyManager.Data;

namespace MelmeFen.ProductKeyManager.Xml
{
	// ********************************************************************
	// ProductKeyManagerXmlHandler:	This class handles the reading and 
	//		generation of the Product Key XML for the product key xml files.
	// ********************************************************************
	#region class ProductKeyManagerXmlHandler : IXmlHandler

    public class ProductKeyManagerXmlHandler : IXmlHandler
    {
		#region Fields...
        private ProductCollection products;
        private string generatedXml;
		#endregion

		#region Public Properties...
        public ProductCollection Products
		{
            get { return products; }
            private set { products = value; }
		}
        public string GeneratedXml
        {
            get { return generatedXml; }
            private set { generatedXml = value; }
        }
		#endregion

		#region Public Methods...
        #region Loading XML methods...
        public void Load(string xml)
        {
            var xDocument = XDocument.Load(new StringReader(xml));
            Load(xDocument);
        }
		public void Load(Uri fileUri)
		{
            var xDocument = XDocument.Load(fileUri.ToString());
            Load(xDocument);
		}
        #endregion

        #region Load into product collection...
        public void Load(XDocument xmlDocument)
        {
            // Get version number...
            var versionNumber = 1;
            // The version stays 1 when the ProductKeys element is missing (First throws
            // InvalidOperationException) or when it has no version attribute (null gives
            // NullReferenceException). A non-numeric value raises FormatException, which is not
            // caught.
            try
            {
                var element = xmlDocument.Descendants("ProductKeys").First();
                versionNumber = int.Parse(element.Attribute("version").Value, CultureInfo.InvariantCulture);
            }
            catch (InvalidOperationException) { }
            catch (NullReferenceException) { }

            // Parsing uses the version 1 layout whatever number was read.
            LoadVersion1(xmlDocument);
        }

        private void LoadVersion1(XDocument xmlDocument)
        {
            // Each load discards the previous collection.
            Products = new ProductCollection();

            // Product elements are matched at any depth, and two with the same Name become two
            // separate products, unlike the MSDN handler, which merges them.
            var productNodes = xmlDocument.Descendants("Product");
            foreach (var productNode in productNodes)
            {
                var name = string.Empty;
                var notes = string.Empty;
                var icon = string.Empty;
                var category = string.Empty;

                var nameAttribute = productNode.Attribute("Name");
                // A Product without a Name is skipped along with all its keys.
                if (nameAttribute != null)
                {
                    name = nameAttribute.Value;

                    var notesAttribute = productNode.Attribute("Notes");
                    if (notesAttribute != null)
                        notes = notesAttribute.Value;

                    var iconAttribute = productNode.Attribute("Icon");
                    if (iconAttribute != null)
                        icon = iconAttribute.Value;

                    var categoryAttribute = productNode.Attribute("Category");
                    if (categoryAttribute != null)
                        category = categoryAttribute.Value;

                    // The product is added before its keys are read, so it stays in the collection
                    // even if the key loop stops early.
                    var product = new Product { Name = name, Notes = notes, Icon = ProductIconHelper.CreateProductIcon(icon), Category = category };
                    Products.Add(product);

                    // Only these two exception types are caught: keys read before the exception
                    // are kept, later ones are dropped, and the next product is still read.
                    try
                    {
                        // Descendants also picks up Key elements nested deeper inside the Product.
                        var keyNodes = productNode.Descendants("Key");
                        foreach (var keyNode in keyNodes)
                        {
                            var code = string.Empty;
                            var allocatedTo = string.Empty;
                            var keyNotes = string.Empty;

                            var keyCodeAttribute = keyNode.Attribute("KeyCode");
                            if (keyCodeAttribute != null)
                                code = keyCodeAttribute.Value;

                            var keyNotesAttribute = keyNode.Attribute("Notes");
                            if (keyNotesAttribute != null)
                                keyNotes = keyNotesAttribute.Value;

                            var allocatedAttribute = keyNode.Attribute("AllocatedTo");
                            if (allocatedAttribute != null)
                                allocatedTo = allocatedAttribute.Value;

                            // Absent attributes leave empty strings, so a bare Key element still
                            // adds a key with an empty Code.
                            var key = new ProductKey { Code = code, Notes = keyNotes, AllocatedTo = allocatedTo };
                            product.Keys.Add(key);
                        }
                    }
                    catch (InvalidOperationException) { }
                    catch (NullReferenceException) { }
                }
            }
        }

        #endregion
		#endregion

		#region Generating XML methods...
        public void GenerateXml(ProductCollection productCollection)
        {
            GenerateXml(productCollection, false, string.Empty);
        }
        public void GenerateXml(ProductCollection productCollection, 
					            bool generateStyleSheet, string fileName)
        {
            // XElement.ToString omits the declaration, so it is written as text and prepended.
            const string version = "<?xml version=\"1.0\" standalone=\"yes\" ?>";
            var xml = version + Environment.NewLine;

		    // Needs both the flag and a non-empty name; a fileName of keys gives href keys.xsl.
		    if (generateStyleSheet && !string.IsNullOrEmpty(fileName))
                xml += "<?xml-stylesheet type=\"text/xsl\" href=\"" + 
                                          fileName + ".xsl\"?>" + Environment.NewLine;

		    // The XElement constructor enumerates the lazy Select sequences immediately, so the
		    // collection is read here.
		    var xDocument = new XElement("ProductKeys",
                             new XAttribute("version", 1),
                             GenerateProductElements(productCollection)
                            );

            GeneratedXml = xml + xDocument.ToString();
        }
		#endregion

        #region private static IEnumerable<XElement> GenerateProductElements(ProductCollection productCollection)...
        private static IEnumerable<XElement> GenerateProductElements(ProductCollection productCollection)
        {
            // Name is passed unchanged and XAttribute rejects null, so it must be set. Notes,
            // Category and a null Icon fall back to empty, and an icon is stored by its IconUrl.
            return productCollection.Select(p => new XElement("Product",
                new XAttribute("Name", p.Name),
                new XAttribute("Notes", string.IsNullOrEmpty(p.Notes) ?
                    string.Empty :
                    p.Notes),
                new XAttribute("Category", string.IsNullOrEmpty(p.Category) ?
                        string.Empty :
                        p.Category),
                new XAttribute("Icon", p.Icon == null ?
                    string.Empty :
                    p.Icon.IconUrl),
                GenerateProductKeyElements(p)));
        }

        private static IEnumerable<XElement> GenerateProductKeyElements(Product product)
        {
            // One Key element per key, in list order; KeyCode must be non-null for the same reason
            // as Name.
            return product.Keys.Select(k => new XElement("Key",
                new XAttribute("KeyCode", k.Code),
                new XAttribute("Notes", string.IsNullOrEmpty(k.Notes) ?
                    string.Empty :
                    k.Notes),
                new XAttribute("AllocatedTo", string.IsNullOrEmpty(k.AllocatedTo) ?
                    string.Empty :
                    k.AllocatedTo)
                                                          )
                                     );
        }
        #endregion
    }
	#endregion
}
