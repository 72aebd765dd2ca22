/*
 * Renders a product collection as a WPF XAML Page and reads such a page back into products.
 * GenerateXml builds the page from resource styles, a panel for each product and a hidden
 * TextBlock, then stores the markup in GeneratedXml. The TextBlock's Text holds the whole
 * collection as serialized by ProductKeyManagerXmlHandler. Loading works the other way round. The
 * string and Uri overloads parse into an XDocument with DTDs ignored and no resolver. The
 * XDocument overload pulls the embedded text back out and hands it to ProductKeyManagerXmlHandler
 * to rebuild Products, so the visible controls are never parsed back.
 */
namespace MelmeFen.ProductKeyManager.Xml
{
    using Data;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Controls;
    using System.Xml;
    using System.Xml.Linq;

    public class XamlHandler : IXmlHandler
    {
        /// <summary>
        /// Set only by Load(XDocument). It is null until a load succeeds and null again after a
        /// failed one.
        /// </summary>
        private ProductCollection products;
        /// <summary>
        /// Holds the output of the latest GenerateXml call. GenerateXml leaves Products unchanged.
        /// </summary>
        private string generatedXml;

        public ProductCollection Products
        {
            get
            {
                return this.products;
            }
            private set
            {
                this.products = value;
            }
        }

        public string GeneratedXml
        {
            get { return this.generatedXml; }
        }

        public void Load(Uri fileUri)
        {
            XDocument doc;
            using (XmlReader reader = XmlReader.Create(fileUri.ToString(), CreateReaderSettings()))
            {
                doc = XDocument.Load(reader);
            }

            // The parsed document takes the same extraction path as one passed in directly.
            this.Load(doc);
        }

        public void Load(string xml)
        {
            XDocument doc;
            using (XmlReader reader = XmlReader.Create(new StringReader(xml), CreateReaderSettings()))
            {
                doc = XDocument.Load(reader);
            }

            this.Load(doc);
        }

        public void Load(XDocument xmlDocument)
        {
            // Cleared first so that if the document lacks the expected element or attribute and an
            // exception escapes, Products is null rather than the previous collection.
            this.products = null;

            // In document order, the hidden TextBlock written by GenerateScrollViewer is the final
            // element: it is the last child of the StackPanel inside the ScrollViewer that closes
            // the Page, and it has no children. Last() throws on a document with no elements, and
            // Value throws if the last element has no Text attribute.
            var node = xmlDocument.Descendants().Last();
            string text = node.Attribute("Text").Value;

            // The attribute text is the serialized collection, so the nested handler does the
            // actual parsing.
            ProductKeyManagerXmlHandler xmlHandler = new ProductKeyManagerXmlHandler();
            xmlHandler.Load(text);

            this.Products = xmlHandler.Products;
        }

        public void GenerateXml(ProductCollection productCollection)
        {
            // Same as passing false and an empty file name.
            this.GenerateXml(productCollection, false, string.Empty);
        }

        public void GenerateXml(ProductCollection productCollection, bool generateStyleSheet, string fileName)
        {
            // Default WPF presentation namespace. Every generated element name is qualified with
            // it, and the x prefix is declared on the Page.
            var ns = (XNamespace)"http://schemas.microsoft.com/winfx/2006/xaml/presentation";

            XElement page = new XElement(
                ns + XamlType.Page,
                    new XAttribute(XNamespace.Xmlns + "x", "http://schemas.microsoft.com/winfx/2006/xaml"),
                    GeneratePageResources(ns),
                    GenerateScrollViewer(productCollection, ns));

            // The result is just the page markup. The style-sheet flag and file name are not used.
            this.generatedXml = page.ToString();
        }

        /// <summary>
        /// Shared by both parsing overloads. DTDs are skipped rather than processed or rejected,
        /// and with no resolver set, external resources are not fetched through it.
        /// </summary>
        private static XmlReaderSettings CreateReaderSettings()
        {
            return new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Ignore,
                XmlResolver = null
            };
        }

        private static XElement GenerateScrollViewer(ProductCollection productCollection, XNamespace ns)
        {
            // Serializes the whole collection up front so its text can be embedded in the hidden
            // TextBlock. Load(XDocument) relies on that TextBlock staying the last element of the
            // page.
            ProductKeyManagerXmlHandler xmlHandler = new ProductKeyManagerXmlHandler();

            xmlHandler.GenerateXml(productCollection);

            XElement scrollViewer = new XElement(
                ns + XamlType.ScrollViewer,
                    new XElement(
                        ns + XamlType.StackPanel,
                            GenerateProducts(productCollection, ns),
                    new XElement(
                        ns + XamlType.TextBlock,
                            new XAttribute("Text", xmlHandler.GeneratedXml),
                            new XAttribute("Visibility", "Collapsed"))));

            return scrollViewer;
        }

        private static XElement GeneratePageResources(XNamespace ns)
        {
            XElement pageResources = new XElement(
                ns + XamlType.PageResources,
                    XamlGenerator.GeneratePanelBackgroundStyle(ns),
                    XamlGenerator.GenerateKeyAllocatedLabelStyles(ns));

            return pageResources;
        }

        private static IEnumerable<XElement> GenerateProducts(ProductCollection products, XNamespace ns)
        {
            // The query is deferred and is run when the enclosing XElement constructor enumerates
            // it. An empty collection therefore yields no DockPanels, but the page still gets the
            // hidden TextBlock and still loads back.
            var productElements = from p in products
                                  select new XElement(
                                      ns + XamlType.DockPanel,
                                          GenerateNameStackPanel(ns, p),
                                          GenerateNotesStackPanel(ns, p),
                                          GenerateProductKeysScrollViewer(ns, p));

            return productElements;
        }

        private static XElement GenerateProductKeysScrollViewer(XNamespace ns, Product product)
        {
            // Caps the key list at a height of 150, with scroll bars shown only when the list
            // overflows.
            XElement productKeysElement = new XElement(
                ns + XamlType.ScrollViewer,
                    XamlGenerator.GenerateScrollBarVisiblityAttribute(ScrollBarVisibility.Auto),
                    XamlGenerator.GenerateMaxHeightAttribute(150),
                    new XElement(
                        ns + XamlType.StackPanel,
                            GenerateProductKeys(ns, product)));

            return productKeysElement;
        }

        private static XElement GenerateNotesStackPanel(XNamespace ns, Product product)
        {
            XElement notesElement = new XElement(
                ns + XamlType.StackPanel,
                    XamlGenerator.GenerateOrientationAttribute(Orientation.Horizontal),
                    XamlGenerator.GenerateDockPanelDockAttribute(Dock.Bottom),
                    XamlGenerator.GenerateNotesLabelTextBlock(ns),
                    XamlGenerator.GenerateNotesTextBlock(ns, product.Notes));

            return notesElement;
        }

        private static XElement GenerateNameStackPanel(XNamespace ns, Product product)
        {
            XElement nameElement = new XElement(
                ns + XamlType.StackPanel,
                    XamlGenerator.GenerateOrientationAttribute(Orientation.Horizontal),
                    XamlGenerator.GenerateStyleAttribute("{StaticResource PanelBackground}"),
                    XamlGenerator.GenerateDockPanelDockAttribute(Dock.Top),
                    XamlGenerator.GenerateNameTextBlock(ns, product.Name));

            return nameElement;
        }

        private static IEnumerable<XElement> GenerateProductKeys(XNamespace ns, Product product)
        {
            // Builds one horizontal row per key: a styled "Key: " caption, the code, a styled
            // "Allocated To: " caption and the allocation, each held in a Label's Content.
            var productKeyElements = from k in product.Keys
                                     select new XElement(
                                         ns + XamlType.StackPanel,
                                             XamlGenerator.GenerateOrientationAttribute(Orientation.Horizontal),
                                             new XElement(
                                                 ns + XamlType.Label,
                                                     XamlGenerator.GenerateStyleAttribute("{StaticResource KeyAllocToolBarLabel}"), 
                                                     new XAttribute("Content", "Key: ")),
                                             new XElement(
                                                 ns + XamlType.Label,
                                                     new XAttribute("Content", k.Code)),
                                             new XElement(
                                                 ns + XamlType.Label,
                                                     XamlGenerator.GenerateStyleAttribute("{StaticResource KeyAllocToolBarLabel}"),
                                                     new XAttribute("Content", "Allocated To: ")),
                                             new XElement(
                                                 ns + XamlType.Label,
                                                     new XAttribute("Content", k.AllocatedTo)));

            return productKeyElements;
        }
    }
}
