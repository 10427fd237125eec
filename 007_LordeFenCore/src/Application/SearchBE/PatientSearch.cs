/*
 * Holds the filters, paging values and results of a patient search. These cover names, contact and
 * address details with both ids and titles, dates of birth, id proof and patient type.
 * PatientSearchCriteriaData carries the typed criteria, ResultObject a single result and
 * SearchResultObject the result list.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Application.SearchBE
{
    public class PatientSearch
    {        
        public int OrgId { get; set; }
        public bool IsNumeric { get; set; }

        /// <summary>
        /// Both properties are structs, so they are never null and reading one returns a copy; to
        /// change a member, assign the whole struct back.
        /// </summary>
        public PatientSearchResult ResultObject { get; set; }
        public PatientSearchCriteria PatientSearchCriteriaData { get; set; }

        public string LastName { get; set; }
        public string MiddleName { get; set; }
        public string FirstName { get; set; }
        public string EmailId { get; set; }
        public string Remark { get; set; }
        public string Salutation { get; set; }
        public int SalutationId { get; set; }
        public string MaritalStatus { get; set; }
        public int MaritalStatusId { get; set; }
        public string Gender { get; set; }
        public int GenderId { get; set; }
        public string CountryTitle { get; set; }
        public int CountryId { get; set; }
        public string StateTitle { get; set; }
        public int StateId { get; set; }
        public string CityTitle { get; set; }
        public int CityId { get; set; }
        public string Area { get; set; }
        public int AreaId { get; set; }
        public string ZipCode { get; set; }
        public string StreetFour { get; set; }
        public string StreetThree { get; set; }
        public string StreetTwo { get; set; }
        public string StreetOne { get; set; }
        public string MobileNumber { get; set; }
        public DateTime DOB { get; set; }
        public DateTime DateOfBirth { get; set; }
        public string IdProofNumber { get; set; }
        public string IdProofType { get; set; }
        public string PatientName { get; set; }
        public int Id { get; set; }
        public string PId { get; set; }
        /// <summary>
        /// PatientType here is a plain int while PatientSearchCriteria uses the PatientType type;
        /// the two are not linked.
        /// </summary>
        public int PatientType { get; set; }
        public int StartIndex { get; set; }
        public int PageSize { get; set; }
        public int TotalRecords { get; set; }

        public IList<PatientSearchResult> SearchResultObject { get; set; }
    }
}
