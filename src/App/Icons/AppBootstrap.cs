using System;
using System.Windows.Forms;
namespace App.Icons
{
    static class AppBootstrap
    {
        [STAThread]
        static void Main()
        {
            SplashForm bsn = null;
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            try { FileLogger.RegisterGlobalHandlers(); } catch { }
            // Mono's WindowsFormsSynchronizationContext posts through one control, made on the
            // thread that first uses the class; made here it belongs to the wizard's thread, not
            // to the splash thread, whose end would drop every later post (worker completions).
            System.Threading.SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());

            // Create and show the splash screen on its own STA thread
            bsn = null;
            try
            {
                // Signalled on splash Load or when the splash thread ends, so Main never waits on
                // a splash that failed.
                System.Threading.ManualResetEvent bso = new System.Threading.ManualResetEvent(false);
                System.Threading.Thread bsp = new System.Threading.Thread(() =>
                {
                    try
                    {
                        SplashForm bsn2 = new SplashForm();
                        // Written on the splash thread and read by Main; Main may see null if the
                        // 3 second wait expires first, and then runs without closing the splash.
                        bsn = bsn2;
                        bsn.Load += (object w, System.EventArgs tbs) => bso.Set();
                        System.Windows.Forms.Application.Run(bsn);
                    }
                    catch { bsn = null; }
                    finally { bso.Set(); }
                });
                bsp.SetApartmentState(System.Threading.ApartmentState.STA);
                // Background thread so a splash left open cannot keep the process alive after the
                // wizard exits.
                bsp.IsBackground = true;
                bsp.Start();
                // Waits at most 3000 ms; startup continues whether or not the splash has loaded.
                bso.WaitOne(3000);
            }
            catch { bsn = null; }

            LicenseLoader.Start();

            QuadeRio.Wizard wiz = new QuadeRio.Wizard();
            if (bsn != null)
            {
                wiz.Shown += (object bt, EventArgs bu) =>
                {
                    try
                    {
                        // Take the splash and clear the shared field first, so a second Shown
                        // event finds null and does not close it again.
                        SplashForm bscan = bsn;
                        bsn = null;
                        if (bscan != null && !bscan.IsDisposed)
                            bscan.Invoke((System.Windows.Forms.MethodInvoker)(() =>
                            {
                                try { bscan.Close(); } catch { }
                            }));
                    }
                    catch { }
                };
            }
            System.Windows.Forms.Application.Run(wiz);
        }
    }
}
