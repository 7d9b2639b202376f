using System;
using System.IO;
using App.Strings;
using Domino;

namespace QuadeRio
{
    /// <summary>
    /// Checks that the Notes client can be used before the program opens a session for real:
    /// the Notes program folder is put on the process PATH (FixLotusDir) and a session must start.
    /// A failed check hands back the reason, which the caller shows.
    /// </summary>
    internal static class MailboxValidator
    {
        /// <summary>
        /// Puts the folder of the Notes library first on PATH, so its own files load from there;
        /// nothing changes when it is already listed.
        /// </summary>
        public static bool FixLotusDir(out string error)
        {
            error = string.Empty;
            try
            {
                string folder = Path.GetDirectoryName(typeof(NotesSession).Assembly.Location);
                string path = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
                if (Array.IndexOf(path.Split(Path.PathSeparator), folder) < 0)
                    Environment.SetEnvironmentVariable("PATH", folder + Path.PathSeparator + path);
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }

        public static bool A(out string error)
        {
            if (!FixLotusDir(out error)) return false;
            try
            {
                NotesSession session = new NotesSession();
                session.Initialize(StringTable.Eb());
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }

        public static bool Validate(out string error)
        {
            return A(out error);
        }

        /// <summary>Version and platform of the Notes client, or the reason it cannot be used.</summary>
        public static string A()
        {
            string error;
            if (!FixLotusDir(out error)) return error;
            NotesSession session = new NotesSession();
            session.Initialize(StringTable.Eb());
            return session.NotesVersion + StringTable.aP() + session.Platform;
        }
    }
}
