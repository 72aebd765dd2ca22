using System;
using System.Collections.Generic;

using ProductKeyManager.DB;

namespace ProductKeyManager.Xml
{
    /// <summary>
    /// Interface for generating Xml to satisfy various needs.
    /// </summary>
    public interface IXmlHandler
    {
        /// <summary>
        /// Implementations that cannot import may leave this null.
        /// </summary>
        IEnumerable<Product> Products { get; }
        /// <summary>
        /// Import Product Keys from xml file & persist across multiple calls to GenerateXml.
        /// </summary>
        void ImportXml(Uri fileUri);
        /// <summary>
        /// Used by the caller to retrieve the Xml after calls to GenerateXml have completed.
        /// </summary>
        string GeneratedXml { get; }
        /// <summary>
        /// Generate Xml of ProductKeys from an IEnumerable of Product
        /// that represents your product keys.
        /// </summary>
        /// <param name="products">IEnumerable of Product objects</param>
        void GenerateXml(IEnumerable<Product> products);
        /// <summary>
        /// Generate Xml from the selection of products.
        /// </summary>
        /// <param name="products">IEnumerable of product objects</param>
        /// <param name="generateStyleSheet">Generate the backing xsl stylesheet</param>
        /// <param name="fileName">The file name for the xml file.</param>
        void GenerateXml(IEnumerable<Product> products, bool generateStyleSheet, string fileName);
    }
}
