/*
 * Carries the filter and result fields of a bill search in one object: bill, patient and corporate
 * details, a date range held as both DateTime and string, and an IsSearchedByDate switch. The
 * nested BillSearchResult pairs a field name and a result field name with an untyped value.
 */
using System;
using LordeFen.Core.Application.SearchBE;

namespace LordeFen.Core.Application.SearchBE
{
    public class BillingSearch
    {
        public decimal BillAmount { get; set; }
        public DateTime BillDate { get; set; }
        public string BillId { get; set; }
        public string BillNumber { get; set; }
        public string CorporateCode { get; set; }
        public string CorporateName { get; set; }
        public int DebtorTypeId { get; set; }
        /// <summary>
        /// FromDate and ToDate are DateTime.MinValue when unset, and nothing here keeps them in
        /// step with FromDateString and ToDateString.
        /// </summary>
        public DateTime FromDate { get; set; }
        public string FromDateString { get; set; }
        public int Id { get; set; }
        public bool IsSearchedByDate { get; set; }
        public decimal OutstandingAmount { get; set; }
        public string PatientId { get; set; }
        public string PatientName { get; set; }
        public string PatientNumber { get; set; }
        public int RegistrationId { get; set; }
        public DateTime ToDate { get; set; }
        public string ToDateString { get; set; }

        public struct BillSearchResult
        {
            public string FieldName { get; set; }
            public string ResultFieldName { get; set; }
            /// <summary>
            /// Value is typed as object, so value types stored in it are boxed and readers must
            /// cast to the expected type.
            /// </summary>
            public object Value { get; set; }
        }
    }
}
