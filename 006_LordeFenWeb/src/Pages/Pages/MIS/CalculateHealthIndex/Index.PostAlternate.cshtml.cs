/*
 * Handles the page's POST by parsing a JSON string from the client, saving a bulk examination
 * setup through a stored procedure and returning that procedure's scalar result as JSON.
 * Organisation and user ids come from the session profile, not from the request. After the save it
 * writes an audit entry when a session id is present. If a user configuration flag is on and the
 * selected processes include both "5" and "6", it also triggers an MHI score update for the same
 * setup and audits that. Any exception is logged and answered with an empty-string JSON result,
 * whichever step threw.
 */
using System;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Collections.Generic;
using System.Threading.Tasks;
using SESSIONHELPER = LordeFen.SessionHelper;
using System.Linq;
using LordeFen.Core.Common;
using System.Text.Json;
using LordeFen.Core.Business.WellnessBE;
using LordeFen.Core.DataAccess;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Infrastructure.Helper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.MIS.CalculateHealthIndex
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Refilled at the start of each POST, before the request body is parsed.
        /// </summary>
        public List<SelectListItem> ddlProcessSelect { get; set; }

        public async Task<IActionResult> OnPost(string Obj)
        {
            JsonResult jsonResult;
            try
            {
                ddlProcessSelect = await BindProcessDropDown();

                // A null or non-JSON Obj throws here. A missing property, whose .Value is read
                // below, also fails at runtime. Both cases fall through to the catch.
                dynamic obj = JObject.Parse(Obj.ToString());
                List<string> processSelected = obj.processSelected.ToObject<List<string>>();
                var result = await clConnObj.ExecuteSQLScalarAsync(System.Data.CommandType.StoredProcedure,
                     "[sExamination].[pSaveExecuteBulkAddUpdate]",
                     clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SESSIONHELPER.SecuritySession.UserProfile.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rExaminationTypeId", System.Data.SqlDbType.Int, Convert.ToInt32(obj.examinationTypeId.Value)),
                     clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.Int, Convert.ToInt32(obj.setupGroupId.Value)),
                     clConnObj.GetSqlParam("@rScheduledDate", System.Data.SqlDbType.DateTime, Convert.ToDateTime(obj.scheduleDate.Value).ToString("yyyy-MM-dd")),
                     clConnObj.GetSqlParam("@rProcessSelected", System.Data.SqlDbType.VarChar, string.Join(",", processSelected)),
                     clConnObj.GetSqlParam("@rInProgress", System.Data.SqlDbType.Bit, obj.inProgress.Value.ToString()),
                     clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, Convert.ToInt32(obj.setupId.Value)),
                     clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, SESSIONHELPER.SecuritySession.UserProfile.UserId.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, Convert.ToInt32(obj.storeLocationId.Value)));

                // The save is audited only when the session carries a non-empty session id. The
                // MHI audit further down has no such check.
                if (!string.IsNullOrEmpty(LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId.ToString(), 
                        20466, "Update", 0, "Examination Type - " + Convert.ToString(obj.examinationTypeId.Value));
                }
                
                bool boolEnableRealtimeUpdateMHICategoryAndScore;
                // TryParse leaves the flag false when the setting is missing or not a boolean, so
                // the MHI update stays off unless it is explicitly enabled.
                bool.TryParse(ConfigurationHelper.GetUserConfigurationValue("Examination.UpdateMHICategoryAndScoreWIthPublish"), out boolEnableRealtimeUpdateMHICategoryAndScore);
                if (boolEnableRealtimeUpdateMHICategoryAndScore)
                {
                    var hasSourceArea = processSelected.Contains("5");
                    var hasSourceBasicScreening = processSelected.Contains("6");
                    // Both codes must be selected. A list such as ["5"] or ["6","7"] skips the MHI
                    // update entirely.
                    if (hasSourceArea && hasSourceBasicScreening)
                    {
                        var bulkMHITrigger = new BulkMHIFromAHCAutomationIn
                        {
                            SetupGroupId = Convert.ToInt32(obj.setupGroupId.Value),
                            SetupId = Convert.ToInt32(obj.setupId.Value),
                            StoreLocationId = Convert.ToInt32(obj.storeLocationId.Value),
                            OrgId = (short)SESSIONHELPER.SecuritySession.UserProfile.OrgId,
                            UserId = SESSIONHELPER.SecuritySession.UserProfile.UserId,
                            LocationId = SESSIONHELPER.SecuritySession.UserProfile.LocationId,
                            InsertType = 9 // AHC Automation type
                        };

                        var processResult = new ImportBulkMHIScoreResponse();
                        
                        processResult = await _programMHIScoreDA.UpdatMHIScoreFromAHCAutomation(bulkMHITrigger, 1);
                        
                        // The second audit entry is written only when at least one record was
                        // processed. A zero count leaves only the save audit.
                        if (processResult.TotalProcessed > 0)
                        {
                            await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId.ToString(), 
                                20466, "MHI Update - AHC Automation", 0, "Examination Type - " + Convert.ToString(obj.examinationTypeId.Value));
                        }
                    }
                }
                
                // The response carries the stored procedure's scalar result, whatever the MHI step
                // did.
                jsonResult = new JsonResult(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The client receives "" on any failure, including one raised after the stored
                // procedure has already saved.
                jsonResult = new JsonResult("");
            }

            return jsonResult;
        }
    }
}
