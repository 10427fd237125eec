/*
 * Holds a contact's address, phone, mail and web details together with its type and organisation,
 * plus an obsolete flag and the creating and updating users.
 */
namespace LordeFen.Core.Business.Support.OtherBE
{
    /// <summary>
    /// A contact and its contact type (the type master uses ContactTypeId, Code and Title).
    /// </summary>
    public class Contact
    {
        public long ContactId { get; set; }
        public int ContactTypeId { get; set; }
        public int OrgId { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public string StreetOne { get; set; }
        public string StreetTwo { get; set; }
        public string StreetThree { get; set; }
        public string Area { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string ZipCode { get; set; }
        public string Email { get; set; }
        public string PhoneNumberOffice { get; set; }
        public string PhoneNumberMobile { get; set; }
        public string FaxNumber { get; set; }
        public string WebUrl { get; set; }
        /// <summary>
        /// BirthDate is not nullable, so an unknown date shows up as DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime BirthDate { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// IsObsolete is false on a new object.
        /// </summary>
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public long UpdatedUserId { get; set; }
    }
}
