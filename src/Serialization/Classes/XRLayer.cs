/*
 * Holds one map item as XmlSerializer writes it. XRLayer carries the item's properties as
 * attributes, plus one Fields element and a LabelClasses list, and each XRLabelClass in that list
 * carries one label class's name and expression. MapUtilities fills one XRLayer per layer, and
 * XRMap collects them.
 */
using System.Xml.Serialization;

namespace XRay_ArcMap.Serialization.Classes
{
    /// <summary>
    /// Serialized as one layer or standalone table of the map. Every string starts as "", so every
    /// attribute is written. Labels holds the text of a bool and stays "" for tables.
    /// </summary>
    [System.Serializable()]
    public class XRLayer
    {
        private string _layername;
        /// <summary>
        /// The map code sets this to "Layer", or to "Feature Layer" when the layer has a feature
        /// class; the tests expect "Table" for a standalone table.
        /// </summary>
        private string _layertype;
        /// <summary>
        /// Holds the geometry type name, for example "Polygon", and stays "" on a layer without a
        /// feature class.
        /// </summary>
        private string _representation;
        private string _sourcename;
        /// <summary>
        /// Holds the path of the data's workspace, for example C:\Data\City.gdb in the sample map.
        /// </summary>
        private string _sourcepath;
        private string _description;
        private string _credits;
        private string _labels;
        /// <summary>
        /// The constructor does not set this, so it stays null until the map code assigns it, and
        /// XmlSerializer then leaves the Fields element out.
        /// </summary>
        private XRField _fields;
        private XRLabelClass[] _labelclasses;

        public XRLayer()
        {
            _layername = "";
            _layertype = "";
            _representation = "";
            _sourcename = "";
            _sourcepath = "";
            _description = "";
            _credits = "";
            _labels = "";
            // An empty array, unlike null, is still written as an empty LabelClasses element, so
            // items without label classes keep the element.
            _labelclasses = new XRLabelClass[0];
        }

        [XmlAttribute("layername")]
        public string LayerName
        {
            get { return _layername; }
            set { _layername = value; }
        }

        [XmlAttribute("layertype")]
        public string LayerType
        {
            get { return _layertype; }
            set { _layertype = value; }
        }

        [XmlAttribute("representation")]
        public string Representation
        {
            get { return _representation; }
            set { _representation = value; }
        }

        [XmlAttribute("sourcename")]
        public string SourceName
        {
            get { return _sourcename; }
            set { _sourcename = value; }
        }

        [XmlAttribute("sourcepath")]
        public string SourcePath
        {
            get { return _sourcepath; }
            set { _sourcepath = value; }
        }

        [XmlAttribute("description")]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        [XmlAttribute("credits")]
        public string Credits
        {
            get { return _credits; }
            set { _credits = value; }
        }

        /// <summary>
        /// The map code fills this from bool.ToString, so it reads "True" or "False" with a capital
        /// first letter, and the tests compare that text exactly.
        /// </summary>
        [XmlAttribute("labels")]
        public string Labels
        {
            get { return _labels; }
            set { _labels = value; }
        }

        [XmlElement("Fields")]
        public XRField Fields
        {
            get { return _fields; }
            set { _fields = value; }
        }

        [XmlArrayItem("LabelClass"),
         XmlArray("LabelClasses")]
        public XRLabelClass[] LabelClasses
        {
            get { return _labelclasses; }
            set { _labelclasses = value; }
        }
    }

    [System.Serializable()]
    public class XRLabelClass
    {
        private string _name;
        private string _expression;

        public XRLabelClass()
        {
            // Both start as "" so the name and expression attributes are written even when they
            // are never set.
            _name = "";
            _expression = "";
        }

        [XmlAttribute("name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [XmlAttribute("expression")]
        public string Expression
        {
            get { return _expression; }
            set { _expression = value; }
        }
    }
}
