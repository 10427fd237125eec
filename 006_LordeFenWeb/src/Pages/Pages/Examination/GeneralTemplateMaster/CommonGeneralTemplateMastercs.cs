/*
 * Handles data access for the general template master pages. It runs a filtered list query, and
 * one add/update stored procedure that serves both create and update. Both go through clConn with
 * typed SQL parameters, and the group dropdown is loaded through CommonFunction. Create and update
 * read the first cell of the returned first table as a result code and write an audit entry when
 * it is positive. GetResultMessage then turns that code into an Id/TempData dictionary, where Id
 * "1" means success and "2" means failure. Every public method logs and swallows exceptions and
 * returns a fallback value instead of throwing.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.GeneralTemplateMaster
{
    /// <summary>
    /// The page models build a new instance on every read of their _common property, so the ds and
    /// Result fields start fresh for each use.
    /// </summary>
    public class CommonGeneralTemplateMastercs
    {
        private const string _GetGeneralTemplateMasterList = "sExamination.pGeneralTemplateMasterListGet";
        private const string _UpdateGeneralTemplateMasterList = "[sExamination].[pGeneralTemplateMasterAdd]";

        /// <summary>
        /// Each read of clConnObj builds a new clConn, so the getDataSetAsync and GetSqlParam calls
        /// in one method each work on their own instance.
        /// </summary>
        private clConn clConnObj { get => new clConn(strConnectionString); }
        private Common.CommonFunction commonFunction { get => new Common.CommonFunction(strConnectionString, Configuration); }
        public readonly IConfiguration Configuration;

        /// <summary>
        /// GetAvailableGeneralTemplateDetail returns this field even when the query throws, so
        /// callers then get the empty DataSet it starts as (no tables) or an earlier result on the
        /// same instance.
        /// </summary>
        public DataSet ds = new DataSet();
        /// <summary>
        /// Empty fallback that FillGeneralTemplateGroup returns when loading the dropdown throws.
        /// </summary>
        private readonly List<SelectListItem> Result = new List<SelectListItem>();

        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CommonGeneralTemplateMastercs(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        #region Select  
        /// <summary>
        /// Every filter goes straight to the list procedure. Callers send 0 and empty strings for
        /// filters they don't use: the index search sends Id 0 with wildcard on, and the update
        /// page sends the decoded record id.
        /// </summary>
        public async Task<DataSet> GetAvailableGeneralTemplateDetail(int Id, int OrgId, string Code, string Title, int GeneralTemplateGroupId, bool IsWildCardSearch)
        {
            try
            {
                ds = await clConnObj.getDataSetAsync(_GetGeneralTemplateMasterList, CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[] {
                                  clConnObj.GetSqlParam("@rId", SqlDbType.Int,   Id),
                                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,   OrgId),
                                  clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,   Code),
                                  clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,   Title),
                     clConnObj.GetSqlParam("@rGeneralTemplateGroupId", SqlDbType.Int, GeneralTemplateGroupId),
                     clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, IsWildCardSearch.ToString())});
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so the caller receives the ds field as it stands.
                Log.Error(ex, ex.Message);
            }

            return ds;
        }

        #endregion

        #region Update

        /// <summary>
        /// Only a positive MainId reaches the database. Otherwise Result stays 0 and a failure
        /// message is returned.
        /// </summary>
        public async Task<Dictionary<string, string>> UpdateGeneralTemplateGroup(int MainId, int OrgId, string Code, string Title, int GeneralTemplateGroupId,int OrderIndex, string IsObsolete, int CreatedUserId)
        {
            int Result = 0;
            try
            {
                // Worked cases: MainId 0 yields "Error in Creating Data" and MainId -1 yields
                // "Error in Updating Data", because GetResultMessage only tests whether mainId is
                // zero.
                if (MainId > 0)
                {
                    DataSet ds;
                    // The organisation comes from the argument, while @rCreatedUserId is filled
                    // from the signed-in user's session profile.
                    ds = await clConnObj.getDataSetAsync(_UpdateGeneralTemplateMasterList, CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[]{
                                      clConnObj.GetSqlParam("@rId", SqlDbType.Int, MainId),
                                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId),
                                      clConnObj.GetSqlParam("@rGeneralTemplateGroupId", SqlDbType.Int, GeneralTemplateGroupId),
                                      clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, Code),
                                      clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, Title),
                                      clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                                      clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rOrderIndex", SqlDbType.BigInt, OrderIndex)});

                    // The answer is the first column of the first row of the first table. A
                    // missing table or row throws here, the catch leaves Result at 0, and an error
                    // message follows.
                    Result = Convert.ToInt32(ds.Tables[0].Rows[0][0]);

                    if (Result > 0)
                    {
                        // Audited only after a positive result, recording MainId and the title,
                        // for example "Id- 5 Title- X".
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Examination.GeneralTemplateMaster, "Update", MainId, "Id- " + MainId.ToString() + " Title- " + Title, (int)ClinicalInformationScreenId.Examination.GeneralTemplateMaster, (int)AssessmentType.General, false, false, null);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // If the audit call throws after a positive Result, Result keeps its value, so the
            // caller still gets the success message.
            return GetResultMessage(MainId, Result);
        }

        #endregion
        /// <summary>
        /// Returns the loaded list directly; when loading throws, the empty Result field is
        /// returned instead.
        /// </summary>
        public async Task<List<SelectListItem>> FillGeneralTemplateGroup()
        {
            try
            {
                return await commonFunction.LoadDropDownGeneralTemplateGroup();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return Result;
        }

        #region Create

        public async Task<Dictionary<string, string>> CreateGeneralTemplateGroup(string Code, string Title, int GeneralTemplateGroupId, int OrderIndex)
        {
            int Result = 0;
            try
            {
                DataSet ds;
                ds = await clConnObj.getDataSetAsync(_UpdateGeneralTemplateMasterList, CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[]{
                                      clConnObj.GetSqlParam("@rId", SqlDbType.Int,  0),
                                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                      clConnObj.GetSqlParam("@rGeneralTemplateGroupId", SqlDbType.Int, GeneralTemplateGroupId),
                                      clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, Code),
                                      clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, Title),
                                      clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                      clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rOrderIndex", SqlDbType.BigInt, OrderIndex)});

                // For create, the positive first cell is also used as the record id in the audit
                // entry below, so 42 gives "Id- 42 Title- X".
                Result = Convert.ToInt32(ds.Tables[0].Rows[0][0]);

                if (Result > 0)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Examination.GeneralTemplateMaster, "Create", Result, "Id- " + Result.ToString() + " Title- " + Title, (int)ClinicalInformationScreenId.Examination.GeneralTemplateMaster, (int)AssessmentType.General, false, false, null);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Passing 0 as mainId makes GetResultMessage choose the create wording.
            return GetResultMessage(0, Result);
        }

        #endregion

        /// <summary>
        /// Checks run in order, and any positive result counts as success before the duplicate
        /// codes are compared. Worked cases: (5, 1) gives Id "1" "Updated Successfully"; (0, 42)
        /// gives Id "1" "Created Successfully"; (0, 0) gives Id "2" "Error in Creating Data"; (5,
        /// 0) gives Id "2" "Error in Updating Data".
        /// </summary>
        private static Dictionary<string, string> GetResultMessage(int mainId, int resultNumber)
        {
            if (resultNumber > 0 && mainId != 0)
            {
                return new Dictionary<string, string> { { "Id", "1" }, { "TempData", "Updated Successfully" } };
            }
            else if (resultNumber > 0 && mainId == 0)
            {
                return new Dictionary<string, string> { { "Id", "1" }, { "TempData", "Created Successfully" } };
            }
            else if (resultNumber == (int)APPResources.TransactionReturn.CodeAlreadyExist)
            {
                // The duplicate code and duplicate name replies are the same for create and
                // update, and both carry Id "2" so the pages show them as errors.
                return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Code Already Exists" } };
            }
            else if (resultNumber == (int)APPResources.TransactionReturn.NameAlreadyExist)
            {
                return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Name Already Exists" } };
            }
            else if (mainId == 0)
            {
                // Any other non-positive result falls through to here, where only mainId picks the
                // create or the update wording.
                return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Error in Creating Data" } };
            }
            else
            {
                return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Error in Updating Data" } };
            }
        }

    }

}
