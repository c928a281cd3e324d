/*
 * Identity of the add-in for the ArcMap host: its metadata, the ID string of each of its nine
 * buttons, and ToUID, which wraps such an ID in an ArcObjects UID. ArcMap keeps the host
 * application in a static field that AddInStartupObject.Initialize sets when the add-in loads. The
 * buttons' OnUpdate methods that test it enable themselves only once it is set, and
 * ArcMap.Document gives the buttons the current map document.
 */
using System;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Desktop.AddIns;
using ESRI.ArcGIS.Framework;

namespace XRay_ArcMap
{
    static class ThisAddIn
    {
        internal static string Name
        {
            get { return "X-Ray for ArcMap"; }
        }

        internal static string AddInID
        {
            get { return "{17cfdd38-49f0-4455-99b2-f8ae8c699e13}"; }
        }

        internal static string Company
        {
            get { return "Esri"; }
        }

        internal static string Version
        {
            get { return "10.2.0"; }
        }

        internal static string Description
        {
            get { return "Tools for documenting and managing ArcMap Documents"; }
        }

        internal static string Author
        {
            get { return "Obvolia for Esri"; }
        }

        internal static string Date
        {
            get { return "May 10, 2013"; }
        }

        internal class IDs
        {
            /// <summary>
            /// Each ID is a fixed prefix followed by the name of the matching button class in
            /// Functions.cs.
            /// </summary>
            internal static string XRayHtml { get { return "Esri_XRay_ArcMap_XRayHtml"; } }
            internal static string XRaySourceList { get { return "Esri_XRay_ArcMap_XRaySourceList"; } }
            internal static string XRayHtml_Labels { get { return "Esri_XRay_ArcMap_XRayHtml_Labels"; } }
            internal static string XRayFull { get { return "Esri_XRay_ArcMap_XRayFull"; } }
            internal static string XRayDifferences { get { return "Esri_XRay_ArcMap_XRayDifferences"; } }
            internal static string XRayEditNames { get { return "Esri_XRay_ArcMap_XRayEditNames"; } }
            internal static string XRayApplyNames { get { return "Esri_XRay_ArcMap_XRayApplyNames"; } }
            internal static string XRaySyncAliases { get { return "Esri_XRay_ArcMap_XRaySyncAliases"; } }
            internal static string XRayHelp { get { return "Esri_XRay_ArcMap_XRayHelp"; } }
        }

        /// <summary>
        /// An extension method, so an ID converts as ThisAddIn.IDs.XRayHtml.ToUID(); the UID's
        /// Value is the ID string unchanged.
        /// </summary>
        internal static UID ToUID(this string id)
        {
            UID uid = new UIDClass();
            uid.Value = id;
            return uid;
        }
    }

    /// <summary>
    /// The application that loaded the add-in, and its map document.
    /// </summary>
    internal static class ArcMap
    {
        private static IApplication s_app;

        internal static IApplication Application
        {
            get { return s_app; }
            set { s_app = value; }
        }

        internal static IMxDocument Document
        {
            // Null until an application is set; otherwise the application's document cast to
            // IMxDocument.
            get { return s_app == null ? null : (IMxDocument)s_app.Document; }
        }
    }

    namespace Internal
    {
        /// <summary>
        /// Created by the host when it loads the add-in. The hook it is handed is the application.
        /// </summary>
        public sealed class AddInStartupObject : AddInEntryPoint
        {
            private static AddInStartupObject s_this;

            protected override bool Initialize(object hook)
            {
                // Stored so XRayHelp can find the add-in assembly through GetThis.
                s_this = this;
                // as yields null for a hook that is not an IApplication; Initialize then returns
                // false and the buttons stay disabled.
                ArcMap.Application = hook as IApplication;
                return ArcMap.Application != null;
            }

            internal static AddInStartupObject GetThis()
            {
                return s_this;
            }
        }
    }
}
