using System.Drawing;
using System.Windows.Forms;

namespace QuadeRio
{
    /// <summary>
    /// A message box that stays above every other window, also when it is raised from a worker
    /// thread with no owner window: a tiny top-most form off screen serves as its owner.
    /// </summary>
    internal static class TopMostMessageBox
    {
        public static DialogResult Show(string text, string caption)
        {
            return Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return Show(text, caption, buttons, MessageBoxIcon.None);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            using (Form owner = new Form())
            {
                owner.FormBorderStyle = FormBorderStyle.None;
                owner.ShowInTaskbar = false;
                owner.StartPosition = FormStartPosition.Manual;
                owner.Location = new Point(-2000, -2000);
                owner.Size = new Size(1, 1);
                owner.TopMost = true;
                owner.Show();
                owner.Activate();
                return MessageBox.Show(owner, text, caption, buttons, icon);
            }
        }
    }
}
