/*
 * Runs the employee health-analysis query behind the examination dashboard and returns its result
 * sets. A JSON filter string is parsed, each filter is mapped to a parameter of the stored
 * procedure `[sExamination].[pMISHealthAnalysisEmployeeGet]`, and the call goes through
 * `clConnObj` using the long timeout from `appSetting`. The organisation and user ids come from
 * `SecuritySession`, not from the JSON, so a valid user session is required.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Common;
using Quartz;

namespace LordeFen.Web.Pages.Pages.Examination.MisExaminationDashboard
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// `NonHandler` keeps Razor Pages from binding this `OnPost...Async` method as a page
        /// handler, so it can only be called from other code.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.RazorPages.NonHandler]
        public async Task<DataSet> OnPostHealthSummaryEmpGetAsync(string _str)
        {
            // The JSON is read dynamically, and every key used below must be present with exactly
            // the spelling used here, e.g. `CompnayGroupId` and `EmployeeTypeGoupId`.
            dynamic vals = JObject.Parse(_str.ToString());

            // This becomes `@rMaINTypeId`. It stays 1 unless the chosen round group matches the id
            // built below.
            int iRoundGroupId = 1;

            int iOrgId = SecuritySession.UserProfile.OrgId;
            // The id is built from the organisation, e.g. `OrgId` 7 gives 7 * 100000 + 2 = 700002.
            int _sInst = (iOrgId * 100000) + 2;

            // This is a text comparison, so a `RoundGroupId` of "700002" for org 7 selects type 2.
            if (vals.RoundGroupId.Value == _sInst.ToString()) { iRoundGroupId = 2; }

            // Empty dates pass through as "" and other dates are sent as `yyyy-MM-dd` text. An
            // `EmployeeCode` of "0" becomes "", and participant type and location are fixed at
            // "0". Org and user ids come from the session, so the client cannot choose them.
            DataSet _objds = await clConnObj.getLongDataSetAsync("[sExamination].[pMISHealthAnalysisEmployeeGet]", CommandType.StoredProcedure, appSetting.Value.LongCommandTimeOut,

                                          clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, vals.StoreLocationId.Value),
                                                clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, vals.SectorId.Value),
                                                clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, vals.VerticalId.Value),
                                                clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, vals.CompnayGroupId.Value),

                                                clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, vals.FunctionId.Value),
                                                clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, vals.DepartmentGroupId.Value),
                                                clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, vals.DepartmentId.Value),
                                                clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, vals.GradeId.Value),

                                                clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, vals.CompanyId.Value),
                                                clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, vals.GenderId.Value),

                                                clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, vals.RoundGroupId.Value),
                                                clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, vals.RoundId.Value),

                                                clConnObj.GetSqlParam("@rEmployeeTypeGoupId", SqlDbType.Int, vals.EmployeeTypeGoupId.Value),
                                                clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, vals.EmployeeTypeId.Value),
                                                clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, vals.EmployeeSubTypeId.Value),
                                                clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, vals.TargetGroupId.Value),

                                                clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.BigInt, "0"),
                                                clConnObj.GetSqlParam("@rFromDate", SqlDbType.VarChar, vals.FromDate.Value.ToString() == "" ? "" : Convert.ToDateTime(vals.FromDate.Value).ToString("yyyy-MM-dd")),
                                                clConnObj.GetSqlParam("@rToDate", SqlDbType.VarChar, vals.ToDate.Value.ToString() == "" ? "" : Convert.ToDateTime(vals.ToDate.Value).ToString("yyyy-MM-dd")),
                                                clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, vals.EmployeeCode.Value == "0" ? "" : vals.EmployeeCode.Value),
                                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                                 clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, "0"),
                                                  clConnObj.GetSqlParam("@rMaINTypeId", SqlDbType.Int, iRoundGroupId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()));
            // The `DataSet` is returned exactly as the procedure produced it, so its tables are
            // whatever the procedure returns.
            return _objds;
        }
    }
}
