/*
 * Declares more status enums, Library exception codes and the Constants message strings for the
 * controllers, and their numbering does not agree across types. 0 is failure in status, StatusCode
 * and ReturnType, but APIResponseType has no 0. -1 means no record in StatusCode but Error in
 * APIResponseType and ReturnType.
 */
namespace LordeFen.Web.Controllers
{
    // Status and id values the controllers compare with. Their values are not in this repository.
    public static class Library
    {
        public const int ManualException = -1;
        public const int ExceptionPublishing = -2;
    }

    public enum EntityError
    {
        NoMatch = -1,
        DuplicateTitle = -2
    }

    public enum APIResponseType
    {
        Success = 1,
        NoContent = 3,
        Error = -1
    }

    public enum StoreLocationEnum
    {
        WorkCabin = -1
    }

    public enum status
    {
        Error = 0,
        Success = 1
    }

    public enum StatusCode
    {
        FAILURE = 0,
        SUCCESS = 1,
        NO_RECORD_FOUND = -1
    }

    public enum ReturnType
    {
        Failure = 0,
        Success = 1,
        Error = -1,
        DataNotFound = -2,
        ObsoleteAssociate = -3
    }

    public static partial class Constants
    {
        public const string Message_Ses_Success = "Success";
        public const string Message_Ses_Failure = "Please try again";
        public const string Message_NO_RECORD_FOUND = "No record found!!!";
    }
}
