/*
 * Wraps the company group data access for the Create, Index and Update page models. It loads the
 * option list for the vertical drop-down and routes a save to insert or update by the entity's Id.
 * InsertOrUpdate turns the data layer's integer result into a two-key dictionary: "Id" is "1" for
 * success and "2" for failure, and "TempData" holds the message the pages show. Errors from the
 * query and the save are logged rather than thrown. Successful saves also write an audit entry
 * when the session has a session id.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using System.Data;
using System;
using System.Linq;
using LordeFen.SessionHelper;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using Microsoft.Data.SqlClient;
using System.Collections.Generic;
using LordeFen.Core.Business.Hrm.EmployeeBE;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.CompnyGroupMaster
{
    public class CommonCompanyGroupMaster
    {

        /// <summary>
        /// Options handed in by each page model. Every helper property below builds its own
        /// connection or data-access object from them on each access.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CommonCompanyGroupMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// It helps to generate object of clConn.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                // A new clConn is built on every read, so each use of clConnObj within one method
                // gets a separate instance.
                return new clConn(strConnectionString);
            }
        }

        private CompanyGroupMasterDB companyGroupMasterDB
        {
            get
            {
                // Like clConnObj, this returns a fresh CompanyGroupMasterDB on each access.
                // InsertOrUpdate reads it once per save.
                return new CompanyGroupMasterDB(strConnectionString);
            }
        }

        /// <summary>
        /// It will bind to drop-down list
        /// </summary>
        public async Task<List<SelectListItem>> DropDownComapnyGroupMaster()
        {
            // Starts empty, so a failed query still gives the caller an empty list to bind to the
            // drop-down.
            List<SelectListItem> Result = new List<SelectListItem>();
            try
            {

                string SQL = SQLScripts.SQLHRM.GetCompanyGroupMasterList;

                // The bit parameter is sent as the text of a bool, so this passes "False".
                bool rIsObsolete = false;

             

                // The query runs as plain text with three parameters: the obsolete flag, the
                // session's OrgId rather than an argument, and @rId fixed at 1. Rows are mapped
                // straight to SelectListItem.
                Result = (await clConnObj.ExecuteSQLAsync<SelectListItem>(SQL, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,rIsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId),
                      clConnObj.GetSqlParam("@rId", SqlDbType.Int,1)
                })).ToList();

            }
            catch (Exception ex)
            {
                // Logged and swallowed. The method then returns the empty list it started with.
                Serilog.Log.Error(ex, ex.Message);
            }
            return Result;
        }


        /// <summary>
        /// It will Save and Update Values for CompanyGroupMaster
        /// </summary>
        public async Task<Dictionary<string, string>> InsertOrUpdate(int OrgId, Core.Business.Hrm.EmployeeBE.CompanyGroupMaster companyGroupMasterBE)
        {
            // Stays 0 if the data call throws, which falls through to one of the two generic error
            // messages below.
            int Result = 0;
            try
            {


                // An Id of 0 marks a new record. The insert uses the session OrgId, and the update
                // takes only the entity.
                if (companyGroupMasterBE.Id == 0)
                {
                    Result = await companyGroupMasterDB.InsertCompanyGroupMaster(SecuritySession.UserProfile.OrgId, companyGroupMasterBE);
                }
                else
                {
                    Result = await companyGroupMasterDB.UpdateCompanyGroupMaster(companyGroupMasterBE);

                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            // Success depends on both the result and the path: an update must return exactly 1,
            // and an insert must return more than 1. For example, an insert returning 7 reports
            // "Created Successfully". An insert returning 1 matches neither success branch nor
            // -102/-103, so it ends at "Error in Creating Data".
            if (Result == 1 && companyGroupMasterBE.Id > 0)
            {
                // The audit entry is written only when the session carries a session id. Its
                // description records the Id, Code and Title as they were sent.
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.EmployeeManagement.CompanyGroupMaster, "Update", companyGroupMasterBE.Id, "Id-" + companyGroupMasterBE.Id + " Code-" + companyGroupMasterBE.Code + " Title-" + companyGroupMasterBE.Title, 3, 2023);
                return new Dictionary<string, string>() { { "Id", "1" }, { "TempData", "Updated Successfully" } };
            }
            else if (Result > 1 && companyGroupMasterBE.Id == 0)
            {
                // For a create, the logged record id is companyGroupMasterBE.Id, which is still 0
                // here, so the description carries only Code and Title.
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.EmployeeManagement.CompanyGroupMaster, "Create", companyGroupMasterBE.Id, " Code-" + companyGroupMasterBE.Code + " Title-" + companyGroupMasterBE.Title, 3, 2023);
                return new Dictionary<string, string>() { { "Id", "1" }, { "TempData", "Created Successfully" } };
            }
            else if (Result == -102)
            {
                // The -102 and -103 codes are checked before the generic errors. A duplicate Code
                // or name therefore gets its own message, whichever path produced it.
                return new Dictionary<string, string>() { { "Id", "2" }, { "TempData", "Code Already Exists" } };
            }
            else if (Result == -103)
            {
                return new Dictionary<string, string>() { { "Id", "2" }, { "TempData", "Name Already Exists" } };
            }
            else if (companyGroupMasterBE.Id == 0)
            {
                // Any other result, including the 0 left by a caught exception, is reported by
                // which path ran: Id 0 means a failed create, and anything else a failed update.
                return new Dictionary<string, string>() { { "Id", "2" }, { "TempData", "Error in Creating Data" } };
            }
            else
            {
                return new Dictionary<string, string>() { { "Id", "2" }, { "TempData", "Error in Updating Data" } };
            }



        }
    }
}
