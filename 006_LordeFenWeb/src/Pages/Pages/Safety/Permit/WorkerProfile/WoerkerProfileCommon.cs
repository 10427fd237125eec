/*
 * Serves data access for the worker profile page. Each call builds a new clConn and runs a stored
 * procedure or text query, with org, store location and user ids taken from the session.
 * CreateOrUpdateWorkerProfile wraps CreateOrUpdateData: it turns the numeric result into a message
 * dictionary and writes the audit entry. Failures are logged and returned as fallback values: an
 * empty list, -1 or 0.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core;
using Microsoft.Data.SqlClient;
using System.Data;
using LordeFen.SessionHelper;
using System.Collections.Generic;
using LordeFen.Core.Business.Safety.PermitBE;
using LordeFen.Infrastructure.Helper;
using Microsoft.Extensions.Options;
using LordeFen.Core.Framework;
using Microsoft.Extensions.Configuration;

namespace LordeFen.Web.Pages.Pages.Safety.Permit.WorkerProfile
{

    public class WoerkerProfileCommon
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
    

        #region Constructor
        public WoerkerProfileCommon(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            
        }
        #endregion

        /// <summary>
        /// Returns a new connection helper on each access, the same pattern as the page model.
        /// </summary>
        public LordeFen.Core.Common.clConn clConnObj
        {
            get { return new LordeFen.Core.Common.clConn(strConnectionString); }
        }


        #region ddlDepartment
        /// <summary>
        /// Blocks on .Result to return the department list synchronously. It only requests rows
        /// with IsObsolete false and status type 4. It has no try, so a failure reaches the caller.
        /// </summary>
        public List<SelectListItem> BindDepartmentDropDownList()
        {
            bool rIsObsolete = false;
            var query = mr.auva.s;
            var dsVal = clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text
                , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString())
                , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                , clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, "4")
                 ).Result;

            return dsVal.ToList();
        }
        #endregion
        #region BindWorkerProfileList
        /// <summary>
        /// Sends the profile's fields as filters, with a null Name or MobileNo sent as an empty
        /// string. Any exception is logged and yields an empty list, which OnGet then treats as a
        /// missing record.
        /// </summary>
        public async Task<List<Core.Business.Safety.PermitBE.WorkerProfile>> GetWorkerProfileList(Core.Business.Safety.PermitBE.WorkerProfile workerProfile)
        {
            List<Core.Business.Safety.PermitBE.WorkerProfile> workerProfilesList = new List<Core.Business.Safety.PermitBE.WorkerProfile>();
            try
            {
                var dsVal = await clConnObj.ExecuteSQLAsync<Core.Business.Safety.PermitBE.WorkerProfile>("[sPermit].[pWorkerProfileGet]", CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rId", SqlDbType.Int, workerProfile.Id.ToString())
                    , clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, workerProfile.Name ?? "")
                    , clConnObj.GetSqlParam("@rDeparmentId", SqlDbType.BigInt, workerProfile.DepartmentId.ToString())
                    , clConnObj.GetSqlParam("@rMoblieNo", SqlDbType.NVarChar, workerProfile.MobileNo ?? "")
                    , clConnObj.GetSqlParam("@rContractorId", SqlDbType.BigInt, workerProfile.ContractorId.ToString())
                    , clConnObj.GetSqlParam("@rStorelocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString())
                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

                workerProfilesList = dsVal.ToList();
            }
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
            }
            return workerProfilesList;
        }
        #endregion
        #region CreateorEditWorkerProfile 
        /// <summary>
        /// The same add procedure serves create and update, and the procedure receives Id to tell
        /// them apart. FirstName and LastName are trimmed and must not be null. The date is
        /// converted and re-sent as yyyy-MM-dd. The scalar result becomes a long, and any exception
        /// on the way, including a null name or an unreadable date, gives -1.
        /// </summary>
        public async Task<long> CreateOrUpdateData(Core.Business.Safety.PermitBE.WorkerProfile workerProfile)
        {
            long Result = 0;
            try
            {
                var dsResult = await clConnObj.ExecuteSQLScalarAsync("[sPermit].[pWorkerProfileAdd]", CommandType.StoredProcedure
                           , clConnObj.GetSqlParam("@rId", SqlDbType.Int, workerProfile.Id.ToString())
                           , clConnObj.GetSqlParam("@rFirstName", SqlDbType.NVarChar, workerProfile.FirstName.ToString().Trim())
                           , clConnObj.GetSqlParam("@rMiddleName", SqlDbType.NVarChar, workerProfile.MiddleName ?? "")
                           , clConnObj.GetSqlParam("@rLastName", SqlDbType.NVarChar, workerProfile.LastName.ToString().Trim())
                           , clConnObj.GetSqlParam("@rDeparmentId", SqlDbType.BigInt, workerProfile.DepartmentId.ToString())
                           , clConnObj.GetSqlParam("@rDOB", SqlDbType.DateTime, Convert.ToDateTime(workerProfile.DoB).ToString("yyyy-MM-dd"))
                           , clConnObj.GetSqlParam("@rMoblieNo", SqlDbType.NVarChar, workerProfile.MobileNo)
                           , clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, workerProfile.EmployeeId.ToString())
                           , clConnObj.GetSqlParam("@rContractorId", SqlDbType.BigInt, workerProfile.ContractorId.ToString())
                           , clConnObj.GetSqlParam("@rStorelocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString())
                           , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                           , clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()));

                Result = Convert.ToInt64(dsResult);
            }
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
                Result = -1;
            }
            return Result;
        }


        #region CreateorEditWorkerProfile
        /// <summary>
        /// Interprets the procedure's code. Any value of 0 or above counts as success, -102 means
        /// the name already exists, and every other negative value, including the -1 from a caught
        /// exception, is reported as an error. The update and create branches differ only in their
        /// messages, their audit text, and the create log using the returned id as the new Id.
        /// </summary>
        public async Task<IDictionary<string, string>> CreateOrUpdateWorkerProfile(Core.Business.Safety.PermitBE.WorkerProfile workerProfile)
        {
            long ReturnWorkerProfileId = 0;
            // An Id above 0 means an existing record, so this branch reports an update.
            if (workerProfile.Id > 0)
            {
                ReturnWorkerProfileId = await CreateOrUpdateData(workerProfile);

                if (ReturnWorkerProfileId >= 0)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)Core.Framework.BaseFrameworkBE.SafetyScreenId.Permit.WorkerProfile,
                             "Update", 0, "Name- " + workerProfile.FirstName + " " + workerProfile.LastName + " Id- " + workerProfile.Id, 3, 2023, false);
                    return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", " Successfully Updated " } };
                }
                else if(ReturnWorkerProfileId == -102)
                {
                    return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Name Already Exists " } };
                }
                return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error in Updation" } };
            }
            else
            {
                // For a new record the returned value is used as the created id in the audit entry
                // below.
                ReturnWorkerProfileId = (int)await CreateOrUpdateData(workerProfile);
                if (ReturnWorkerProfileId >= 0)
                {
                   
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)Core.Framework.BaseFrameworkBE.SafetyScreenId.Permit.WorkerProfile,
                             "Create", 0, "Name- " + workerProfile.FirstName + " " + workerProfile.LastName + " Id- " + ReturnWorkerProfileId, 3, 2023, false);
                    return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", "Successfully Created " } };
                }
                else if(ReturnWorkerProfileId == -102)
                {
                    return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Name Already Exists " } };
                }
                return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error in Creation" } };
            }
        }
    
        #endregion

        #endregion
        #region DeleteHealthCounsellingRecord 
        /// <summary>
        /// Runs the remove procedure and converts its scalar result to a long. If the call throws,
        /// the code stays 0, which OnPostDelete reports as "Error on loading data". A result of 1
        /// or -101 drives the other cases there.
        /// </summary>
        public async Task<long> DeleteHealthCounsellingRecord(Core.Business.Safety.PermitBE.WorkerProfile workerProfile)
        {
            long ReturnCode = 0;
            var query = "[sPermit].[pWorkerProfileRemove]";
            try
            {
                var dsVal = await clConnObj.ExecuteSQLScalarAsync(query, CommandType.StoredProcedure
                          , clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, workerProfile.Id.ToString())
                         );
                ReturnCode = Convert.ToInt64(dsVal);
            }
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
            }
            return ReturnCode;
        }
        #endregion
    }
}
