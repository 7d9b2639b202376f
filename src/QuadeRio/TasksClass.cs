/*
 * Holds a task entry as three strings: sender name, serial and subject. Each is stored in its own
 * field by a plain get/set property without checks, so each stays null until it is assigned.
 */
namespace QuadeRio
{
    public class TasksClass
    {
        private string senderName;
        public string SenderName
        {
            get
            {
                return senderName;
            }
            set
            {
                senderName = value;
            }
        }
        private string serial;
        public string Serial
        {
            get
            {
                return serial;
            }
            set
            {
                serial = value;
            }
        }
        private string subjectt;
        public string Subject
        {
            get
            {
                return subjectt;
            }
            set
            {
                subjectt = value;
            }
        }
    }
}
