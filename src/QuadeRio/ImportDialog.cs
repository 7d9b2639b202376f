using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace QuadeRio
{
    /// <summary>
    /// Asks for the list of source accounts of a multi-account run: one "address,secret" pair per
    /// line, typed or read from a file. For IMAP servers (withKeys) it also asks host and port.
    /// Result is 2 when at least one account was given.
    /// </summary>
    internal sealed class ImportDialog : Form
    {
        private readonly TextBox listTextBox = new TextBox();
        private readonly TextBox keyTextBox = new TextBox();
        private readonly TextBox limitTextBox = new TextBox();

        public ImportDialog(bool withKeys)
        {
            ClientSize = new Size(460, withKeys ? 330 : 290);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            listTextBox.Multiline = true;
            listTextBox.ScrollBars = ScrollBars.Vertical;
            listTextBox.SetBounds(12, 12, 436, 220);
            Controls.Add(listTextBox);
            if (withKeys)
            {
                keyTextBox.SetBounds(12, 240, 300, 24);
                limitTextBox.SetBounds(320, 240, 128, 24);
                Controls.Add(keyTextBox);
                Controls.Add(limitTextBox);
            }
            int top = withKeys ? 286 : 246;
            Button openButton = new Button { Text = "...", Bounds = new Rectangle(12, top, 40, 30) };
            openButton.Click += OnOpenClicked;
            Button okButton = new Button { Text = "OK", Bounds = new Rectangle(276, top, 80, 30) };
            okButton.Click += OnOkClicked;
            Button cancelButton = new Button { Text = "Cancel", Bounds = new Rectangle(368, top, 80, 30), DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { openButton, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        public string Caption { set { Text = value; } }
        public int Result { get; private set; }
        public string[] SelectedNames { get; private set; } = new string[0];
        public string[] SelectedValues { get; private set; } = new string[0];
        public string KeyText => keyTextBox.Text.Trim();
        public string LimitText => limitTextBox.Text.Trim();

        private void OnOpenClicked(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog())
                if (dialog.ShowDialog(this) == DialogResult.OK) listTextBox.Text = File.ReadAllText(dialog.FileName);
        }

        private void OnOkClicked(object sender, EventArgs e)
        {
            Parse(listTextBox.Text);
            Result = SelectedNames.Length > 0 ? 2 : 0;
            DialogResult = Result == 2 ? DialogResult.OK : DialogResult.None;
        }

        /// <summary>Reads "address,secret" lines (also ';' or tab separated); blank lines and lines without an address are skipped.</summary>
        internal void Parse(string text)
        {
            var names = new List<string>();
            var values = new List<string>();
            foreach (string line in (text ?? string.Empty).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = line.Split(new[] { ',', ';', '\t' }, 2);
                string name = parts[0].Trim();
                if (name.IndexOf('@') <= 0) continue;
                names.Add(name);
                values.Add(parts.Length > 1 ? parts[1].Trim() : string.Empty);
            }
            SelectedNames = names.ToArray();
            SelectedValues = values.ToArray();
        }
    }
}
