/*
 * Builds examination-report filters from a posted JSON body and starts an Excel export through
 * CommonExportController. Every filter except the organisation and user details comes from the
 * body; those come from the signed-in user's session. The handler answers with the constant 1
 * rather than a download address.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using LordeFen.Core.Business;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.SessionHelper;
using LordeFen.Web;
using LordeFen.Web.Controllers;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Portal;
using System.Resources;
using Quartz.Util;

namespace LordeFen.Web.Pages.Pages.MIS.ExaminationAll
{
    public partial class IndexModel : MasterPageModel
    {

        public async Task<JsonResult>  OnPostExportToExcel([FromBody] object str)
        {

            // The export controller is built per request from the page model's connection string,
            // settings, SignalR hub context, configuration and HTTP context accessor.
            CommonExportController _CommonExportController = new CommonExportController(strConnectionString, appSetting, hubContext, configuration, _ContextAccessor);
            dynamic json = JObject.Parse(str.ToString());
            // Each "?" in the posted employee code becomes a backslash, so "AB?12" is stored as
            // "AB\12".
            string EmpCode = json.EmpCode.Value.Replace("?", "\\");
            LordeFen.Core.Business.ClinicalInformationBE.Examination oExamination = new LordeFen.Core.Business.ClinicalInformationBE.Examination();
            // int.Parse throws on an empty or non-numeric string. Every numeric filter below must
            // therefore be sent as a digit string, such as "0", and never left blank.
            oExamination.PageIndex = int.Parse(json.PageIndex.Value);
            oExamination.MainTypeId = int.Parse(json.MainTypeId.Value);
            oExamination.RoundGroupId = int.Parse(json.RoundGroupId.Value);
            oExamination.RoundId = int.Parse(json.RoundId.Value);
            oExamination.SectorId = int.Parse(json.SectorId.Value);
            oExamination.VerticalId = int.Parse(json.VerticalId.Value);
            oExamination.CompanyGroupId = int.Parse(json.CompanyGroupId.Value);
            oExamination.DepartmentGroupId = int.Parse(json.DepartmentGroupId.Value);
            oExamination.DepartmentId = int.Parse(json.DepartmentId.Value);
            oExamination.DesignationId = int.Parse(json.DesignationId.Value);
            oExamination.EmpCode = EmpCode;
            oExamination.EmpFirstName = json.EmpFirstName.Value;
          

            // An empty FromDate becomes DateTime.MinValue, and an empty ToDate below becomes the
            // current server time. Any other text goes through Convert.ToDateTime and throws if it
            // cannot be parsed.
            oExamination.FromDate = (json.FromDate.Value != "") ? Convert.ToDateTime(json.FromDate.Value) : DateTime.MinValue;
            oExamination.ToDate = (json.ToDate.Value != "") ? Convert.ToDateTime(json.ToDate.Value) : DateTime.Now;

            // The organisation is taken from the session rather than the body, so the export is
            // scoped to the caller's own organisation.
            oExamination.OrgId = SecuritySession.UserProfile.OrgId;
            oExamination.FunctionId = int.Parse(json.FunctionId.Value);

            oExamination.GradeId = int.Parse(json.GradeId.Value);
            oExamination.GenderId = int.Parse(json.GenderId.Value);
            oExamination.MedicalId = int.Parse(json.MedicalId.Value);
            oExamination.StatusId = int.Parse(json.StatusId.Value);

            oExamination.LocationId = int.Parse(json.LocationId.Value);

            oExamination.EmpTypeGroupId = int.Parse(json.EmpTypeGroupId.Value);
            oExamination.EmpTypeId = int.Parse(json.EmpTypeId.Value);
            oExamination.EmpSubTypeId = int.Parse(json.EmpSubTypeId.Value);

            oExamination.LocationMaingroup = int.Parse(json.LocationMaingroup.Value);
            oExamination.LocationSubgroup = int.Parse(json.LocationSubgroup.Value);
            oExamination.LocationsId = int.Parse(json.LocationsId.Value);

            oExamination.TargetGroupId = int.Parse(json.TargetGroupId.Value);
            oExamination.ContractorId = int.Parse(json.ContractorId.Value);

            // The user id and participant source type also come from the session profile.
            oExamination.UserId = SecuritySession.UserProfile.UserId;
            oExamination.ParticipantSourceTypeId = SecuritySession.UserProfile.UserSourceTypeId;

            // The task is not awaited, so the handler returns once the call yields, without
            // waiting for the export to finish.
            Task<string> DownloadUrl = _CommonExportController.InitiateExcelExportAsync(oExamination, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.CurrentScreenId, "Export");

            return new JsonResult(1);
        }


    }
}
