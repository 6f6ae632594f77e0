/*
 * Registers the embedded scripts the controls need. Each public method passes a resource name to
 * one private helper, which asks the page's ClientScriptManager for a script tag pointing at that
 * resource's URL. Registration is keyed by JavaScriptHelper's type and the resource name, so a
 * script requested by several controls on a page is emitted once.
 */
using System;
using System.Web;
using System.Web.UI;

namespace SpartansControls
{
    class JavaScriptHelper
    {
        /// <summary>
        /// These are manifest resource names in this assembly and must match the embedded files'
        /// names exactly.
        /// </summary>
        private const String Jquery = "SpartansControls.js.jquery.min.js";
        private const String FileUploadJs = "SpartansControls.js.bootstrapfilestyle.js";
        private const String JSelect2 = "SpartansControls.js.select2.min.js";
        private const String DatePickerJs = "SpartansControls.DT.bootstrap-datetimepicker.js";
        public static void Include_JSelect2(ClientScriptManager manager)
        {
            IncludeJavaScript(manager, JSelect2);
        }
        public static void IncludeDatePickerJs(ClientScriptManager manager)
        {
            IncludeJavaScript(manager, DatePickerJs);
        }
        public static void IncludeFileUploadJs(ClientScriptManager manager)
        {
            IncludeJavaScript(manager, FileUploadJs);
        }

        public static void Include_JQueryMin(ClientScriptManager manager)
        {
            IncludeJavaScript(manager, Jquery);
        }
        private static void IncludeJavaScript(ClientScriptManager manager, string resourceName)
        {
            // typeof(JavaScriptHelper) sets which assembly the resource is read from.
            manager.RegisterClientScriptResource(typeof(JavaScriptHelper), resourceName);
        }
    }
}
