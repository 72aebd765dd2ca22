/*
 * Holds the element names for the generated XAML, which are used as local names under the
 * presentation namespace. Entries containing a dot are property-element names, built by appending
 * the property name to the owner type. For example, DockPanelDock becomes "DockPanel.Dock" and
 * PageResources becomes "Page.Resources", following XAML's Owner.Property syntax.
 */
namespace MelmeFen.ProductKeyManager.Xml
{
    internal static class XamlType
    {
        public const string DockPanel = "DockPanel";
        public const string DockPanelDock = DockPanel + ".Dock";
        public const string Label = "Label";
        public const string LinearGradientBrush = "LinearGradientBrush";
        public const string LinearGradientBrushGradientStops = LinearGradientBrush + ".GradientStops";
        public const string LinearGradientBrushRelativeTransform = LinearGradientBrush + ".RelativeTransform";
        public const string GradientStop = "GradientStop";
        public const string Page = "Page";
        public const string PageResources = Page + ".Resources";
        public const string RotateTransform = "RotateTransform";
        public const string ScaleTransform = "ScaleTransform";
        public const string ScrollViewer = "ScrollViewer";
        public const string SkewTransform = "SkewTransform";
        public const string StackPanel = "StackPanel";
        public const string Style = "Style";
        public const string TextBlock = "TextBlock";
        public const string TransformGroup = "TransformGroup";
        public const string TranslateTransform = "TranslateTransform";
    }
}
