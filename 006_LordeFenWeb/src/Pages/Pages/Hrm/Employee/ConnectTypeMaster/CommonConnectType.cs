/*
 * Shared helper for the connect type pages: it loads the main-type dropdown and runs the
 * create-or-update flow. CreateOrUpdateCTM first calls ValidateData to check that the title and
 * code are not already used in sSupport.tHealthCounsellingTypeMaster. It then chooses update or
 * insert by whether Id is above zero, writes an audit entry and removes the cached
 * LoadHealthConnectTypeDropDowns entry. The Create and Update page models get back a small
 * dictionary whose Id is "1" for success or "2" for failure, with a user-facing message under
 * Tempvalue. Database work goes through new clConn and ConnectTypeMasterDB instances built from
 * the stored connection string options.
 */
using LordeFen.Core;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.ConnectTypeMaster
{
    public class CommonConnectType
    {
        /// <summary>
        /// Connection string options passed to every clConn and ConnectTypeMasterDB this class
        /// builds; set once in the constructor.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CommonConnectType(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read builds a new clConn, so a method that reads this property several times, as
        /// FillHealthConnectMainType and ValidateData do, works with separate instances.
        /// </summary>
        private Core.Common.clConn clConnObj
        {
            get
            {
                Core.Common.clConn clConnObj = new Core.Common.clConn(this.strConnectionString);
                return clConnObj;
            }
        }
        
        /// <summary>
        /// Each read returns a new ConnectTypeMasterDB built from the same options.
        /// </summary>
        public ConnectTypeMasterDB DBObject
        {
            get
            {
                ConnectTypeMasterDB DBObject = new ConnectTypeMasterDB(this.strConnectionString);
                return DBObject;
            }
        }

        public async Task<List<SelectListItem>> FillHealthConnectMainType()
        {

            var _IsObsolete = false;
            string SqlSelectcmd = Portal.Properties.Resources.spGetHealthconnectMainType;
            try
            {
                // ExecuteSQLAsync maps the result rows onto SelectListItem, and ToList turns them
                // into the List the return type needs.
                var SelectList = (await this.clConnObj.ExecuteSQLAsync<SelectListItem>(SqlSelectcmd, CommandType.Text,
                                                                                new Microsoft.Data.SqlClient.SqlParameter[] 
                                                                                        { this.clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, _IsObsolete.ToString()),
                                                                                          this.clConnObj.GetSqlParam("@rId", SqlDbType.Int,"1") })).ToList();
                return SelectList;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Validates, then inserts or updates one connect type and returns the message dictionary.
        /// Every path returns a dictionary: Id "1" with a success message, or Id "2" with a
        /// duplicate or generic error message.
        /// </summary>
        public async Task<IDictionary<string, string>?> CreateOrUpdateCTM(Core.Business.Hrm.EmployeeBE.ConnectTypeMaster ConnectTypeMasterData)
        {
            LazyCache.IAppCache cache = new LazyCache.CachingService();
            long RetVal = 0;
            // ValidateData returns only 1, -102 or -103. Its result is copied into the long
            // RetVal, which is then reused to hold the result of the database call.
            int retVal = await ValidateData(ConnectTypeMasterData.Id, ConnectTypeMasterData.Code, ConnectTypeMasterData.Title);
            RetVal = retVal;
            if (RetVal == 1)
            {
                // A positive Id means an existing row and takes the update path; the Create page
                // leaves Id at 0, which takes the insert path.
                if (ConnectTypeMasterData.Id > 0)   //update
                {
                    
                    var iTableRowId = await this.DBObject.UpdateConnectTypeMaster(ConnectTypeMasterData);
                    RetVal = iTableRowId;
                    // Update counts any non-negative result as success, including 0. A negative
                    // result falls through to the Error in Updation message below.
                    if (RetVal >= 0)
                    {                        
                        await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(
                             LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                             LordeFen.SessionHelper.SecuritySession.UserProfile.UserId,
                             LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId,
                             (int)LordeFen.Core.Framework.BaseFrameworkBE.HRScreenId.EmployeeManagement.ConnectTypeMaster,
                             LordeFen.Core.Framework.BaseFrameworkBE.PermissionType.Update.ToString(),
                             0, ConnectTypeMasterData.Title,
                             LordeFen.Infrastructure.Helper.clAuditLog.AuditType.HRM
                            );

                        // Removes the cached dropdown entry under this key after a successful
                        // write; the Update page's delete handler removes the same key.
                        cache.Remove("LoadHealthConnectTypeDropDowns");
                        return new Dictionary<string, string>() { { "Id", "1" }, { "Tempvalue", "Connect Type Successfully Updated " } };
                    }
                }
                else  //create
                {
                    
                    // Insert receives the session user's organisation id separately from the
                    // entity.
                    var iTableRowId = await this.DBObject.InsertConnectTypeMaster(SessionHelper.SecuritySession.UserProfile.OrgId, ConnectTypeMasterData);
                    RetVal = iTableRowId;
                    // Unlike update, insert needs a positive result; 0 or less falls through to
                    // Error in Creation.
                    if (RetVal > 0)
                    {
                        await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(
                             LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                             LordeFen.SessionHelper.SecuritySession.UserProfile.UserId,
                             LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId,
                             (int)LordeFen.Core.Framework.BaseFrameworkBE.HRScreenId.EmployeeManagement.ConnectTypeMaster,
                             LordeFen.Core.Framework.BaseFrameworkBE.PermissionType.Create.ToString(),
                             0, ConnectTypeMasterData.Title,
                             LordeFen.Infrastructure.Helper.clAuditLog.AuditType.HRM
                            );
                        cache.Remove("LoadHealthConnectTypeDropDowns");
                        return new Dictionary<string, string>() { { "Id", "1" }, { "Tempvalue", "Connect Type Successfully Created " } };
                    }
                }
            }
            else
            {
                // ValidateData checks the title before the code. A record that clashes on both
                // therefore reports Name Already Exists.
                if (RetVal == -103)
                    return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Code Already Exists " } };
                else if (RetVal == -102)
                    return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Name Already Exists " } };
            }
            // Reached only when the database write did not report success; the message depends on
            // which path was taken.
            if (ConnectTypeMasterData.Id > 0)
                return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Error in Updation" } };
            else
                return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Error in Creation" } };
        }

        /// <summary>
        /// Returns -102 if another row already has this title, -103 if another row has this code,
        /// and otherwise 1. Two scalar queries run with the title first, and a hit on the first
        /// returns without running the second.
        /// </summary>
        private async Task<int> ValidateData(int Id, string code, string name)
        {
            string SQlStatement = "";
            string RetVal = "";
            // For an update the row's own Id is excluded. Saving row 5 with its current title and
            // code is therefore not a clash with itself.
            if (Id > 0)
            {
                // The title goes in as a parameter, with null becoming an empty string; only the
                // integer Id is joined into the text.
                SQlStatement = "if exists( select Id from sSupport.tHealthCounsellingTypeMaster where Title=@Title and Id !=" + Id.ToString() + " ) select 1 as Result else select 0 as Result";
                var createRetVal = await clConnObj.ExecuteSQLScalarAsync(SQlStatement, CommandType.Text,
                                                                         new Microsoft.Data.SqlClient.SqlParameter[] { clConnObj.GetSqlParam("@Title", SqlDbType.NVarChar, name ?? "") });
                RetVal = createRetVal;
                // ExecuteSQLScalarAsync hands back the Result column as a string, so the
                // comparison is against "1".
                if (RetVal == "1")
                    return -102;
                SQlStatement = "if exists( select Id from sSupport.tHealthCounsellingTypeMaster where Code=@Code and Id !=" + Id.ToString() + " ) select 1 as Result else select 0 as Result";
                var createRetVal1 = await clConnObj.ExecuteSQLScalarAsync(SQlStatement, CommandType.Text,
                                                                          new Microsoft.Data.SqlClient.SqlParameter[] { clConnObj.GetSqlParam("@Code", SqlDbType.NVarChar, code ?? "") });
                RetVal = createRetVal1;
                if (RetVal == "1")
                    return -103;
            }
            else
            {
                // A new row has no Id yet, so any existing row with the same title counts as a
                // clash.
                SQlStatement = "if exists( select Id from sSupport.tHealthCounsellingTypeMaster where Title=@Title ) select 1 as Result else select 0 as Result";
                var createRetVal = await clConnObj.ExecuteSQLScalarAsync(SQlStatement, CommandType.Text,
                                                                         new Microsoft.Data.SqlClient.SqlParameter[] { clConnObj.GetSqlParam("@Title", SqlDbType.NVarChar, name ?? "") });
                RetVal = createRetVal;
                if (RetVal == "1")
                    return -102;
                SQlStatement = "if exists( select Id from sSupport.tHealthCounsellingTypeMaster where Code=@Code ) select 1 as Result else select 0 as Result";
                var createRetVal1 = await clConnObj.ExecuteSQLScalarAsync(SQlStatement, CommandType.Text,
                                                                          new Microsoft.Data.SqlClient.SqlParameter[] { clConnObj.GetSqlParam("@Code", SqlDbType.NVarChar, code ?? "") });
                RetVal = createRetVal1;
                if (RetVal == "1")
                    return -103;
            }
            // 1 is the only value CreateOrUpdateCTM treats as valid.
            return 1;
        }
    }
}
