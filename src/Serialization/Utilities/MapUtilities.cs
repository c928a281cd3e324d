using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using XRay_ArcMap.Serialization.Classes;

namespace XRay_ArcMap.Serialization.Utilities
{
    /// <summary>
    /// Serializes the saved copy of a map document to XML next to it, and reaches the live map for
    /// changes, the table of contents and messages.
    /// </summary>
    public static class MapUtilities
    {
        private static IMapDocument _mapDoc;
        private static string _mxdPath;

        /// <summary>
        /// The current document's path is the last of the application's templates. Returns false,
        /// and forgets any earlier document, when that is not an .mxd: the map was never saved.
        /// </summary>
        public static bool InitializeVars()
        {
            ITemplates templates = ArcMap.Application.Templates;
            string path = templates.get_Item(templates.Count - 1);
            if (!path.EndsWith(".mxd", StringComparison.OrdinalIgnoreCase))
            {
                _mapDoc = null;
                return false;
            }
            openMap(path);
            return true;
        }

        private static void openMap(string path)
        {
            _mapDoc = new MapDocumentClass();
            _mapDoc.Open(path);
            _mxdPath = path;
        }

        public static IMapDocument getMap() { return _mapDoc; }

        public static string getXmlPath() { return Path.ChangeExtension(_mxdPath, ".xml"); }

        /// <summary>
        /// Writes the XML of the document that InitializeVars opened, or, when mxdPath is given, of
        /// that document, which then becomes the one that getMap and getXmlPath answer for.
        /// Returns false when there is no document or writing fails.
        /// </summary>
        public static bool SerializeMap(string mxdPath)
        {
            try
            {
                if (mxdPath != null) { openMap(mxdPath); }
                if (_mapDoc == null) { return false; }

                IMap map = _mapDoc.get_Map(0);
                IStandaloneTableCollection tables = (IStandaloneTableCollection)map;
                XRMap xMap = new XRMap();
                xMap.MapName = Path.GetFileNameWithoutExtension(_mxdPath);
                xMap.MapPath = _mxdPath;
                xMap.Layers = new XRLayer[map.LayerCount + tables.StandaloneTableCount];
                for (int i = 0; i < map.LayerCount; i++)
                {
                    xMap.Layers[i] = getLayerDefinition(map.get_Layer(i));
                }
                for (int i = 0; i < tables.StandaloneTableCount; i++)
                {
                    xMap.Layers[map.LayerCount + i] = TableUtilities.getTableDefinition((ITable)tables.get_StandaloneTable(i));
                }

                using (StreamWriter writer = new StreamWriter(getXmlPath()))
                {
                    new XmlSerializer(typeof(XRMap)).Serialize(writer, xMap);
                }
                return true;
            }
            catch (Exception e)
            {
                showMessageBox("Error writing the map's XML: " + e.Message);
                return false;
            }
        }

        private static XRLayer getLayerDefinition(ILayer layer)
        {
            XRLayer xLayer = new XRLayer();
            xLayer.LayerName = layer.Name;
            xLayer.LayerType = "Layer";

            if (layer is IFeatureLayer2)
            {
                IFeatureClass featureClass = ((IFeatureLayer2)layer).FeatureClass;
                xLayer.LayerType = "Feature Layer";
                // Strips the enum prefix, so "esriGeometryPolygon" becomes "Polygon".
                xLayer.Representation = featureClass.ShapeType.ToString().Replace("esriGeometry", "");
                IDataset ds = (IDataset)featureClass;
                xLayer.SourceName = ds.Name;
                xLayer.SourcePath = ds.Workspace.PathName;
            }

            if (layer is ILayerGeneralProperties)
            {
                ILayerGeneralProperties xGenProps = (ILayerGeneralProperties)layer;
                xLayer.Description = xGenProps.LayerDescription;
                xLayer.Credits = xGenProps.Credits;
            }

            if (layer is IGeoFeatureLayer)
            {
                IGeoFeatureLayer geoLayer = (IGeoFeatureLayer)layer;
                xLayer.Labels = geoLayer.DisplayAnnotation.ToString();
                IAnnotateLayerPropertiesCollection annotations = geoLayer.AnnotationProperties;
                xLayer.LabelClasses = new XRLabelClass[annotations.Count];
                for (int i = 0; i < annotations.Count; i++)
                {
                    IAnnotateLayerProperties annotation;
                    annotations.QueryItem(i, out annotation);
                    xLayer.LabelClasses[i] = new XRLabelClass();
                    xLayer.LabelClasses[i].Name = annotation.Class;
                    xLayer.LabelClasses[i].Expression = ((ILabelEngineLayerProperties)annotation).Expression;
                }
            }

            xLayer.Fields = FieldUtilities.getLayerFields(layer);
            return xLayer;
        }

        /// <summary>
        /// Sets the values that differ from the old ones on the n-th item of the live map, counted
        /// from 1 as in the serialized XML: its layers, then its standalone tables. Returns false
        /// when there is no such item.
        /// </summary>
        public static bool changeLayerValues(int n, string oldName, string newName, string oldCredits, string newCredits, string oldDescription, string newDescription)
        {
            IMap map = ArcMap.Document.FocusMap;
            IStandaloneTableCollection tables = (IStandaloneTableCollection)map;
            object item;
            if (n >= 1 && n <= map.LayerCount) { item = map.get_Layer(n - 1); }
            else if (n > map.LayerCount && n <= map.LayerCount + tables.StandaloneTableCount) { item = tables.get_StandaloneTable(n - 1 - map.LayerCount); }
            else { return false; }

            if (newName != oldName)
            {
                if (item is ILayer) { ((ILayer)item).Name = newName; }
                else { ((IStandaloneTable)item).Name = newName; }
            }
            ILayerGeneralProperties xGenProps = (ILayerGeneralProperties)item;
            if (newCredits != oldCredits) { xGenProps.Credits = newCredits; }
            if (newDescription != oldDescription) { xGenProps.LayerDescription = newDescription; }
            return true;
        }

        public static void RefreshTOC()
        {
            ArcMap.Document.UpdateContents();
        }

        public static void setMessage(string message)
        {
            ArcMap.Application.StatusBar.set_Message(0, message);
        }

        public static void showMessageBox(string message)
        {
            MessageBox.Show(message);
        }

        public static void pleaseWait()
        {
            Cursor.Current = Cursors.WaitCursor;
        }

        public static void endWait()
        {
            Cursor.Current = Cursors.Default;
        }
    }
}
