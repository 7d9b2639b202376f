/*
 * Holds a folder name and a parent string. Each is a plain get/set wrapper over its own field with
 * no checks, so both stay null until they are assigned.
 */
namespace QuadeRio
{
    public class FolderInfoClass
    {
        private string folderName;
        public string FolderName
        {
            get
            {
                return folderName;
            }
            set
            {
                folderName = value;
            }
        }

        private string parent;
        public string Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
            }
        }
    }
}
