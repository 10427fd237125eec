/*
 * Runs the test specification stored procedures for the page models and turns their results into
 * JSON strings, a result number, a DataSet or entity lists. The database methods work through the
 * clConnObj property, and most of them read the organisation, user and session from
 * SecuritySession.UserProfile. Saving and searching also write an audit activity entry once the
 * database call has returned a result. Errors are logged and swallowed, so callers get an empty
 * string, 0, an empty DataSet or an empty list instead of an exception.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using Serilog;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.TestSpecification
{
    public class TestSpecificationCommon
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        // constructor

        public TestSpecificationCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;

        }
        #region DB Connection String

        /// <summary>
        /// Builds a new clConn on every access, so each use of clConnObj within a method gets its
        /// own instance.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        #endregion
        #region Bind DropDownList 
        public async Task<string> BindDropdown()
        {
            string Result = "";
            try
            {
                // The signed-in organisation id and an IsObsolete value of false are passed as
                // strings with explicit sizes, 4 for the Int and 1 for the Bit.
                DataSet ds = await clConnObj.getDataSetAsync("[sOrderEntry].[pGetTests]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString())
                );
                // Only the first table is converted. A result with no tables throws here, and the
                // method returns an empty string.
                Result = clConnObj.DataTableToJSON(ds.Tables[0]);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        public async Task<int> SaveOrUpdate(TestSpecificationEntities testSpecificationEntities)
        {
            int Result = 0;
            try
            {
                // Id, TestId, Title and IsObsolete use the GetSqlParam overload without a size,
                // while the organisation id is passed as text.
                DataSet ds = await clConnObj.getDataSetAsync("[sOrderEntry].[pSaveSpecification]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rMainId", SqlDbType.Int, testSpecificationEntities.Id),
                    clConnObj.GetSqlParam("@rTestId", SqlDbType.Int, testSpecificationEntities.TestId),
                    clConnObj.GetSqlParam("@rName", SqlDbType.VarChar, testSpecificationEntities.Title),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, testSpecificationEntities.IsObsolete),

                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    );
                // The first cell of the first row is taken as the result. A procedure that returns
                // no rows throws here, leaving Result at 0.
                Result = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                if (Result > 0)
                {
                    // Id 0 logs Create with record id 0 and text such as "Title-Ph". A positive Id
                    // logs Update with that id, and a negative Id writes no audit. Result is set
                    // before the audit call, so a failed audit is logged but the positive Result
                    // is still returned.
                    if (testSpecificationEntities.Id == 0)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.TestSpecification, BaseFrameworkBE.EnumActionType.Create.ToString(), 0, "Title-" + testSpecificationEntities.Title, 3);
                    }
                    else if (testSpecificationEntities.Id > 0)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.TestSpecification, BaseFrameworkBE.EnumActionType.Update.ToString(), testSpecificationEntities.Id, "Id-" + testSpecificationEntities.Id + " Title-" + testSpecificationEntities.Title, 3);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        #endregion

        #region Seaerch Data
        public async Task<string> SearchData(int PageIndex, int TestId, string Name)
        {
            string Result = "";
            try
            {
                DataSet ds = await clConnObj.getDataSetAsync("[sOrderEntry].[pGetAllSpecification]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rPageIndex", SqlDbType.Int, 4, PageIndex.ToString()),
                    clConnObj.GetSqlParam("@rTestId", SqlDbType.Int, 4, TestId.ToString()),
                    clConnObj.GetSqlParam("@rName", SqlDbType.VarChar, 300, Name)
                    );
                Result = clConnObj.DataTableToJSON(ds.Tables[0]);
            // Each successful query writes a Search audit entry with the name filter, for example
            // "Name-ab". If the query throws, no audit is written, and if the audit throws, the
            // JSON already built is still returned.
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.TestSpecification, BaseFrameworkBE.EnumActionType.Search.ToString(), 0, "Name-" + Name, 3);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        #endregion

        public JsonResult OnGetOrgId()
        {
            string lblOrgId = "0";
            // A missing profile gives "0", and the id is returned as a string rather than a
            // number.
            if (SecuritySession.UserProfile != null)
            {
                lblOrgId = SecuritySession.UserProfile.OrgId.ToString();
            }
            return new JsonResult(lblOrgId);
        }
        public async Task<DataSet> FatchNotificationGroupData(string Code, string Title)
        {
            DataSet ds = new DataSet();
            try
            {
                string IDOrgId = SecuritySession.UserProfile.OrgId.ToString();
                // Null Code or Title become empty strings. On failure, the empty DataSet created
                // above is returned.
                ds = await clConnObj.getDataSetAsync("[sAlert].[pGetNotificationGroupData]", CommandType.StoredProcedure,
                                                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, IDOrgId),
                                                      clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, 300, Code ?? ""),
                                                       clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, 300, Title ?? "")
                                                   );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        
        public async Task<List<TestSpecificationEntities>> GetSpecificationById(int MainId)
        {
            Dictionary<string, string> Mapping = new Dictionary<string, string>();
            var Result = new List<TestSpecificationEntities>();
            try
            {
                // The Mapping dictionary pairs the name Specification with Title and is handed to
                // customMapper before the query runs.
                Mapping.Add("Specification", "Title");
                clConnObj.customMapper<TestSpecificationEntities>(Mapping);
                var ds = await clConnObj.ExecuteSQLAsync<TestSpecificationEntities>("[sOrderEntry].[pGetAllSpecificationById]",
                              CommandType.StoredProcedure,
                              clConnObj.GetSqlParam("@rMainId", SqlDbType.Int, MainId.ToString())

                    );
                // The query result is cast to a list. If the call or the cast fails, the empty
                // list created above is returned.
                Result = (List<TestSpecificationEntities>)ds;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
    }
}
