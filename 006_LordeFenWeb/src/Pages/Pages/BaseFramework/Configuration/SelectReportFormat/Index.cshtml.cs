/*
 * Backs a page that links store locations to report IDs within a chosen report format group. The
 * constructor resolves the connection string, screen title and edit/create permission. OnGet
 * decodes the group id from the route and loads the group dropdown, that group's format rows and
 * its report list. OnPostGetReportFormatData reloads rows and reports for another group as JSON.
 * OnPostSaveReportFormat turns posted selections into an XML string for the save call and writes
 * an audit entry when the save returns 1.
 */
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Infrastructure.Helper;
using System.Text;
using LordeFen.SessionHelper;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Microsoft.Extensions.Options;
namespace LordeFen.Web.Pages.Pages.BaseFramework.Configuration.SelectReportFormat
{
    public class IndexModel : MasterPageModel
    {
        public IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        
        [BindProperty]
        public int ReportFormatGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReportFormatGroup { get; set; }
        [BindProperty]
        public string? ReportTypeName { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlReportGroup { get; set; }
        [BindProperty]
        public List<ReportFormat> ReportFormatList { get; set; }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The connection string comes from configuration; the injected options are only handed
            // to the base class.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Configuration.SelectReportFormat, strConnectionString);
            GetPermission();
        }
        /// <summary>
        /// Each read of this property builds a new data-access object over the current connection
        /// string.
        /// </summary>
        public CommonSelectReportFormatMaster commonSelectReportFormat { get { return new CommonSelectReportFormatMaster(strConnectionString); } }
        void GetPermission()
        {
            // Evaluated once, in the constructor; OnPostSaveReportFormat returns "Error" before
            // parsing anything when this is false.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Configuration.SelectReportFormat, PermissionType.EditCreate);
        }
        public async Task OnGet(string id)
        {
            try
            {
                // The route id arrives encoded and is decoded before conversion. If decoding,
                // conversion or a load fails, the exception is logged, later properties stay
                // unassigned and the page still renders.
                id = LordeFen.Core.Common.Common.Decode(id);
                ddlReportFormatGroup = await commonSelectReportFormat.GetReportFormatGroupList();
                ReportFormatGroupId = Convert.ToInt32(id);
                ReportFormatList = await commonSelectReportFormat.GetReportFormatGroupMasterList(ReportFormatGroupId);
                ddlReportGroup = await commonSelectReportFormat.GetReportGroupList(ReportFormatGroupId);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }


        /// <summary>
        /// Replies with status "success" plus the group's rows and report list, or with status
        /// "error" after logging any exception.
        /// </summary>
        public async Task<JsonResult> OnPostGetReportFormatData([FromBody] ReportFormatRequest req)
        {
            try
            {
                int reportFormatGroupId = req.ReportFormatGroupId;
                List<ReportFormat> reportFormatGroupDatas = await commonSelectReportFormat.GetReportFormatGroupMasterList(reportFormatGroupId);
                var reportGroups = await commonSelectReportFormat.GetReportGroupList(reportFormatGroupId);
                return new JsonResult(new
                {
                    status = "success",
                    reportFormatGroupDatas,
                    reportGroups
                });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new { status = "error"});
            }
        }
        /// <summary>
        /// Request body for the group reload handler.
        /// </summary>
        public class ReportFormatRequest
        {
            public int ReportFormatGroupId { get; set; }
        }


        /// <summary>
        /// The body must be a JSON array: element 0 holds the rows, each with StoreLocationId and
        /// ReportId, and the first item of element 1 carries ReportFormatGroupId.
        /// </summary>
        public async Task<IActionResult> OnPostSaveReportFormat([FromBody] object formData)
        {
            string Message = string.Empty;
            if (!AllowCreate)
            {
                return new JsonResult("Error");
            }
            try
            {
                dynamic Data = JsonConvert.DeserializeObject(formData.ToString());
                // For [[{"StoreLocationId":5,"ReportId":2}],[{"ReportFormatGroupId":7}]] the group
                // id becomes 7 and the loop below sees one row.
                ReportFormatGroupId = Convert.ToInt32(Data[1][0].ReportFormatGroupId.Value);
                string xmlData = string.Empty;
                StringBuilder xmlBuilder = new StringBuilder();
                xmlBuilder.Append("<Table>\r\n");
                foreach (var Data1 in Data[0])
                {
                    string type = "ReportFormatGroup";
                    xmlBuilder.Append("<" + type + " ");
                    // SecurityElement.Escape keeps quotes and angle brackets in the location value
                    // from breaking the attribute. The row above yields <ReportFormatGroup
                    // StoreLocationId = '5' ReportId='2' />.
                    xmlBuilder.Append("StoreLocationId = '" + System.Security.SecurityElement.Escape(Convert.ToString(Data1.StoreLocationId)) + "' ");
                    // Int16.Parse throws on a non-numeric ReportId or one above 32767; the catch
                    // then sets Message to "Error".
                    xmlBuilder.Append("ReportId='" + Int16.Parse(Data1.ReportId.ToString()) + "' ");

                    xmlBuilder.Append("/>\r\n");

                }

                xmlBuilder.Append("</Table>");
                xmlData = xmlBuilder.ToString();

                var result = await commonSelectReportFormat.SaveSelectedReportFormatGroupList(ReportFormatGroupId, xmlData);

                // Only 1 and -1 are handled; any other result leaves Message empty, so the client
                // receives an empty string.
                if (result == 1)
                {
                    ddlReportFormatGroup = await commonSelectReportFormat.GetReportFormatGroupList();
                    // The group's display text is recorded as the audit's new value; it is null if
                    // the id is no longer in the list.
                    string newValues = ddlReportFormatGroup.Where(m => m.Value == ReportFormatGroupId.ToString()).Select(n => n.Text
                    ).FirstOrDefault();
                   
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseframeworkScreenId.Configuration.SelectReportFormat, "Save", 0, newValues, 3, 2023, false, false);

                    Message = "Success";
                }
                else if (result == -1)
                {
                    Message = "Error";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                Message = "Error";
            }
            // The dropdown is reloaded whatever the outcome, but the JSON reply carries only
            // Message.
            ddlReportFormatGroup = await commonSelectReportFormat.GetReportFormatGroupList();
            return new JsonResult(Message);
        }
        /// <summary>
        /// One row per store location, with the report assigned to it and its obsolete flag.
        /// </summary>
        public class ReportFormat
        {
            public int StoreLocationId { get; set; }
            public string StoreLocation { get; set; }
            public bool IsObsolete { get; set; }
            public int ReportId { get; set; }
        }
    }

}
