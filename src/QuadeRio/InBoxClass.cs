/*
 * Carries one message entry as six strings: Att, Serial, Subject, From, FromFull and Date. Each
 * property is a plain get/set over its own field with no parsing or checks, so Date stays text and
 * any value that was never set is null.
 */
namespace QuadeRio
{
    public class InBoxClass
    {
        private string ff;
        public string Att
        {
            get
            {
                return ff;
            }
            set
            {
                ff = value;
            }
        }

        private string ss;
        public string Serial
        {
            get
            {
                return ss;
            }
            set
            {
                ss = value;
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

        private string fromm;
        public string From
        {
            get
            {
                return fromm;
            }
            set
            {
                fromm = value;
            }
        }

        /// <summary>
        /// FromFull has its own field, separate from From, so setting one never changes the other.
        /// </summary>
        private string furom;
        public string FromFull
        {
            get
            {
                return furom;
            }
            set
            {
                furom = value;
            }
        }

        private string datee;
        public string Date
        {
            get
            {
                return datee;
            }
            set
            {
                datee = value;
            }
        }
    }
}
