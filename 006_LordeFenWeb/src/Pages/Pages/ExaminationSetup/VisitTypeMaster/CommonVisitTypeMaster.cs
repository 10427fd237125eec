/*
 * Reads, saves and deletes visit type records through stored procedures and a shared delete
 * helper. Every call passes the organisation of the current user, taken from SecuritySession. The
 * Razor page models create one instance per use and read back a list, a single record, a status
 * dictionary or a delete code. Every method catches its own exceptions, logs them through Serilog
 * and returns a fallback value instead of throwing. Callers therefore see failures only through
 * those return values. Successful saves and deletes also write an audit activity entry.
 */
namespace LordeFen.Web.Pages.Pages.ExaminationSetup.VisitTypeMaster
{
    #region USING DIRETIVES
    using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.Data.SqlClient;
    using Microsoft.Extensions.Options;
    using LordeFen.Core;
    using LordeFen.Core.Common;
    using LordeFen.Core.Framework;
    using LordeFen.Infrastructure.Framework.UtilityDA;
    using LordeFen.Infrastructure.Helper;
    using LordeFen.SessionHelper;
    using Serilog;

    #endregion
    public class CommonVisitTypeMaster
    {
        public CommonVisitTypeMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Each read of this property builds a new clConn from the stored settings, so no
        /// connection object is kept between calls.
        /// </summary>
        public clConn clConn
        {
            get { return new clConn(strConnectionString); }
        }

        public CommonUtilityDB commonUtilityDB
        {
            get { return new CommonUtilityDB(strConnectionString); }
        }
        public async Task<List<VisitTypeMaster>> GetVisitTypeMasterList(string code, string title)
        {
            List<VisitTypeMaster> visitTypes = new List<VisitTypeMaster>();
            try
            {
                IEnumerable<VisitTypeMaster> queryResult = await clConn.ExecuteSQLAsync<VisitTypeMaster>
                    ("[sExamination].[pVisitTypeMasterGet]", CommandType.StoredProcedure,
                    [   clConn.GetSqlParam("@rId", SqlDbType.Int, "0"),
                        clConn.GetSqlParam("@rOrgId", SqlDbType.SmallInt,SecuritySession.UserProfile.OrgId.ToString()),
                        clConn.GetSqlParam("@rCode",SqlDbType.NVarChar,code),
                        clConn.GetSqlParam("@rTitle",SqlDbType.NVarChar,title),
                    ]);

                visitTypes = queryResult.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return visitTypes;
        }

        /// <summary>
        /// Uses the same procedure as the list, without code or title filters. FirstOrDefault
        /// yields null when no row matches. An exception leaves the pre-built object with Id 0 and
        /// OrgId 0. Callers can therefore get null, a blank object or the record.
        /// </summary>
        public async Task<VisitTypeMaster?> GetVisitTypeMaster(int id)
        {

            VisitTypeMaster visitTypeObj = new VisitTypeMaster();
            try
            {
                IEnumerable<VisitTypeMaster> queryResult = await clConn.ExecuteSQLAsync<VisitTypeMaster>
                    ("[sExamination].[pVisitTypeMasterGet]", CommandType.StoredProcedure,
                    [clConn.GetSqlParam("@rId", SqlDbType.Int, id.ToString()),
                    clConn.GetSqlParam("@rOrgId", SqlDbType.SmallInt,SecuritySession.UserProfile.OrgId.ToString())
                    ]);



                visitTypeObj = queryResult.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return visitTypeObj;
        }

        public async Task<Dictionary<string, string>> SaveVisitTypeMasterDetails(VisitTypeMaster VisitTypeMaster)
        {
            int resultNumber = 0;
            try
            {
                // The add procedure handles both insert and update, and its scalar result is
                // converted to an int for GetResultMessage.
                resultNumber = Convert.ToInt32(await clConn.ExecuteSQLScalarAsync("[sExamination].[pVisitTypeMasterAdd]", CommandType.StoredProcedure,
                                                                                      [
                                                                                          clConn.GetSqlParam("@rId", SqlDbType.Int, VisitTypeMaster.Id.ToString()),
                                                                                          clConn.GetSqlParam("@rCode", SqlDbType.NVarChar, VisitTypeMaster.Code),
                                                                                          clConn.GetSqlParam("@rTitle", SqlDbType.NVarChar, VisitTypeMaster.Title),
                                                                                          clConn.GetSqlParam("@rIsObsolete",SqlDbType.Bit,VisitTypeMaster.IsObsolete.ToString()),
                                                                                          clConn.GetSqlParam("@rOrgId", SqlDbType.SmallInt,SecuritySession.UserProfile.OrgId.ToString()),
                                                                                          clConn.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                                                                                      ]));
                // Only a positive result is audited: the value 11 is labelled "Update" and any
                // other positive value "Save".
                if (resultNumber > 0)
                {
                    string actionstatus = (resultNumber == 11) ? "Update" : "Save";

                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                           SecuritySession.UserProfile.SessionId, Convert.ToInt32(BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.VisitTypeMaster),
                           actionstatus, VisitTypeMaster.Id == 0 ? 0 : VisitTypeMaster.Id, "Id :" + VisitTypeMaster.Code, 3, 2023,
                           false, false, null);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // If the failure happened before the procedure returned, the fixed failure entry
                // is returned. If the scalar was already read, for example when the audit call
                // threw, control falls through and the stored result is reported as usual.
                if (resultNumber == 0)
                    return new Dictionary<string, string>() { { "Id", "2" }, { "TempData", "Unable to save the record" } };
            }

            return GetResultMessage(VisitTypeMaster.Id, resultNumber);
        }
        /// <summary>
        /// Builds the dictionary both page models read: Id "1" means success and "2" means failure,
        /// with the text under TempData. For example, -102 gives Id "2" with "Code Already Exists".
        /// A result of 5 with mainId 0 gives "Created Successfully", and with mainId 7 it gives
        /// "Updated Successfully". Any result other than -102 and -103 takes the success branch.
        /// </summary>
        private static Dictionary<string, string> GetResultMessage(int mainId, int resultNumber)
        {
            if (resultNumber == -102)
            {
                return new Dictionary<string, string>() { { "Id", "2" }, { "TempData", "Code Already Exists" } };
            }
            else if (resultNumber == -103)
            {
                return new Dictionary<string, string>() { { "Id", "2" }, { "TempData", "Name Already Exists" } };
            }
            else
            {
                if (mainId != 0)
                    return new Dictionary<string, string>() { { "Id", "1" }, { "TempData", "Updated Successfully" } };
                else
                    return new Dictionary<string, string>() { { "Id", "1" }, { "TempData", "Created Successfully" } };
            }
        }

        /// <summary>
        /// Deletes the row from sExamination.tVisitTypeMaster for the user's organisation and
        /// returns the helper's code unchanged. The Update page reads 1 as deleted, 0 as failure
        /// and -101 as still referenced. Only a return of 1 is audited.
        /// </summary>
        public async Task<int> DeleteVisitTypeMaste(int id)
        {
            int ReturnCode = 0;
            try
            {
                ReturnCode = await commonUtilityDB.DeleteRecord(Convert.ToInt32(SecuritySession.UserProfile.OrgId), id, "sExamination.tVisitTypeMaster");

                if (ReturnCode == 1)
                {
                    // Taken together, the two tests pass whenever SessionId is not null, including
                    // an empty string.
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId) || SecuritySession.UserProfile.SessionId != null)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                          SecuritySession.UserProfile.SessionId, Convert.ToInt32(BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.VisitTypeMaster),
                          "Delete", Convert.ToInt32(id), "Id-" + (id).ToString(), 3, 2023,
                          false, false, null);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return ReturnCode;
        }
    }
}
