namespace QuadeRio
{
    /// <summary>
    /// Calendar or task row for the item grid; the dates are display texts, held as given.
    /// </summary>
    public class CalendarClass
    {
        public string SenderName { get; set; }
        public string Serial { get; set; }
        public string Subject { get; set; }
        public string StartingDate { get; set; }
        public string EndingDate { get; set; }
    }
}
