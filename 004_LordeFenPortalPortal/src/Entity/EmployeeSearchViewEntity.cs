/*
 * View model for searching and showing employees and their dependents. It holds personal details,
 * address, organisational placement, paging values and search results in one object. Search inputs
 * and result data travel together: SearchResultObject holds a list of results and ResultObject
 * holds a single result.
 */
using System;
using System.Collections.Generic;
using LordeFen.Core.Application.SearchBE;

namespace LordeFen.Portal.Portal.Entity
{
    public class EmployeeSearchViewEntity
    {
        public int Age { get; set; }
        public string Area { get; set; }
        public int AreaId { get; set; }
        public int CauseId { get; set; }
        /// <summary>
        /// CityId, CountryId and StateId have matching title strings; the ids and titles are set
        /// independently.
        /// </summary>
        public int CityId { get; set; }
       
        public string CityTitle { get; set; }

        public int CountryId { get; set; }

        public string CountryTitle { get; set; }
        /// <summary>
        /// DateOfBirth and DOB are separate, non-nullable values; one left unset holds
        /// DateTime.MinValue, not null.
        /// </summary>
        public DateTime DateOfBirth { get; set; }
        public int DepartmentId { get; set; }
        public string DepartmentName { get; set; }
        /// <summary>
        /// DependentId is a long, like EmployeeId and Id, unlike the int ids around it.
        /// </summary>
        public long DependentId { get; set; }
        public string DependentName { get; set; }
        public string DependentNameRelation { get; set; }

        public int DesignationId { get; set; }
        public string DesignationName { get; set; }
        public DateTime DOB { get; set; }
        public string EmailId { get; set; }
        public string EmployeeCode { get; set; }
        public int EmployeeCompanyId { get; set; }
        public long EmployeeId { get; set; }
        public int EmployeeLocationId { get; set; }
        public string EmployeeName { get; set; }
        public int EmployeeStoreLocationId { get; set; }
        public int EmployeeTypeId { get; set; }
        public int OtherTypeId { get; set; }
        /// <summary>
        /// PageIndex, PageSize, StartIndex and TotalRecords are plain values; no paging arithmetic
        /// is done here.
        /// </summary>
        public int PageIndex { get; set; }
        public int ViewFlag { get; set; }

        public string EmployeeType { get; set; }
        public string FirstName { get; set; }
        public string Gender { get; set; }
        public int GenderId { get; set; }

        public long Id { get; set; }
        public bool IsNumeric { get; set; }
        public string LastName { get; set; }

        public string MaritalStatus { get; set; }
        public int MaritalStatusId { get; set; }
        public string MiddleName { get; set; }
        public string MobileNumber { get; set; }
        public int OrgId { get; set; }
        public int PageSize { get; set; }
        public int ParticipantSourceTypeId { get; set; }
        public int ProcessTypeId { get; set; }
        public string Relation { get; set; }
        public int RelationId { get; set; }
        public string Remark { get; set; }
        public string Salutation { get; set; }
        public int SalutationId { get; set; }
        /// <summary>
        /// A public field, not a property, so binders or serializers that only read properties will
        /// not see it.
        /// </summary>
        public EmployeeSearchResult ResultObject;
        /// <summary>
        /// Not initialized, so it is null until a caller assigns a list.
        /// </summary>
        public IList<EmployeeSearchResult> SearchResultObject { get; set; }
        public int StartIndex { get; set; }
        public int StateId { get; set; }
        public string StateTitle { get; set; }
        public string StreetFour { get; set; }
        public string StreetOne { get; set; }
        public string StreetThree { get; set; }
        public string StreetTwo { get; set; }
        public int TotalRecords { get; set; }

        public string TypeName { get; set; }
        public string ZipCode { get; set; }
    }
}
