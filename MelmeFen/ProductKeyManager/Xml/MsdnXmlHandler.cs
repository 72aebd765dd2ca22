/*
 * Converts between a ProductCollection and a flat XML layout in which every key is its own
 * Product_Key element carrying its product's Name, Category and Notes. Load takes a string, a URI
 * or an XDocument and rebuilds Products. Elements that share a Name are merged into one product
 * with several keys. GenerateXml walks the collection the other way and stores the text in
 * GeneratedXml. Both results live in instance fields, so each call replaces what the previous one
 * left.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using MelmeFen.ProductKeyManager.Data;
using MelmeFen.ProductKeyManager.Xml;

namespace MelmeFen.ProductKeyManager.Xml
{
	// ********************************************************************
	// MsdnXmlHandler:	This class handles the reading and generation of
	//					Product Key XML in the format offered for download
	//					on MSDN.
	// ********************************************************************
	#region class MsdnXmlHandler : IXmlHandler

	public class MsdnXmlHandler : IXmlHandler
	{
	    #region Constants...
        /// <summary>
        /// Shared by Load and GenerateXml, so the loader finds the elements that GenerateXml
        /// writes.
        /// </summary>
        private const string ProductKeyElementName = "Product_Key";
		#endregion

        #region Fields...
        private ProductCollection products;
        /// <summary>
        /// Set only by GenerateXml and null until it has run.
        /// </summary>
        private string generatedXml;
		#endregion

		#region Public Properties...
        public ProductCollection Products
		{
			get
			{
				return products;
            }
            private set
            {
                products = value;
            }
		}
        public string GeneratedXml
        {
            get { return generatedXml; }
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
            // The URI goes in as a string, which XDocument.Load treats as a file path or URL.
            var xDocument = XDocument.Load(fileUri.ToString());
            Load(xDocument);
        }
        #endregion

        #region Generate XML methods...
        public void GenerateXml(ProductCollection productCollection)
        {
            GenerateXml(productCollection, false, string.Empty);
        }
        public void GenerateXml(ProductCollection productCollection, bool 
                                generateStyleSheet, string fileName)
        {
            // XElement.ToString writes no declaration, so it is built as text and prepended.
            string xml = "<?xml version=\"1.0\" standalone=\"yes\" ?>" + 
                         Environment.NewLine;

		    // The stylesheet instruction needs both the flag and a non-empty name, and its href is
		    // the name plus .xsl: a fileName of keys gives keys.xsl.
		    if (generateStyleSheet && !string.IsNullOrEmpty(fileName))
                xml += "<?xml-stylesheet type=\"text/xsl\" href=\"" +
                       fileName + ".xsl\"?>" + Environment.NewLine;

            var elements = new List<XElement>();
            // Flattens the collection: a product with two keys yields two Product_Key elements
            // that repeat its Name, Category and Notes, while a product with no keys yields none.
            foreach (var product in productCollection)
            {
                foreach (var key in product.Keys)
                {
                    // Name and Key are passed unchanged, and XAttribute rejects a null value, so
                    // both must be set; the optional fields fall back to empty.
                    var element = new XElement(ProductKeyElementName,
                        new XAttribute("Name", product.Name),
                        new XAttribute("Category", string.IsNullOrEmpty(product.Category) ?
                                                   string.Empty :
                                                   product.Category),
                        new XAttribute("Notes", string.IsNullOrEmpty(product.Notes) ?
                                                string.Empty :
                                                product.Notes),
                        new XAttribute("Key", key.Code),
						new XAttribute("AllocatedTo", string.IsNullOrEmpty(key.AllocatedTo) ? 
                                                      string.Empty : 
                                                      key.AllocatedTo));

                    elements.Add(element);
                }
            }
            var xmlDocument = new XElement("Your_Product_Keys", 
                                           elements.ToArray());

            generatedXml = xml + xmlDocument.ToString();
		}
        #endregion
		#endregion

        #region public void Load(XDocument xmlDocument)...
        public void Load(XDocument xmlDocument)
        {
            // Holds the names that already have a product; a later element with one of these names
            // only adds a key.
            var addedProducts = new List<string>();
            Products = new ProductCollection();

            // Descendants matches Product_Key elements at any depth, whatever the root is called.
            var productNodes = xmlDocument.Descendants(ProductKeyElementName);
            foreach (var productNode in productNodes)
            {
                var name = string.Empty;
                var category = string.Empty;
                var notes = string.Empty;
                var key = string.Empty;
                var allocatedTo = string.Empty;

                var keyAttribute = productNode.Attribute("Key");
                if (keyAttribute != null)
                    key = keyAttribute.Value;
                var allocatedToAttribute = productNode.Attribute("AllocatedTo");
                if (allocatedToAttribute != null)
                    allocatedTo = allocatedToAttribute.Value;
				// A missing or empty AllocatedTo becomes Not Allocated, so an empty value written
				// by GenerateXml reads back as that text.
				if (string.IsNullOrEmpty(allocatedTo))
					allocatedTo = "Not Allocated";

                var nameAttribute = productNode.Attribute("Name");
                // An element without a Name is skipped together with its key.
                if (nameAttribute != null)
                {
                    name = nameAttribute.Value;

                    if (addedProducts.Contains(name))
                    {
                        var product = Products.Where(p => p.Name == name).First();
                        if(product !=  null)
                            product.Keys.Add(new ProductKey {Code = key, AllocatedTo = allocatedTo});
                    } else
                    {
                        // Category and Notes come only from the first element for a name; values
                        // on later duplicates are ignored.
                        addedProducts.Add(name);

                        var categoryAttribute = productNode.Attribute("Category");
                        if (categoryAttribute != null)
                            category = categoryAttribute.Value;

                        var notesAttribute = productNode.Attribute("Notes");
                        if (notesAttribute != null)                        
                            notes = notesAttribute.Value;                        

                        var product = new Product { Name = name,  Category = category, Notes = notes };
                        product.Keys.Add(new ProductKey { Code = key, AllocatedTo = allocatedTo });

                        Products.Add(product);
                    }
                }
            }
        }
        #endregion
    }
	#endregion
}
