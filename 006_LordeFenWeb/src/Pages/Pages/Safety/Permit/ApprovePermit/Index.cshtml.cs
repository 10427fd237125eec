/*
 * Serves a permit approval screen: the constructor sets the connection string, screen title,
 * storage settings and create, edit and delete permissions, and it sets ToDate to now. GET and
 * POST fill the permit type dropdown, and named GET handlers return JSON for the dashboard charts,
 * the per-status permit lists, permit details with the worker photo and HTML timelines, employee
 * lookups and the document search. Approval and extension first call getCurrentStep to work out
 * the next step number, then run a stored procedure, and when it returns "1" they send alerts and
 * write audit entries. Each query gets a fresh clConn through clConnObj, and the org, store
 * location and user ids from SecuritySession are passed into nearly every query. An extension also
 * calls OnGetStatusChange with type 1, which sends status 555 and skips that method's alert and
 * audit block.
 */
using LordeFen.Core;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.Safety.PermitBE;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Web.Pages.Pages.Safety.Permit.PermitRequest;
using Microsoft.AspNetCore.Http.Metadata;
using System;
using System.Text.Json;
using static LordeFen.Core.Business.Safety.PermitBE.PermitDashboard;
using LordeFen.Core.Application.SearchBE;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using System.Text.Json;
using System.IO;
using System.ComponentModel;
using Newtonsoft.Json;

namespace LordeFen.Web.Pages.Pages.Safety.Permit.ApprovePermit
{
    /// <summary>
    /// Razor page model; its base constructor receives the HTTP context accessor and the injected
    /// connection string options.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// AllowCreate, AllowEdit and AllowDelete are set once per request by GetPermission in the
        /// constructor, for the ApprovePermit task.
        /// </summary>
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        /// <summary>
        /// Filled in the constructor from SetScreenTitle using the ApprovePermit screen id and this
        /// class's connection string.
        /// </summary>
        public string ScreenName { get; set; }
        [BindProperty]
        public string Name { get; set; }
        [BindProperty]
        public int PermitId { get; set; }
        /// <summary>
        /// Holds the decoded permit number that OnGet reads from the query string; it stays null
        /// when none is given.
        /// </summary>
        [BindProperty]
        public string PermitNumId { get; set; }
        [BindProperty]
        public bool IsPost { get; set; }
        [BindProperty]
        public int WorkerProfileId { get; set; }
        [BindProperty]
        public string WorkerProfileName { get; set; }
        [BindProperty]
        public string Code { get; set; }
        /// <summary>
        /// Shown and edited as dd/MM/yyyy; the value also carries a time of day.
        /// </summary>
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        /// <summary>
        /// The constructor sets this to DateTime.Now when it is null. A BindProperty without
        /// SupportsGet is bound only on POST, so on GET requests it keeps that default.
        /// </summary>
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }
        [BindProperty]
        public int PermitTypeId {  get; set; }
        [BindProperty]
        public List<GetSelectList> PermitSectionList { get; set; }
        [BindProperty]
        public List<SelectListItem> PermitNumberList { get; set; }

        [BindProperty]
        public List<SelectListItem> PermitType { get; set; }
        [BindProperty]
        public List<GetSelectList> LiveList { get; set; }
        [BindProperty]
        public List<GetSelectList> ExtentedList { get; set; }
        [BindProperty]
        public List<GetSelectList> CloseList { get; set; }
        [BindProperty]
        public List<GetSelectList> RevokeList { get; set; }
        [BindProperty]
        public List<GetSelectList> RejectedList { get; set; }
        [BindProperty]
        public List<GetSelectList> AprovedList { get; set; }
        [BindProperty]
        public List<LastSixMonthCountList> LastSixMonthCount { get; set; }
        [BindProperty]
        public List<StatusCountList> StatuswiseCount { get; set; }
        [BindProperty]
        public List<PermitTypeCountList> PermitTypeCount { get; set; }

        [BindProperty]
        public string EmployeeCode { get; set; }

        public int? hdnDepartment { get; private set; }
        [BindProperty]
        public long EmployeeId { get; set; }

        public string hdnReferenceEmployeeId { get; private set; }
        public int? hdnParticipantSourceTypeId { get; private set; }
        /// <summary>
        /// Passed to every AlertNotification client that AlertNotificationClient creates.
        /// </summary>
        public IOptions<AppSettings> _Options { get;  }

        /// <summary>
        /// Row shape for a permit listing: template, permit number, worker, status, contractor and
        /// department.
        /// </summary>
        public class GetSelectList
        {
            public string PermitTemplate { get; set; }
            public string PermitNumber { get; set; }
            public int PermitTemplateId { get; set; }
            public int WorkerProfileId { get; set; }
            public string PermitStatus { get; set; }
            public string WorkerName { get; set; }
            public string Contractor { get; set; }
            public string Department { get; set; }
        }
        /// <summary>
        /// One chart row: a status name and how many permits have it.
        /// </summary>
        public class StatusCountList
        {
            public string Status { get; set; }
            public int PermitCount { get; set; }
        }
        /// <summary>
        /// One chart row per permit type, with the type's id and its permit count.
        /// </summary>
        public class PermitTypeCountList
        {
            public string PermitType { get; set; }
            public int PermitTypeId { get; set; }
            public int PermitCount { get; set; }
        }
        /// <summary>
        /// One chart row per month label, with its permit count.
        /// </summary>
        public class LastSixMonthCountList
        {
            public string Month { get; set; }
            public int PermitCount { get; set; }
        }
        /// <summary>
        /// Worker data returned by OnGetPermitDetails. DoB holds a dd/MM/yyyy string, and
        /// EmployeePhoto holds either a base64 data URI or the value that AzureStorageProvider
        /// returns.
        /// </summary>
        public class WorkerProfile
        {
            public long Id { get; set; }
            public string Name { get; set; }
            public string DoB { get; set; }
            public string Department { get; set; }
            public string MobileNo { get; set; }
            public string Contractor { get; set; }
            public string EmployeePhoto { get; set; }
        }
        /// <summary>
        /// Approver row shape: employee, status id and name, code and department.
        /// </summary>
        public class Assigner
        {
            public long EmployeeId { get; set; }
            public int StatusId { get; set; }
            public string Name { get; set; }
            public string Code { get; set; }
            public string StatusName { get; set; }
            public string Department { get; set; }
        }

        /// <summary>
        /// Base folder for worker photos stored on disk (file type 2), read from
        /// appSettings:DocumentPath.
        /// </summary>
        public readonly string DocumentPath;
        /// <summary>
        /// Connection string that CloudStorageAccount.Parse reads for blob-stored photos (file type
        /// 3), from appSettings:StorageConnection.
        /// </summary>
        public readonly string StorageConnection;
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment env;
        private readonly IConfiguration _configuration;
        private readonly IHttpContextAccessor _context;

        /// <summary>
        /// Order matters here: strConnectionString must be set before SetScreenTitle and the client
        /// properties use it. If any step throws, the error is logged, the later assignments are
        /// skipped, and the model is still built with those members left null or false.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor context, IWebHostEnvironment _env, IOptions<AppSettings> options) : base(context, _strConnectionString)
        {
            try
            {
                // This class runs its own queries on the value from
                // getconnectionstring(configuration), while the base class gets the injected
                // options.
                strConnectionString = getconnectionstring(configuration);
                _configuration = configuration;
                _Options = options;
                _context = context;
                ScreenName = SetScreenTitle(SafetyScreenId.Permit.ApprovePermit, strConnectionString);
                StorageConnection = configuration["appSettings:StorageConnection"];
                DocumentPath = configuration["appSettings:DocumentPath"];
                env = _env;
                GetPermission();
                if (ToDate == null)
                {
                    ToDate = DateTime.Now;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Each access builds a new AlertNotification client from the current connection string,
        /// configuration and options, so nothing is shared between calls.
        /// </summary>
        private LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification AlertNotificationClient
        {
            get { return new LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification(strConnectionString, _configuration, _Options); }
        }

        /// <summary>
        /// Each access creates a new clConn, so inside one statement the parameter objects are
        /// built by one instance and passed to the query method of another.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Each access creates a new dashboard controller that shares this page's connection
        /// string, HTTP context accessor and configuration.
        /// </summary>
        public PermitDashboardController _PermitDashboardController
        {
            get
            {
                return new PermitDashboardController(strConnectionString, _context, _configuration);
            }
        }

        /// <summary>
        /// Asks SecurityHelper for the current user's Create, Update and Delete rights on the
        /// ApprovePermit task and stores each result as a flag.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Permit.ApprovePermit, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Permit.ApprovePermit, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Permit.ApprovePermit, PermissionType.Delete);
        }
        /// <summary>
        /// PermitNum arrives encoded. A non-empty value is decoded and kept in PermitNumId, and the
        /// permit type list is then loaded. Any failure is logged and the page still renders with
        /// whatever was set.
        /// </summary>
        public async Task OnGet(string PermitNum)
        {
            try
            {
                if (!string.IsNullOrEmpty(PermitNum))
                {
                    PermitNum = LordeFen.Core.Common.Common.Decode(PermitNum);
                    PermitNumId = PermitNum;
                }
                await LoadDropDown();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

       
        /// <summary>
        /// Loads one permit request and returns JSON with the worker profile and photo, the
        /// template HTML, the status timeline, the approval count, the collected status ids and the
        /// approved-by timeline. On any exception the JSON carries only empty html and htlmstring
        /// fields.
        /// </summary>
        public async Task<IActionResult> OnGetPermitDetails(int TemplateId, int ProfileId,long RequestId, string NonDisabledButtonNames)
        {
            string html = "";
            string htlmstring="";
            string approvalCount = "";
            string approvalstring = "";
            List<string> statusIds = new List<string>();
            try
            {
                WorkerProfile workerProfile = new WorkerProfile();
          
                   
                    // The code expects at least four result tables: 0 worker rows, 1 the template
                    // HTML, 2 the status history, 3 the approvers. Every id is passed as a string.
                    DataSet ds = await clConnObj.getDataSetAsync("[sPermit].[pPermitRequestGetQueryNew]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rWorkerProfileId", SqlDbType.Int, ProfileId.ToString()),
                clConnObj.GetSqlParam("@rTemplateId", SqlDbType.Int, TemplateId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId),
                clConnObj.GetSqlParam("@rRequestId", SqlDbType.Int, RequestId.ToString())
                );

                    List<Assigner> OngoingData = new List<Assigner>();
                if (ds != null && ds.Tables.Count > 0)
                {

                    // All rows write into the same workerProfile object, so the last row's values
                    // win. With two rows, the second row's name, photo and so on are returned.
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        workerProfile.Id = Convert.ToInt32(ds.Tables[0].Rows[i]["WorkerProfileId"]);
                        workerProfile.Name = Convert.ToString(ds.Tables[0].Rows[i]["WorkerName"]);
                        workerProfile.Contractor = Convert.ToString(ds.Tables[0].Rows[i]["Contractor"]);
                        workerProfile.Department = Convert.ToString(ds.Tables[0].Rows[i]["Department"]);
                        workerProfile.MobileNo = Convert.ToString(ds.Tables[0].Rows[i]["MobileNo"]);
                        // Convert.ToDateTime throws on a DBNull DOB, and the handler then falls
                        // into its catch and returns only the empty html fields.
                        workerProfile.DoB = Convert.ToDateTime(ds.Tables[0].Rows[i]["DOB"]).ToString("dd/MM/yyyy");
                        // type picks where the photo comes from: 3 is Azure blob storage, 2 is the
                        // DocumentPath folder on disk, and any other value is the web root.
                        var type = Convert.ToInt32(ds.Tables[0].Rows[i]["type"]);
                        var FileName = Convert.ToString(ds.Tables[0].Rows[i]["FileName"]);

                        var FilePath = "";
                        if (type == 3)
                        {
                            var account = CloudStorageAccount.Parse(StorageConnection);
                            var serviceClient = account.CreateCloudBlobClient();
                            // Gets a reference to the container and creates it if needed before
                            // the photo is read; the path is relative to that storage.
                            var container = serviceClient.GetContainerReference("lordefencontainer");
                            container.CreateIfNotExists();
                            // The relative path has the form
                            // Content/{OrgId}/WorkerProfile/{WorkerId}/{FileName}. For OrgId 5,
                            // worker 12 and a.jpg it is Content/5/WorkerProfile/12/a.jpg.
                            workerProfile.EmployeePhoto = AzureStorageProvider.GetAzureFile("Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/WorkerProfile/" + workerProfile.Id.ToString() + "/" + FileName);


                        }
                        else if (type == 2)
                        {
                            // Builds {DocumentPath}/{OrgId}/WorkerProfile/{WorkerId}/{FileName}
                            // with forward slashes. Unlike the other two branches, it has no
                            // Content segment.
                            FilePath = DocumentPath + "/"
                                    + SecuritySession.UserProfile.OrgId.ToString() + "/WorkerProfile/"
                                    + workerProfile.Id.ToString() + "/"
                                    + FileName;
                            // If the file is missing, EmployeePhoto keeps its earlier value: null,
                            // or the photo set by a previous row.
                            if (System.IO.File.Exists(FilePath))
                            {
                                // The image is converted to bytes and disposed before encoding.
                                // The data URI always says image/jpg, whatever the file's real
                                // format.
                                Image returnImage = Image.FromFile(FilePath);
                                ImageConverter converter = new ImageConverter();
                                byte[] bytesWorkerProfile = (byte[])converter.ConvertTo(returnImage, typeof(byte[]));
                                returnImage.Dispose();
                                workerProfile.EmployeePhoto = "data:image/jpg;base64," + Convert.ToBase64String(bytesWorkerProfile);
                            }
                        }

                        else
                        {
                            // Absolute path under the web root:
                            // {WebRootPath}/Content/{OrgId}/WorkerProfile/{WorkerId}/{FileName}.
                            FilePath = env.WebRootPath + "/Content/"
                                    + SecuritySession.UserProfile.OrgId.ToString()
                                    + "/WorkerProfile/" + workerProfile.Id.ToString() + "/"
                                    + FileName;

                            if (System.IO.File.Exists(FilePath))
                            {
                                // The existence check uses the absolute path, but the file is
                                // opened by a relative one: "wwwroot" plus the part after
                                // WebRootPath, with backslashes turned to forward slashes. This
                                // resolves against the process's current directory. For example,
                                // C:\app\wwwroot/Content/5/... becomes wwwroot/Content/5/....
                                Image returnImage = Image.FromFile("wwwroot" + FilePath.Substring(env.WebRootPath.Length).Replace("\\", "/"));
                                ImageConverter converter = new ImageConverter();
                                byte[] bytesWorkerProfile = (byte[])converter.ConvertTo(returnImage, typeof(byte[]));
                                returnImage.Dispose();
                                workerProfile.EmployeePhoto = "data:image/jpg;base64," + Convert.ToBase64String(bytesWorkerProfile);
                            }
                        }
                    }

                    // These lookups index tables 1 to 3 directly. A result set with fewer tables
                    // throws, and the caller then gets the fallback JSON.
                    if (ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                    {
                        html = Convert.ToString(ds.Tables[1].Rows[0]["htmlstr"]);
                    }
                    // The status timeline is built from table 2 only, but only when table 3 is
                    // also present.
                    if (ds.Tables[2] != null && ds.Tables[3] != null)
                    {
                        htlmstring = GetHtmlTimelineFromDataset(ds.Tables[2]);
                    }
                    if (ds.Tables[2] != null && ds.Tables[3] != null)
                    {
                        // Pairs the approved rows of table 2 with the step names that the client
                        // sent in NonDisabledButtonNames.
                        approvalstring = GetHtmlTimelineApprovedBy(ds.Tables[2], ds.Tables[3],NonDisabledButtonNames);
                    }

                    // The number of approver rows in table 3, returned as a string.
                    approvalCount = ds.Tables[3].Rows.Count.ToString();
                    for (int i = 0; i < ds.Tables[2].Rows.Count; i++)
                    {
                        // The unboxing cast requires StatusId to arrive as a 16-bit integer
                        // (smallint). Any other column type throws InvalidCastException.
                        var StatusId = (Int16)ds.Tables[2].Rows[i]["StatusId"];

                        // Collects only statuses 0 and 556, and repeats are kept: two 556 rows
                        // give ["556","556"].
                        if (StatusId == 0 || StatusId == 556)
                        {
                            statusIds.Add(StatusId.ToString());
                        }



                    }
                }
                // The client reads these exact property names, including the spelling htlmstring.
                return new JsonResult(new
                {
                    workerProfile = workerProfile,
                    html = html,
                    htlmstring = htlmstring,
                    approvalCount = approvalCount,
                    statusIds = statusIds,
                    approvaltimeline = approvalstring

                });
                }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new
                {
                    html = "",
                    htlmstring = ""
                });
            }
        }
        /// <summary>
        /// Builds the "Reviewed by" HTML for approved rows, giving each one a step name. A null
        /// name list returns an empty string, and dt1 is not read.
        /// </summary>
        public string GetHtmlTimelineApprovedBy(DataTable dt, DataTable dt1,string NonDisabledButtonNames)
        {
            StringBuilder sb = new StringBuilder();
            if (NonDisabledButtonNames ==null)
            {
                return sb.ToString();
            }
            // The input is a JSON array of strings. It is joined with ", " and split on commas, so
            // a name that itself contains a comma becomes separate entries. ["Step A","Gas, Test"]
            // gives three names: Step A, Gas, Test.
            var namesList = JsonConvert.DeserializeObject<List<string>>(NonDisabledButtonNames);

            string inputString = string.Join(", ", namesList);

            var processedNames = inputString.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                             .Select(name => name.Trim())
                                             .ToList();

            // The trimmed, non-empty name count sets the most entries that can be rendered.
            int maxOccurrences = processedNames.Count;


           

            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    List<int> approvedRowsIndices = new List<int>();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string statusName = dt.Rows[i]["StatusName"].ToString();
                        // Exact, case-sensitive match on "Approved"; the row indices are kept in
                        // table order.
                        if (statusName == "Approved")
                        {
                            approvedRowsIndices.Add(i);
                        }
                    }

                    // The i-th approved row is paired with the i-th name, and the extras on either
                    // side are dropped. With 3 approved rows and 2 names, only the first two
                    // approvals are rendered.
                    int numberToIterate = Math.Min(approvedRowsIndices.Count, maxOccurrences);



                    for (int i = 0; i < numberToIterate; i++)
                    {
                        DataRow approvedRow = dt.Rows[approvedRowsIndices[i]];
                        string approvedName = System.Net.WebUtility.HtmlEncode(approvedRow["Name"].ToString());
                        string date = System.Net.WebUtility.HtmlEncode(approvedRow["Date"].ToString());
                        // Every value is HTML-encoded before it goes into markup. A DBNull comment
                        // becomes empty and selects the shorter block.
                        string comment = approvedRow["Comment"] != DBNull.Value ? System.Net.WebUtility.HtmlEncode(approvedRow["Comment"].ToString()) : string.Empty;
                        string finalStep = System.Net.WebUtility.HtmlEncode(processedNames[i]);

                        // Only the block with a comment shows the step name, with class
                        // timeline-panels. The block without a comment shows only reviewer and
                        // date, with class timeline-panel.
                        if (!string.IsNullOrEmpty(comment))
                        {
                            sb.Append($"<div class='timeline-badge'></div><div class='timeline-panels p-2'>" +
                        $"<p class='text-bold-600'><span style='font-weight: bold; color: green; font-size: 150%;'>{finalStep}</span><br>Reviewed by:<br>" +
                        $"<span style='font-weight: bold; color: #000000; margin-bottom: 5px;'>{approvedName}</span></p>" +
                        $"<p class='text-bold-500'>{date}</p>" +
                        $"<p class='text-bold-500'><span style='font-weight: bold; color: #000000;'>Comments:</span><br>{comment}</p></div>");
                        }
                        else
                        {
                            sb.Append($"<div class='timeline-badge'></div><div class='timeline-panel p-2'>" +
                $"<p class='text-bold-500'>Reviewed by: <br><span style='font-weight: bold; color: #000000;'>{approvedName}</p>" +
                $"<p class='text-bold-500'>{date}</p></div>");
                        }
                    }
                }
            }

            // Return the appended HTML content to the calling method
            return sb.ToString();
        }
        /// <summary>
        /// For each employee row in dt1, writes a grey header row from that employee's first match
        /// in dt, then a nested table listing every dt row for that EmployeeId with its status and
        /// date. The header is skipped when there is no match, but the nested table is still
        /// written with an empty body.
        /// </summary>
        public string GetHtmlFromdataset(DataTable dt, DataTable dt1)
        {
            StringBuilder sb = new StringBuilder();
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {

                    for (int j = 0; j < dt1.Rows.Count; j++)
                    {
                        // The filter is a DataTable expression that compares the EmployeeId column
                        // with the quoted id text.
                        DataRow[] drr = dt.Select("EmployeeId  = '" + (dt1.Rows[j]["EmployeeId"].ToString()) + "'");
                        if (drr.Length != 0)
                        {
                            string Name = System.Net.WebUtility.HtmlEncode(drr[0]["Name"].ToString());
                            string empCode = System.Net.WebUtility.HtmlEncode(drr[0]["Code"].ToString());
                            string Department = System.Net.WebUtility.HtmlEncode(drr[0]["Department"].ToString());
                            sb.Append("<tr style='background-color: lightgray;'><td class='sorting_1'>" + Name + "</td><td>" + empCode + "</td>" +
                            "<td>" + Department + "</td></tr>");

                        }
                        sb.Append("<tr class='my-collapse'><td colspan='7'><table class='table table-bordered table-responsive'><thead><tr><th class='sorting_1'>Status</th>" +
                            "<th>Date</th></tr>" +
                   "</thead>" +
                   "<tbody>");
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {

                            var empId = dt.Rows[i]["EmployeeId"].ToString();
                            var empIdNew = dt1.Rows[j]["EmployeeId"].ToString();
                            if (empIdNew == empId)
                            {
                                sb.Append("<tr><td>" + System.Net.WebUtility.HtmlEncode(dt.Rows[i]["StatusName"].ToString()) + "</td>");
                                sb.Append("<td>" + System.Net.WebUtility.HtmlEncode(dt.Rows[i]["Date"].ToString()) + "</td></tr>");
                            }
                        }
                        sb.Append("</tbody></table></td></tr>");
                    }

                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Writes one list item per status row, in reverse table order: rows 0, 1, 2 render as 2,
        /// 1, 0. Each item shows "{StatusName} By {EmployeeName}" and the date, all HTML-encoded.
        /// </summary>
        public string GetHtmlTimelineFromDataset(DataTable dt)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = dt.Rows.Count-1; i >= 0; i--)
            {
                string date = System.Net.WebUtility.HtmlEncode(dt.Rows[i]["Date"].ToString());
                string reason = "Reason : ";
                // A DBNull comment passes the null test, but its ToString is empty, so such rows
                // take the branch without a reason.
                if (dt.Rows[i]["Comment"] != null && dt.Rows[i]["Comment"].ToString().Length>0)
                {
                    reason = reason + System.Net.WebUtility.HtmlEncode(dt.Rows[i]["Comment"].ToString());
                    sb.Append("<li><div class='timeline-badge'></div><div class='timeline-panel p-2'>" +
                        "<p class='text-bold-500'>" + System.Net.WebUtility.HtmlEncode(dt.Rows[i]["StatusName"].ToString()) + " By " + System.Net.WebUtility.HtmlEncode(dt.Rows[i]["EmployeeName"].ToString()) + "</p>" +
                        "<p class='text-bold-500'>" + date + "</p>" +
                        "<p class='text-bold-500'>" +
                        reason +
                        "</p></div></li>");
                }
                else
                {
                    sb.Append("<li><div class='timeline-badge'></div><div class='timeline-panel p-2'>" +
                        "<p class='text-bold-500'>" + System.Net.WebUtility.HtmlEncode(dt.Rows[i]["StatusName"].ToString()) + " By " + System.Net.WebUtility.HtmlEncode(dt.Rows[i]["EmployeeName"].ToString()) + "</p>" +
                        "<p class='text-bold-500'>" + date + "</p>" +
                        "<p class='text-bold-500'>" +
                        "</div></li>");
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// POST only reloads the permit type list. The other bound properties come from the posted
        /// form.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                await LoadDropDown();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Runs the approve-permit procedure with no permit number, status 0 and permit type 0 to
        /// get the dashboard data. The four tables are returned as JSON array strings. An empty or
        /// missing table gives "", and exceptions are not caught here.
        /// </summary>
        public async Task<ActionResult> OnGetChartDetails(bool Today, bool Week, bool Month, bool byDate, string FromDate, string ToDate)
        {
            DataSet ds = await clConnObj.getDataSetAsync("[sPermit].[pApprovePermitGetNew]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@PermitNumber", SqlDbType.NVarChar, ""),
                clConnObj.GetSqlParam("@StatusId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@UserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserSourceId.ToString()),
                clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rIsToday", SqlDbType.Bit, Today.ToString()),
                clConnObj.GetSqlParam("@rIsMonth", SqlDbType.Bit, Month.ToString()),
                clConnObj.GetSqlParam("@rIsWeek", SqlDbType.Bit, Week.ToString()),
                clConnObj.GetSqlParam("@rPermitType", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, FromDate),
                clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, ToDate),
                clConnObj.GetSqlParam("@StoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString())
                );

            string StatusWiseCount = "";
            string LastSixMonthCount = "";
            string PermitTypeCount = "";
            string RequestCount = "";
            if (ds != null && ds.Tables.Count > 0)
            {
                if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                {
                    // Each value is JSON text stored in a string, so the response carries it as a
                    // string that the client must parse again.
                    StatusWiseCount = clConnObj.DataTableToJSONArray(ds.Tables[0]);
                }

                if (ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                {
                    LastSixMonthCount = clConnObj.DataTableToJSONArray(ds.Tables[1]);
                }

                if (ds.Tables[2] != null && ds.Tables[2].Rows.Count > 0)
                {
                    PermitTypeCount = clConnObj.DataTableToJSONArray(ds.Tables[2]);
                }

                if (ds.Tables[3] != null && ds.Tables[3].Rows.Count > 0)
                {
                    RequestCount = clConnObj.DataTableToJSONArray(ds.Tables[3]);
                }
            }

            return new JsonResult(new
            {
                StatusWiseCount = StatusWiseCount,
                LastSixMonthCount = LastSixMonthCount,
                PermitTypeCount = PermitTypeCount,
                RequestCount = RequestCount
            });
        }

        /// <summary>
        /// Maps the tab number to a status id and returns only table 3 of the same procedure as a
        /// JSON string. Tab 1 and any unmapped tab send 0, the same filter the charts use. For
        /// example, tab 3 sends 556.
        /// </summary>
        public async Task<ActionResult> OnGetPermitStatusWise(bool Today, bool Week,
                                bool Month, bool byDate, string FromDate, string ToDate, int PermitTab)
        {
            int PermitStatusTab = 0;
            if(PermitTab == 2)
            {
                PermitStatusTab = 555;
            }
            else if(PermitTab == 3)
            {
                PermitStatusTab = 556;
            }
            else if(PermitTab == 4)
            {
                PermitStatusTab = 561;
            }
            else if(PermitTab == 5)
            {
                PermitStatusTab = 557;
            }
            else if(PermitTab == 6)
            {
                PermitStatusTab = 559;
            }
            else if(PermitTab == 7)
            {
                PermitStatusTab = 558;
            }
            else if(PermitTab == 8)
            {
                PermitStatusTab = 560;
            }
            else if(PermitTab == 9)
            {
                PermitStatusTab = 604;
            }
            else if(PermitTab == 10)
            {
                PermitStatusTab = 605;
            }
            DataSet ds = await clConnObj.getDataSetAsync("[sPermit].[pApprovePermitGetNew]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@PermitNumber", SqlDbType.NVarChar, ""),
                clConnObj.GetSqlParam("@StatusId", SqlDbType.Int, PermitStatusTab.ToString()),
                clConnObj.GetSqlParam("@UserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserSourceId.ToString()),
                clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rIsToday", SqlDbType.Bit, Today.ToString()),
                clConnObj.GetSqlParam("@rIsMonth", SqlDbType.Bit, Month.ToString()),
                clConnObj.GetSqlParam("@rIsWeek", SqlDbType.Bit, Week.ToString()),
                clConnObj.GetSqlParam("@rPermitType", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, FromDate),
                clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, ToDate),
                clConnObj.GetSqlParam("@StoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString())
                );
            string Staff_SpecficList = "";
            if (ds != null && ds.Tables.Count > 0)
            {

                // Tables[3] is indexed directly, so a result with fewer than four tables throws;
                // exceptions are not caught in this handler.
                if (ds.Tables[3] != null && ds.Tables[3].Rows.Count > 0)
                {
                    Staff_SpecficList = clConnObj.DataTableToJSONArray(ds.Tables[3]);
                }
            }
            
            return new JsonResult(new
            {
                Result = Staff_SpecficList
            });
        }

        /// <summary>
        /// Fills PermitType from a text query scoped to the user's org and store location. Errors
        /// are logged and PermitType is left unchanged.
        /// </summary>
        public async Task LoadDropDown()
        {
            try
            {
                
                string query = PermitScript.GetPermitTypeForNewPermit();

                DataSet ds = await clConnObj.getDataSetAsync(query, CommandType.Text,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
                // DatasetToList can return null, so PermitType may be null rather than empty.
                PermitType = DatasetToList(ds.Tables[0]);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Maps the Value and Text columns of each row to a SelectListItem. It returns null, not an
        /// empty list, for a null or empty table, and also when a column is missing, after logging
        /// the error.
        /// </summary>
        public List<SelectListItem> DatasetToList(DataTable dt)
        {
            List<SelectListItem> list = null;
            try
            {

                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        list = dt.AsEnumerable()
                            .Select(r => new SelectListItem
                            {
                                Value = r["Value"].ToString(),
                                Text = r["Text"].ToString(),
                            }).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return list;
        }

        
        /// <summary>
        /// Applies a status action to a permit. The status code is mapped to an id, the next step
        /// is computed, the update procedure runs, and on a "1" result (with PermitId &gt; 0 and
        /// type 0) alerts are sent and an audit entry is written. The procedure's scalar result is
        /// returned as is.
        /// </summary>
        public async Task<JsonResult> OnGetStatusChange(string Status, string PermitNum,string Comment="",int PermitId=0,int type=0)
        {
            
            int StatusId = 0;
            // The code maps app→556, reject→561, live→557, xtnd→559, close→558, revoke→560 and
            // overdue→605. A null, empty or unknown code leaves 0.
            if (!string.IsNullOrEmpty(Status))
            {
                if (Status == "app")
                {
                    StatusId = 556;
                }
                else if (Status == "reject")
                {
                    StatusId = 561;
                }
                else if (Status == "live")
                {
                    StatusId = 557;
                }
                else if (Status == "xtnd")
                {
                    StatusId = 559;
                }
                else if (Status == "close")
                {
                    StatusId = 558;
                }
                else if (Status == "revoke")
                {
                    StatusId = 560;
                }
                else if(Status=="overdue")
                {
                    StatusId = 605;
                }
            }
            // close (558) and revoke (560) keep the current step; every other status, including 0,
            // moves to the next one.
            int Step = await getCurrentStep(PermitNum, StatusId);

            string query = PermitScript.GetNameQuery();

            // Runs before the update procedure, so it reads the state before this change. It
            // always passes 556 as the status, whatever action was requested. Its first cell later
            // picks between alerts 60 and 61.
            DataSet ds = await clConnObj.getDataSetAsync(query, CommandType.Text,
               clOnnObj.GetSqlParam("@rPermitNumber", SqlDbType.NVarChar, PermitNum),
               clOnnObj.GetSqlParam("@rStatus", SqlDbType.Int, 556.ToString()),
               clOnnObj.GetSqlParam("@rStep", SqlDbType.NVarChar, Step.ToString()));

            // The permit number string is sent as an Int parameter, and the step is also passed to
            // the procedure.
            string Result = await clConnObj.ExecuteSQLScalarAsync("[sPermit].[pPermitAcceptRejectNew]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@PermitNumId", SqlDbType.Int, PermitNum),
                clConnObj.GetSqlParam("@UserSourceId", SqlDbType.BigInt, SecuritySession.UserProfile.UserSourceId.ToString()),
                clConnObj.GetSqlParam("@UserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@StatusId", SqlDbType.Int, type == 1 ? "555" : StatusId.ToString()),
                clConnObj.GetSqlParam("@Comment", SqlDbType.NVarChar, Comment),
                clConnObj.GetSqlParam("@rStep", SqlDbType.Int, Step.ToString()));
            if (Result == "1")
            {
                // Callers that pass no PermitId, or that pass type 1, get the update but no alerts
                // or audit entry.
                if (PermitId > 0 && type == 0)
                {
                    SMSPredefine SMSPredefine = new SMSPredefine();
                    SMSPredefine.ScriptType = "StoredProcedure";
                    SMSPredefine.UserId = SecuritySession.UserProfile.UserId;
                    SMSPredefine.OrgId = SecuritySession.UserProfile.OrgId;
                    SMSPredefine.PermitTemplateId = PermitId;
                    SMSPredefine.SourceEvent = "Custom";
                    SMSPredefine.DomainName = getCurrentDomainName();
                    SMSPredefine.Step = Step;

                    // Alert 60 goes out only when the name query returned a row whose first cell
                    // is "0". No rows, or any other value, sends alert 61.
                    if(ds.Tables[0].Rows.Count>0 && ds.Tables[0].Rows[0][0].ToString() == "0")
                    {

                        await AlertNotificationClient.SendAlert((short)60, SMSPredefine, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                    }
                    else{

                        await AlertNotificationClient.SendAlert((short)61, SMSPredefine, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                    }
                    string queryTotalApprover = PermitScript.GetTotalApprover();
                    string queryAfterUpdate = PermitScript.GetAfterUpdate();

                    // Step is passed as an int for both the step and the status parameter of the
                    // after-update query.
                    DataSet dsAfterUpdate = await clConnObj.getDataSetAsync(queryAfterUpdate, CommandType.Text,
                        clOnnObj.GetSqlParam("@rPermitNumber", SqlDbType.NVarChar, PermitNum),
                        clOnnObj.GetSqlParam("@rStep", SqlDbType.NVarChar, Step),
                        clOnnObj.GetSqlParam("@rPermitStatus", SqlDbType.NVarChar, Step));


                    DataSet dsTotalApprover = await clConnObj.getDataSetAsync(queryTotalApprover, CommandType.Text,
                        clOnnObj.GetSqlParam("@rPermitId", SqlDbType.NVarChar, PermitId.ToString()));

                    // When the approver total for the permit matches the first cell of the
                    // after-update query, compared as text, alert 62 is also sent.
                    if (dsTotalApprover.Tables[0].Rows.Count>0 && dsTotalApprover.Tables[0].Rows[0][0].ToString() == dsAfterUpdate.Tables[0].Rows[0][0].ToString())
                    {
                        await AlertNotificationClient.SendAlert((short)62, SMSPredefine, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);

                    }
                    // Only "app" is written to the audit log under a longer name; the other codes
                    // are logged as given, for example "reject".
                    if (Status == "app")
                    {
                        Status = "Approve";
                    }
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                              SecuritySession.UserProfile.UserId,
                              SecuritySession.UserProfile.SessionId,
                              (int)SafetyScreenId.Permit.ApprovePermit, Status, 0, "PermitNumber - " + PermitNum, 3, 2023, false, false);
                }
            }
            // The client receives the procedure's scalar text, so any value other than "1" passes
            // through unchanged.
            return new JsonResult(Result);
        }

        /// <summary>
        /// Only the string "1" turns a period flag on; "true", empty or null turn it off. The
        /// counts come from the dashboard controller for the user's org and store location.
        /// </summary>
        public async Task<ActionResult> OnGetPermitRequestCount(string Today, string Week, string Month)
        {
            bool IsDateToday = Today == "1" ? true : false;
            bool IsDateWeek = Week == "1" ? true : false;
            bool IsDateMonth = Month == "1" ? true : false;
            PermitDashboardIn In = new PermitDashboardIn()
            {
                Today = IsDateToday,
                Week = IsDateWeek,
                Month = IsDateMonth,
                UserSourceId = SecuritySession.UserProfile.UserSourceId,
                OrgId = SecuritySession.UserProfile.OrgId,
                StoreLocationId = SecuritySession.UserProfile.StoreLocationId
            };
            string result;

            string response = await _PermitDashboardController.PermitRequestCount(In);
            result = response;
            return new JsonResult(new
            {
                Result = result
            });
        }
        /// <summary>
        /// Estimates a size in KB from the length of a data URI. The prefix length is subtracted,
        /// and the integer division happens before the decimal cast, which leaves Ceiling nothing
        /// to round. For length 3022: 3000/3=1000, ×4=4000, ×0.562489633438381≈2249.96 bytes, which
        /// gives "2.25 KB". A string shorter than the prefix gives a negative size.
        /// </summary>
        public string getFileSize(string base64String)
        {
            int padding = base64String.Length - "data:image/jpg;base64,".Length;
            decimal size = (decimal)(padding / 3);
            decimal base64Size = 4 * Math.Ceiling(size);
            decimal sizeInBytes = base64Size * 0.562489633438381m;
            decimal sizeInKload = sizeInBytes / 1000;
            string sizeText = sizeInKload.ToString("0.00") + " KB";
            return sizeText;
        }

        /// <summary>
        /// Fetches document type 2 for the current employee's code (status parameter 7), adds
        /// base64 data URIs and size text for the sign and photo bytes, and returns table 0 as a
        /// JSON array string. On any exception it returns JSON null.
        /// </summary>
        public async Task<IActionResult> OnGetSearchAllDocuments()
        {
            try
            {
                DataSet ds = await clConnObj.getDataSetAsync("[sHrm].[pEmployeeMasterDocumentGet]", CommandType.StoredProcedure,
                                        clConnObj.GetSqlParam("@rDocumentTypeId", SqlDbType.VarChar, 300, 2.ToString()),
                                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, 300, SecuritySession.UserProfile.EmployeeCode.ToString()),
                                        clConnObj.GetSqlParam("@rName", SqlDbType.VarChar, 300, ""),
                                        clConnObj.GetSqlParam("@rSurName", SqlDbType.VarChar, 300, ""),
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                                        clConnObj.GetSqlParam("@rContractorId", SqlDbType.Bit, 1, ""),
                                        clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Bit, 1, ""),
                                        clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Bit, 1, ""),
                                        clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Bit, 1, ""),
                                                                                clConnObj.GetSqlParam("@rStatusId", SqlDbType.VarChar, 300, 7.ToString()),
                                        clConnObj.GetSqlParam("@rEmployeeLocationId", SqlDbType.VarChar, 300, SecuritySession.UserProfile.LocationId.ToString()),
                                        clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, 300, SecuritySession.UserProfile.StoreLocationId.ToString()));

                // The per-row fill runs only when CheckDsIsNull returns true. The returned table
                // must already have EmployeeSignStr, SignSize, EmployeePhotoStr and PhotoSize
                // columns to write into.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        // A DBNull image gives an empty ToString, so the string and size columns
                        // are left as "". Otherwise the bytes get the same jpg data URI prefix
                        // that getFileSize subtracts.
                        ds.Tables[0].Rows[i]["EmployeeSignStr"] = string.IsNullOrEmpty(ds.Tables[0].Rows[i]["EmployeeSign"].ToString()) ? "" : "data:image/jpg;base64," + Convert.ToBase64String((byte[])ds.Tables[0].Rows[i]["EmployeeSign"]);
                        ds.Tables[0].Rows[i]["SignSize"] = string.IsNullOrEmpty(ds.Tables[0].Rows[i]["EmployeeSign"].ToString()) ? "" : getFileSize(ds.Tables[0].Rows[i]["EmployeeSignStr"].ToString());

                        ds.Tables[0].Rows[i]["EmployeePhotoStr"] = string.IsNullOrEmpty(ds.Tables[0].Rows[i]["EmployeePhoto"].ToString()) ? "" : "data:image/jpg;base64," + Convert.ToBase64String((byte[])ds.Tables[0].Rows[i]["EmployeePhoto"]);
                        ds.Tables[0].Rows[i]["PhotoSize"] = string.IsNullOrEmpty(ds.Tables[0].Rows[i]["EmployeePhoto"].ToString()) ? "" : getFileSize(ds.Tables[0].Rows[i]["EmployeePhotoStr"].ToString());
                    }
                }


                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0]));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString(), ex.Message.ToString());
            }
            return new JsonResult(null);
        }
        /// <summary>
        /// A null code becomes empty, which returns an object with EmployeeId 0 and an empty code,
        /// without any lookup.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode)
        {
            EmployeeSearch EmployeeDetails = await GetEmployeeDetail(EmployeeCode ?? string.Empty);

            return new JsonResult(EmployeeDetails);
        }

        /// <summary>
        /// Looks up one employee by code within the user's org, store location and location, and
        /// copies the first match's code, name, id, participant source type and department. When
        /// there is no match, the code is blanked but the scoping ids stay set. Exceptions are
        /// logged and the partly filled object is returned.
        /// </summary>
        public async Task<EmployeeSearch> GetEmployeeDetail(string EmployeeCode)
        {
            List<EmployeeSearch> list = new List<EmployeeSearch>();
            EmployeeSearch EmployeeSearchData = new EmployeeSearch();
            try
            {
                if (EmployeeCode == string.Empty)
                {
                    EmployeeSearchData.EmployeeId = 0;
                    EmployeeSearchData.EmployeeCode = "";
                }
                else
                {
                    EmployeeSearchDB Obj = new EmployeeSearchDB(strConnectionString);
                    EmployeeSearchData.EmployeeCode = EmployeeCode;
                    EmployeeSearchData.OrgId = SecuritySession.UserProfile.OrgId;
                    EmployeeSearchData.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    EmployeeSearchData.EmployeeLocationId = SecuritySession.UserProfile.LocationId;
                    list = await Obj.GetEmployeeDetails(EmployeeSearchData);
                    if (list != null && list.Count > 0)
                    {
                        EmployeeSearchData.EmployeeCode = list[0].EmployeeCode;
                        EmployeeSearchData.EmployeeName = list[0].EmployeeName;
                        EmployeeSearchData.EmployeeId = list[0].Id;
                        EmployeeSearchData.ParticipantSourceTypeId = list[0].ParticipantSourceTypeId;
                        EmployeeSearchData.DepartmentName = list[0].DepartmentName;
                    }
                    else
                    {
                        EmployeeSearchData.EmployeeCode = "";
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return EmployeeSearchData;
        }

        /// <summary>
        /// Reassigns the permit template's assignment to the given employee and returns table 0 of
        /// the result as a JSON array string, or "" when there are no tables.
        /// </summary>
        public async Task<ActionResult> OnPostTransferToEmployee(long EmployeeId,int PermitTemplateId)
        {
            
            // EmployeeId is a long, so its text form is digits only, with an optional minus sign.
            // The rest of the statement comes from GetApprovePermitTransfer, and the four
            // parameters below are bound for it.
            string query = "UPDATE [sPermit].[tAssignedTemplateDetail] SET EmployeeId = " + EmployeeId.ToString() +
                PermitScript.GetApprovePermitTransfer();

            DataSet ds = await clConnObj.getDataSetAsync(query, CommandType.Text,
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, SecuritySession.UserProfile.UserSourceId.ToString()),
                clConnObj.GetSqlParam("@rPermitTemplateId", SqlDbType.Int, PermitTemplateId),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                );
            string Result = "";
            if (ds != null && ds.Tables.Count > 0)
            {
                Result = clConnObj.DataTableToJSONArray(ds.Tables[0]);
            }
            return new JsonResult(new { Result = Result });
        }

        public async Task<ActionResult> OnGetRetrieveDateForExtend(int permitId)
        {
            string query = PermitScript.GetSelectENDDate();

            DataSet ds = await clConnObj.getDataSetAsync(query, CommandType.Text,
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, permitId.ToString())
                );
            string Result = string.Empty;
            if (ds != null && ds.Tables.Count > 0)
            {
                Result = clConnObj.DataTableToJSONArray(ds.Tables[0]);
            }
            return new JsonResult(new { Result = Result });
        }

        /// <summary>
        /// Extends a permit to endDate, which is first turned into a string by ConvertTimeToString.
        /// On a "1" result it sends alert 63, logs "Extended", resubmits the permit through
        /// OnGetStatusChange with type 1, then sends alert 58 and logs "New". The extension
        /// procedure's result is returned.
        /// </summary>
        public async Task<JsonResult> OnGetExtendPermitRequest(int permitId, string permitNumber, DateTime endDate, string comment)
        {
           
            int StatusId = 559;
            // Status 559 is neither close nor revoke, so the step moves one past the current one.
            // With current step 2, the extension is written at step 3.
            int Step = await getCurrentStep(permitNumber, 559);
            
            string Result = await clConnObj.ExecuteSQLScalarAsync("[sPermit].[pExtendPermitRequest]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rPermitId", SqlDbType.Int, permitId.ToString()),
                clConnObj.GetSqlParam("@rPermitNumber", SqlDbType.NVarChar, permitNumber),
                clConnObj.GetSqlParam("@rEndDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertTimeToString(endDate)),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rUserSourceId", SqlDbType.BigInt, SecuritySession.UserProfile.UserSourceId.ToString()),
                clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, StatusId.ToString()),
                clConnObj.GetSqlParam("@rComment", SqlDbType.NVarChar, comment),
                clConnObj.GetSqlParam("@rStep", SqlDbType.NVarChar, Step.ToString())
                );
            if (Result == "1")
            {
                SMSPredefine SMSPredefine = new SMSPredefine();
                SMSPredefine.ScriptType = "StoredProcedure";
                SMSPredefine.UserId = SecuritySession.UserProfile.UserId;
                SMSPredefine.OrgId = SecuritySession.UserProfile.OrgId;
                SMSPredefine.PermitTemplateId = permitId;
                SMSPredefine.SourceEvent = "Custom";
                SMSPredefine.DomainName = getCurrentDomainName();

                await AlertNotificationClient.SendAlert((short)63, SMSPredefine, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                              SecuritySession.UserProfile.UserId,
                              SecuritySession.UserProfile.SessionId,
                              (int)SafetyScreenId.Permit.ApprovePermit, "Extended", 0, "PermitNumber - " + permitNumber, 3, 2023, false, false);
                // Calls OnGetStatusChange with type 1, so it computes its own step after the
                // extension, sends 555 as the status and skips that method's alert and audit
                // block. Its result is discarded, so it does not change what this handler returns.
                await OnGetStatusChange("app", permitNumber, "New After Extended", permitId,1);
                //Send Event for extend by Req Issuer
                SMSPredefine = new SMSPredefine();
                SMSPredefine.ScriptType = "StoredProcedure";
                SMSPredefine.UserId = SecuritySession.UserProfile.UserId;
                SMSPredefine.OrgId = SecuritySession.UserProfile.OrgId;
                SMSPredefine.PermitTemplateId = permitId;
                SMSPredefine.SourceEvent = "Custom";
                SMSPredefine.DomainName = getCurrentDomainName();
                await AlertNotificationClient.SendAlert((short)58, SMSPredefine, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                              SecuritySession.UserProfile.UserId,
                              SecuritySession.UserProfile.SessionId,
                              (int)SafetyScreenId.Permit.ApprovePermit, "New", 0, "PermitNumber - " + permitNumber, 3, 2023, false, false);
            }
            return new JsonResult(Result);
        }
        /// <summary>
        /// Builds an image URL from the current request's scheme and host (with the port, if any)
        /// plus the fixed path /ContentTemplates/Brand/login.png, for use in alerts.
        /// </summary>
        public string getCurrentDomainName()
        {
            var request = _httpContextAccessor.HttpContext.Request;
            var exampleUrl = $"{request.Scheme}://{request.Host}/ContentTemplates/Brand/login.png";
            return exampleUrl;
        }


        /// <summary>
        /// Reads the permit's current step. close (558) and revoke (560) return it unchanged, and
        /// every other status returns it plus one. If there is no row, it returns 1 whatever the
        /// status. For example, step 2 with 556 gives 3, and with 558 gives 2.
        /// </summary>
        public async Task<int> getCurrentStep(string PermitNumber,int status)
        {
            int Step = 1;

            string query = PermitScript.GetSelectCurrentStep();

            DataSet ds = await clConnObj.getDataSetAsync(query, CommandType.Text,
            clConnObj.GetSqlParam("@rPermitNumber", SqlDbType.NVarChar, PermitNumber));

            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                // int.Parse throws on a DBNull or non-numeric cell, and this method does not catch
                // the exception.
                Step = int.Parse(ds.Tables[0].Rows[0][0].ToString());
                if(status == 558 || status == 560)
                {
                    return Step;
                }
                Step = Step + 1;
                return Step;
            }
            return Step;
            
        }
    }
    
}
