/*
 * Each test copies sample maps from the stubs folder into its own temporary folder, then calls the
 * host's Main in-process with command-line arguments through Run. It then reads back what the
 * add-in produced: the map's XML, an HTML report, the workbook's cell XML, or the map file after
 * Save. Run wraps each call in Closing so that a dialog the add-in opens cannot block the test.
 * Saved, Names and Cell turn those outputs into the values the assertions compare.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using ESRI.ArcGIS.Carto;
using Xunit;

namespace XRay_ArcMap.Tests
{
    /// <summary>
    /// Each test runs the ArcMap stand-in's host on a copy of the sample maps, as a user does, and
    /// reads what the add-in wrote.
    /// </summary>
    public class AddInTests
    {
        /// <summary>
        /// Climbs four folders from the test's output folder to the stubs folder, where Sample.mxd
        /// and Sample2.mxd are kept.
        /// </summary>
        private static readonly string Stubs = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs");
        /// <summary>
        /// Gets a fresh name per instance, and xUnit creates one instance per test, so no two tests
        /// share maps or outputs.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "xray-" + Guid.NewGuid().ToString("N"));

        public AddInTests() { Directory.CreateDirectory(folder); }

        private string CopySample(string name)
        {
            // Tests work on a copy because the add-in writes its outputs next to the map and Save
            // overwrites the map file itself.
            string path = Path.Combine(folder, name);
            File.Copy(Path.Combine(Stubs, name), path);
            return path;
        }

        /// <summary>Runs the action, closing every message box and dialog that the add-in shows meanwhile.</summary>
        private static T Closing<T>(Func<T> action)
        {
            using (Timer timer = new Timer { Interval = 100 })
            {
                // A WinForms timer ticks through the thread's message loop, so it still fires
                // while a modal dialog runs that loop. The forms are copied with ToArray first
                // because closing a form removes it from OpenForms while the loop is running.
                timer.Tick += (s, e) => { foreach (Form form in Application.OpenForms.Cast<Form>().ToArray()) { form.Close(); } };
                timer.Start();
                return action();
            }
        }

        private static int Run(params string[] args)
        {
            // Returns the host's failure count, which is 0 only when every command was known, its
            // class was found and nothing threw.
            return Closing(() => ArcMapHost.Program.Main(args));
        }

        [Fact]
        public void ReportButtonSerializesTheMapNextToIt()
        {
            string map = CopySample("Sample.mxd");
            Assert.Equal(0, Run(map, "Esri_XRay_ArcMap_XRayFull"));

            XElement root = XDocument.Load(Path.ChangeExtension(map, ".xml")).Root;
            Assert.Equal("Sample", (string)root.Attribute("mapname"));
            XElement[] layers = root.Element("Layers").Elements("Layer").ToArray();
            // Layers come first in map order, then standalone tables, which is the order
            // SerializeMap fills its array in.
            Assert.Equal(new[] { "Parcels", "Roads", "owners" }, layers.Select(l => (string)l.Attribute("layername")));
            Assert.Equal(new[] { "Feature Layer", "Feature Layer", "Table" }, layers.Select(l => (string)l.Attribute("layertype")));
            XElement parcels = layers[0];
            Assert.Equal("Polygon", (string)parcels.Attribute("representation"));
            Assert.Equal("parcels", (string)parcels.Attribute("sourcename"));
            Assert.Equal(@"C:\Data\City.gdb", (string)parcels.Attribute("sourcepath"));
            Assert.Equal("Tax parcels", (string)parcels.Attribute("description"));
            Assert.Equal("County GIS", (string)parcels.Attribute("credits"));
            Assert.Equal("True", (string)parcels.Attribute("labels"));
            Assert.Equal("[OWNER]", (string)parcels.Descendants("LabelClass").Single().Attribute("expression"));
            Assert.Equal("False", (string)layers[1].Attribute("labels"));
            // A layer's field shows the map's alias; a table's field shows the data's.
            XElement owner = parcels.Descendants("Field").Single(f => (string)f.Attribute("name") == "OWNER");
            Assert.Equal("Owner", (string)owner.Attribute("aliasnname"));
            Assert.Equal("String", (string)owner.Attribute("type"));
            Assert.Equal("Owner addresses", (string)layers[2].Attribute("description"));
            Assert.Equal(new[] { "True", "True" }, layers[2].Descendants("Field").Select(f => (string)f.Attribute("visible")));
        }

        [Theory]
        [InlineData("Esri_XRay_ArcMap_XRayHtml", "LayerProperties.htm", new[] { "Tax parcels", "OWNER" })]
        [InlineData("Esri_XRay_ArcMap_XRaySourceList", "LayerSources.htm", new[] { @"C:\Data\City.gdb" })]
        [InlineData("Esri_XRay_ArcMap_XRayHtml_Labels", "AnnotationProperties.htm", new[] { "[OWNER]" })]
        [InlineData("Esri_XRay_ArcMap_XRayFull", "LayerPropertiesFull.htm", new[] { "Tax parcels", "OWNER", @"C:\Data\City.gdb", "[OWNER]" })]
        public void ReportButtonWritesItsReportNextToTheMap(string button, string report, string[] shown)
        {
            string map = CopySample("Sample.mxd");
            Assert.Equal(0, Run(map, button));

            string html = File.ReadAllText(Path.Combine(folder, "Sample" + report));
            // Matching whole table cells, such as <td>Tax parcels</td>, keeps a value that appears
            // only inside a longer cell from passing.
            Assert.All(shown, text => Assert.Contains("<td>" + text + "</td>", html));
        }

        /// <summary>The layers and tables of the saved map.</summary>
        private static DataItem[] Saved(string map)
        {
            MapDocumentClass document = new MapDocumentClass();
            document.Open(map);
            Map saved = (Map)document.get_Map(0);
            // Returns layers, then tables, matching the add-in's numbering, so index 0 is Parcels
            // and index 2 is the owners table.
            return saved.Layers.Cast<DataItem>().Concat(saved.Tables).ToArray();
        }

        /// <summary>Each layer's and table's name, credits and description, as the saved map holds them.</summary>
        private static string[] Names(string map)
        {
            // Joins the values with | so one string compares all three; an empty value leaves two
            // bars together, as in owners||Mailing addresses.
            return Saved(map).Select(i => i.Name + "|" + i.Credits + "|" + i.LayerDescription).ToArray();
        }

        private static XElement Cell(XDocument workbook, string name)
        {
            return workbook.Root.Elements("Cell").Single(c => (string)c.Attribute("ref") == name);
        }

        [Fact]
        public void EditNamesWritesARowPerLayerAndTable()
        {
            string map = CopySample("Sample.mxd");
            Assert.Equal(0, Run(map, "Esri_XRay_ArcMap_XRayEditNames"));

            XDocument workbook = XDocument.Load(Path.Combine(folder, "Sample_Properties.xlsx"));
            Assert.Equal(new[] { "Parcels", "Roads", "owners" }, new[] { "A2", "A3", "A4" }.Select(c => Cell(workbook, c).Value));
            // Rows 2 to 4 across columns A to F are 18 cells, so a total of 24 leaves exactly 6
            // others, and a fourth item row would break the count.
            Assert.Equal(24, workbook.Root.Elements("Cell").Count());
            // Each pair of columns holds an old and a new value, and before any edit each new
            // value must equal its old one.
            foreach (string row in new[] { "2", "3", "4" })
            {
                Assert.Equal(Cell(workbook, "A" + row).Value, Cell(workbook, "B" + row).Value);
                Assert.Equal(Cell(workbook, "C" + row).Value, Cell(workbook, "D" + row).Value);
                Assert.Equal(Cell(workbook, "E" + row).Value, Cell(workbook, "F" + row).Value);
            }
        }

        [Fact]
        public void EditNamesWritesEveryRowOfAMapOfMoreThan256Layers()
        {
            string map = CopySample("Sample.mxd");
            XDocument document = XDocument.Load(map);
            XElement roads = document.Root.Elements("FeatureLayer").ElementAt(1);
            // new XElement(roads) makes a deep copy, so each of the 300 copies has Roads' name,
            // properties and fields.
            roads.AddAfterSelf(Enumerable.Range(0, 300).Select(i => new XElement(roads)));
            document.Save(map);
            Assert.Equal(0, Run(map, "Esri_XRay_ArcMap_XRayEditNames"));

            // Parcels, Roads and its 300 copies, then the table: rows 2 to 304.
            XDocument workbook = XDocument.Load(Path.Combine(folder, "Sample_Properties.xlsx"));
            Assert.Equal("owners", Cell(workbook, "A304").Value);
        }

        [Fact]
        public void ApplyNamesSetsTheEditedValuesOnTheMap()
        {
            string map = CopySample("Sample.mxd");
            string[] before = Names(map);
            Run(map, "Esri_XRay_ArcMap_XRayEditNames");
            string excel = Path.Combine(folder, "Sample_Properties.xlsx");
            XDocument workbook = XDocument.Load(excel);
            // B3 is the new name in row 3, which holds Roads, and F4 is the new description in row
            // 4, which holds the owners table.
            Cell(workbook, "B3").Value = "Streets";
            Cell(workbook, "F4").Value = "Mailing addresses";
            workbook.Save(excel);

            Assert.Equal(0, Run(map, "Esri_XRay_ArcMap_XRayApplyNames", "Save"));
            // Only the edited values change: Roads keeps its credits and description, and owners
            // keeps its empty credits.
            Assert.Equal(new[] { before[0], "Streets|City Streets|Street centerlines", "owners||Mailing addresses" }, Names(map));
        }

        [Fact]
        public void ApplyNamesWithoutAWorkbookOrEditsLeavesTheMap()
        {
            string map = CopySample("Sample.mxd");
            string[] before = Names(map);
            // There is no workbook yet, and the failure count is not checked here; only the map's
            // contents must stay the same.
            Run(map, "Esri_XRay_ArcMap_XRayApplyNames", "Save");
            Assert.Equal(before, Names(map));

            // This time the workbook exists but is unedited, so every new value equals its old one
            // and nothing is set.
            Run(map, "Esri_XRay_ArcMap_XRayEditNames", "Esri_XRay_ArcMap_XRayApplyNames", "Save");
            Assert.Equal(before, Names(map));
        }

        [Fact]
        public void DifferencesReportNamesTheLayersThatDiffer()
        {
            string map = CopySample("Sample.mxd"), map2 = CopySample("Sample2.mxd");
            // The host's run closes the dialog; picking Sample2.mxd in it calls CompareMaps.
            Assert.Equal(0, Run(map, "Esri_XRay_ArcMap_XRayDifferences"));
            Closing(() => XRayDifferences.CompareMaps(map2));

            string html = File.ReadAllText(Path.Combine(folder, "SampleDifferences.htm"));
            Assert.Contains("<td>Roads</td>", html);
            Assert.Contains("<td>Streets</td>", html);
            Assert.Contains("<td>parcels_2024</td>", html);
            Assert.DoesNotContain("owners", html);
        }

        [Fact]
        public void SyncAliasesResetsTheAliasesThatDifferFromTheData()
        {
            string map = CopySample("Sample.mxd");
            // After Save, the aliases are read from the map file in item order: 3 fields of
            // Parcels, 2 of Roads and 2 of owners.
            Assert.Equal(0, Run(map, "Esri_XRay_ArcMap_XRaySyncAliases", "Save"));

            // OWNER's alias was "Owner" on the map; every other alias already matched its data.
            Assert.Equal(new[] { "OBJECTID", "Owner Name", "Acres", "OBJECTID", "Street", "OBJECTID", "Address" },
                Saved(map).SelectMany(i => i.Fields).Select(f => f.Alias));
        }

        [Fact]
        public void SyncAliasesSkipsAJoinedFieldAndResetsTheFieldsAfterIt()
        {
            string map = CopySample("Sample.mxd");
            XDocument document = XDocument.Load(map);
            // The joined field goes in second, after OBJECTID, so each later field of the layer
            // sits one place further on than in the data's field list, which skips joined fields.
            document.Root.Element("FeatureLayer").Element("Field").AddAfterSelf(new XElement("Field", new XAttribute("name", "owners.ADDRESS"),
                new XAttribute("alias", "Address"), new XAttribute("layeralias", "Mailing address"), new XAttribute("joined", "true")));
            document.Save(map);
            Assert.Equal(0, Run(map, "Esri_XRay_ArcMap_XRaySyncAliases", "Save"));

            // The joined field keeps its map alias, because the stub's FindField skips joined
            // fields, while OWNER after it is still reset to the data's alias.
            Assert.Equal(new[] { "OBJECTID", "Mailing address", "Owner Name", "Acres" }, Saved(map)[0].Fields.Select(f => f.Alias));
        }

        [Fact]
        public void HelpButtonIsCreatedAndFindsItsPdfNextToTheAddIn()
        {
            Assert.Equal(0, Run(CopySample("Sample.mxd"), "Esri_XRay_ArcMap_XRayHelp"));
            // The PDF is looked for in the xslt folder beside the add-in's assembly, not beside
            // the map.
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(typeof(XRayHelp).Assembly.Location), "xslt", "XRay10Help.pdf")));
        }

        [Fact]
        public void ReportButtonOnAnUnsavedMapWritesNothing()
        {
            string map = CopySample("Sample.mxd");
            string xml = Path.ChangeExtension(map, ".xml");
            Run(map, "Esri_XRay_ArcMap_XRayFull");
            // The first run writes the XML and leaves that map open in MapUtilities; deleting the
            // file makes any second write visible.
            File.Delete(xml);

            // No map given: the document is unsaved, and the earlier one must not be written again.
            Run("Esri_XRay_ArcMap_XRayFull");
            Assert.False(File.Exists(xml));
        }
    }
}
