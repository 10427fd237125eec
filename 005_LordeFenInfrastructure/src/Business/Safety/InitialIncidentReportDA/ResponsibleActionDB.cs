/*
 * Reads and updates the responsible-person actions of an initial incident report through two
 * stored procedures in the sSafety schema. Both public methods take the organisation, store and
 * user identifiers from the session profile when one exists. Otherwise they use the caller's
 * arguments, so they also work without a logged-in session. Failures are logged and swallowed: the
 * list read then returns an empty list, and the save returns an error dictionary built by
 * GetResultMessage.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;

namespace LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA
{
    public class ResponsibleActionDB
    {
        /// <summary>
        /// Kept so that each clConnObj access can build a fresh clConn from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public ResponsibleActionDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Builds a new clConn on every access, so a method that reads this property several times
        /// works with several separate instances.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        public async Task<List<ResponsibleAction>> GetResponsibleActionsList(
         string IIRNo, int statusId, int? cOrgId, int? cStoreLocationId, long? cUserSourceId)
        {
            List<ResponsibleAction> responsibleActions = new List<ResponsibleAction>();
            try
            {

                // When UserProfile is null the c* arguments are used instead; a null identifier
                // becomes an empty string through ToString on the nullable.
                int? OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                int? StoreId = SecuritySession.UserProfile == null ? cStoreLocationId : SecuritySession.UserProfile.StoreLocationId;
                long? empId = SecuritySession.UserProfile == null ? cUserSourceId : SecuritySession.UserProfile.UserSourceId;

                // All values are passed as strings; a null IIRNo throws here, and the catch turns
                // that into a logged error and an empty result.
                SqlParameter[] sp =
                    {
                            clConnObj.GetSqlParam("@rEmployeeId",SqlDbType.BigInt,empId.ToString()),
                             clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,OrgId.ToString()),
                            clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int, StoreId.ToString()),
                            clConnObj.GetSqlParam("@rIIRNo",SqlDbType.NVarChar,IIRNo.ToString()),
                            clConnObj.GetSqlParam("@rStatusId",SqlDbType.Int,statusId.ToString())
                   };

                // The procedure name is split across a string concatenation, and the returned rows
                // are materialised with ToList.
                responsibleActions = (await clConnObj.ExecuteSQLAsync<ResponsibleAction>("sSafety." +
                    "pInitialIncidentResponsibleActionGet",
                    CommandType.StoredProcedure, sp)).ToList();
            }
            catch (Exception ex)
            {
                // The error is not rethrown, so a caller cannot tell a failed read from an
                // incident with no actions.
                Log.Error(ex, ex.Message);
            }
            return responsibleActions;
        }


        public async Task<Dictionary<string, string>> SaveResponsibleAction(ResponsibleAction responsibleAction, int? cOrgId,
               int? cStoreLocationId, long? cUserId, long? cUserSourceId)
        {
            string result = "";
            try
            {
                // Same session fallback as the list read, plus the acting user id that is sent as
                // @rUserId.
                int? OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                long? UserId = SecuritySession.UserProfile == null ? cUserId : SecuritySession.UserProfile.UserId;
                int? StoreId = SecuritySession.UserProfile == null ? cStoreLocationId : SecuritySession.UserProfile.StoreLocationId;
                long? empId = SecuritySession.UserProfile == null ? cUserSourceId : SecuritySession.UserProfile.UserSourceId;


                // A null ResponsibleRemark or DesciplineScreen throws on ToString; result then
                // stays empty, so the save reports an error.
                SqlParameter[] sp =
                {
                        clConnObj.GetSqlParam("@rEmployeeId",SqlDbType.BigInt,empId.ToString()),
                            clConnObj.GetSqlParam("@rActionId",SqlDbType.Int,responsibleAction.ActionId.ToString()),
                            clConnObj.GetSqlParam("@rStatusId",SqlDbType.Int,responsibleAction.StatusId.ToString()),
                            clConnObj.GetSqlParam("@rResponsibleRemark",SqlDbType.NVarChar,responsibleAction.ResponsibleRemark.ToString()),
                            clConnObj.GetSqlParam("@rScreenId",SqlDbType.NVarChar,responsibleAction.DesciplineScreen.ToString()),
                            clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,OrgId.ToString()),
                             clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,StoreId.ToString()),
                            clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt,UserId.ToString())
               };
                // The scalar comes back as text and is parsed after the try block.
                result = await clConnObj.ExecuteSQLScalarAsync("sSafety.pInitialIncidentResponsibleActionUpdate",
                    CommandType.StoredProcedure, sp);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            // An empty or unparsable result becomes 0. IncidentLogId only chooses the message and
            // is never sent to the procedure. Example: scalar "5" with IncidentLogId 12 gives Id
            // "5" and "Updated Successfully".
            return GetResultMessage(responsibleAction.IncidentLogId, int.TryParse(result, out int resultNumber) ? resultNumber : 0);


        }

        /// <summary>
        /// Success needs both a positive result and a non-zero mainId; anything else gives Id "-1".
        /// With mainId 0 the mode word is left out of the error text.
        /// </summary>
        private static Dictionary<string, string> GetResultMessage(int mainId, int resultNumber)
        {
            if (resultNumber > 0 && mainId != 0)
            {
                return new Dictionary<string, string> { { "Id", resultNumber.ToString() }, { "TempData", "Updated Successfully" } };
            }
            else
            {
                string mode = "";
                if (mainId != 0)
                {
                    mode = "Updating";
                }
                return new Dictionary<string, string> { { "Id", "-1" }, { "TempData", "Error in " + mode + " Data" } };
            }


        }



    }
}
