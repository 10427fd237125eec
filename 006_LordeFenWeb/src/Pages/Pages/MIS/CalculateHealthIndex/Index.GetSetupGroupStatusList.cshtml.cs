/*
 * Handles a posted JSON body whose "str" property holds an XML list of setup rows. It passes that
 * XML, with the session's org and user, to a stored procedure and returns the procedure's first
 * result table as a JSON array. An audit entry is written when the session has an id. If a user
 * configuration flag is true, it also reads the same XML, collects the SetupId of each row marked
 * isPublish="1", and asks the MHI score data access to recalculate those setups for the chosen
 * examination type and group.
 */
using System;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Infrastructure.Helper;
using DataTable = System.Data.DataTable;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Extensions.Configuration;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Asp.Versioning;
using LordeFen.Core.Business.WellnessBE.ProgramBE;

namespace LordeFen.Web.Pages.Pages.MIS.CalculateHealthIndex
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Obj must carry "str", "ddlExaminationTypeId" and "ddlGroup"; they are read through a
        /// dynamic JObject, so a missing property only fails at runtime and ends up in the catch
        /// block.
        /// </summary>
        public async Task<IActionResult> OnPostGetSetupGroupStatusListAsync([FromBody] object Obj)
        {
            try
            {
                dynamic o = JObject.Parse(Obj.ToString());
                DataSet dsSetupGroupStatus = await clConnObj.getDataSetAsync("[sExamination].[pSetupGroupStatusChange_new]", CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    , clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                    , clConnObj.GetSqlParam("@rSetupGroupStatusStringOne", SqlDbType.NVarChar, Convert.ToString(o.str.Value)));

                // The stored procedure has already run by this point, so the audit records a
                // change that is already done; without a session id no audit row is written.
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(
                        SecuritySession.UserProfile.OrgId,
                        SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId.ToString(),
                        20466,
                        "Update",
                        0,
                        "Examination Type - " + Convert.ToString(o.ddlExaminationTypeId.Value));
                }

                bool autoUpdateMhi = false;
                // TryParse leaves the flag false when the setting is missing or not
                // "true"/"false", so the MHI recalculation stays off by default.
                bool.TryParse(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Examination.UpdateMHICategoryAndScoreWIthPublish"), out autoUpdateMhi);

                if (autoUpdateMhi)
                {
                    XDocument setupXml = XDocument.Parse((string)o.str);
                    // Only an attribute value of exactly "1" counts. For example, three Setup rows
                    // with isPublish 1, 0, 1 and SetupIds 5, 6, 7 give the list [5, 7], the string
                    // "5,7" and a count of 2.
                    var setupIds = setupXml.Descendants("Setup")
                                        .Where(x => (string)x.Attribute("isPublish") == "1")
                                        .Select(x => (string)x.Attribute("SetupId"))
                                        .ToList();
                    int newSetupIdCount = setupIds.Count;
                    string newSetupIdString = string.Join(",", setupIds);
                    // A non-numeric value here throws into the catch. The stored procedure has
                    // already committed its work, yet the caller still receives the empty result.
                    int MainTypeId = Convert.ToInt32(o["ddlExaminationTypeId"].Value);
                    int SetupGroupId = Convert.ToInt32(o["ddlGroup"].Value);
                    // Recalculation is skipped unless both ids are positive and at least one setup
                    // was published.
                    if (MainTypeId > 0 && SetupGroupId > 0 && newSetupIdCount > 0 && !string.IsNullOrWhiteSpace(newSetupIdString))
                    {
                        var bulkMhiRequest = new BulkMHIFromRoundGroupIn
                        {
                            MainTypeId = MainTypeId,
                            SetupGroupId = SetupGroupId,
                            SetupIds = newSetupIdString,
                            UserId = SecuritySession.UserProfile.UserId,
                            OrgId = (short)SecuritySession.UserProfile.OrgId,
                            LocationId = SecuritySession.UserProfile.LocationId,
                            InsertType = 11,
                        };
                        var mhiResponse = await _programMHIScoreDA.UpdatMHIScoreFromRoundGroup(bulkMhiRequest);
                        // The second audit entry is written only when the recalculation reports at
                        // least one processed record.
                        if (mhiResponse.TotalProcessed > 0)
                        {
                            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                            {
                                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(
                                    SecuritySession.UserProfile.OrgId,
                                    SecuritySession.UserProfile.UserId,
                                    SecuritySession.UserProfile.SessionId.ToString(),
                                    20466,
                                    "MHI Update - Round Group Status Tab",
                                    0,
                                    "Examination Type - " + Convert.ToString(o.ddlExaminationTypeId.Value));
                            }
                        }
                    }
                }

                return new JsonResult(clConnObj.DataTableToJSONArray(dsSetupGroupStatus.Tables[0]));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Failures return an empty JSON string instead of an error status, so callers must
                // tell it apart from an array result.
                return new JsonResult("");
            }
        }
    }
}
