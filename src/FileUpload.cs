/*
 * Renders a file input that the client-side filestyle plugin restyles as a button. The ButtonType
 * enum picks the button's color classes. Render maps that choice to class names, fills in a
 * default icon and caption, and registers a startup script that finds the input by its client id.
 * OnInit links the stylesheet and icon font. OnPreRender queues jQuery when IncludeJquery is set,
 * then the filestyle script, through JavaScriptHelper.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SpartansControls
{
    /// <summary>
    /// Render maps each member to a "btn-*" class. Primary has no branch of its own and gets
    /// btn-primary through the final fallback.
    /// </summary>
    public enum ButtonType
    {
        Success,
        Danger,
        Info,
        Warning,
        Default,
        Primary,
        Dark

    };
    /// <summary>
    /// The toolbox markup sets ClientIDMode=Static, which keeps ClientID equal to ID, so the '#'
    /// selector built in Render matches the id written in markup.
    /// </summary>
    [DefaultProperty("Text")]
    [ToolboxData("<{0}:FileUpload runat=server ClientIDMode=Static></{0}:FileUpload>")]
    public class FileUpload : System.Web.UI.WebControls.FileUpload
    {
        public override string ID { set { base.ID = value; } }
        /// <summary>
        /// When Type is never set, this holds Success, the enum's first member, so the button
        /// renders as btn-success.
        /// </summary>
        private ButtonType _type;
        /// <summary>
        /// Used to set the type of the Button
        /// </summary>
        public virtual ButtonType Type
        {
            get
            {
                return this._type;
            }
            set
            {
                this._type = value;
            }
        }
        public bool IncludeJquery
        {
            get;
            set;
        }
        public string Icon
        {
            get;
            set;
        }
        public string Text
        {
            get;
            set;
        }
        protected override void OnInit(EventArgs e)
        {
            string cssRef = "<link href=\"" + Page.ClientScript.GetWebResourceUrl(GetType(), "SpartansControls.DT.base.css") + "\" type=\"text/css\" rel=\"stylesheet\" />";
            string fontReference = "<link href=\"" + Page.ClientScript.GetWebResourceUrl(GetType(), "SpartansControls.fonts.style.fonts.min.css") + "\" type=\"text/css\" rel=\"stylesheet\" />";
            // Keys are scoped to this control's type, so each link is emitted once per page
            // however many uploads it holds.
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "fontsAwesomeCss", fontReference, false);
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "cssFile", cssRef, false);
            base.OnInit(e);
        }
        private string sCssClass = "";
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

        protected override void Render(HtmlTextWriter writer)
        {
            AddCssClass("CustomFileUploader");
            // The checks run in order. For example, Warning fails Success, Danger, Info and
            // Default before yielding "btn-warning btn-sm". Primary, and any value outside the
            // enum, fall through to "btn-primary btn-sm".
            string Style = (_type == ButtonType.Success) ? "btn-success btn-sm" : (_type == ButtonType.Danger) ? "btn-danger btn-sm" : (_type == ButtonType.Info) ? "btn-info btn-sm" : (_type == ButtonType.Default) ? "btn-default btn-sm" : (_type == ButtonType.Warning) ? "btn-warning btn-sm" : (_type == ButtonType.Dark) ? "btn-dark btn-sm" : "btn-primary btn-sm";
            // The defaults are written back into the properties, so later reads of Icon and Text
            // see "fa fa-upload" and "Choose file" too.
            if (string.IsNullOrEmpty(Icon))
                Icon = "fa fa-upload";
            if (string.IsNullOrEmpty(Text))
                Text = "Choose file";

            // The queued class attribute is used by the next begin tag, which is the input written
            // by base.Render.
            if (!string.IsNullOrEmpty(sCssClass))
                writer.AddAttribute(HtmlTextWriterAttribute.Class, sCssClass);

            // Values are placed inside single-quoted JavaScript strings, so Icon and Text are
            // escaped for them.
            string initJs = "$('#" + ClientID + "').filestyle({input: false,buttonName: '" + Style + "',iconName: '" + HttpUtility.JavaScriptStringEncode(Icon) + "',buttonText: '" + HttpUtility.JavaScriptStringEncode(Text) + "'});";
            // The ScriptManager branch keeps the script running after partial-page updates. The
            // ClientID-based key gives each upload its own registration.
            if (ScriptManager.GetCurrent(Page) != null)
                ScriptManager.RegisterStartupScript(this, this.GetType(), "init" + this.ClientID, initJs, true);
            else
                Page.ClientScript.RegisterStartupScript(this.GetType(), "init" + this.ClientID, initJs, true);
            base.Render(writer);
        }
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // jQuery is registered first so its tag precedes the filestyle plugin's.
            if (IncludeJquery)
                JavaScriptHelper.Include_JQueryMin(Page.ClientScript);
            JavaScriptHelper.IncludeFileUploadJs(Page.ClientScript);
        }
    }
}
