using System;
using System.Net;
using System.Text;
using System.Windows.Forms;
using App.Strings;

namespace QuadeRio
{
    /// <summary>
    /// Builds the page the preview pane shows for a calendar entry, a task or a contact: the
    /// title, then one label/value row per non-blank value, every text HTML-encoded.
    /// </summary>
    internal sealed class HtmlBuilder
    {
        private readonly string title;
        private readonly StringBuilder rows = new StringBuilder();

        public HtmlBuilder(string title)
        {
            this.title = title ?? string.Empty;
        }

        /// <summary>Blank values add no row, as in the mail header table.</summary>
        public void AddField(string label, string value)
        {
            if (string.IsNullOrEmpty(value) || value.Trim().Length == 0) return;
            AddRow(label, WebUtility.HtmlEncode(value.Trim()));
        }

        /// <summary>MinValue and MaxValue mean "no date" and add no row.</summary>
        public void AddField(string label, DateTime value)
        {
            if (value == DateTime.MinValue || value == DateTime.MaxValue) return;
            AddField(label, value.ToString(StringTable.aCN()));
        }

        /// <summary>Keeps the value's line breaks.</summary>
        public void AddMultilineField(string label, string value)
        {
            if (string.IsNullOrEmpty(value) || value.Trim().Length == 0) return;
            string html = WebUtility.HtmlEncode(value.Trim().Replace(Environment.NewLine, "\n"));
            AddRow(label, html.Replace("\n", StringTable.Oj()));
        }

        private void AddRow(string label, string htmlValue)
        {
            rows.Append(StringTable.aCF()).Append(StringTable.aCf()).Append(WebUtility.HtmlEncode(label ?? string.Empty));
            rows.Append(StringTable.aCG()).Append(htmlValue).Append(StringTable.aCg());
        }

        public string Render()
        {
            StringBuilder html = new StringBuilder(StringTable.aec());
            html.Append(RenderHead()).Append(StringTable.aeD());
            html.Append("<h3>").Append(WebUtility.HtmlEncode(title)).Append("</h3>");
            html.Append(StringTable.aCH()).Append(StringTable.aCh()).Append(StringTable.aCI());
            html.Append(rows).Append(StringTable.aCm()).Append(StringTable.aed());
            return html.ToString();
        }

        /// <summary>The head part shared by every preview page, a saved mail page included.</summary>
        public static string RenderHead()
        {
            return "<style>body{font-family:sans-serif;font-size:10pt}td{padding:2px 8px;vertical-align:top}</style>";
        }

        /// <summary>Shows the page in the browser; a browser that cannot take it is left as it is.</summary>
        public static void SetDocument(WebBrowser browser, string html)
        {
            try
            {
                if (browser == null) return;
                browser.Visible = true;
                browser.DocumentText = html ?? string.Empty;
            }
            catch { }
        }
    }
}
