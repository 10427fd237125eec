/*
 * Holds one vendor record: code, title, category, contact person, phone, fax and email, street
 * lines, area, city, state and country ids with their names, zip code, tax, PAN and registration
 * numbers, credit terms and audit fields. Most properties read and write a private backing field
 * and behave like auto-properties. The later auto-properties add search and paging values so the
 * same object can carry a vendor query or a page of results. No property validates or converts
 * what it is given.
 */
using System;

namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class Vendor
    {
        /// <summary>
        /// Each private field below is wrapped by exactly one public property further down; code in
        /// this class must read the field or the property, as both hold the same value.
        /// </summary>
        private int _Id;
        private string _Code;
        private string _Title;
        private bool _IsObsolete;
        private long _CreatedUserId;
        private DateTime _CreatedDateTime;
        /// <summary>
        /// The update fields are nullable, unlike the created fields, so a vendor never updated can
        /// carry null here.
        /// </summary>
        private long? _UpdatedUserId;
        private DateTime? _UpdatedDateTime;
        /// <summary>
        /// Area, city, country and state ids are nullable ints and may be null; the matching name
        /// fields further down are separate strings, not looked up from these ids.
        /// </summary>
        private int? _AreaId;
        private int? _CityId;
        private string _ContactPersonName;
        private int? _CountryId;
        /// <summary>
        /// CreditDays and CreditLimit are nullable, so null means no value was given, which is
        /// distinct from zero.
        /// </summary>
        private int? _CreditDays;
        private decimal? _CreditLimit;
        private string _Email;
        private string _FaxNumber;
        private string _PanNumber;
        private string _PhoneNumberMobile;
        private string _PhoneNumberOffice;
        private string _RegistrationNumber;
        private int? _StateId;
        private string _StreetFour;
        private string _StreetOne;
        private string _StreetThree;
        private string _StreetTwo;
        private string _TaxNumber;
        /// <summary>
        /// VendorCategoryId is a non-nullable int, so an unset category reads as 0 rather than
        /// null.
        /// </summary>
        private int _VendorCategoryId;
        private string _ZipCode;
        private string _CountryName;
        private string _StateName;
        private string _CityName;
        private string _AreaName;
        /// <summary>
        /// The field and property are spelled CatagoryName, so code that maps by name must use that
        /// spelling.
        /// </summary>
        private string _CatagoryName;
        /// <summary>
        /// LocationId is an auto-property with no backing field, unlike the properties that follow
        /// it.
        /// </summary>
        public int LocationId { get; set; }
        public int Id { get => _Id; set => _Id = value; }
        public string Code { get => _Code; set => _Code = value; }
        public string Title { get => _Title; set => _Title = value; }
        public bool IsObsolete { get => _IsObsolete; set => _IsObsolete = value; }
        public long CreatedUserId { get => _CreatedUserId; set => _CreatedUserId = value; }
        public DateTime CreatedDateTime { get => _CreatedDateTime; set => _CreatedDateTime = value; }
        public long? UpdatedUserId { get => _UpdatedUserId; set => _UpdatedUserId = value; }
        public DateTime? UpdatedDateTime { get => _UpdatedDateTime; set => _UpdatedDateTime = value; }
        public int? AreaId { get => _AreaId; set => _AreaId = value; }
        public int? CityId { get => _CityId; set => _CityId = value; }
        public string ContactPersonName { get => _ContactPersonName; set => _ContactPersonName = value; }
        public int? CountryId { get => _CountryId; set => _CountryId = value; }
        public int? CreditDays { get => _CreditDays; set => _CreditDays = value; }
        public decimal? CreditLimit { get => _CreditLimit; set => _CreditLimit = value; }
        public string Email { get => _Email; set => _Email = value; }
        public string FaxNumber { get => _FaxNumber; set => _FaxNumber = value; }
        public string PanNumber { get => _PanNumber; set => _PanNumber = value; }
        public string PhoneNumberMobile { get => _PhoneNumberMobile; set => _PhoneNumberMobile = value; }
        public string PhoneNumberOffice { get => _PhoneNumberOffice; set => _PhoneNumberOffice = value; }
        public string RegistrationNumber { get => _RegistrationNumber; set => _RegistrationNumber = value; }
        public int? StateId { get => _StateId; set => _StateId = value; }
        public string StreetFour { get => _StreetFour; set => _StreetFour = value; }
        public string StreetOne { get => _StreetOne; set => _StreetOne = value; }
        public string StreetThree { get => _StreetThree; set => _StreetThree = value; }
        public string StreetTwo { get => _StreetTwo; set => _StreetTwo = value; }
        public string TaxNumber { get => _TaxNumber; set => _TaxNumber = value; }
        public int VendorCategoryId { get => _VendorCategoryId; set => _VendorCategoryId = value; }
        public string ZipCode { get => _ZipCode; set => _ZipCode = value; }
        public string CountryName { get => _CountryName; set => _CountryName = value; }
        public string StateName { get => _StateName; set => _StateName = value; }
        public string CityName { get => _CityName; set => _CityName = value; }
        public string AreaName { get => _AreaName; set => _AreaName = value; }
        public string CatagoryName { get => _CatagoryName; set => _CatagoryName = value; }
        /// <summary>
        /// The properties from here down are auto-properties with no private fields, and none of
        /// them is used by the properties above.
        /// </summary>
        public bool IsWildCardSearch { get; set; }
        public int? AssesseeId { get; set; }
        public string PayToname { get; set; }
        public string TinNo { get; set; }
        public int DrId { get; set; }
        /// <summary>
        /// StartIndex, PageSize and TotalRecords are plain ints defaulting to 0; this class does no
        /// paging arithmetic with them.
        /// </summary>
        public int StartIndex { get; set; }
        public int PageSize { get; set; }
        public int TotalRecords { get; set; }

    }
}
