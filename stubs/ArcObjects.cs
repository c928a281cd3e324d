// ArcMap stand-in: the ArcObjects (ESRI.ArcGIS.*) types, with only the members that the add-in and
// the host call. A map document is an XML file, read and written with XmlSerializer, holding one map
// of feature layers and standalone tables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.esriSystem
{
    public interface UID { object Value { get; set; } }

    public class UIDClass : UID { public object Value { get; set; } }
}

namespace ESRI.ArcGIS.Desktop.AddIns
{
    public abstract class Button
    {
        public Button() { Enabled = true; }

        public bool Enabled { get; set; }

        protected virtual void OnClick() { }
        protected virtual void OnUpdate() { }

        // The host's calls: before a click, then the click itself.
        public void Update() { OnUpdate(); }
        public void Click() { OnClick(); }
    }

    /// <summary>The add-in's startup object, which the host creates and hands the application.</summary>
    public abstract class AddInEntryPoint
    {
        protected abstract bool Initialize(object hook);

        public bool Load(object hook) { return Initialize(hook); }
    }
}

namespace ESRI.ArcGIS.Framework
{
    public interface IDocument { }

    public interface ITemplates
    {
        int Count { get; }
        string get_Item(int index);
    }

    public interface IStatusBar { void set_Message(int pane, string message); }

    public interface IApplication
    {
        IDocument Document { get; }
        ITemplates Templates { get; }
        IStatusBar StatusBar { get; }
    }
}

namespace ESRI.ArcGIS.ArcMapUI
{
    public interface IMxDocument : ESRI.ArcGIS.Framework.IDocument
    {
        IMap FocusMap { get; }
        void UpdateContents();
    }
}

namespace ESRI.ArcGIS.Geometry
{
    public enum esriGeometryType { esriGeometryPoint, esriGeometryPolyline, esriGeometryPolygon }
}

namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriFieldType
    {
        esriFieldTypeSmallInteger, esriFieldTypeInteger, esriFieldTypeSingle, esriFieldTypeDouble,
        esriFieldTypeString, esriFieldTypeDate, esriFieldTypeOID, esriFieldTypeGeometry
    }

    public interface IField
    {
        string Name { get; }
        string AliasName { get; }
        esriFieldType Type { get; }
    }

    public interface IField2 : IField { }

    public interface IFields
    {
        int FieldCount { get; }
        IField get_Field(int index);
    }

    public interface IFields2 : IFields { int FindField(string name); }

    public interface IFieldInfo
    {
        string Alias { get; set; }
        bool Visible { get; }
    }

    public interface IFieldInfo3 : IFieldInfo { }

    public interface ITableFields
    {
        int FieldCount { get; }
        IField get_Field(int index);
        IFieldInfo get_FieldInfo(int index);
    }

    public interface ITable { IFields Fields { get; } }

    public interface IWorkspace { string PathName { get; } }

    public interface IDataset
    {
        string Name { get; }
        string BrowseName { get; }
        IWorkspace Workspace { get; }
    }

    public interface IFeatureClass
    {
        IFields Fields { get; }
        esriGeometryType ShapeType { get; }
    }

    /// <summary>
    /// A field of the data, with the map's field info (its own alias and visibility). A joined field
    /// comes from another table: the layer shows it, but its own data's fields don't hold it.
    /// </summary>
    public class Field : IField2, IFieldInfo3
    {
        public Field() { Visible = true; }

        [XmlAttribute("name")] public string Name { get; set; }
        [XmlAttribute("type")] public esriFieldType Type { get; set; }
        [XmlAttribute("alias")] public string AliasName { get; set; }
        [XmlAttribute("layeralias")] public string Alias { get; set; }
        [XmlAttribute("visible")] public bool Visible { get; set; }
        [XmlAttribute("joined")] public bool Joined { get; set; }
    }
}

namespace ESRI.ArcGIS.Carto
{
    public interface ILayer
    {
        string Name { get; set; }
        bool Valid { get; }
    }

    public interface ILayerFields : ITableFields { }

    public interface ILayerGeneralProperties
    {
        string LayerDescription { get; set; }
        string Credits { get; set; }
    }

    public interface IFeatureLayer2 : ILayer { IFeatureClass FeatureClass { get; } }

    public interface IAnnotateLayerProperties { string Class { get; } }

    public interface ILabelEngineLayerProperties { string Expression { get; } }

    public interface IAnnotateLayerPropertiesCollection
    {
        int Count { get; }
        void QueryItem(int index, out IAnnotateLayerProperties properties);
    }

    public interface IGeoFeatureLayer : IFeatureLayer2
    {
        bool DisplayAnnotation { get; }
        IAnnotateLayerPropertiesCollection AnnotationProperties { get; }
    }

    public interface IStandaloneTable { string Name { get; set; } }

    public interface IStandaloneTableCollection
    {
        int StandaloneTableCount { get; }
        IStandaloneTable get_StandaloneTable(int index);
    }

    public interface IMap
    {
        int LayerCount { get; }
        ILayer get_Layer(int index);
    }

    public interface IMapDocument
    {
        void Open(string path);
        IMap get_Map(int index);
    }

    /// <summary>What a layer and a standalone table share: a name, general properties and a source.</summary>
    public abstract class DataItem : ITableFields, IFields2, ITable, IDataset, IWorkspace, ILayerGeneralProperties
    {
        public DataItem() { LayerDescription = ""; Credits = ""; Fields = new List<Field>(); }

        [XmlAttribute("name")] public string Name { get; set; }
        [XmlAttribute("description")] public string LayerDescription { get; set; }
        [XmlAttribute("credits")] public string Credits { get; set; }
        [XmlAttribute("workspace")] public string PathName { get; set; }
        [XmlAttribute("dataset")] public string DatasetName { get; set; }
        [XmlElement("Field")] public List<Field> Fields { get; set; }

        public int FieldCount { get { return Fields.Count; } }
        public IField get_Field(int index) { return Fields[index]; }
        public IFieldInfo get_FieldInfo(int index) { return Fields[index]; }
        public int FindField(string name) { return Fields.FindIndex(f => f.Name == name && !f.Joined); }

        IFields ITable.Fields { get { return this; } }
        string IDataset.Name { get { return DatasetName; } }
        string IDataset.BrowseName { get { return Name; } }
        IWorkspace IDataset.Workspace { get { return this; } }
    }

    public class LabelClass : IAnnotateLayerProperties, ILabelEngineLayerProperties
    {
        [XmlAttribute("name")] public string Class { get; set; }
        [XmlAttribute("expression")] public string Expression { get; set; }
    }

    public class FeatureLayer : DataItem, ILayerFields, IGeoFeatureLayer, IFeatureClass, IAnnotateLayerPropertiesCollection
    {
        public FeatureLayer() { LabelClasses = new List<LabelClass>(); }

        [XmlAttribute("shape")] public esriGeometryType ShapeType { get; set; }
        [XmlAttribute("labels")] public bool DisplayAnnotation { get; set; }
        [XmlElement("LabelClass")] public List<LabelClass> LabelClasses { get; set; }

        /// <summary>
        /// Always true in this stub, whereas in ArcMap ILayer.Valid is false when the layer's data
        /// source can't be reached.
        /// </summary>
        public bool Valid { get { return true; } }
        public IFeatureClass FeatureClass { get { return this; } }
        public IAnnotateLayerPropertiesCollection AnnotationProperties { get { return this; } }
        int IAnnotateLayerPropertiesCollection.Count { get { return LabelClasses.Count; } }
        void IAnnotateLayerPropertiesCollection.QueryItem(int index, out IAnnotateLayerProperties properties)
        {
            properties = LabelClasses[index];
        }
        IFields IFeatureClass.Fields { get { return this; } }
    }

    public class StandaloneTable : DataItem, IStandaloneTable { }

    [XmlRoot("Map")]
    public class Map : IMap, IStandaloneTableCollection
    {
        public Map() { Layers = new List<FeatureLayer>(); Tables = new List<StandaloneTable>(); }

        [XmlElement("FeatureLayer")] public List<FeatureLayer> Layers { get; set; }
        [XmlElement("StandaloneTable")] public List<StandaloneTable> Tables { get; set; }

        public int LayerCount { get { return Layers.Count; } }
        public ILayer get_Layer(int index) { return Layers[index]; }
        public int StandaloneTableCount { get { return Tables.Count; } }
        public IStandaloneTable get_StandaloneTable(int index) { return Tables[index]; }
    }

    /// <summary>A map document. The host's live document is one too.</summary>
    public class MapDocumentClass : IMapDocument, ESRI.ArcGIS.ArcMapUI.IMxDocument
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(Map));
        private Map map = new Map();

        public string DocumentFilename { get; private set; }

        public void Open(string path)
        {
            using (FileStream stream = File.OpenRead(path)) { map = (Map)serializer.Deserialize(stream); }
            DocumentFilename = path;
        }

        public void Save()
        {
            using (FileStream stream = File.Create(DocumentFilename)) { serializer.Serialize(stream, map); }
        }

        /// <summary>
        /// The index is ignored and the single map is returned, unlike ArcMap, where a document can
        /// hold several maps and get_Map returns the one at that index.
        /// </summary>
        public IMap get_Map(int index) { return map; }

        public IMap FocusMap { get { return map; } }

        /// <summary>
        /// Prints the names to the console, where ArcMap instead redraws its table of contents
        /// window.
        /// </summary>
        public void UpdateContents()
        {
            Console.WriteLine("Table of contents:");
            map.Layers.ForEach(l => Console.WriteLine("  " + l.Name));
            map.Tables.ForEach(t => Console.WriteLine("  " + t.Name + " (table)"));
        }
    }
}
