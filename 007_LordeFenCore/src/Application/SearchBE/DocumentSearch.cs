/*
 * Holds the filters, paging values and results of a document search. These cover the document
 * number, id and date, a date range as DateTime and string with an IsSearchedByDate switch,
 * patient and corporate details, and amounts and currency. SearchResultObject holds the rows found
 * as DocumentSearchResult values.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Application.SearchBE
{
    public class DocumentSearch
    {
        public int Id { get; set; }
        public string DocumentId { get; set; }
        public string DocumentNumber { get; set; }
        public DateTime DocumentDate { get; set; }
        public DateTime FromDate { get; set; }
        public int SourceId { get; set; }
        public DateTime ToDate { get; set; }
        public string FromDateString { get; set; }
        public string ToDateString { get; set; }
        public bool IsSearchedByDate { get; set; }

        public string PatientId { get; set; }
        public int DebtorTypeId { get; set; }

        public Decimal Amount { get; set; }

        public string PatientNumber { get; set; }
        public string PatientName { get; set; }
        public string CorporateCode { get; set; }
        public string CorporateName { get; set; }
        public string Currency { get; set; }
        public int RegistrationId { get; set; }

        public decimal OutstandingAmount { get; set; }
        /// <summary>
        /// The class never creates this list, so it stays null until a caller assigns one.
        /// </summary>
        public IList<DocumentSearchResult> SearchResultObject { get; set; }
        /// <summary>
        /// DocumentType here is a plain int, while DocumentSearchCriteria uses the DocumentType
        /// type; convert when moving between them.
        /// </summary>
        public int DocumentType { get; set; }
        public int StartIndex { get; set; }
        public int PageSize { get; set; }
        public int TotalRecords { get; set; }

        public string WindowTile { get; set; }
    }
}
