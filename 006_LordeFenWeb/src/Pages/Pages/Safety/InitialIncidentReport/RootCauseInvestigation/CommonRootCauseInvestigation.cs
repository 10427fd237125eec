/*
 * Turns a JSON array of root-cause rows posted from a page into RootCauseInvestigation entities
 * and saves them in one batch through RootCauseInvestigationDB. Each row is stamped with the
 * current user's org, store location, user id and the current time. After saving, a Save or Update
 * audit entry is written when a session id exists, and the database result goes back as JSON. The
 * injected connection settings are kept, and each data helper is built fresh from them whenever it
 * is read.
 */
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LordeFen.SessionHelper;
using Newtonsoft.Json;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.RootCauseInvestigation
{
    public class CommonRootCauseInvestigation
    {
        public Microsoft.Extensions.Options.IOptions<Core.ConnectionStrings> strConnectionString { get; }

        public CommonRootCauseInvestigation(Microsoft.Extensions.Options.IOptions<Core.ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        public Core.Common.clConn clConnObj => new Core.Common.clConn(strConnectionString);

        /// <summary>
        /// Each read builds a new RootCauseInvestigationDB from the stored settings, so no instance
        /// is shared between calls.
        /// </summary>
        private RootCauseInvestigationDB _rootCauseInvestigationDB
        {
            get
            {
                return new RootCauseInvestigationDB(strConnectionString);
            }
        }


        public async Task<IActionResult> OnPostSaveDetails(object formData)
        {
            try
            {
                // formData's string form is parsed as untyped JSON, and the rows are read from its
                // first element, Rca[0].
                dynamic Rca = JsonConvert.DeserializeObject(formData.ToString());
                LordeFen.Core.Business.Safety.InitialIncidentReportBE.RootCauseInvestigation _rootCauseInvestigation = new LordeFen.Core.Business.Safety.InitialIncidentReportBE.RootCauseInvestigation();
                List<LordeFen.Core.Business.Safety.InitialIncidentReportBE.RootCauseInvestigation> _rootCauseInvestigationList = new List<LordeFen.Core.Business.Safety.InitialIncidentReportBE.RootCauseInvestigation>();
                foreach (var item in Rca[0])
                {
                    _rootCauseInvestigation = new LordeFen.Core.Business.Safety.InitialIncidentReportBE.RootCauseInvestigation();
                    // Id is set only when the hidden id text is non-empty, so rows without one
                    // keep the entity's default Id.
                    if (!string.IsNullOrEmpty(item.HdnId.ToString())) { _rootCauseInvestigation.Id = item.HdnId; };
                    _rootCauseInvestigation.IncidentId = item.IncidentId;
                    _rootCauseInvestigation.ProbableCause = item.ProbableCause;
                    _rootCauseInvestigation.HowOccurred = item.HowOccurred;
                    _rootCauseInvestigation.HowNotIdentified = item.HowNotIdentified;
                    // An empty OrderIndex string is stored as null rather than passed through.
                    _rootCauseInvestigation.OrderIndex = item.OrderIndex == "" ? null : item.OrderIndex;
                    _rootCauseInvestigation.OrgId = SecuritySession.UserProfile.OrgId;
                    _rootCauseInvestigation.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    _rootCauseInvestigation.IsObsolete = false;
                    _rootCauseInvestigation.CreatedUserId = SecuritySession.UserProfile.UserId;
                    _rootCauseInvestigation.CreatedDateTime = DateTime.Now;
                    _rootCauseInvestigationList.Add(_rootCauseInvestigation);
                }
                // The org and user ids are also passed separately to the add call, beside the
                // per-row values.
                int? orgId = SecuritySession.UserProfile.OrgId;
                long? B2CUserId = SecuritySession.UserProfile.UserId;

                var Result = await _rootCauseInvestigationDB.RootCauseInvestigationAdd(_rootCauseInvestigationList, orgId, B2CUserId);

                // Auditing is skipped entirely when the session has no id.
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    // Only the last row built in the loop decides Save versus Update. For example,
                    // rows with Id 0 then 7 log "Update" with Id-7, and an empty row array leaves
                    // the initial instance here.
                    if (_rootCauseInvestigation.Id == 0)
                    {
                        // For a new record the logged id comes from Result, because the entity's
                        // Id is still 0.
                        await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)SafetyEventDetailHistoryEnum.RootCauseAnalysisId, "Save", 0, "Id-" + Result.ToString() + " IncidentId-" + _rootCauseInvestigation.IncidentId.ToString(), (int)EntityEnum.Safety, (int)FormCodeEnum.InvestigationRootCauseAnalysis, false, false);
                    }
                    else
                    {
                        await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)SafetyEventDetailHistoryEnum.RootCauseAnalysisId, "Update", 0, "Id-" + _rootCauseInvestigation.Id.ToString() + " IncidentId-" + _rootCauseInvestigation.IncidentId.ToString(), (int)EntityEnum.Safety, (int)FormCodeEnum.InvestigationRootCauseAnalysis, false, false);
                    }
                }
                return new JsonResult(Result);
            }
            catch (Exception ex)
            {
                // Any failure is logged and answered with an empty JSON string instead of a
                // result.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
