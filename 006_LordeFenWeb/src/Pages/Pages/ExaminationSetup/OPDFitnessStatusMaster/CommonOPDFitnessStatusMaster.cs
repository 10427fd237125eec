/*
 * Wraps the stored procedures and audit logging behind the OPD fitness status master screens. The
 * Index page lists records through it, the Update page loads single records, and the Create and
 * Update pages save and delete. Every call reads the organisation and user from
 * SecuritySession.UserProfile, so it relies on a signed-in session. Database failures are logged
 * and swallowed: reads fall back to an empty list or a blank object, while saves and deletes
 * report result codes that GetResultMessage and the Update page turn into messages.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.OPDFitnessStatusMaster
{
    public class CommonOPDFitnessStatusMaster
    {

        /// <summary>
        /// Connection settings, kept only to build clConn and CommonUtilityDB on demand.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CommonOPDFitnessStatusMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each access constructs a new clConn, so one method below may create several instances
        /// from the same settings.
        /// </summary>
        public LordeFen.Core.Common.clConn clConn
        {
            get
            {
                return new LordeFen.Core.Common.clConn(strConnectionString);
            }
        }
        public LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB commonUtilityDB
        {
            get
            {
                return new LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB(strConnectionString);
            }
        }
        /// <summary>
        /// Passes Id 0 with the code and title filters to get a list; GetOPDFitnessStatusMaster
        /// calls the same procedure with a real id and no filters.
        /// </summary>
        public async Task<List<LordeFen.Web.Pages.Pages.ExaminationSetup.OPDFitnessStatusMaster.OPDFitnessStatusMaster>> GetOPDFitnessStatusMasterList(string code, string title)
        {
            // Stays empty if the procedure throws, so callers get an empty list rather than an
            // exception.
            List<LordeFen.Web.Pages.Pages.ExaminationSetup.OPDFitnessStatusMaster.OPDFitnessStatusMaster> visitTypes = new List<LordeFen.Web.Pages.Pages.ExaminationSetup.OPDFitnessStatusMaster.OPDFitnessStatusMaster>();

            try
            {
                // The organisation id is sent as text typed SmallInt, which scopes the results to
                // the caller's organisation.
                var res = await clConn.ExecuteSQLAsync<LordeFen.Web.Pages.Pages.ExaminationSetup.OPDFitnessStatusMaster.OPDFitnessStatusMaster>("[sExamination].[pOPDFitnessStatusMasterGet]", CommandType.StoredProcedure,
                      new SqlParameter[]
                      {                          
                          clConn.GetSqlParam("@rId", SqlDbType.Int, "0"),
                          clConn.GetSqlParam("@rCode", SqlDbType.NVarChar, code),
                          clConn.GetSqlParam("@rTitle", SqlDbType.NVarChar, title),
                          clConn.GetSqlParam("@rOrgId", SqlDbType.SmallInt,SecuritySession.UserProfile.OrgId.ToString())
                      });
                visitTypes = res.ToList();
            }
            catch (Exception e) { Log.Error(e, e.Message); }

            return visitTypes;
        }


        public async Task<LordeFen.Web.Pages.Pages.ExaminationSetup.OPDFitnessStatusMaster.OPDFitnessStatusMaster> GetOPDFitnessStatusMaster(int id)
        {
            // Returned unchanged, with Id 0, if the query throws.
            LordeFen.Web.Pages.Pages.ExaminationSetup.OPDFitnessStatusMaster.OPDFitnessStatusMaster visitTypeObj = new LordeFen.Web.Pages.Pages.ExaminationSetup.OPDFitnessStatusMaster.OPDFitnessStatusMaster();
            try
            {
                var res = await clConn.ExecuteSQLAsync<LordeFen.Web.Pages.Pages.ExaminationSetup.OPDFitnessStatusMaster.OPDFitnessStatusMaster>("[sExamination].[pOPDFitnessStatusMasterGet]", CommandType.StoredProcedure,
                      new SqlParameter[]
                      {
                          clConn.GetSqlParam("@rId", SqlDbType.Int, id.ToString()),                        
                          clConn.GetSqlParam("@rOrgId", SqlDbType.SmallInt,SecuritySession.UserProfile.OrgId.ToString())
                      });
                // FirstOrDefault gives null when no row matches, so callers have to handle null as
                // well as the blank object.
                visitTypeObj = res.FirstOrDefault();
            }
            catch (Exception e) { Log.Error(e, e.Message); }

            return visitTypeObj;
        }

        /// <summary>
        /// Id 0 inserts and a nonzero Id updates. The procedure's scalar result is a status code:
        /// 11 is treated as an update, -102 and -103 as duplicates, and any positive value triggers
        /// an audit entry.
        /// </summary>
        public async Task<Dictionary<string, string>> SaveOPDFitnessStatusMasterDetails(LordeFen.Web.Pages.Pages.ExaminationSetup.OPDFitnessStatusMaster.OPDFitnessStatusMaster OPDFitnessStatusMaster)
        {
            int resultNumber = 0;
            try
            {
                var result = await clConn.ExecuteSQLScalarAsync("[sExamination].[pOPDFitnessStatusMasterAdd]", CommandType.StoredProcedure,
                     new SqlParameter[]
                     {
                              clConn.GetSqlParam("@rId", SqlDbType.Int, OPDFitnessStatusMaster.Id.ToString()),
                              clConn.GetSqlParam("@rCode", SqlDbType.NVarChar, OPDFitnessStatusMaster.Code),
                              clConn.GetSqlParam("@rTitle", SqlDbType.NVarChar, OPDFitnessStatusMaster.Title),
                              clConn.GetSqlParam("@rIsObsolete", SqlDbType.Bit, OPDFitnessStatusMaster.IsObsolete.ToString()),
                              clConn.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                              clConn.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                     });
                // A null scalar converts to 0, which is treated the same as a failed save.
                resultNumber = Convert.ToInt32(result);

                if (resultNumber > 0)
                {
                    // Only 11 is logged as "Update"; any other positive code is logged as "Save".
                    var massageType = resultNumber == 11 ? "Update" : "Save";
                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog((int)SecuritySession.UserProfile.OrgId,
                          SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.ExaminationSetup.OPDFitnessStatusMaster, massageType,
                          OPDFitnessStatusMaster.Id == 0 ? 0 : OPDFitnessStatusMaster.Id, "Id :" + OPDFitnessStatusMaster.Code, 3, 2023,
                          false, false, null);
                }
            }
            catch (Exception e)
            {
                // resultNumber shows where the failure happened. If it is still 0, the procedure
                // itself failed and an error pair is returned. If it is nonzero, only the audit
                // failed, so the save result is still reported below.
                Log.Error(e, e.Message);
                if (resultNumber == 0)
                    return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Unable to save the record" } };
            }

            return GetResultMessage(OPDFitnessStatusMaster.Id, resultNumber);
        }
        /// <summary>
        /// Maps a save status code to the Id/TempData pair the pages read, where Id "1" means
        /// success and "2" means error. The duplicate codes are checked first; every other code
        /// falls through, and mainId then chooses the wording. For example, mainId 7 with code 11
        /// gives "Updated Successfully", and mainId 0 with code 1 gives "Created Successfully".
        /// </summary>
        private static Dictionary<string, string> GetResultMessage(int mainId, int resultNumber)
        {
            if (resultNumber == -102)
                return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Code Already Exists" } };
            else if (resultNumber == -103)
                return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Name Already Exists" } };
            else if (mainId != 0)
                return new Dictionary<string, string> { { "Id", "1" }, { "TempData", "Updated Successfully" } };
            else
                return new Dictionary<string, string> { { "Id", "1" }, { "TempData", "Created Successfully" } };
        }
        /// <summary>
        /// Deletes by id within the user's organisation from the named table and returns
        /// DeleteRecord's code. The Update page reads 1 as deleted, 0 as failed and -101 as still
        /// referenced. An exception leaves the result at 0.
        /// </summary>
        public async Task<int> DeleteOPDFitnessStatusMaster(int id)
        {
            int ReturnCode = 0;
            try
            {
                ReturnCode = await commonUtilityDB.DeleteRecord(Convert.ToInt32(SecuritySession.UserProfile.OrgId), id, "sExamination.tOPDFitnessStatus");
                // Only a successful delete is audited.
                if (ReturnCode == 1)
                {
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId) || SecuritySession.UserProfile.SessionId != null)
                    {
                        await AuditHelper.CreateAuditActivityLog((int)SecuritySession.UserProfile.OrgId,
                        SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.ExaminationSetup.OPDFitnessStatusMaster, "Delete", Convert.ToInt32(id),
                        "Id-" + id.ToString(), 3, 2023,
                        false, false, null);
                    }
                }
            }
            catch (Exception e) { Log.Error(e, e.Message); }

            return ReturnCode;
        }
    }
}
