/*
 * Runs XSLT stylesheets over the serialized map XML and opens the result. openHtmlDocument and
 * analyzeDifferences load a stylesheet from the xslt folder beside the add-in assembly and pass it
 * the current date and time, plus map names for a comparison. They run it through xsltGen to write
 * an HTML file, then launch that file through openDoc. MapUtilities.pleaseWait and endWait bracket
 * the work, and setMessage reports whether the file opened.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Xsl;

namespace XRay_ArcMap.Serialization.Utilities
{
    public class xslt
    {
        /// <summary>
        /// Static so the catch in xsltGen can close whichever reader and writer the last call
        /// created.
        /// </summary>
        private static XmlTextReader reader;
        private static XmlWriter writer;
        private static string _xDir;

        public static bool xsltGen(string xmlPath, string xsltPath, string outputPath, XsltArgumentList argList)
        {
            try
            {

                XsltSettings settings = new XsltSettings();
                // Allows scripts in the stylesheet and its document() function; the XmlUrlResolver
                // passed to Load resolves the stylesheet's includes and imports.
                settings.EnableScript = true;
                settings.EnableDocumentFunction = true;

                reader = new XmlTextReader(xmlPath);
                // External resources of the input document are not resolved.
                reader.XmlResolver = null;
                XmlWriterSettings wSettings = new XmlWriterSettings();
                // Output is indented and begins with an XML declaration.
                wSettings.Indent = true;
                wSettings.OmitXmlDeclaration = false;

                writer = XmlWriter.Create(outputPath, wSettings);

                XslCompiledTransform transform = new XslCompiledTransform();

                transform.Load(xsltPath, settings, new XmlUrlResolver());

                // The argument list carries xsl:param values such as SysDate; with null, the
                // stylesheet uses its own defaults.
                if (argList == null)
                {
                    transform.Transform(reader, writer);
                }
                else
                {
                    transform.Transform(reader, argList, writer);
                }
                reader.Close();
                writer.Close();
                return true;
                                    
            }
            catch (Exception ep)
            {
                try
                {
                    reader.Close();
                    writer.Close();
                }
                catch (Exception e2) { MapUtilities.showMessageBox("Error closing xml documents: " + e2.Message); }

                MapUtilities.showMessageBox("Error in XML Document processing: " + ep.Message);

                return false;
            }
        }

        public static bool openDoc(string fName)
        {
            try
            {
                // pleaseWait and endWait wrap the launch of the file, which the system opens in
                // the application associated with its extension.
                MapUtilities.pleaseWait();
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                System.Diagnostics.ProcessStartInfo pi = new System.Diagnostics.ProcessStartInfo();
                pi.FileName = fName;
                process.EnableRaisingEvents = true;
                process.StartInfo = pi;
                process.Start();

                MapUtilities.endWait();
                return true;
            }
            catch (Exception e)
            {
                MapUtilities.showMessageBox("Error:" + e.Message);
                MapUtilities.endWait();
                return false;
            }
        }

        public static bool openHtmlDocument(string xmlName, string xsltName, string htmlName)
        {
            bool rslt=false;
            
            // Stylesheets are found by name under the xslt folder next to the executing assembly.
            _xDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\xslt\\";

            MapUtilities.pleaseWait();
            XsltArgumentList xslArg = new XsltArgumentList();
            DateTime sysDate = DateTime.Now;
            // The long date and time strings, in the current culture, are passed as the SysDate
            // and SysTime parameters.
            xslArg.AddParam("SysDate", "", sysDate.ToLongDateString());
            xslArg.AddParam("SysTime", "", sysDate.ToLongTimeString());
            rslt = xsltGen(xmlName, _xDir + xsltName, htmlName, xslArg);
            if (rslt == true)
            {
                // The report is only opened when the transform succeeded; in either case
                // setMessage names the HTML file.
                rslt = xslt.openDoc(htmlName);
                MapUtilities.setMessage(htmlName + (rslt ? " opened" : " failed to open"));
            }
            else { MapUtilities.setMessage(htmlName + " failed to open"); }
            MapUtilities.endWait();
            
            return rslt;
        }

        public static bool analyzeDifferences(string map1, string xml1, string map2, string xml2, string xsltName, string htmlName)
        {
            bool rslt = false;

            _xDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\xslt\\";
           
            MapUtilities.pleaseWait();
            XsltArgumentList xslArg = new XsltArgumentList();
            DateTime sysDate = DateTime.Now;
            xslArg.AddParam("SysDate", "", sysDate.ToLongDateString());
            xslArg.AddParam("SysTime", "", sysDate.ToLongTimeString());
            xslArg.AddParam("Map1", "", map1);
            xslArg.AddParam("Map2", "", map2);
            xslArg.AddParam("Map2Xml", "", xml2);  //pass the name of the second xml document in so we can add the xml signature to the top of the output so we can open it later in the same session
            // The first map's XML is the transform input; the second map reaches the stylesheet
            // only through the Map2Xml parameter.
            rslt = xsltGen(xml1, _xDir + xsltName, htmlName, xslArg);
            if (rslt == true)
            {
                rslt = xslt.openDoc(htmlName);
                MapUtilities.setMessage(htmlName + (rslt ? " opened" : " failed to open"));
            }
            else { MapUtilities.setMessage(htmlName + " failed to open"); }
            MapUtilities.endWait();

            return rslt;
        }

    }
}
