/*
 * Builds a standalone XAML Page as a string from a set of products. Each product becomes a
 * DockPanel with its name in a gradient header, its notes at the bottom, and a scrolling list of
 * key code and allocation labels in between. Two styles placed in Page.Resources supply the
 * gradient background and the bold captions. The page elements refer to these styles by their
 * x:Key names. The result stays in GeneratedXml until the next generation, and ImportXml only
 * clears Products.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using Microsoft.Win32;

using System.Windows;

using ProductKeyManager.DB;

namespace ProductKeyManager.Xml
{
    /// <summary>
    /// Create a XamlHandler that feeds a XamlExporter
    /// </summary>
    public class XamlHandler : IXmlHandler
    {
        /// <summary>
        /// Only ImportXml assigns this field, and it sets it to null.
        /// </summary>
        private IEnumerable<Product> _Products;
        /// <summary>
        /// Holds the last generated page. It is null until GenerateXml has run and is replaced on
        /// each run.
        /// </summary>
        private string _GeneratedXml;

        #region Interface Members
        public IEnumerable<Product> Products
        {
            get { return _Products; }
        }

        /// <summary>
        /// Clears the imported products; importing from xml is not supported by this handler.
        /// </summary>
        /// <param name="fileUri">Xml file Url</param>
        public void ImportXml(Uri fileUri)
        {
            // Ignores fileUri and sets Products to null.
            _Products = null;
        }

        /// <summary>
        /// Retrieve the generated Xml
        /// </summary>
        public string GeneratedXml
        {
            get { return _GeneratedXml; }
        }

        /// <summary>
        /// Generate Xml based upon a set of products
        /// </summary>
        /// <param name="products"></param>
        public void GenerateXml(IEnumerable<Product> products)
        {
            // Delegates with generateStyleSheet false and an empty file name.
            GenerateXml(products, false, string.Empty);
        }


        /// <summary>
        /// Generate a Xaml page from the set of products.
        /// </summary>
        /// <param name="products"></param>
        /// <param name="generateStyleSheet"></param>
        /// <param name="fileName"></param>
        public void GenerateXml(IEnumerable<Product> products, bool generateStyleSheet, string fileName)
        {
            // The default namespace for every element, so elements serialize without a prefix. The
            // x namespace is declared separately on the root so that x:Key and x:Type resolve.
            XNamespace pageNs = "http://schemas.microsoft.com/winfx/2006/xaml/presentation"; // Page.Resources & ResourceDictionary

            // The LINQ queries are enumerated while the XElement tree is constructed, so products
            // and each product's Keys are read here, not later. LINQ to XML skips null content. A
            // null Name, Notes, Code or AllocatedTo therefore leaves that element without the
            // attribute rather than with an empty one. An empty products sequence yields a page
            // with only the resources and an empty StackPanel. Example: one product with two keys
            // gives one DockPanel holding a header, a notes row, and a ScrollViewer with two rows
            // of four Labels each.
            XElement pageElement = new XElement(pageNs + "Page",
                  new XAttribute(XNamespace.Xmlns + "x", "http://schemas.microsoft.com/winfx/2006/xaml"),
                    new XElement(pageNs + "Page.Resources",
                        PanelBackgroundStyle(pageNs),
                        KeyAllocatedLabelStyles(pageNs)
                    ),
                    new XElement(pageNs + "ScrollViewer", 
                        new XElement(pageNs + "StackPanel",
                            from p in products
                            select new XElement(pageNs + "DockPanel",
                                    new XElement(pageNs + "StackPanel",
                                        new XAttribute("Orientation", "Horizontal"),
                                        new XAttribute("Style", "{StaticResource PanelBackground}"),
                                        new XAttribute("DockPanel.Dock", "Top"),
                                        new XElement(pageNs + "TextBlock",
                                            new XAttribute("FontWeight", "SemiBold"),
                                            new XAttribute("Margin", "4"),
                                            p.Name == null ? null : new XAttribute("Text", p.Name)
                                        )
                                    ),
                                    new XElement(pageNs + "StackPanel",
                                        new XAttribute("Orientation", "Horizontal"),
                                        new XAttribute("DockPanel.Dock", "Bottom"),
                                        new XElement(pageNs + "TextBlock",
                                            new XAttribute("FontWeight", "SemiBold"),
                                            new XAttribute("Margin", "4"),
                                            new XAttribute("Text", "Notes: ")
                                        ),

                                        new XElement(pageNs + "TextBlock",
                                            new XAttribute("Margin", "4"),
                                            p.Notes == null ? null : new XAttribute("Text", p.Notes)
                                        )
                                    ),
                                    new XElement(pageNs + "ScrollViewer",
                                        new XAttribute("VerticalScrollBarVisibility", "Auto"),
                                        new XAttribute("MaxHeight", "150"),
                                        new XElement(pageNs + "StackPanel",
                                            from k in p.Keys
                                            select new XElement(pageNs + "StackPanel",
                                                    new XAttribute("Orientation", "Horizontal"),
                                                    new XElement(pageNs + "Label",
                                                        new XAttribute("Style", "{StaticResource KeyAllocToolBarLabel}"),
                                                        new XAttribute("Content", "Key: ")
                                                    ),
                                                    new XElement(pageNs + "Label",
                                                        k.Code == null ? null : new XAttribute("Content", k.Code)
                                                    ),
                                                    new XElement(pageNs + "Label",
                                                        new XAttribute("Style", "{StaticResource KeyAllocToolBarLabel}"),
                                                        new XAttribute("Content", "Allocated To: ")
                                                    ),
                                                    new XElement(pageNs + "Label",
                                                        k.AllocatedTo == null ? null : new XAttribute("Content", k.AllocatedTo)
                                                    )
                                            )
                                        )                                        
                                    )
                            )                            
                        )
                    )
            );

            // XElement.ToString writes indented markup without an XML declaration.
            this._GeneratedXml = pageElement.ToString();
        }

        /// <summary>
        /// Create Silver to White LinearGradient Brush for use as StackPanel background in Xaml rendering
        /// </summary>
        /// <param name="ns"></param>
        /// <returns></returns>
        private static XElement PanelBackgroundStyle(XNamespace ns)
        {
            // The x:Key attribute is given in expanded-name form using the XAML namespace. Because
            // the root declares that namespace with prefix x, it serializes as x:Key. TargetType
            // Panel lets the style apply to the StackPanel headers that reference it. The brush
            // runs from Silver to White, and its transforms and stop offsets are written out as
            // literal attribute strings.
            XElement xElement = new XElement(ns + "Style",
                    new XAttribute("{http://schemas.microsoft.com/winfx/2006/xaml}Key", "PanelBackground"),
                    new XAttribute("TargetType", "{x:Type Panel}"),
                        new XElement(ns + "Setter",
                            new XAttribute("Property", "Background"),
                            new XElement(ns + "Setter.Value",
                                new XElement(ns + "LinearGradientBrush",
                                    new XAttribute("StartPoint", "0,0.5"),
                                    new XAttribute("EndPoint", "1,0.5"),
                                    new XElement(ns + "LinearGradientBrush.RelativeTransform",
                                        new XElement(ns + "TransformGroup",
                                            new XElement(ns + "TranslateTransform",
                                                new XAttribute("X", "-0.5"),
                                                new XAttribute("Y", "-0.5")
                                            ),
                                            new XElement(ns + "ScaleTransform",
                                                new XAttribute("ScaleX", "1"),
                                                new XAttribute("ScaleY", "1")
                                            ),
                                            new XElement(ns + "SkewTransform",
                                                new XAttribute("AngleX", "0"),
                                                new XAttribute("AngleY", "0")
                                            ),
                                            new XElement(ns + "RotateTransform",
                                                new XAttribute("Angle", "90.0172795589426")
                                            ),
                                            new XElement(ns + "TranslateTransform",
                                                new XAttribute("X", "0.5"),
                                                new XAttribute("Y", "0.5")
                                            ),
                                            new XElement(ns + "TranslateTransform",
                                                new XAttribute("X", "-0.0015136743804197244"),
                                                new XAttribute("Y", "-0.19736842105263153")
                                            )
                                        )
                                    ),
                                    new XElement(ns + "LinearGradientBrush.GradientStops",
                                        new XElement(ns + "GradientStop",
                                            new XAttribute("Color", "Silver"),
                                            new XAttribute("Offset", "0.0")
                                        ),
                                        new XElement(ns + "GradientStop",
                                            new XAttribute("Color", "White"),
                                            new XAttribute("Offset", "1.5")
                                        )
                                    )
                                )
                            )                         
                        )
            );

            return xElement;
        }

        /// <summary>
        /// The bold style for the fixed "Key: " and "Allocated To: " captions. Its key must match
        /// the StaticResource references in GenerateXml.
        /// </summary>
        private static XElement KeyAllocatedLabelStyles(XNamespace ns)
        {
            XElement xElement = new XElement(ns + "Style",
                    new XAttribute("{http://schemas.microsoft.com/winfx/2006/xaml}Key", "KeyAllocToolBarLabel"),
                    new XAttribute("TargetType", "{x:Type Label}"),
                        new XElement(ns + "Setter",
                            new XAttribute("Property", "FontWeight"),
                            new XAttribute("Value", "SemiBold")
                        )
            );

            return xElement;
        }

        #endregion
    }
}
