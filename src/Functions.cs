/*
 * Nine ArcMap toolbar buttons, each a Button subclass whose OnClick drives MapUtilities,
 * ExcelUtilities, FieldUtilities or xslt. Most of them serialize the focus map to XML with
 * MapUtilities.SerializeMap(null). They then derive an output path from MapUtilities.getXmlPath()
 * by dropping the extension and appending a suffix, and hand the XML to an XSLT stylesheet that
 * writes and opens an HTML report. XRayEditNames and XRayApplyNames share static fields: the first
 * writes a spreadsheet of layer names, credits and descriptions, and the second reads that same
 * spreadsheet back and applies the edited rows to the map. XRaySyncAliases works on the live map
 * directly, and XRayHelp opens a bundled PDF.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Desktop.AddIns;
using Button = ESRI.ArcGIS.Desktop.AddIns.Button;

using XRay_ArcMap.Internal;
using XRay_ArcMap.Serialization.Utilities;

namespace XRay_ArcMap
{
    public class XRayApplyNames : Button
    {
        /// <summary>
        /// Copied from XRayEditNames.excelName on each click and only read within OnClick.
        /// </summary>
        string excelName;

        public XRayApplyNames()
        {
        }

        protected override void OnClick()
        {
            // InitializeVars re-serializes the map and recomputes the shared spreadsheet path, so
            // the path read next belongs to the map now open. A false result, from either
            // MapUtilities step, leads to the message below.
            if (XRayEditNames.InitializeVars())
            {
                excelName = XRayEditNames.GetExcelName();
                ExcelUtilities.ApplyNamesSpreadsheet(excelName);
            }
            else { MessageBox.Show("Please save the map before using this tool"); }
        }
        protected override void OnUpdate()
        {
            // Stays disabled until AddInStartupObject.Initialize has stored the host application.
            Enabled = ArcMap.Application != null;
        }
    }

    public class XRayDifferences : Button
    {
        public XRayDifferences()
        {
        }

        protected override void OnClick()
        {
            MapUtilities.InitializeVars();
            // Passing null serializes the current map; CompareMaps later passes a file path to
            // serialize a second document.
            bool rslt = MapUtilities.SerializeMap(null);

            if (rslt == true)
            {
                OpenFileDialog dialog = new OpenFileDialog();
                dialog.Title = "Select a map document to compare with";
                dialog.Filter = "Map documents (*.mxd)|*.mxd";
                // Cancelling the dialog ends the command after the current map's XML has already
                // been written.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    CompareMaps(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// Serializes the second map and writes the differences report next to the current map,
        /// whose XML SerializeMap has written last.
        /// </summary>
        public static bool CompareMaps(string mxd2Name)
        {
            // Read before SerializeMap(mxd2Name), so it names the current map's XML; getXmlPath is
            // read again after that call and passed as the second map's XML.
            FileInfo fi = new FileInfo(MapUtilities.getXmlPath());
            bool rslt = MapUtilities.SerializeMap(mxd2Name);
            if (rslt == true)
            {
                // For C:\maps\city.xml this gives C:\maps\cityDifferences.htm, and the Map1 label
                // passed below becomes city.mxd.
                string htmlName = Path.ChangeExtension(fi.FullName, null) + "Differences.htm";
                rslt = xslt.analyzeDifferences(Path.ChangeExtension(fi.Name, ".mxd"), fi.FullName, Path.GetFileName(mxd2Name),
                    MapUtilities.getXmlPath(), "ArcMapDifferencesHtmlWriter.xsl", htmlName);
            }
            // False if the second serialization failed, or if the transform or the opening of the
            // report failed.
            return rslt;
        }

        protected override void OnUpdate()
        {
        }
    }

    public class XRayEditNames : Button
    {
        /// <summary>
        /// Static so XRayApplyNames can read the paths computed here through GetExcelName and
        /// GetXmlName.
        /// </summary>
        public static string excelName;
        public static string xmlName;

        public XRayEditNames()
        {
        }
        public static string GetExcelName() { return excelName; }
        public static string GetXmlName() { return xmlName; }

        public static bool InitializeVars()
        {
            bool rslt = MapUtilities.InitializeVars();
            if (rslt == true)
            {
                // The XML is written before its path is read, so xmlName points at the freshly
                // serialized map; the paths are still computed if this fails, but rslt carries the
                // failure out.
                rslt = MapUtilities.SerializeMap(null);
                xmlName = MapUtilities.getXmlPath();
                FileInfo fi = new FileInfo(xmlName);
                // Only the extension is replaced: C:\m.xml\a.xml becomes C:\m.xml\a_Properties.xlsx.
                excelName = Path.ChangeExtension(fi.FullName, null) + "_Properties.xlsx";
            }
            return rslt;
        }

        protected override void OnClick()
        {
            bool rslt=InitializeVars();
            if (rslt == true)
            {
                // Builds the workbook from the serialized layer attributes and opens it for
                // editing; the file saved at excelName is what XRayApplyNames reads later.
                rslt = ExcelUtilities.WriteNamesSpreadsheet(xmlName, excelName);
            }
            else { MessageBox.Show("Please save the map before using this tool"); }
        }
        protected override void OnUpdate()
        {
            Enabled = ArcMap.Application != null;
        }
    }

    public class XRayFull : Button
    {
        public XRayFull()
        {
        }

        protected override void OnClick()
        {
            MapUtilities.InitializeVars();
            bool rslt = MapUtilities.SerializeMap(null);

            if (rslt == true)
            {
                // Same steps as XRayHtml with the combined stylesheet; for C:\maps\city.xml the
                // report is C:\maps\cityLayerPropertiesFull.htm.
                string xsltName = "ArcMapComboHtmlWriter.xsl";
                FileInfo fi = new FileInfo(MapUtilities.getXmlPath());
                string htmlName = Path.ChangeExtension(fi.FullName, null) + "LayerPropertiesFull.htm";
                xslt.openHtmlDocument(fi.FullName, xsltName, htmlName);
            }
        }

        protected override void OnUpdate()
        {
        }
    }

    public class XRaySyncAliases : Button
    {
        public XRaySyncAliases()
        {
        }

        protected override void OnClick()
        {
            // Resets the aliases of the live map's layers and standalone tables to their data's.
            IMap map = ArcMap.Document.FocusMap;
            // Sums the aliases changed across all layers and then all standalone tables.
            int changeCount = 0;
            for (int i = 0; i < map.LayerCount; i++)
            {
                // resetLayerFieldAliases returns 0 for any layer that is not both a feature layer
                // and a field-info layer, so such layers count as unchanged.
                changeCount += FieldUtilities.resetLayerFieldAliases(map.get_Layer(i));
            }
            IStandaloneTableCollection tables = (IStandaloneTableCollection)map;
            for (int i = 0; i < tables.StandaloneTableCount; i++)
            {
                changeCount += FieldUtilities.resetTableFieldAliases(tables.get_StandaloneTable(i));
            }
            // The table of contents is only redrawn when some alias actually changed.
            if (changeCount > 0) { MapUtilities.RefreshTOC(); }
            // For example, 1 gives "1 field alias reset" and 0 gives "0 field aliases reset".
            MessageBox.Show(changeCount.ToString() + (changeCount == 1 ? " field alias" : " field aliases") + " reset");
        }

        protected override void OnUpdate()
        {
            Enabled = ArcMap.Application != null;
        }
    }

    public class XRayHelp : Button
    {
        private string xDir = "";

        public XRayHelp()
        {
            // GetThis returns the instance stored by AddInStartupObject.Initialize, so this
            // constructor depends on that having run; before it, GetThis returns null.
            System.Type type = AddInStartupObject.GetThis().GetType();
            Assembly thisAssembly = Assembly.GetAssembly(type);
            // The help PDF sits in the xslt folder beside the add-in assembly, the same folder
            // from which xslt loads its stylesheets.
            xDir = Path.GetDirectoryName(thisAssembly.Location) + "\\xslt\\";
        }

        protected override void OnClick()
        {
            try
            {
                // Starting the PDF path as a process opens it in the application associated with
                // PDF files; any failure, such as a missing file, is shown instead of thrown.
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                System.Diagnostics.ProcessStartInfo pi = new System.Diagnostics.ProcessStartInfo();
                pi.FileName = xDir + "XRay10Help.pdf";
                process.StartInfo = pi;
                process.Start();
            }
            catch (Exception e)
            {
                MessageBox.Show("Error:" + e.Message);
            }
        }

        protected override void OnUpdate()
        {
        }
    }

    public class XRayHtml : Button
    {
        public XRayHtml()
        {
        }

        protected override void OnClick()
        {
            MapUtilities.InitializeVars();
            bool rslt = MapUtilities.SerializeMap(null);

            if (rslt == true)
            {
                // Writes C:\maps\city.xml through ArcMapHtmlWriter.xsl into
                // C:\maps\cityLayerProperties.htm and opens it.
                string xsltName = "ArcMapHtmlWriter.xsl";
                FileInfo fi = new FileInfo(MapUtilities.getXmlPath());
                string htmlName = Path.ChangeExtension(fi.FullName, null) + "LayerProperties.htm";
                xslt.openHtmlDocument(fi.FullName, xsltName, htmlName);
            }
        }

        protected override void OnUpdate()
        {
        }
    }

    public class XRaySourceList : Button
    {
        public XRaySourceList()
        {
        }

        protected override void OnClick()
        {
            MapUtilities.InitializeVars();
            bool rslt = MapUtilities.SerializeMap(null);

            if (rslt == true)
            {
                // Same pattern with the source list stylesheet; for C:\maps\city.xml the report is
                // C:\maps\cityLayerSources.htm.
                string xsltName = "ArcMapSourceListHtmlWriter.xsl";
                FileInfo fi = new FileInfo(MapUtilities.getXmlPath());
                string htmlName = Path.ChangeExtension(fi.FullName, null) + "LayerSources.htm";
                xslt.openHtmlDocument(fi.FullName, xsltName, htmlName);
            }
        }

        protected override void OnUpdate()
        {
        }
    }

    public class XRayHtml_Labels : Button
    {
        public XRayHtml_Labels()
        {
        }

        protected override void OnClick()
        {
            MapUtilities.InitializeVars();
            bool rslt = MapUtilities.SerializeMap(null);

            if (rslt == true)
            {
                // Same pattern with the labels stylesheet; for C:\maps\city.xml the report is
                // C:\maps\cityAnnotationProperties.htm.
                string xsltName = "ArcMapLabelsHtmlWriter.xsl";
                FileInfo fi = new FileInfo(MapUtilities.getXmlPath());
                string htmlName = Path.ChangeExtension(fi.FullName, null) + "AnnotationProperties.htm";
                xslt.openHtmlDocument(fi.FullName, xsltName, htmlName);
            }
        }

        protected override void OnUpdate()
        {
        }
    }
}
