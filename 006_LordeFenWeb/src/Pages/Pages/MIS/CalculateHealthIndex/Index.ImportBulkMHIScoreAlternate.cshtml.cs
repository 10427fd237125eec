/*
 * Page handlers on the IndexModel partial class. Each takes a JSON payload posted from the page
 * and calls the stored procedure pSetupGroupStatusGet with the session user's organisation and
 * user ids plus the chosen examination type and setup group. The first handler returns that
 * procedure's first result table as JSON. The second turns the table's StatusName values into a
 * list and resolves a status list from it. It then builds a BulkMHIScoreRequest from the payload
 * and session and passes it to the repository's bulk import, rebinding grid and button state on
 * success.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Business;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.MIS.CalculateHealthIndex
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostGetSetupGroupStatusAsync(object Obj)
        {
            try
            {
                // Obj's string form must be a JSON object; fields are read dynamically, and .Value
                // unwraps each token before Convert.ToInt32, so a missing field throws and lands
                // in the catch.
                dynamic data = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                DataSet ds = await clConnObj.getDataSetAsync(
                        "[sExamination].[pSetupGroupStatusGet]",
                        CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                        clConnObj.GetSqlParam("@MainTypeId", SqlDbType.Int, Convert.ToInt32(data.ddlExaminationTypeId.Value).ToString()),
                        clConnObj.GetSqlParam("@SetupGroupId", SqlDbType.Int, Convert.ToInt32(data.SetupGroupId.Value).ToString())
                        );

                // Only the first result table is returned; any further tables from the procedure
                // are ignored.
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Failures return an empty JSON string rather than an error status, so the caller
                // must treat "" as failure.
                return new JsonResult("");
            }
        }

        public async Task<IActionResult> OnPostImportBulkMHIScoreAsync(object Obj)
        {
            // Declared outside the try so the response code can be checked after it; every
            // exception inside returns early.
            ImportBulkMHIScoreResponse response = null;
            try
            {
                dynamic data = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                // Same procedure as the status handler, but here ids are sent as BigInt and tokens
                // are converted directly through the indexer without .Value.
                DataSet ds = await clConnObj.getDataSetAsync(
                        "[sExamination].[pSetupGroupStatusGet]",
                        CommandType.StoredProcedure,
                         clConnObj.GetSqlParam("@OrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                         clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                        clConnObj.GetSqlParam("@MainTypeId", SqlDbType.BigInt, Convert.ToInt32(data["ddlExaminationTypeId"]).ToString()),
                        clConnObj.GetSqlParam("@SetupGroupId", System.Data.SqlDbType.BigInt, Convert.ToInt32(data.SetupGroupId).ToString())
                        );

                // Convert.ToString turns a DBNull StatusName into an empty string instead of
                // throwing.
                List<string> statusList = (from DataRow dr in ds.Tables[0].Rows select
                                Convert.ToString(dr["StatusName"]) ).ToList();

                Task<List<SelectListItem>> vaccinationStatus = GetVaccinationStatusList(data["ddlExaminationTypeId"], statusList);
                // The task is awaited here, so reading .Result below does not block.
                await vaccinationStatus;

                BulkMHIScoreRequest request = new BulkMHIScoreRequest();
                request.OrgId = Convert.ToInt32(SecuritySession.UserProfile.OrgId);
                request.rUserId = Convert.ToInt32(SecuritySession.UserProfile.UserId);
                request.EmployeeIDList = null;
                request.ddlHealthRemarksId = Convert.ToInt32(data["ddlHealthRemarksId"]);
                request.cmbHealthRemarks = Convert.ToString(data["cmbHealthRemarks"]);
                request.SetupGroupId = Convert.ToInt32(data.SetupGroupId);
                request.SetupGroupName = Convert.ToString(data.SetupGroupName);
                request.CompanyId = Convert.ToInt32(data.CompanyId);
                request.ddlDeliver = Convert.ToInt32(data["ddlDeliver"]);
                request.ddlPoint1 = Convert.ToInt32(data["ddlPoint1"]);
                request.ddlInvest = Convert.ToInt32(data["ddlInvest"]);
                request.ddlNotSee = Convert.ToInt32(data["ddlNotSee"]);
                request.ChkPrediabetes = Convert.ToInt32(data["ChkPrediabetes"]);
                request.txtExaminationDate = Convert.ToString(data["txtExaminationDate"]);
                request.cmbVaccinationStatus = Convert.ToString(data["cmbVaccinationStatus"]);
                // Only the first item's Value is used; an empty list throws
                // ArgumentOutOfRangeException, which the catch turns into an empty JSON result.
                request.KitByHRLabId = Convert.ToInt32(vaccinationStatus.Result[0].Value);

                response = await wlPGRepo.importBulkMHIScoreAsync(request);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

            // A response_code of 1 means success; any other code returns the message without
            // rebinding page state.
            if (response.response_code != 1)
                return new JsonResult(response.response_message);

            // Rebinding runs only after a successful import, and both outcomes return just the
            // message text.
            BindGetGridData();
            BindFilterAppBtn();
            BindDefaultBtn();

            return new JsonResult(response.response_message);
        }
    }
}
