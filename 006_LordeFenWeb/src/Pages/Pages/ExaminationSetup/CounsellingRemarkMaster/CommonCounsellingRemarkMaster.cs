/*
 * Wraps the stored procedures behind the counselling remark screens: a paged search that returns
 * ready-made grid and paging text, a load of one record by id, and a save that also writes an
 * audit entry. The page models in this folder create a fresh instance per use, passing the
 * connection settings they built. Every database call goes through a new clConn, and every method
 * catches its own exceptions and logs them with Serilog. On failure the caller gets a default
 * value (null, an empty object or 0) rather than an exception.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using LordeFen.Portal;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core;
using Microsoft.Extensions.Options;
using System.Reflection.PortableExecutable;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.CounsellingRemarkMaster
{
    public class CommonCounsellingRemarkMaster
    {
        #region "Common"
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CommonCounsellingRemarkMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read builds a new clConn from the stored settings, so separate uses of this
        /// property within one method share no connection object.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        #endregion
        /// <summary>
        /// Carries one result row of the search procedure: Grid and Paging hold the text the
        /// procedure produced.
        /// </summary>
        public class CounsellingRemarkMasterList
        {
            public string Grid { get; set; }
            public string Paging { get; set; }
        }
        #region  [Medical Remarks - Search Data]

        public async Task<CounsellingRemarkMasterList> SearchData(int PageIndex, string Code, string Name)
        {
            // Starts empty so that, when the call throws, FirstOrDefault below still has a list to
            // read and yields null.
            List<CounsellingRemarkMasterList> CounsellingRemarksList = new List<CounsellingRemarkMasterList>();
            try
            {
                // The organisation comes from the signed-in user's profile, so results are limited
                // to that user's organisation; PageIndex is passed through unchanged.
                var result = await clConnObj.ExecuteSQLAsync<CounsellingRemarkMasterList>("[sExamination].[pGetAllCounsellingRemarkName]", CommandType.StoredProcedure, new
                   SqlParameter[]
                   {
                       clConnObj.GetSqlParam("@rPageIndex", SqlDbType.Int,4,PageIndex.ToString()),
                       clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,4,SecuritySession.UserProfile.OrgId.ToString()),
                       clConnObj.GetSqlParam("@rCode",SqlDbType.VarChar,300,Code),
                       clConnObj.GetSqlParam("@rName",SqlDbType.VarChar,300,Name),
                   });

                CounsellingRemarksList = result.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            // Only the first row is used; with no rows or a failed call the caller receives null.
            return CounsellingRemarksList.FirstOrDefault();
        }
        #endregion
        /// <summary>
        /// Returns the current user's organisation id as JSON text, or "0" when no user profile is
        /// present.
        /// </summary>
        public JsonResult OnGetOrgId()
        {
            string OrgId = "0";

            if (SecuritySession.UserProfile != null)
            {
                OrgId = SecuritySession.UserProfile.OrgId.ToString();
            }

            return new JsonResult(OrgId);


        }
        #region    [Get Specification]
        public async Task<CounsellingRemarkMasterEntities> GetSpecificationById(int MainId)
        {
            // Pairs the names Specification and res with the entity properties Title and
            // EmailTemplate for the result mapping.
            Dictionary<string, string> dicCustomMap = new Dictionary<string, string>()
            {
                {"Specification","Title"},
                {"res", "EmailTemplate"}

            };
            CounsellingRemarkMasterEntities counsellingRemarkMasterEntities = new CounsellingRemarkMasterEntities();
            try
            {
                clConnObj.customMapper<CounsellingRemarkMasterEntities>(dicCustomMap);
                counsellingRemarkMasterEntities = (await clConnObj.ExecuteSQLAsync<CounsellingRemarkMasterEntities>("[sExamination].[pGetAllCounsellingRemarkNameById]", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rMainId",SqlDbType.Int, MainId.ToString())
                })).FirstOrDefault();
                // When the procedure returns no row, FirstOrDefault gives null and this assignment
                // throws; the catch logs it and the method returns null instead of the empty
                // entity.
                counsellingRemarkMasterEntities.Id = MainId;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return counsellingRemarkMasterEntities;

        }
        #endregion
        #region [Counselling Create Audit]
        /// <summary>
        /// Returns the first cell of the procedure's first table; a positive value counts as
        /// success and triggers the audit entry. Any exception leaves the result at 0.
        /// </summary>
        public async Task<int> SaveOrUpdate(CounsellingRemarkMasterEntities counsellingRemarkMasterEntities)
        {
            int Result = 0;

            try
            {
                // The user, organisation and session ids come from the signed-in profile, not from
                // the entity.
                var dataSet = await clConnObj.getDataSetAsync("[sExamination].[pAddCounsellingRemarkName]", CommandType.StoredProcedure, new SqlParameter[]
                {   clConnObj.GetSqlParam("@rMainId",SqlDbType.Int,counsellingRemarkMasterEntities.Id),
                    clConnObj.GetSqlParam("@rCode",SqlDbType.VarChar,300,counsellingRemarkMasterEntities.Code),
                    clConnObj.GetSqlParam("@rName",SqlDbType.VarChar,300,counsellingRemarkMasterEntities.Title),
                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Int,1,counsellingRemarkMasterEntities.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSessionId",SqlDbType.Int,SecuritySession.UserProfile.SessionId.ToString()),
                    clConnObj.GetSqlParam("@rEmailTemplate",SqlDbType.VarChar, counsellingRemarkMasterEntities.EmailTemplate.ToString())
                });

                Result = Convert.ToInt32(dataSet.Tables[0].Rows[0][0]);
                // The entity Id decides the audit action. Id 0 with result 5 logs "Create" with
                // record 0 and "Title-X"; Id 7 with a positive result logs "Update" with record 7
                // and "Id-7 Title-X". A result of 0 or less writes no audit entry.
                if (Result > 0 && counsellingRemarkMasterEntities.Id == 0)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.CounsellingRemarkMaster, "Create", 0, "Title-" + counsellingRemarkMasterEntities.Title,
                      BaseFrameworkBE.AuditTrailCategory.Administration, (int)BaseFrameworkBE.Categories.ExaminationSetup);
                }
                else if (Result > 0 && counsellingRemarkMasterEntities.Id > 0)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.CounsellingRemarkMaster, "Update", counsellingRemarkMasterEntities.Id, "Id-" + counsellingRemarkMasterEntities.Id + " "
                      + "Title-" + counsellingRemarkMasterEntities.Title, BaseFrameworkBE.AuditTrailCategory.Administration, (int)BaseFrameworkBE.Categories.ExaminationSetup);

                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return Result;
        }
        #endregion

    }

    /// <summary>
    /// Holds one counselling remark as it passes between the pages and the procedures; Title is
    /// sent as the procedure's name parameter.
    /// </summary>
    public class CounsellingRemarkMasterEntities
    {
        public string Title { get; set; }
        public string Code { get; set; }
        public bool CreatePermission { get; set; }
        public int Id { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// Sent to the save procedure as an integer; the create page always sets 0.
        /// </summary>
        public int IsObsolete { get; set; }
        public string CounsellingRemarkId { get; set; }
        public string EmailTemplate { get; set; }

    }

}
