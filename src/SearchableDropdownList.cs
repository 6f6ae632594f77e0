/*
 * Renders a drop-down list that, when IsSearchable is on, becomes a searchable select2 box on the
 * client. OnInit links the select2 stylesheet and an optional extra stylesheet. OnPreRender queues
 * jQuery and select2. Render adds the "search" class and the startup script that targets it. With
 * IsSearchable off, the control behaves as a plain DropDownList.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
namespace SpartansControls
{
    [ToolboxData("<{0}:SearchableDropdownList runat=server IsSearchable=true></{0}:SearchableDropdownList>")]
    [ToolboxBitmap(typeof(SearchableDropdownList), "DropDownListChosen.bmp")]
    public class SearchableDropdownList : DropDownList
    {
        public override string ID { set { base.ID = value; } }
        /// <summary>
        /// The auto-property starts false whatever this attribute says. The toolbox markup sets
        /// IsSearchable=true explicitly.
        /// </summary>
        [DefaultValue(true)]
        public bool IsSearchable { get; set; }
        /// <summary>
        /// Passed to GetWebResourceUrl, so it must name an embedded resource in this control type's
        /// assembly, not a file path.
        /// </summary>
        public String CompleteCustomcssPath { get; set; }
        protected override void OnInit(EventArgs e)
        {
            // Declarative properties are already set when Init runs, so IsSearchable and
            // CompleteCustomcssPath can be read here.
            base.OnInit(e);
            if (IsSearchable)
            {
                string cssRef = "<link href=\"" + Page.ClientScript.GetWebResourceUrl(GetType(), "SpartansControls.js.select2.min.css") + "\" type=\"text/css\" rel=\"stylesheet\" />";
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "cssFile", cssRef, false);
                if (!String.IsNullOrEmpty(CompleteCustomcssPath))
                {
                    string CustomcssRef = "<link href=\"" + Page.ClientScript.GetWebResourceUrl(GetType(), CompleteCustomcssPath) + "\" type=\"text/css\" rel=\"stylesheet\" />";
                    Page.ClientScript.RegisterClientScriptBlock(GetType(), "CustomcssFile", CustomcssRef, false);
                }
                Page.RegisterRequiresPostBack(this);
            }
        }
        private string sCssClass = "";

        protected override void Render(HtmlTextWriter writer)
        {
            if (IsSearchable)
            {
                // Targets every element with class "search", so any one of these scripts
                // initializes all searchable lists on the page.
                string initJs = "$('.search').select2({ });";
                AddCssClass("search");

                // Queued before base.Render so the merged class list lands on the select tag.
                if (!string.IsNullOrEmpty(sCssClass))
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, sCssClass);
                if (ScriptManager.GetCurrent(Page) != null)
                    ScriptManager.RegisterStartupScript(this, this.GetType(), "init" + this.ClientID, initJs, true);
                else
                    Page.ClientScript.RegisterStartupScript(this.GetType(), "init" + this.ClientID, initJs, true);
            }
            base.Render(writer);
        }
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (IsSearchable)
            {
                // jQuery is included whenever the list is searchable, with no switch to leave it
                // out.
                JavaScriptHelper.Include_JQueryMin(Page.ClientScript);
                JavaScriptHelper.Include_JSelect2(Page.ClientScript);
            }
        }

        /// <summary>
        /// Starts from the control's own CssClass so it is kept beside the added class. For
        /// example, CssClass "wide" plus "search" gives "wide search".
        /// </summary>
        private void AddCssClass(string cssClass)
        {
            if (string.IsNullOrEmpty(sCssClass))
            {
                if (string.IsNullOrEmpty(CssClass))
                    sCssClass = cssClass;
                else
                    sCssClass = CssClass + " " + cssClass;
            }
            else
            {
                sCssClass += " " + cssClass;
            }
        }
    }
}
