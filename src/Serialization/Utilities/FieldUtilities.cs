/*
 * Reads and resets field metadata through ArcObjects. getLayerFields and getTableFields turn a
 * layer's or table's fields into an XRField for XML serialization, combining name, alias and type
 * from each IField2 with visibility from the map's field info. resetLayerFieldAliases and
 * resetTableFieldAliases go the other way on the live map: they copy each field's stored alias
 * into the field info the map displays and return how many aliases changed. Errors are shown in a
 * message box instead of thrown.
 */
using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using System.Windows.Forms;
using XRay_ArcMap.Serialization.Classes;

namespace XRay_ArcMap.Serialization.Utilities
{
    public static class FieldUtilities
    {
        public static XRField getLayerFields(ILayer layer)
        {
            // Stays null, and is returned as null, for a layer without field info, a layer with no
            // fields, or any error.
            XRField xFields = null;

            try
            {
                if (layer is ILayerFields)
                {
                    ILayerFields layerFields = (ILayerFields)layer;

                    xFields = new XRField();
                    try
                    {
                        // If the count cannot be read, it is treated as 0, which makes the method
                        // return null.
                        xFields.FieldCount = layerFields.FieldCount;
                    }
                    catch (Exception)
                    {
                        xFields.FieldCount = 0;
                    }

                    if (xFields.FieldCount == 0) { xFields = null; }
                    else if (xFields.FieldCount > 0)
                    {
                        xFields.Classes = new XRFieldClass[layerFields.FieldCount];
                        for (int i = 0; i < layerFields.FieldCount; i++)
                        {
                            XRFieldClass xFieldClass = new XRFieldClass();

                            IFieldInfo xFieldInfo = layerFields.get_FieldInfo(i);
                            IField2 xFld = (IField2)layerFields.get_Field(i);

                            xFieldClass.Name = xFld.Name;
                            // The alias comes from the layer's field info, so it is the name shown
                            // in the map rather than the one stored with the data.
                            xFieldClass.AliasName = xFieldInfo.Alias;
                            xFieldClass.Type = xFld.Type.ToString();
                            // Example: the enum text esriFieldTypeString becomes String.
                            if (xFieldClass.Type.StartsWith("esriFieldType")) { xFieldClass.Type = xFieldClass.Type.Replace("esriFieldType", ""); }
                            xFieldClass.Visible = xFieldInfo.Visible.ToString();

                            xFields.Classes[i] = xFieldClass;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                xFields = null;
            }
            return xFields;
        }

        public static XRField getTableFields(ITable table)
        {
            try
            {
                XRField xFields = new XRField();
                // Read from the table itself; a zero count returns null before any map lookup.
                xFields.FieldCount = table.Fields.FieldCount;

                if (table.Fields.FieldCount == 0) { xFields = null; }
                else if (table.Fields.FieldCount > 0)
                {
                    xFields.Classes = new XRFieldClass[table.Fields.FieldCount];

                    //first we have to obtain the fieldinfo from the map
                    ITableFields tFields = null;
                    // The first map of the document from MapUtilities.getMap is searched for a
                    // standalone table matching this one, because visibility is held in the map's
                    // field info.
                    ESRI.ArcGIS.Carto.IMap xmap = ((IMapDocument)MapUtilities.getMap()).get_Map(0);
                    if (xmap != null)
                    {
                        if (xmap is IStandaloneTableCollection)
                        {
                            IStandaloneTableCollection tColl = (IStandaloneTableCollection)xmap;

                            for (int i = 0; i < tColl.StandaloneTableCount; i++)
                            {
                                IStandaloneTable xTable = tColl.get_StandaloneTable(i);
                                IDataset xDataset = (IDataset)table;
                                // Matches the standalone table's name against the dataset's
                                // BrowseName; the first match wins.
                                if (xTable is ITableFields && xTable.Name == xDataset.BrowseName)
                                {
                                    tFields = (ITableFields)xTable;
                                    break;
                                }
                            }
                        }
                    }


                    for (int i = 0; i < table.Fields.FieldCount; i++)
                    {
                        XRFieldClass xFieldClass = new XRFieldClass();
                        IField2 xfield = (IField2)table.Fields.get_Field(i);

                        xFieldClass.Name = xfield.Name;
                        // This alias is the one stored with the table's field, not the map's.
                        xFieldClass.AliasName = xfield.AliasName;
                        xFieldClass.Type = xfield.Type.ToString();
                        if (xFieldClass.Type.StartsWith("esriFieldType")) { xFieldClass.Type = xFieldClass.Type.Replace("esriFieldType", ""); }

                        // Without a matching standalone table, Visible keeps its empty default.
                        // When one exists, its field info is read at the same index i as the
                        // table's field.
                        if (tFields != null)
                        {
                            IFieldInfo xFieldInfo = tFields.get_FieldInfo(i);
                            xFieldClass.Visible = xFieldInfo.Visible.ToString();
                        }
                        xFields.Classes[i] = xFieldClass;
                    }
                }
                return xFields;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return null;
            }
        }


        public static int resetLayerFieldAliases(ILayer layer)
        {
            int changeCount = 0;
            try
            {
                ITableFields tbflds = null;
                IFields2 xfields2 = null;
                // Aliases are taken from the feature class's own fields, so only feature layers
                // can be reset.
                if (layer is IFeatureLayer2)
                {
                    IFeatureLayer2 xfl = (IFeatureLayer2)layer;
                    xfields2 = (IFields2)xfl.FeatureClass.Fields;
                }
                if (layer is ILayerFields)
                {
                    // A layer implementing ILayerFields is cast to ITableFields to reach field
                    // info that can be written.
                    tbflds = (ITableFields)layer;
                }

                // Both sources are needed; otherwise nothing is changed and 0 is returned.
                if (tbflds != null && xfields2 != null)
                {
                    int numFlds;
                    try { numFlds = tbflds.FieldCount; }
                    catch (Exception)
                    {
                        numFlds = 0;
                    }

                    if (numFlds == 0) { numFlds = 0; }
                    else if (numFlds > 0)
                    {
                        for (int j = 0; j < numFlds; j++)
                        {
                            IFieldInfo3 xFieldInfo = (IFieldInfo3)tbflds.get_FieldInfo(j);
                            // FindField returns -1 when the name is absent, for example a joined
                            // field, which has no alias in the feature class and is skipped.
                            int i = xfields2.FindField(tbflds.get_Field(j).Name);
                            if (i < 0) { continue; }
                            IField2 xfld = (IField2)xfields2.get_Field(i);
                            // Only differing aliases are written and counted, so running it twice
                            // in a row returns 0 the second time.
                            if (xFieldInfo.Alias != xfld.AliasName)
                            {
                                xFieldInfo.Alias = xfld.AliasName;
                                changeCount++;
                            }
                        }
                        bool isValid = layer.Valid;  //needed to refresh the TOC - maybe.
                    }
                }
            }
            catch (Exception Ex)
            {
                // The count reached before the error is still returned, and aliases already
                // written stay changed.
                MessageBox.Show(Ex.Message);
            }
            return changeCount;
        }

        public static int resetTableFieldAliases(IStandaloneTable table)
        {
            int changeCount = 0;
            ITableFields tblFlds = null;
            try
            {
                if (table is ITableFields && table != null)
                {
                    int numFlds;
                    try
                    {
                        tblFlds = (ITableFields)table;
                        numFlds = tblFlds.FieldCount;
                    }
                    catch (Exception)
                    {
                        numFlds = 0;
                    }

                    if (numFlds == 0) { numFlds = 0; }
                    else if (numFlds > 0)
                    {
                        for (int j = 0; j < numFlds; j++)
                        {
                            // Here the alias source is the field from the same ITableFields at
                            // index j, and the target is that index's field info.
                            IField2 xfld = (IField2)tblFlds.get_Field(j);
                            IFieldInfo3 xFieldInfo = (IFieldInfo3)tblFlds.get_FieldInfo(j);
                            if (xFieldInfo.Alias != xfld.AliasName)
                            {
                                xFieldInfo.Alias = xfld.AliasName;
                                changeCount++;
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message);
            }
            return changeCount;
        }

    }
}
