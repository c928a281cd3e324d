/*
 * Builds the XRLayer record that the serialized map uses for a standalone table. Type and
 * representation are fixed to Table; the name, source name and workspace path come from the
 * dataset; a description is added when the table carries layer properties; and the field list
 * comes from FieldUtilities.getTableFields.
 */
using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using XRay_ArcMap.Serialization.Classes;

namespace XRay_ArcMap.Serialization.Utilities
{
    public static class TableUtilities
    {

        public static XRLayer getTableDefinition(ITable table)
        {
            // A null table yields a placeholder whose layer and source names are Broken Data
            // Source, so the entry still appears in the output.
            if (table == null)
            {
                XRLayer emptyLayer = new XRLayer();
                emptyLayer.LayerType = "Table";
                emptyLayer.Representation = "Table";
                if (table is ILayer) { emptyLayer.LayerName = ((ILayer)table).Name; }
                else { emptyLayer.LayerName = "Broken Data Source"; }
                emptyLayer.SourceName = "Broken Data Source";
                return emptyLayer;
            }

            try
            {
                XRLayer xTableDef = new XRLayer();
                xTableDef.LayerType = "Table";
                xTableDef.Representation = "Table";

                // Only set when the object exposes layer properties; otherwise Description keeps
                // XRLayer's default.
                if (table is ILayerGeneralProperties)
                {
                    ILayerGeneralProperties xGenProps = (ILayerGeneralProperties)table;
                    xTableDef.Description = xGenProps.LayerDescription;
                }

                if (table is IDataset)
                {
                    IDataset ds = (IDataset)table;
                    xTableDef.SourceName = ds.Name;
                    xTableDef.LayerName = ds.Name;
                    xTableDef.SourcePath = ds.Workspace.PathName;
                }

                // Can be null, since getTableFields returns null for a table with no fields or on
                // error.
                xTableDef.Fields = FieldUtilities.getTableFields(table);

                return xTableDef;
            }
            catch (Exception e)
            {
                // On error the message is shown and null is returned, unlike the placeholder
                // returned for a null table.
                System.Windows.Forms.MessageBox.Show(e.Message);
                return null;
            }
        }
    }
}
