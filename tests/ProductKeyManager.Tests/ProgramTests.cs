/*
 * Checks the program's XML round trips, stylesheets, search score, LINQ to SQL mapping, user name,
 * icon default and appending file log. xUnit builds one ProgramTests instance per test, so each
 * test gets its own temporary folder, created by the constructor and deleted with its contents by
 * Dispose. Most tests feed on the two sample products. ProgramLogTests sits in the Configuration
 * collection because it replaces the global default log.
 */
using System;
using System.Data.Linq.Mapping;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Xsl;
using ProductKeyManager.DB;
using ProductKeyManager.Utility;
using ProductKeyManager.Xml;
using Xunit;
using ZenvoVel.Logging.Config;
using ZenvoVel.Logging.Logs;

namespace ProductKeyManager.Tests
{
    public class ProgramTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "pkm-" + Guid.NewGuid().ToString("N"));

        public ProgramTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        // Each file gets a name of its own, since Mono may hand back the first read of a URI.
        private string NewFile()
        {
            return Path.Combine(folder, Guid.NewGuid().ToString("N") + ".xml");
        }

        private string Save(string xml)
        {
            string fileName = NewFile();
            XmlHelper.SaveProductKeyXml(false, fileName, xml, string.Empty);
            return fileName;
        }

        /// <summary>
        /// Arguments are read two at a time, code first: "AAA-111", "Jane", "BBB-222", "Not
        /// Allocated" gives two keys.
        /// </summary>
        private static Product NewProduct(string name, string notes, string icon, params string[] codesAndOwners)
        {
            var product = new Product { Name = name, Notes = notes, Icon = icon };
            for (int i = 0; i < codesAndOwners.Length; i += 2)
                product.Keys.Add(new Key { Code = codesAndOwners[i], AllocatedTo = codesAndOwners[i + 1] });
            return product;
        }

        private static Product[] SampleProducts()
        {
            return new[]
            {
                NewProduct("Office", "Home copy", "Icons/Keys.ico", "AAA-111", "Jane", "BBB-222", "Not Allocated"),
                NewProduct("Visio", null, null, "CCC-333", "Joe")
            };
        }

        [Fact]
        public void PkmExportIsImportedBackThroughXmlHelper()
        {
            var export = new ProductKeyManagerXmlHandler();
            export.GenerateXml(SampleProducts());

            IXmlHandler handler = XmlHelper.ImportXml(new Uri(Save(export.GeneratedXml)));

            Assert.IsType<ProductKeyManagerXmlHandler>(handler);
            Product[] products = handler.Products.ToArray();
            Assert.Equal(new[] { "Office", "Visio" }, products.Select(p => p.Name));
            Assert.Equal("Home copy", products[0].Notes);
            Assert.Equal("Icons/Keys.ico", products[0].Icon);
            Assert.Equal(new[] { "AAA-111:Jane", "BBB-222:Not Allocated" }, products[0].Keys.Select(k => k.Code + ":" + k.AllocatedTo));
            // The imported key must point back to the very product instance that lists it, so the
            // association is wired both ways.
            Assert.Same(products[0], products[0].Keys[0].Product);
            Assert.Equal(string.Empty, products[1].Notes);
            Assert.Equal("CCC-333", products[1].Keys.Single().Code);
        }

        [Fact]
        public void MsdnExportIsImportedBackGroupedByName()
        {
            var export = new MsdnXmlHandler();
            export.GenerateXml(SampleProducts());

            IXmlHandler handler = XmlHelper.ImportXml(new Uri(Save(export.GeneratedXml)));

            // The MSDN file has no ProductKeys root, so XmlHelper falls back to MsdnXmlHandler;
            // its keys, one element each, are grouped back into products by name.
            Assert.IsType<MsdnXmlHandler>(handler);
            Product[] products = handler.Products.ToArray();
            Assert.Equal(new[] { "Office", "Visio" }, products.Select(p => p.Name));
            Assert.Equal(new[] { "AAA-111:Jane", "BBB-222:Not Allocated" }, products[0].Keys.Select(k => k.Code + ":" + k.AllocatedTo));
            Assert.Equal("CCC-333:Joe", products[1].Keys.Select(k => k.Code + ":" + k.AllocatedTo).Single());
        }

        [Fact]
        public void MsdnImportReadsAMissingAllocationAsNotAllocatedAndSkipsIncompleteKeys()
        {
            // The second element has no Key attribute; the expected result keeps only the first
            // key and fills its missing AllocatedTo with "Not Allocated".
            string fileName = Save("<Your_Product_Keys><Product_Key Name=\"Project\" Key=\"DDD-444\" /><Product_Key Name=\"Project\" /></Your_Product_Keys>");

            Product product = XmlHelper.ImportXml(new Uri(fileName)).Products.Single();

            Assert.Equal("DDD-444:Not Allocated", product.Keys.Select(k => k.Code + ":" + k.AllocatedTo).Single());
        }

        [Fact]
        public void ImportOfAFileWithoutProductsLeavesProductsNull()
        {
            // An empty ProductKeys root holds no products; whichever handler is returned reports
            // null rather than an empty list.
            IXmlHandler handler = XmlHelper.ImportXml(new Uri(Save("<ProductKeys />")));

            Assert.Null(handler.Products);
        }

        [Fact]
        public void XamlExportShowsNamesAndKeysAndLeavesOutMissingNotes()
        {
            var handler = new XamlHandler();
            handler.GenerateXml(SampleProducts());

            XDocument page = XDocument.Parse(handler.GeneratedXml);
            XNamespace ns = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
            // Casting a missing attribute to string gives null.
            string[] texts = page.Descendants(ns + "TextBlock").Select(t => (string)t.Attribute("Text")).ToArray();
            string[] labels = page.Descendants(ns + "Label").Select(l => (string)l.Attribute("Content")).ToArray();

            // Each product gives its name, a "Notes: " label and a notes block; Visio's notes
            // block carries no Text attribute, hence null.
            Assert.Equal(new[] { "Office", "Notes: ", "Home copy", "Visio", "Notes: ", null }, texts);
            Assert.Contains("AAA-111", labels);
            Assert.Contains("Joe", labels);
        }

        [Fact]
        public void StylesheetIsWrittenOnlyWhenAsked()
        {
            string withSheet = NewFile();
            string withoutSheet = NewFile();
            var handler = new ProductKeyManagerXmlHandler();
            // The file name passed here becomes the href of the stylesheet reference, as
            // "name.xsl".
            handler.GenerateXml(SampleProducts(), true, withSheet);

            XmlHelper.SaveProductKeyXml(true, withSheet, handler.GeneratedXml, "<sheet/>");
            XmlHelper.SaveProductKeyXml(false, withoutSheet, handler.GeneratedXml, "<sheet/>");

            Assert.Contains("href=\"" + withSheet + ".xsl\"", File.ReadAllText(withSheet));
            Assert.Equal("<sheet/>", File.ReadAllText(withSheet + ".xsl"));
            Assert.False(File.Exists(withoutSheet + ".xsl"));
        }

        [Fact]
        public void DefaultStylesheetsTurnTheirExportsIntoHtml()
        {
            Assert.Contains("AAA-111", Transform(new ProductKeyManagerXmlHandler(), Properties.Settings.Default.ProductKeyManagerXmlStylesheet));
            Assert.Contains("AAA-111", Transform(new MsdnXmlHandler(), Properties.Settings.Default.MsdnXmlStyleSheet));
        }

        private static string Transform(IXmlHandler handler, string stylesheet)
        {
            handler.GenerateXml(SampleProducts(), true, "keys.xml");
            // MainWindow cleans the stylesheet up the same way before saving it.
            stylesheet = stylesheet.Replace("\"\"", "\"");
            var transform = new XslCompiledTransform();
            transform.Load(XmlReader.Create(new StringReader(stylesheet)));
            var html = new StringWriter();
            transform.Transform(XmlReader.Create(new StringReader(handler.GeneratedXml)), null, html);

            Assert.Contains("<table", html.ToString());
            Assert.Contains("Office", html.ToString());
            return html.ToString();
        }

        [Fact]
        public void SearchSimilarityScoresTheSearchTermAgainstTheLowerCasedName()
        {
            var product = new Product { Name = "Microsoft OFFICE" };

            // SearchTerm is static, shared by every Product, so setting it changes the score of
            // all products at once.
            Product.SearchTerm = "microsoft office";
            Assert.Equal(1m, product.SearchSimilarity);
            Product.SearchTerm = "office";
            // "office" against "microsoft office" matches 6 of 16 characters, 6/16 = 0.375; the
            // name is lowercased first, which is why the full lowercase term scores 1.
            Assert.Equal(6m / 16m, product.SearchSimilarity);
            Product.SearchTerm = "visio";
            Assert.Equal(0m, product.SearchSimilarity);
        }

        [Fact]
        public void MappingJoinsProductsAndKeys()
        {
            // The model is built from the mapping attributes alone, so no database is needed.
            MetaModel model = new AttributeMappingSource().GetModel(typeof(ProductKeyManagerDataContext));

            MetaType product = model.GetTable(typeof(Product)).RowType;
            MetaType key = model.GetTable(typeof(Key)).RowType;
            Assert.Equal("Key", model.GetTable(typeof(Key)).TableName);
            Assert.True(product.IdentityMembers.Single().IsDbGenerated);
            MetaAssociation keys = product.Associations.Single();
            Assert.True(keys.IsMany);
            // From Product's side the association is one-to-many and joins on Key.ProductId; from
            // Key's side it is the foreign key pointing to Product.Id.
            Assert.Equal("ProductId", keys.OtherKey.Single().Name);
            MetaAssociation owner = key.Associations.Single();
            Assert.True(owner.IsForeignKey);
            Assert.Equal("Id", owner.OtherKey.Single().Name);
        }

        [Fact]
        public void CurrentUserIsTheNameWithoutItsDomain()
        {
            // Without an argument the result must equal the bare user name; with true it only has
            // to end with it.
            Assert.Equal(Environment.UserName, UserInformation.CurrentUser());
            Assert.EndsWith(Environment.UserName, UserInformation.CurrentUser(true));
        }

        [Fact]
        public void NewProductsShowTheGenericIconUntilOneIsChosen()
        {
            // A product with no icon reports the generic application icon; one set explicitly is
            // returned as given.
            Assert.Equal("Icons/Generic_Application.ico", new Product().IconUri.ToString());
            Assert.Equal("Icons/VPN.ico", new Product { Icon = "Icons/VPN.ico" }.IconUri.ToString());
        }
    }

    [Collection("Configuration")]
    public class ProgramLogTests
    {
        [Fact]
        public void ProgramLogIsAppendedAcrossRuns()
        {
            // The log file lies in the shared temp folder under a Guid name and is deleted in
            // finally, whatever the asserts do.
            string logFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "-pkmlog.log");
            try
            {
                // Each pass opens the same file with append true, writes one line and disposes, so
                // the second run must add to the first, not replace it.
                foreach (string run in new[] { "first run", "second run" })
                {
                    // As MainWindow starts its log.
                    Configuration.DefaultLog = new FileLog(logFile, true);
                    Configuration.DefaultLog.WriteLine(run);
                    ((FileLog)Configuration.DefaultLog).Dispose();
                }

                Assert.Equal(new[] { "first run", "second run" }, File.ReadAllLines(logFile));
            }
            finally
            {
                // Restoring the standard-error log keeps the static Configuration from pointing
                // later tests at a deleted file.
                Configuration.DefaultLog = StdErrLog.Instance;
                File.Delete(logFile);
            }
        }
    }
}
