namespace LordeFen.Web.Controllers
{
    // Status codes the OPD quick document search returns: 3 no record and -1 failure, as in ControllerStatusEnums.
    public enum ErrorCodes
    {
        NoRecordFound = 3,
        RequestFailure = -1
    }
}
