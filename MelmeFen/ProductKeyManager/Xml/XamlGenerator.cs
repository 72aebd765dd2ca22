/*
 * Builds WPF XAML fragments as LINQ to XML elements and attributes, with no shared state: each
 * static call returns new nodes for the caller to attach to its own tree. Small attribute helpers
 * feed the text-block builders. The panel background style nests a Setter whose Setter.Value holds
 * a linear gradient brush. That brush carries a relative transform group and two gradient stops,
 * built by chained calls down to the single transforms and stops.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using MelmeFen.ProductKeyManager.Xml;

namespace MelmeFen.ProductKeyManager.Xml
{
	/// <summary>
	/// Builds XAML fragments as LINQ to XML nodes; callers pass the presentation namespace, and
	/// only the x:Key attributes carry their own namespace.
	/// </summary>
	internal static class XamlGenerator
	{
        #region Common Attribute Generators...
		/// <summary>
		/// The margin text is passed through unchecked, so "4" gives a uniform thickness and any
		/// other string is left for the XAML parser to accept or reject.
		/// </summary>
		internal static XAttribute GenerateMarginAttribute(string margin)
		{
			return new XAttribute("Margin", margin);
		}
        internal static XAttribute GenerateFontWeightAttribute(FontWeight fontWeight)
        {
            // Enum and struct values are stored through their ToString form, so the text must be
            // one the XAML parser accepts.
            return new XAttribute("FontWeight", fontWeight);
        }
        internal static XAttribute GenerateStyleAttribute(string style)
        {
            return new XAttribute("Style", style);
        }
        internal static XAttribute GenerateOrientationAttribute(Orientation orientation)
        {
            return new XAttribute("Orientation", orientation);
        }
        /// <summary>
        /// Only the vertical scroll bar property is set; the horizontal one keeps its default.
        /// </summary>
        internal static XAttribute GenerateScrollBarVisiblityAttribute(ScrollBarVisibility visibility)
        {
            return new XAttribute("VerticalScrollBarVisibility", visibility);
        }
        /// <summary>
        /// XAttribute writes a decimal through XmlConvert, so 200.5m becomes "200.5" whatever the
        /// current culture, which keeps the number readable by the XAML parser; the transform
        /// builders below rely on the same conversion.
        /// </summary>
        internal static XAttribute GenerateMaxHeightAttribute(decimal maxHeight)
        {
            return new XAttribute("MaxHeight", maxHeight);
        }
        internal static XAttribute GenerateDockPanelDockAttribute(Dock dockLocation)
        {
            // The attached property name goes in with a dot and no namespace prefix, the way XAML
            // writes it.
            return new XAttribute("DockPanel.Dock", dockLocation);
        }
        #endregion

        #region Style Definitions...
        /// <summary>
        /// Produces a keyed Label style that makes label text SemiBold, for lookup as a resource
        /// named KeyAllocToolBarLabel.
        /// </summary>
        internal static XElement GenerateKeyAllocatedLabelStyles(XNamespace ns)
        {
            // x:Key is given in expanded form, so the serializer declares a prefix for that
            // namespace unless an ancestor already maps it, while "{x:Type Label}" is plain text
            // that only resolves where x is mapped when the XAML is parsed.
            XElement style = new XElement(ns + "Style",
                    new XAttribute("{http://schemas.microsoft.com/winfx/2006/xaml}Key",
                                    "KeyAllocToolBarLabel"),
                                    new XAttribute("TargetType", "{x:Type Label}"),
                                    new XElement(ns +
                                                 "Setter",
                                                 new XAttribute("Property",
                                                                "FontWeight"),
                                                 new XAttribute("Value",
                                                                "SemiBold")));

            return style;
        }
        /// <summary>
        /// Example: x = -0.5m and y = -0.5m give a TranslateTransform element with X="-0.5" and
        /// Y="-0.5".
        /// </summary>
        internal static XElement GenerateTranslateTransform(XNamespace ns, 
                                                            decimal x, 
                                                            decimal y)
        {
            return new XElement(ns + "TranslateTransform", 
                                new XAttribute("X", x),
                                new XAttribute("Y", y));
        }
        internal static XElement GenerateRotateTransform(XNamespace ns,
                                                         decimal angle)
        {
            return new XElement(ns + "RotateTransform",
                                new XAttribute("Angle", angle));
        }
        internal static XElement GenerateSkewTransform(XNamespace ns,
                                                       decimal angleX,
                                                       decimal angleY)
        {
            return new XElement(ns + "SkewTransform",
                                new XAttribute("AngleX", angleX),
                                new XAttribute("AngleY", angleY));
        }
        internal static XElement GenerateScaleTransform(XNamespace ns,
                                                        decimal scaleX,
                                                        decimal scaleY)
        {
            return new XElement(ns + "ScaleTransform",
                                new XAttribute("ScaleX", scaleX),
                                new XAttribute("ScaleY", scaleY));
        }
        /// <summary>
        /// Produces a keyed Panel style whose Background is the gradient built by
        /// GenerateLinearGradientBrush, running horizontally along the middle from the left edge to
        /// the right edge.
        /// </summary>
        internal static XElement GeneratePanelBackgroundStyle(XNamespace ns)
        {
            // Background needs a brush object rather than a string, so the Setter's value goes in
            // a Setter.Value property element instead of a Value attribute.
            XElement style = new XElement(ns + "Style",
                    new XAttribute("{http://schemas.microsoft.com/winfx/2006/xaml}Key",
                                    "PanelBackground"),
                                    new XAttribute("TargetType", "{x:Type Panel}"),
                                    new XElement(ns +
                                                 "Setter",
                                                 new XAttribute("Property",
                                                                "Background"),
                                                 new XElement(ns + "Setter.Value",
                                                              GenerateLinearGradientBrush(ns, "0,0.5", "1,0.5"))));

            return style;
        }

        internal static XElement GenerateLinearGradientBrush(XNamespace ns, string startPoint, string endPoint)
        {
            // Start and end points are relative to the panel's bounds, so "0,0.5" to "1,0.5" is a
            // left-to-right line at half height.
            return new XElement(ns + "LinearGradientBrush", new XAttribute("StartPoint", startPoint), new XAttribute("EndPoint", endPoint), GenerateLinearGradientBrushRelativeTransform(ns), GenerateLinearGradientBrushGradientStops(ns));            
        }

        internal static XElement GenerateLinearGradientBrushRelativeTransform(XNamespace ns)
        {
            return new XElement(ns + "LinearGradientBrush.RelativeTransform",
                                GenerateTransformGroup(ns));
        }

        internal static XElement GenerateLinearGradientBrushGradientStops(XNamespace ns)
        {
            // With Silver at 0 and White at 1.5, the end point at offset 1 lies two thirds of the
            // way from Silver to White, so the right edge stays light grey rather than pure white.
            return new XElement(ns + "LinearGradientBrush.GradientStops",
                                GenerateGradientStop(ns, Colors.Silver, 0.0m),
                                GenerateGradientStop(ns, Colors.White, 1.5m));
        }

        internal static XElement GenerateGradientStop(XNamespace ns, Color color, decimal offset)
        {
            // The Color struct is written through its ToString form, a hex string with alpha
            // first, such as "#FFC0C0C0" for Silver.
            return new XElement(ns + "GradientStop", new XAttribute("Color", color), new XAttribute("Offset", offset));
        }

        /// <summary>
        /// RelativeTransform works in the brush's 0-to-1 box, so the first -0.5 translate and the
        /// later +0.5 translate make the scale, skew and rotate act around the centre; the last
        /// translate of -35.9,-45.95 moves the gradient by many box widths and heights.
        /// </summary>
        internal static XElement GenerateTransformGroup(XNamespace ns)
        {
            // The group applies translate, scale, skew, rotate and then two more translates, in
            // that order; Rotate takes degrees, so 0.81 is a slight tilt, and reordering the
            // children changes the result.
            return new XElement(ns + "TransformGroup", GenerateTranslateTransform(ns, -0.5m, -0.5m), GenerateScaleTransform(ns, 1.0m, 1.0m), GenerateSkewTransform(ns, 0, 0), GenerateRotateTransform(ns, 0.81m), GenerateTranslateTransform(ns, 0.5m, 0.5m), GenerateTranslateTransform(ns, -35.9m, -45.95m));
        }
        #endregion

        #region Common Elements...
        /// <summary>
        /// The name is written unchanged, and XAttribute throws on a null value, so callers must
        /// not pass null here, unlike the notes text below.
        /// </summary>
        internal static XElement GenerateNameTextBlock(XNamespace ns, string name)
        {
            return new XElement(ns + "TextBlock",
                                GenerateFontWeightAttribute(FontWeights.SemiBold),
                                GenerateMarginAttribute("4"),
                                new XAttribute("Text", name));
        }
        internal static XElement GenerateNotesLabelTextBlock(XNamespace ns)
        {
            // The label text has a trailing space, so a notes text block placed beside it does not
            // touch the word.
            return new XElement(ns + "TextBlock",
                                GenerateFontWeightAttribute(FontWeights.SemiBold),
                                GenerateMarginAttribute("4"),
                                new XAttribute("Text", "Notes: "));
        }
        internal static XElement GenerateNotesTextBlock(XNamespace ns, string notes)
        {
            // A null note becomes an empty string because XAttribute rejects a null value; an
            // empty note yields an element with Text="".
            return new XElement(ns + "TextBlock",
                                GenerateMarginAttribute("4"),
                                new XAttribute("Text", string.IsNullOrEmpty(notes) ? string.Empty : notes));
        }
        #endregion
	}
}
