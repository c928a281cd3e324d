// ArcMap stand-in: the host program. `ArcMap.exe [map.mxd] [command ...]` opens the map (none: an
// unsaved, empty document), loads the add-in declared in Config.esriaddinx next to it, and runs each
// command in order: a button id from Config.esriaddinx, or Save.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Desktop.AddIns;
using ESRI.ArcGIS.Framework;

namespace ArcMapHost
{
    /// <summary>The application that the add-in is handed: its document, templates and status bar.</summary>
    class HostApplication : IApplication, ITemplates, IStatusBar
    {
        private readonly List<string> templates = new List<string> { "Normal.mxt" };

        public HostApplication(MapDocumentClass document, string path)
        {
            Document = document;
            if (path != null) { templates.Add(path); }
        }

        public IDocument Document { get; private set; }
        public ITemplates Templates { get { return this; } }
        public IStatusBar StatusBar { get { return this; } }
        public int Count { get { return templates.Count; } }
        public string get_Item(int index) { return templates[index]; }
        /// <summary>
        /// Writes the message to the console and ignores the pane, unlike ArcMap, which shows the
        /// message in that pane of its status bar.
        /// </summary>
        public void set_Message(int pane, string message) { Console.WriteLine(message); }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            int failures = 0;
            string path = args.Length > 0 && args[0].EndsWith(".mxd", StringComparison.OrdinalIgnoreCase) ? Path.GetFullPath(args[0]) : null;
            MapDocumentClass document = new MapDocumentClass();
            if (path != null) { document.Open(path); }

            string folder = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            XDocument config = XDocument.Load(Path.Combine(folder, "Config.esriaddinx"));
            XElement addIn = config.Descendants().First(e => e.Name.LocalName == "AddIn");
            Assembly library = Assembly.LoadFrom(Path.Combine(folder, (string)addIn.Attribute("library")));
            Type startup = library.GetTypes().First(t => t.IsSubclassOf(typeof(AddInEntryPoint)));
            ((AddInEntryPoint)Activator.CreateInstance(startup, true)).Load(new HostApplication(document, path));

            Dictionary<string, Button> buttons = new Dictionary<string, Button>();
            foreach (string command in args.Skip(path == null ? 0 : 1))
            {
                XElement declared = config.Descendants().FirstOrDefault(e => e.Name.LocalName == "Button" && (string)e.Attribute("id") == command);
                try
                {
                    if (command == "Save" && path != null) { document.Save(); Console.WriteLine("Saved " + path); }
                    else if (command == "Save") { Console.Error.WriteLine("Save: the map has never been saved"); failures++; }
                    else if (declared == null) { Console.Error.WriteLine("Unknown command: " + command); failures++; }
                    else
                    {
                        Button button;
                        if (!buttons.TryGetValue(command, out button))
                        {
                            Type type = library.GetType(addIn.Attribute("namespace").Value + "." + declared.Attribute("class").Value);
                            if (type == null) { Console.Error.WriteLine(command + ": the add-in has no class " + declared.Attribute("class").Value); failures++; continue; }
                            button = buttons[command] = (Button)Activator.CreateInstance(type);
                        }
                        Console.WriteLine(declared.Attribute("caption").Value);
                        button.Update();
                        if (button.Enabled) { button.Click(); }
                    }
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(command + ": " + (e.InnerException ?? e).Message);
                    failures++;
                }
            }
            return failures;
        }
    }
}
