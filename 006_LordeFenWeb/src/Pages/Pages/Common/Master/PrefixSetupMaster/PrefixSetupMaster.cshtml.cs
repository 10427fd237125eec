/*
 * Serves a page for viewing and saving prefix setup rows for the signed-in user's organisation and
 * store location. OnGet loads the rows, turns them into GetSelectList view rows and keeps the
 * loaded records in session as a snapshot. OnPostSaveDatas parses an XML payload into PrefixMaster
 * records, checks edit and create rights, then updates or creates each row and writes an audit
 * entry that compares it with that snapshot. After saving it reloads the list, which refreshes the
 * snapshot for the next save.
 */
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection.Metadata;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using static System.Net.Mime.MediaTypeNames;
namespace LordeFen.Web.Pages.Pages.Common.Master.PrefixSetupMaster
{
    [IgnoreAntiforgeryToken(Order = 1001)]
    public class IndexModel : MasterPageModel
    {
        readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        private readonly IHttpContextAccessor _context;
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public List<GetSelectList> PrefixSetupList { get; set; }
        public object tablearray { get; set; }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The connection string passed in is not used; the one built from configuration
                // feeds both the screen title lookup and every database helper below.
                this.strConnectionString = getconnectionstring(configuration);

                this._context = httpContextAccessor;

                ScreenName = SetScreenTitle(Convert.ToInt32(CommonScreenId.Master.PrefixSetupMaster), this.strConnectionString);
                // The navigation id comes from the query string of the request that builds the
                // page model.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query[nameof(hdnNavId)]);
                // Permissions are read once, at construction, and the save handler relies on these
                // flags.
                GetPermission();
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
        }
        /// <summary>
        /// A new connection wrapper is built on each read of this property.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Each access creates a fresh data helper bound to the connection string from
        /// configuration.
        /// </summary>
        private PrefixMasterDB PrefixDBObject
        {
            get
            {
                return new PrefixMasterDB(strConnectionString);
            }
        }
        private void GetPermission()
        {
            
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(Convert.ToInt32(TaskId.Common.PrefixSetupMaster), PermissionType.Update);
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(Convert.ToInt32(TaskId.Common.PrefixSetupMaster), PermissionType.Save);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(Convert.ToInt32(TaskId.Common.PrefixSetupMaster), PermissionType.Delete);
        }

        public async Task OnGet()
        {
            await GetPrefixSetupMasterList();
        }
        /// <summary>
        /// Fills PrefixSetupList and stores the raw records in session under two keys, which the
        /// update audit in OnPostSaveDatas reads later.
        /// </summary>
        private async Task GetPrefixSetupMasterList()
        {
            try
            {
                List<LordeFen.Core.Application.MasterBE.PrefixMaster> Result = await PrefixDBObject.GetAvailablePrefix(0, "", 0, false, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.StoreLocationId);
                PrefixSetupList = Result.Select(m => new GetSelectList
                {
                    Id = m.Id,
                    FunctionalityId = m.PrefixFunctionalityId,
                    Functionality = m.PrefixFunctionality,
                    Prefix = m.Prefix,
                    SpecifiedPrefixLength = m.SpecifiedPrefixLength,
                    MaxPrefixLength = m.MaxPrefixLength,
                    CurrentPrefix = m.CurrentPrefix,
                    EffectiveDate = m.EffectiveDate.ToString("dd/MM/yyyy"),
                    IsObsolete = m.IsObsolete
                }).ToList();
                var oldRecord = Result;
                var oldRecordIdList = Result.Select(m => m.Id).ToList();

                //we should store from object for audit
                CommonSession.Prefix_PrefixDataList = Result;
                _context.HttpContext.Session.SetObject("PrefixMaster_old", oldRecord);
                _context.HttpContext.Session.SetObject("PrefixMaster_old_Ids", oldRecordIdList);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in GetPrefixSetupMasterList: " + ex.Message);
                // The error is rethrown after it is written to the console, so a failed load fails
                // the request.
                throw;
            }
        }
        public class ArrayDataGet
        {
            public int Id { get; set; }
            public string Prefix { get; set; }
            public string EffectiveDate { get; set; }
            public int SpecifiedPrefixLength { get; set; }
        }
        /// <summary>
        /// This is the row shape sent to the page and the shape the default setup query results are
        /// read into.
        /// </summary>
        public class GetSelectList
        {
            public int Id { get; set; }
            public string Functionality { get; set; }
            public int FunctionalityId { get; set; }
            public string Prefix { get; set; }
            public string EffectiveDate { get; set; }
            public bool IsObsolete { get; set; }
            public int MaxPrefixLength { get; set; }
            public int SpecifiedPrefixLength { get; set; }
            public string CurrentPrefix { get; set; }
        }

        /// <summary>
        /// Runs the default prefix setup SQL as plain text and returns the resulting rows as JSON,
        /// without writing anything.
        /// </summary>
        public async Task<JsonResult> OnGetApplyDefault()
        {
            string sql = SQL.DefaultPrefixMasterSetup;
            IEnumerable<GetSelectList> dbEntry = await clConnObj.ExecuteSQLAsync<GetSelectList>(sql, CommandType.Text);
            return new JsonResult(dbEntry);
        }

        public async Task<ActionResult> OnPostSaveDatas(
    [FromBody] object xmlstring
    )
        {
            try
            {
                string objectxml11 = JsonConvert.SerializeObject(xmlstring);
                // The bound body's text form is what gets treated as XML.
                string objectxml = xmlstring.ToString();
                var sb = new StringBuilder(objectxml);
                // Removes an underscore and trailing digits from any value in an attribute ending
                // in Id (case-insensitive), so Id='7_2' becomes Id='7' and can be parsed as an
                // integer.
                Regex regex = new Regex("Id='([^']+?)_\\d+'", RegexOptions.IgnoreCase);
                sb = new StringBuilder(regex.Replace(sb.ToString(), "Id='$1'"));

                XDocument ss = XDocument.Parse(sb.ToString());
                // Attributes are read by position, not by name: first is Prefix, second is the
                // specified length, third is the effective date, second-to-last is Id and last is
                // the functionality id. Elements whose attributes come in another order map to the
                // wrong fields or fail to convert.
                List<LordeFen.Core.Application.MasterBE.PrefixMaster> PrefixMasterDataList = ss.Root.Elements("PrefixSetup")
                                    .Select(r => new LordeFen.Core.Application.MasterBE.PrefixMaster
                                    {                                        
                                        Prefix = (r.FirstAttribute.Value),
                                        SpecifiedPrefixLength = Convert.ToInt32(r.FirstAttribute.NextAttribute.Value),
                                        EffectiveDate = Convert.ToDateTime(r.FirstAttribute.NextAttribute.NextAttribute.Value),
                                        Id = Convert.ToInt32(r.LastAttribute.PreviousAttribute.Value),
                                        PrefixFunctionalityId = Convert.ToInt32(r.LastAttribute.Value),
                                        OrgId = SecuritySession.UserProfile.OrgId,
                                        StoreLocationId = SecuritySession.UserProfile.StoreLocationId,
                                        CreatedBy = SecuritySession.UserProfile.UserId,
                                        UpdatedBy = SecuritySession.UserProfile.UserId,
                                        CreatedDate = DateTime.Now,
                                        UpdatedDate = DateTime.Now,
                                    })
                                    .ToList();

                var Result = PrefixMasterDataList;
                // The whole batch is refused and 0 returned if any row needs a right the user
                // lacks: Id above 0 needs edit, and Id of 0 or below needs create.
                if ((!AllowEdit && Result.Any(m => m.Id > 0)) || (!AllowCreate && Result.Any(m => m.Id <= 0)))
                {
                    return new JsonResult(0);
                }
                int insertCount = 0;
                int updateCount = 0;
                bool allSaved = true;

                // Rows are saved one at a time. A failed row sets allSaved to false, but the
                // remaining rows are still processed.
                for (int i = 0; i < Result.Count(); i++)
                {
                    insertCount = 0;
                    updateCount = 0;

                    //case i have ID - update
                    if (Result[i].Id > 0)
                    {
                        //update
                        bool status1 = await PrefixDBObject.UpdatePrefix(PrefixMasterDataList[i]);
                        if (status1)
                        {
                            ++updateCount;
                        }
                        else
                        {
                            allSaved = false;
                        }

                        //start - audit set
                        var orgRecord = _context.HttpContext.Session.GetObject<List<LordeFen.Core.Application.MasterBE.PrefixMaster>>("PrefixMaster_old");
                        var oldRecord = orgRecord?.FirstOrDefault(x => x.Id == PrefixMasterDataList[i].Id);
                        var newRecord = PrefixMasterDataList[i];

                        // The update audit records old and new values together as a JSON string.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId
                       , SecuritySession.UserProfile.SessionId, Convert.ToInt32(TaskId.Common.PrefixSetupMaster), "Update", 0, ControllHelper.GetJsonStringFromClass(oldRecord, newRecord), 3);
                        //end - audit set
                    }
                    else
                    {
                        bool status1011 = await PrefixDBObject.CreatePrefix(PrefixMasterDataList[i]);
                        if (status1011)
                        {
                            ++insertCount;
                        }
                        else
                        {
                            allSaved = false;
                        }

                        //start - audit set
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId
                       , SecuritySession.UserProfile.SessionId, Convert.ToInt32(TaskId.Common.PrefixSetupMaster), "Save", 0, Result[i].Prefix, 3);
                        //end - audit set
                    }
                }

                // Reloading replaces the session snapshot, so the next save audits against the
                // values just written.
                await GetPrefixSetupMasterList();

                // Returns 1 only when every row saved, and returns 0 for a partial failure, a
                // permission refusal or an exception.
                return new JsonResult(allSaved ? 1 : 0);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(0);
            }

        }


    }

}
