/*
 * Defines how XML is loaded into a ProductCollection through three Load overloads, and how a
 * collection is turned into XML text that is exposed through GeneratedXml.
 */
namespace MelmeFen.ProductKeyManager.Xml
{
    using System;
    using System.Xml.Linq;
    using Data;

    public interface IXmlHandler
    {
        ProductCollection Products { get; }
        string GeneratedXml { get; }

        void Load(Uri fileUri);
        void Load(string xml);
        void Load(XDocument xmlDocument);

        void GenerateXml(ProductCollection productCollection);
        void GenerateXml(ProductCollection productCollection, bool generateStyleSheet, string fileName);
    }
}
