using System.Drawing;
using System.Windows.Forms;
using App.Strings;

namespace App.Icons
{
    /// <summary>
    /// Start-up screen. AppBootstrap runs it on its own thread while the main window is built and
    /// closes it when the main window is first shown.
    /// </summary>
    internal sealed class SplashForm : Form
    {
        public SplashForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            BackColor = AppInfo.AccentColor;
            ForeColor = Color.White;
            ClientSize = new Size(460, 180);
            Padding = new Padding(24, 24, 24, 0);

            Label titleLabel = new Label();
            titleLabel.Text = AppInfo.ProductName;
            titleLabel.Font = new Font(StringTable.UiFontName(), 20F, FontStyle.Bold, GraphicsUnit.Point, 0);
            titleLabel.Dock = DockStyle.Top;
            titleLabel.Height = 48;

            Label detailLabel = new Label();
            detailLabel.Text = AppInfo.Description + System.Environment.NewLine + AppInfo.GetVersionTag();
            detailLabel.Font = new Font(StringTable.UiFontName(), 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            detailLabel.Dock = DockStyle.Fill;

            // The bar only shows that start-up is under way; it has no end.
            ProgressBar startBar = new ProgressBar();
            startBar.Style = ProgressBarStyle.Marquee;
            startBar.Dock = DockStyle.Bottom;
            startBar.Height = 6;

            Controls.Add(detailLabel);
            Controls.Add(titleLabel);
            Controls.Add(startBar);
        }
    }
}
