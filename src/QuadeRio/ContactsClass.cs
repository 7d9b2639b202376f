namespace QuadeRio
{
    /// <summary>
    /// Contact row for the item grid; every field is display text, held as given.
    /// </summary>
    public class ContactsClass
    {
        public string SNo { get; set; }
        public string FullName { get; set; }
        public string Company { get; set; }
        public string Email { get; set; }
        public string JobTitle { get; set; }
        public string WebPageAddress { get; set; }
        public string BusinessAddress { get; set; }
        public string BusinessPhoneNo { get; set; }
        public string HomePhoneNo { get; set; }
        public string BusinessFaxNo { get; set; }
        public string MobilePhoneNo { get; set; }
        public string HomeAddress { get; set; }
    }
}
