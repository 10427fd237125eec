/*
 * Groups the request and response shapes for the permit dashboard as nested classes, and the outer
 * class has no state of its own. PermitDashboardIn carries Today, Week, Month and byDate flags
 * beside a from/to date pair. The two signature classes carry a lookup and its result.
 * StatusChangeIn carries a status change for one permit number.
 */
using System;

namespace LordeFen.Core.Business.Safety.PermitBE
{
    public class PermitDashboard
    {
        public PermitDashboard() { }
        public class PermitDashboardIn
        {
            public Boolean Today { get; set; }
            public Boolean Week { get; set; }
            public Boolean Month { get; set; }
            public Boolean byDate { get; set; }
            /// <summary>
            /// The dates arrive as strings rather than DateTime values, so any parsing, and its
            /// format, is left to the code that reads them.
            /// </summary>
            public string FromDate { get; set; }
            public string ToDate { get; set; }
            public Int64 UserSourceId { get; set; }
            public int OrgId { get; set; }
            public int StoreLocationId { get; set; }
        }

        public class SignatureDocumentsIn
        {
            public string EmployeeCode { get; set; }
            public Int64 LocationId { get; set; }
            public int OrgId { get; set; }
            public int StoreLocationId { get; set; }
        }

        public class SignatureDocumentOut
        {
            public string? EmployeeId { get; set; }
            public string? Code { get; set; }
            public string? Name { get; set; }
            public string? EmployeeSign { get; set; }
            public string? EmployeeSignStr { get; set; }
            public string? SignSize { get; set; }
        }

        public class StatusChangeIn
        {
            public string? Status { get; set; }
            public string? PermitNum { get; set; }
            public string? UserSourceId { get; set; }
            /// <summary>
            /// Comment starts as an empty string and UserId starts as 0, so a status change built
            /// without them still has non-null values.
            /// </summary>
            public string Comment { get; set; } = "";
            public long UserId { get; set; } = 0;
        }
    }
}
