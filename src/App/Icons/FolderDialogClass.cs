namespace App.Icons
{
    static partial class FolderPicker
    {
        /// <summary>
        /// The Explorer file dialog's COM class (CLSID_FileOpenDialog), used through IFolderDialog.
        /// Where there is no COM, as under Mono, creating it throws and PickFolder falls back to
        /// the classic folder browser.
        /// </summary>
        [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.Guid("DC1C5A9C-E88A-4dde-A5A1-60F82A20AEF7")]
        private class FolderDialogClass
        {
        }
    }
}
