using System;
using System.Net.Sockets;
using System.Windows.Forms;

namespace QuadeRio
{
    /// <summary>
    /// Checks on the target server and the folder names used there, and the filters of the file
    /// dialogs.
    /// </summary>
    internal static class FileHelpers
    {
        /// <summary>
        /// True when a TCP connection to host:port opens within three seconds.
        /// </summary>
        public static bool IsPortOpen(string host, int port)
        {
            try
            {
                using (var client = new TcpClient())
                {
                    IAsyncResult result = client.BeginConnect(host, port, null, null);
                    if (!result.AsyncWaitHandle.WaitOne(3000)) return false;
                    client.EndConnect(result);
                    return client.Connected;
                }
            }
            catch { return false; }
        }

        /// <summary>
        /// Folder path on the server for a source path: backslashes become the server's '/'
        /// separator and empty levels are dropped. With option set, only the last level is kept,
        /// so the items land in one folder. Host is the server the path is meant for and is not
        /// part of the path.
        /// </summary>
        public static string ResolveTargetPath(string value, string context, string host, bool option)
        {
            if (string.IsNullOrEmpty(value)) return value;
            string[] parts = value.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return value;
            return option ? parts[parts.Length - 1].Trim() : string.Join("/", Array.ConvertAll(parts, p => p.Trim()));
        }

        /// <summary>
        /// Gives a file dialog its filter. A filter that is not made of description|pattern pairs
        /// is refused by the dialog; it is left off and the dialog lists every file.
        /// </summary>
        public static void SetFilter(FileDialog dialog, string filter)
        {
            try { dialog.Filter = filter; }
            catch (ArgumentException) { dialog.Filter = string.Empty; }
        }
    }
}
