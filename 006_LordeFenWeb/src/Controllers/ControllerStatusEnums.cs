/*
 * Declares the integer status codes and ids the controllers compare and return, spread over
 * several enums and nested enums. API_Status, RequestStatus, ResponseStatus, ApiResult and
 * Constants.StatusCode all use 1 for success, 3 for no record and -1 for failure under different
 * names. So a value cast to int from one of them equals the matching member of another.
 */
namespace LordeFen.Web.Controllers
{
    // Status codes the controllers return in CommonDataOut.StatusCode: 1 success, 3 no record, -1 failure as
    // elsewhere in the code; ids not known from the code carry negative placeholders.
    public enum API_Status
    {
        Success = 1,
        No_Data_Found = 3,
        Request_Unknown_Error = -1,
        Server_Error = -2,
        Unable_To_Save = -3
    }

    public enum RequestStatus
    {
        success = 1,
        norows = 3,
        exception = -1,
        referenceError = -2,
        referralError = -3
    }

    public enum ResponseStatus
    {
        Success = 1,
        /// <summary>
        /// OK is an alias of Success with the same value, so ToString on 1 may return either name.
        /// </summary>
        OK = Success,
        NoRecordFound = 3,
        NotFound = NoRecordFound,
        BAD_REQUEST = -1,
        Error = BAD_REQUEST,
        RecordCannotBeDeleted = -2,
        RecordReferedInTransaction = -3
    }

    public enum ApiResult
    {
        Success = 1,
        NoRecordFound = 3,
        Error = -1
    }

    public enum ResultEnum
    {
        AlreadyReferenced = -2,
        ReferencedCannotBeObsolete = -3
    }

    public enum SetupId
    {
        OPDSearch = -1
    }

    public enum SystemModuleEnum
    {
        SampleCollection = -1
    }
}

namespace LordeFen.Web.Controllers
{
    public static partial class Constants
    {
        /// <summary>
        /// Constants is partial, and its message strings sit in StatusHolders.cs. This StatusCode
        /// differs from the top-level StatusCode there, which uses -1 for no record.
        /// </summary>
        public enum StatusCode
        {
            SUCCESS = 1,
            NOOUTPUT = 3,
            ERROR = -1
        }
    }

    public static class EnumList
    {
        public enum PermissionCheckType
        {
            AllTab = 0
        }
    }

    public enum ReportName
    {
        StockInwardRequest = -1
    }

    public static class EnumDefinition
    {
        public enum CoreSetupGroupId
        {
            PharmacyQueue = -1
        }

        public enum Report
        {
            OPDPrescriptionList = -2,
            PrescriptionList = -3,
            PrescriptionListWithFooter12 = -4,
            OPDPrescriptionListWithLogo = -5
        }
    }
}
