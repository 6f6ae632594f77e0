/*
 * Renders a text box as a date picker. The input is wrapped in an input-group div with an icon
 * addon, and a client-side datetimepicker call is registered that turns it into a date field.
 * OnInit links the stylesheet and icon font. OnPreRender queues the jQuery and picker scripts
 * through JavaScriptHelper. Render queues the input's classes and the startup script before the
 * base TextBox renders, while RenderBeginTag and RenderEndTag place the wrapper around the input.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SpartansControls
{
    [ToolboxData("<{0}:DatePicker runat=server></{0}:DatePicker>")]
    public class DatePicker : TextBox
    {
        public int Col
        {
            get;
            set;
        }
        /// <summary>
        /// Only the setter is overridden, so reading ID still uses the inherited getter.
        /// </summary>
        public override string ID { set { base.ID = value; } }
        public bool IncludeJquery
        {
            get;
            set;
        }

        /// <summary>
        /// DefaultValue only informs designers and serializers. The property itself starts null,
        /// and then the icon span is written with an empty class.
        /// </summary>
        [DefaultValue("fa fa-save")]
        public string IconClass { get; set; }
        protected override void OnInit(EventArgs e)
        {
            string cssRef = "<link href=\"" + Page.ClientScript.GetWebResourceUrl(GetType(), "SpartansControls.DT.base.css") + "\" type=\"text/css\" rel=\"stylesheet\" />";
            string fontReference = "<link href=\"" + Page.ClientScript.GetWebResourceUrl(GetType(), "SpartansControls.fonts.style.fonts.min.css") + "\" type=\"text/css\" rel=\"stylesheet\" />";
            // Registration is keyed by this control's type plus the key, so several date pickers
            // on one page emit each link once. Passing false writes the link text as-is instead of
            // wrapping it in a script tag.
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "cssFile", cssRef, false);
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "fontsAwesomeCss", fontReference, false);
            // Makes the page run this control's postback data loading, so the entered date is read
            // back on postback.
            Page.RegisterRequiresPostBack(this);
            base.OnInit(e);
        }
        private string sCssClass = "";
        /// <summary>
        /// The wrapper div is written as raw text before the input's own tag, so attributes queued
        /// by Render still land on the input and not on the div.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            writer.Write(" <div class='input-group date datetimepicker col-md-12'>");
            base.RenderBeginTag(writer);

        }
        /// <summary>
        /// Writes the addon span holding the IconClass icon after the input, then closes the div
        /// opened in RenderBeginTag.
        /// </summary>
        public override void RenderEndTag(HtmlTextWriter writer)
        {
            writer.Write(
@" <span class='input-group-addon'>
                                                <span class='" + IconClass + @"'></span>
                                            </span>
                                        </div>");
            base.RenderEndTag(writer);
        }
        protected override void Render(HtmlTextWriter writer)
        {
            // Selects by the datetimepicker class rather than this control's id, so it initializes
            // every wrapper RenderBeginTag produced. Format 'L' asks the plugin for a date-only
            // display.
            string initJs = @"$('.datetimepicker').datetimepicker(
                        {
                            format: 'L'
                        });";
            AddCssClass("form-control col-sm-5");

            if (!string.IsNullOrEmpty(sCssClass))
                writer.AddAttribute(HtmlTextWriterAttribute.Class, sCssClass);
            // With a ScriptManager on the page, the script is registered through it so it also
            // runs after partial-page updates. Otherwise the plain page registration is used. The
            // key includes ClientID, so each instance registers its own copy.
            if (ScriptManager.GetCurrent(Page) != null)
                ScriptManager.RegisterStartupScript(this, this.GetType(), "init" + this.ClientID, initJs, true);
            else
                Page.ClientScript.RegisterStartupScript(this.GetType(), "init" + this.ClientID, initJs, true);
            base.Render(writer);
        }

        /// <summary>
        /// Joins classes with one space, with no leading space on the first; for example "a" then
        /// "b" gives "a b".
        /// </summary>
        private void AddCssClass(string cssClass)
        {
            if (string.IsNullOrEmpty(sCssClass))
            {
                sCssClass = cssClass;
            }
            else
            {
                sCssClass += " " + cssClass;
            }
        }
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // jQuery is registered before the picker script so its tag comes first. Without
            // IncludeJquery, $ must already exist on the page for the startup script to run.
            if (IncludeJquery)
                JavaScriptHelper.Include_JQueryMin(Page.ClientScript);
            JavaScriptHelper.IncludeDatePickerJs(Page.ClientScript);
        }
    }
}
