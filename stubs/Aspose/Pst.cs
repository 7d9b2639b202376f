// Stands in for Aspose.Email.Storage.Pst (only the members the program calls). No served package
// writes PST, so the store at the .pst path is a plain zip container:
//   <folder path>/.folder   one per folder, holding its container class (may be empty)
//   <folder path>/<n>.eml   one per message
//   .store                  the store's display name
// Folder paths are the display names joined by '/'; the root folder is the empty path.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst
{
    public enum FileFormatVersion { Unicode }

    public class PersonalStorage : IDisposable
    {
        private readonly ZipArchive zip;
        private int next;
        private string displayName;

        public FolderInfo RootFolder { get; }
        /// <summary>The message store of the file (the store itself here).</summary>
        public PersonalStorage Store => this;

        private PersonalStorage(ZipArchive zip)
        {
            this.zip = zip;
            RootFolder = new FolderInfo(this, null, string.Empty, null);
        }

        /// <summary>Creates a new, empty store at path (an existing file is replaced).</summary>
        public static PersonalStorage Create(string path, FileFormatVersion version)
        {
            return new PersonalStorage(new ZipArchive(File.Create(path), ZipArchiveMode.Create));
        }

        /// <summary>Opens a store written before; folders and messages can be added again.</summary>
        public static PersonalStorage FromFile(string path)
        {
            var pst = new PersonalStorage(new ZipArchive(File.Open(path, FileMode.Open, FileAccess.ReadWrite), ZipArchiveMode.Update));
            foreach (var entry in pst.zip.Entries)
            {
                int slash = entry.FullName.LastIndexOf('/');
                var folder = pst.Folder(slash < 0 ? string.Empty : entry.FullName.Substring(0, slash));
                if (entry.Name == ".store") using (var r = new StreamReader(entry.Open())) pst.displayName = r.ReadToEnd();
                else if (entry.Name == ".folder") using (var r = new StreamReader(entry.Open())) folder.ContainerClass = r.ReadToEnd();
                else if (entry.Name.EndsWith(".eml")) { folder.ContentCount++; pst.next++; }
            }
            return pst;
        }

        /// <summary>The folder at a '/'-joined path, made in memory along the way.</summary>
        private FolderInfo Folder(string path)
        {
            var folder = RootFolder;
            foreach (var name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                folder = folder.GetSubFolder(name, false) ?? folder.Attach(name, null);
            return folder;
        }

        public void ChangeDisplayName(string name) { displayName = name; }

        internal void Write(string entryName, byte[] data)
        {
            using (var stream = zip.CreateEntry(entryName).Open()) stream.Write(data, 0, data.Length);
        }

        internal string NextMessageName() => (++next).ToString() + ".eml";

        public void Dispose()
        {
            if (displayName != null)
            {
                if (zip.Mode == ZipArchiveMode.Update) zip.GetEntry(".store")?.Delete();
                Write(".store", Encoding.UTF8.GetBytes(displayName));
            }
            zip.Dispose();
        }
    }

    public class FolderInfo
    {
        private readonly PersonalStorage store;
        private readonly FolderInfo parent;
        private readonly List<FolderInfo> children = new List<FolderInfo>();
        private readonly string path;

        public string DisplayName { get; }
        public string ContainerClass { get; internal set; }
        public int ContentCount { get; internal set; }
        public bool HasSubFolders => children.Count > 0;

        internal FolderInfo(PersonalStorage store, FolderInfo parent, string name, string containerClass)
        {
            this.store = store;
            this.parent = parent;
            DisplayName = name;
            ContainerClass = containerClass;
            path = parent == null ? string.Empty : parent.path + name + "/";
        }

        internal FolderInfo Attach(string name, string containerClass)
        {
            var child = new FolderInfo(store, this, name, containerClass);
            children.Add(child);
            return child;
        }

        public List<FolderInfo> GetSubFolders() => new List<FolderInfo>(children);

        public FolderInfo GetSubFolder(string name, bool ignoreCase) =>
            children.FirstOrDefault(f => string.Equals(f.DisplayName, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));

        public FolderInfo AddSubFolder(string name) => AddSubFolder(name, null);

        public FolderInfo AddSubFolder(string name, string containerClass)
        {
            name = (name ?? string.Empty).Replace('/', '_').Replace('\\', '_');
            if (name.Length == 0 || GetSubFolder(name, false) != null) throw new ArgumentException("The folder name is empty or already used: " + name, nameof(name));
            var child = Attach(name, containerClass);
            store.Write(child.path + ".folder", Encoding.UTF8.GetBytes(containerClass ?? string.Empty));
            return child;
        }

        /// <summary>Stores the message as EML in this folder; returns its entry id.</summary>
        public string AddMessage(MapiMessage message)
        {
            var id = path + store.NextMessageName();
            store.Write(id, message.Eml);
            ContentCount++;
            return id;
        }

        /// <summary>The names from the root down to this folder, each preceded by '\'.</summary>
        public string RetrieveFullPath() => parent == null ? string.Empty : parent.RetrieveFullPath() + "\\" + DisplayName;
    }
}
