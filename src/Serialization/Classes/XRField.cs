/*
 * XML shape of a layer's or table's field list. XmlSerializer writes the count as a fieldcount
 * attribute, and it writes the entries as Field elements inside FieldClasses, each carrying name,
 * alias, type and visibility as string attributes. FieldUtilities fills these objects from
 * ArcObjects field data.
 */
using System.Xml.Serialization;

namespace XRay_ArcMap.Serialization.Classes
{
    [System.Serializable()]
    public class XRField
    {
        private int _fieldcount;
        private XRFieldClass[] _classes;

        public XRField()
        {
            _fieldcount = 0;
            // Starts empty rather than null, so a new object serializes with an empty FieldClasses
            // element instead of omitting it.
            _classes = new XRFieldClass[0];
        }

        [XmlAttribute("fieldcount")]
        public int FieldCount
        {
            get { return _fieldcount; }
            set { _fieldcount = value; }
        }

        [XmlArrayItem("Field"),
         XmlArray("FieldClasses")]
        public XRFieldClass[] Classes
        {
            get { return _classes; }
            set { _classes = value; }
        }
    }

    [System.Serializable()]
    public class XRFieldClass
    {
        private string _name;
        private string _aliasname;
        private string _type;
        private string _visible;

        public XRFieldClass()
        {
            // Empty strings instead of null keep every attribute in the output, since
            // XmlSerializer leaves out attributes whose value is null.
            _name = "";
            _aliasname = "";
            _type = "";
            _visible = "";
        }

        [XmlAttribute("name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Serialized under the attribute name aliasnname, spelled exactly as given here, which any
        /// reader of the XML has to match.
        /// </summary>
        [XmlAttribute("aliasnname")]
        public string AliasName
        {
            get { return _aliasname; }
            set { _aliasname = value; }
        }

        [XmlAttribute("type")]
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Holds a Boolean's text, True or False, or stays empty when no field info was found.
        /// </summary>
        [XmlAttribute("visible")]
        public string Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

    }
}
