/*
 * Exercises Default.aspx and UpdatePanel.aspx over real HTTP through the shared ExampleSite
 * fixture. The tests check the markup and startup scripts each control renders, and what the page
 * echoes back after a postback. Full postbacks go through PostDefault, which first GETs the page
 * to copy its hidden fields and then adds the control values as multipart fields. Urls and Fetch
 * pull script and stylesheet addresses out of the rendered HTML and check that each is served with
 * the expected media type. The partial-postback test instead builds a URL-encoded form with the
 * async flags and reads the delta response.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace SpartansControls.Tests
{
    /// <summary>
    /// Each control as Default.aspx and UpdatePanel.aspx use it, over HTTP as a browser posts it.
    /// </summary>
    [Collection("site")]
    public class ControlTests
    {
        /// <summary>
        /// Shared by every test in the "site" collection, so the server starts once and each test
        /// only sends requests.
        /// </summary>
        private readonly ExampleSite site;

        public ControlTests(ExampleSite site)
        {
            this.site = site;
        }

        private string PostDefault(string date, string time, string item, byte[]? file)
        {
            // Multipart rather than URL-encoded, so the optional file is sent the way a browser
            // sends a file input.
            var form = new MultipartFormDataContent();
            // Hidden fields are taken from a fresh GET on every call, so each post carries the
            // page's own state fields as a browser's would.
            foreach (var field in ExampleSite.HiddenFields(site.Get("Default.aspx")))
                form.Add(new StringContent(field.Value), field.Key);
            form.Add(new StringContent(date), "DateField");
            form.Add(new StringContent(time), "TimeField");
            form.Add(new StringContent(item), "ItemList");
            // With null, no FileField part is sent at all, which the page reports as "no file".
            if (file != null)
                form.Add(new ByteArrayContent(file), "FileField", "notes.txt");
            // Posting the Send button as a field tells the page which button caused the postback.
            form.Add(new StringContent("Send"), "Send");
            return site.Post("Default.aspx", form);
        }

        private static List<string> Urls(string page, string tagStart)
        {
            // Captures the quoted value right after tagStart; e.g. with "<script src", the tag
            // <script src="a.js?x=1&amp;y=2"> yields a.js?x=1&y=2, with the entity undone so the
            // URL can be requested as is.
            return Regex.Matches(page, tagStart + "=\"([^\"]+)\"").Select(m => m.Groups[1].Value.Replace("&amp;", "&")).ToList();
        }

        private List<HttpResponseMessage> Fetch(IEnumerable<string> urls, string mediaType)
        {
            // Requests run one after another, blocking on each, and relative URLs resolve against
            // the client's base address.
            var served = urls.Select(url => site.Client.GetAsync(url).Result).ToList();
            // A response without a Content-Type header gives null here and fails the check.
            Assert.All(served, response => Assert.Equal(mediaType, response.Content.Headers.ContentType?.MediaType));
            return served;
        }

        [Fact]
        public void Pickers_RenderWrapperAndStartScript_AndEchoPostedDateAndTime()
        {
            string page = site.Get("Default.aspx");
            Assert.Contains("<div class='input-group date datetimepicker col-md-12'><input class=\"form-control col-sm-5\" type=\"text\" name=\"DateField\"", page);
            Assert.Contains("<span class='fa fa-calendar'></span>", page);
            Assert.Contains("$('.datetimepicker').datetimepicker(", page);
            Assert.Contains("format: 'L'", page);
            Assert.Contains("<div class='input-group date timepicker col-md-5'><input class=\"form-control col-sm-5\" type=\"text\" name=\"TimeField\"", page);
            Assert.Contains("$('.timepicker').datetimepicker({ format: 'LT' });", page);

            // The posted values must come back both in the result text and as the inputs' value
            // attributes.
            string posted = PostDefault("12/24/2026", "9:30 PM", "Alpha", null);
            Assert.Contains("Date: 12/24/2026; Time: 9:30 PM;", posted);
            Assert.Contains("value=\"12/24/2026\" name=\"DateField\"", posted);
            Assert.Contains("value=\"9:30 PM\" name=\"TimeField\"", posted);
        }

        [Fact]
        public void EmptyForm_PostsBackAnEmptyDateAndNoFile()
        {
            string posted = PostDefault("", "", "Alpha", null);
            // Empty date and time still produce their labels with nothing after them.
            Assert.Contains("<span id=\"Result\">Date: ; Time: ; Item: Alpha; File: no file</span>", posted);
            Assert.Contains("type=\"text\" name=\"DateField\"", posted);
        }

        [Fact]
        public void FileUpload_StartsEachUploaderWithItsOwnSettings_AndReturnsPostedFile()
        {
            string page = site.Get("Default.aspx");
            Assert.Contains("<input class=\"CustomFileUploader\" type=\"file\" name=\"FileField\"", page);
            Assert.Contains("$('#FileField').filestyle({input: false,buttonName: 'btn-success btn-sm',iconName: 'fa fa-upload',buttonText: 'Choose file'});", page);
            Assert.Contains("$('#PhotoField').filestyle({input: false,buttonName: 'btn-danger btn-sm',iconName: 'fa fa-camera',buttonText: 'Choose Sam\\u0027s photo'});", page);

            string posted = PostDefault("", "", "Alpha", Encoding.ASCII.GetBytes("hello"));
            // The 5 ASCII bytes of "hello", sent as notes.txt, are reported by file name and
            // length.
            Assert.Contains("File: notes.txt (5 bytes)", posted);
        }

        [Fact]
        public void SearchableDropdownList_KeepsPageClassAndStartsSelect2_AndKeepsPostedChoice()
        {
            string page = site.Get("Default.aspx");
            // The page's own item-list class is kept alongside the search class that the select2
            // call targets.
            Assert.Contains("<select class=\"item-list search\" name=\"ItemList\"", page);
            Assert.Contains("$('.search').select2({ });", page);

            string posted = PostDefault("", "", "Charlie", null);
            Assert.Contains("<option selected=\"selected\" value=\"Charlie\">", posted);
            Assert.Contains("Item: Charlie;", posted);
        }

        [Fact]
        public void Scripts_AppearOnceAndAreServed_PickerScriptIsMomentThenPicker()
        {
            string page = site.Get("Default.aspx");
            var scripts = Urls(page, "<script src");
            // Exactly four script tags, all with distinct URLs, so no script is emitted twice.
            Assert.Equal(4, scripts.Count);
            Assert.Equal(scripts.Count, scripts.Distinct().Count());
            var served = Fetch(scripts, "text/javascript");
            string modules = Path.Combine(ExampleSite.Root, "src", "node_modules");
            // One served script must equal moment, a newline, then the datetimepicker build, byte
            // for byte; Latin1 maps each byte to one char, so the string comparison is a raw byte
            // comparison.
            string expected = File.ReadAllText(Path.Combine(modules, "moment", "min", "moment.min.js"), Encoding.Latin1) + "\n"
                + File.ReadAllText(Path.Combine(modules, "eonasdan-bootstrap-datetimepicker", "build", "js", "bootstrap-datetimepicker.min.js"), Encoding.Latin1);
            Assert.Contains(served, response => Encoding.Latin1.GetString(response.Content.ReadAsByteArrayAsync().Result) == expected);
        }

        [Fact]
        public void Stylesheets_AndEachFontTheyName_AreServed()
        {
            string page = site.Get("Default.aspx");
            // Duplicates are removed before counting, so three distinct stylesheets are expected.
            var styles = Urls(page, "<link href").Distinct().ToList();
            Assert.Equal(3, styles.Count);
            var css = Fetch(styles, "text/css");
            string text = string.Concat(css.Select(response => response.Content.ReadAsStringAsync().Result));
            Assert.Contains("content:\"\\f073\"", text);
            // Collects each url( target up to a ')', quote or '#'; e.g. url('f.woff?v=1#x') gives
            // f.woff?v=1. Ten distinct URLs are required, and each is requested against the
            // client's base address.
            var fonts = Regex.Matches(text, "url\\('?([^)'#]+)").Select(m => m.Groups[1].Value).Distinct().ToList();
            Assert.Equal(10, fonts.Count);
            Assert.All(fonts, url => Assert.True(site.Client.GetAsync(url).Result.IsSuccessStatusCode, url));
        }

        [Fact]
        public void UpdatePanel_PartialPostback_ReturnsDateAndStartScriptThroughScriptManager()
        {
            var fields = ExampleSite.HiddenFields(site.Get("UpdatePanel.aspx"));
            // The Scripts field names the panel and the triggering button as Panel|Send, and
            // __ASYNCPOST marks the post as partial.
            fields["Scripts"] = "Panel|Send";
            fields["__ASYNCPOST"] = "true";
            fields["DateField"] = "12/24/2026";
            fields["Send"] = "Send";
            // The X-MicrosoftAjax value Delta=true asks for a delta response instead of a full
            // page.
            string delta = site.Post("UpdatePanel.aspx", new FormUrlEncodedContent(fields), "Delta=true");
            // The delta consists of length|type|id|content records, so the reply must begin with
            // the updatePanel record for Panel.
            Assert.Matches("^\\d+\\|updatePanel\\|Panel\\|", delta);
            Assert.Contains("<span id=\"Result\">Date: 12/24/2026</span>", delta);
            // The picker's start script must come back as a scriptStartupBlock record, so the
            // picker is started again after the panel's content is replaced.
            Assert.Matches("\\|scriptStartupBlock\\|[^|]*\\|\\$\\('.datetimepicker'\\).datetimepicker\\(", delta);
        }
    }
}
