/*
 * Records a bulk examination operation for the posted setup through a stored procedure, writes an
 * audit entry, and returns the procedure's scalar result as JSON. When a user configuration flag
 * is on and the selected processes include both "5" and "6", it also runs an MHI score update and
 * audits that too if any records were processed. The body is read as dynamic JSON, so its property
 * names must match exactly. Any exception is logged and answered with an empty JSON string.
 */
using System;
using System.Linq;
using System.Data;
using Serilog;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Security.Cryptography;
using Newtonsoft.Json;
using LordeFen.Portal;
using LordeFen.Web.Pages;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace LordeFen.Web.Pages.Pages.MIS.CalculateHealthIndex;

public partial class IndexModel : MasterPageModel
{
    public async Task<IActionResult> OnPostCalculateMhi([FromBody] object Obj)
    {
        try
        {
            // The process dropdown is rebuilt on every post, before the body is read, so the page
            // state is refreshed even when parsing later fails.
            ddlProcessSelect = await BindProcessDropDown();
            // The body arrives as an untyped object and is turned back into text and reparsed; a
            // missing property gives null, and its .Value access then throws into the catch.
            dynamic results = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            var processSelected = results.processSelected;
            // processSelected must be a JSON array, for example ["5","6"], which becomes a list of
            // two strings.
            List<string> lstprocessSelected = processSelected.ToObject<List<string>>();

            // The list is sent as one comma-joined value ("5,6"), and the schedule date is cut to
            // "yyyy-MM-dd", so any time part is dropped.
            var Data = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pBulkOperationDetailAddUpdate]", System.Data.CommandType.StoredProcedure,
                                               clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                               clConnObj.GetSqlParam("@rExaminationTypeId", System.Data.SqlDbType.Int, Convert.ToInt32(results.examinationTypeId.Value)),
                                               clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.Int, Convert.ToInt32(results.setupGroupId.Value)),
                                               clConnObj.GetSqlParam("@rScheduledDate", System.Data.SqlDbType.DateTime, Convert.ToDateTime(results.scheduleDate.Value).ToString("yyyy-MM-dd")),
                                               clConnObj.GetSqlParam("@rProcessSelected", System.Data.SqlDbType.VarChar, String.Join(",", lstprocessSelected)),
                                               clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, Convert.ToInt32(results.setupId.Value)),
                                               clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                               clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, Convert.ToInt32(results.storeLocationId.Value)));

            // The first audit entry is written only when the session has a non-empty id.
            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
            {
                await AuditHelper.CreateAuditActivityLog(
                    SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), 20466, "Update", 0,
                   "Examination Type - " + Convert.ToString(results.examinationTypeId.Value));
            }

            // If the setting is missing or not a boolean text, TryParse leaves publishon false and
            // the MHI step is skipped.
            bool.TryParse(ConfigurationHelper.GetUserConfigurationValue("Examination.UpdateMHICategoryAndScoreWIthPublish"), out var publishon);
            if (publishon && lstprocessSelected.Contains("5") && lstprocessSelected.Contains("6"))
            {
                var mhidata = new LordeFen.Core.Business.WellnessBE.ProgramBE.BulkMHIFromAHCAutomationIn();
                mhidata.SetupGroupId = Convert.ToInt32(results.setupGroupId.Value);
                mhidata.SetupId = Convert.ToInt32(results.setupId.Value);
                mhidata.StoreLocationId = Convert.ToInt32(results.storeLocationId.Value);
                mhidata.OrgId = (short)SecuritySession.UserProfile.OrgId;
                mhidata.UserId = SecuritySession.UserProfile.UserId;
                mhidata.LocationId = SecuritySession.UserProfile.LocationId;
                mhidata.InsertType = 9;
                var mhi = new LordeFen.Core.Business.WellnessBE.ProgramBE.ImportBulkMHIScoreResponse();
                // The empty response built just above is replaced by the result of this call; the
                // 1 and InsertType 9 are passed through unchanged.
                mhi = await _programMHIScoreDA.UpdatMHIScoreFromAHCAutomation(mhidata, 1);
                if (mhi.TotalProcessed > 0)
                {
                    await AuditHelper.CreateAuditActivityLog(
                    SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), 20466, "MHI Update - AHC Automation", 0,
                   "Examination Type - " + Convert.ToString(results.examinationTypeId.Value));
                }
            }
            // Only the stored procedure's scalar is returned; the MHI outcome is not part of the
            // response.
            return new JsonResult(Data);
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            return new JsonResult("");
        }
    }
}
