/*
 * Renders a text box as a time picker. The input is wrapped in an input-group div with an icon
 * addon, and the datetimepicker script is registered with a time format. OnInit links the
 * stylesheet and icon font and requests postback data loading. OnPreRender queues jQuery when
 * IncludeJquery is set, then the picker script. Render queues the input's classes and the startup
 * script before the base TextBox renders.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SpartansControls
{
    [DefaultProperty("Text")]
    [ToolboxData("<{0}:TimePicker runat=server></{0}:TimePicker>")]
    public class TimePicker : TextBox
    {
        public override string ID { set { base.ID = value; } }
        public bool IncludeJquery
        {
            get;
            set;
        }
        /// <summary>
        /// DefaultValue does not initialize the property. While it is null, the icon span gets an
        /// empty class.
        /// </summary>
        [DefaultValue("fa fa-save")]
        public string IconClass { get; set; }
        protected override void OnInit(EventArgs e)
        {
            string cssRef = "<link href=\"" + Page.ClientScript.GetWebResourceUrl(GetType(), "SpartansControls.DT.base.css") + "\" type=\"text/css\" rel=\"stylesheet\" />";
            string fontReference = "<link href=\"" + Page.ClientScript.GetWebResourceUrl(GetType(), "SpartansControls.fonts.style.fonts.min.css") + "\" type=\"text/css\" rel=\"stylesheet\" />";
            // Keys are scoped to TimePicker's type, so these links are emitted once per page for
            // all time pickers, apart from DatePicker's own registrations.
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "cssFile", cssRef, false);
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "fontsAwesomeCss", fontReference, false);
            // Makes the page load this control's posted value on postback.
            Page.RegisterRequiresPostBack(this);
            base.OnInit(e);
        }
        /// <summary>
        /// The wrapper is written as raw text ahead of the input, so the class queued in Render
        /// still applies to the input.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            writer.Write(" <div class='input-group date timepicker col-md-5'>");
            base.RenderBeginTag(writer);

        }
        /// <summary>
        /// Writes the icon addon after the input, then closes the wrapper div.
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


        private string sCssClass = "";
        protected override void Render(HtmlTextWriter writer)
        {
            // 'LT' asks the plugin for a time-only display. The '.timepicker' selector matches
            // every wrapper these controls write.
            string initJs = "  $('.timepicker').datetimepicker({ format: 'LT' });";
            AddCssClass("form-control col-sm-5");

            if (!string.IsNullOrEmpty(sCssClass))
                writer.AddAttribute(HtmlTextWriterAttribute.Class, sCssClass);
            // Registering through a present ScriptManager keeps the script running after
            // partial-page updates.
            if (ScriptManager.GetCurrent(Page) != null)
                ScriptManager.RegisterStartupScript(this, this.GetType(), "init" + this.ClientID, initJs, true);
            else
                Page.ClientScript.RegisterStartupScript(this.GetType(), "init" + this.ClientID, initJs, true);
            base.Render(writer);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (IncludeJquery)
                JavaScriptHelper.Include_JQueryMin(Page.ClientScript);
            // Same resource as DatePicker, so a page with both controls emits the picker script
            // once.
            JavaScriptHelper.IncludeDatePickerJs(Page.ClientScript);
        }



        /// <summary>
        /// Joins classes with one space; the first class is stored without a leading space.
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
    }
}
