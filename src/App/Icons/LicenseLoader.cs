using System.IO;
using System.Threading;
using App.Strings;

namespace App.Icons
{
    /// <summary>
    /// Applies the mail library's licence on a background thread while the main window is built,
    /// so the conversion window only waits for it when it is not done yet. A licence the library
    /// refuses leaves it in evaluation mode; the error is swallowed as in Wizard.ApplyLicense.
    /// </summary>
    internal static class LicenseLoader
    {
        private static Thread worker;

        public static void Start()
        {
            try
            {
                // Only the first call starts the thread.
                if (worker != null) return;
                worker = new Thread(Apply);
                worker.IsBackground = true;
                worker.Start();
            }
            catch { }
        }

        /// <summary>Blocks until the licence call has returned; returns at once if Start never ran.</summary>
        public static void Wait()
        {
            try { if (worker != null) worker.Join(); }
            catch { }
        }

        private static void Apply()
        {
            try
            {
                using (MemoryStream licenseStream = new MemoryStream(System.Convert.FromBase64String(StringTable.aEQ())))
                    new Aspose.Email.License().SetLicense(licenseStream);
            }
            catch { }
        }
    }
}
