/*
 * Forms the root of the serialized map: its name and path go in as attributes, and each map item
 * becomes one Layer element inside a Layers element. MapUtilities builds this object and writes it
 * to the XML file beside the map.
 */
using System.Xml.Serialization;

namespace XRay_ArcMap.Serialization.Classes
{
    /// <summary>
    /// The root of the serialized map: its layers in table-of-contents order, then its standalone
    /// tables.
    /// </summary>
    [System.Serializable()]
    [XmlRoot("XRayMap")]
    public class XRMap
    {
        private string _mapname;
        private string _mappath;
        private XRLayer[] _layers;

        public XRMap()
        {
            _mapname = "";
            _mappath = "";
            // Starts empty rather than null, so a map with no items still writes an empty Layers
            // element.
            _layers = new XRLayer[0];
        }

        [XmlAttribute("mapname")]
        public string MapName
        {
            get { return _mapname; }
            set { _mapname = value; }
        }

        [XmlAttribute("mappath")]
        public string MapPath
        {
            get { return _mappath; }
            set { _mappath = value; }
        }

        [XmlArrayItem("Layer"),
         XmlArray("Layers")]
        public XRLayer[] Layers
        {
            get { return _layers; }
            set { _layers = value; }
        }
    }
}
