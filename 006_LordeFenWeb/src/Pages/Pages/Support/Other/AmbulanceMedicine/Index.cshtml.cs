/*
 * Backs a Razor page that keeps the list of stock items assigned to each ambulance. The
 * constructor resolves the connection string, the screen title and the create, edit and delete
 * permissions. OnGet and OnPost fill the ambulance dropdown and load one ambulance's rows. The
 * working list lives in session through AmbulanceMedicine_List, so the handlers that load it and
 * the handlers that save it share state across requests. A save compares the posted rows with the
 * stored rows, checks them in ValidateForSave and writes them one by one in
 * CreateOrUpdateAmbulanceMedicine, while other AJAX handlers search stock items and look up a
 * single item.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Portal;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Helper;
using Serilog;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Text;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Support.Other.AmbulanceMedicine
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Result returned by the save handler: 0 when nothing was saved, 1 after a create, 2 after
        /// an update, and -101 when the write returned no positive result or threw.
        /// </summary>
        public int StatusCode = 0;
        /// <summary>
        /// Holds the connection strings built by getconnectionstring from configuration, not the
        /// injected options, and every helper property below is built from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration Configuration;
        public string ScreenName { get; set; }

        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        /// <summary>
        /// Navigation id read from the query string in the constructor on each request.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        [Required]
        public int Ambulance { get; set; }
        [BindProperty]
        [Required]
        public string ItemName { get; set; }

        [BindProperty]
        [Required]
        public string ItemCode { get; set; }

        /// <summary>
        /// Ambulance choices, refilled on GET and after each full POST because they are not kept
        /// between requests.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlAmbulance { get; set; }

        /// <summary>
        /// Rows shown on the page after a full POST, copied from the session-backed list.
        /// </summary>
        [BindProperty]
        public List<LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster> AmbulanceMedicineMaster_List { get; set; }

       /// <summary>
       /// Each read builds a new AmbulanceLogCommon from this page's connection string and
       /// configuration.
       /// </summary>
       public AmbulanceLog.AmbulanceLogCommon ambulanceLogCommon
        {
            get { return new AmbulanceLog.AmbulanceLogCommon(strConnectionString, Configuration); }
        }
        /// <summary>
        /// Session-backed working list shared by all handlers: OnPost and OnGetChangeMedicineData
        /// fill it, OnPostSaveOrUpdate replaces it with the edited rows, and ValidateForSave and
        /// CreateOrUpdateAmbulanceMedicine read it.
        /// </summary>
        private List<LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster> AmbulanceMedicine_List
        {
            get
            {
                return CommonSession.AmbulanceAsset_List;
            }
            set
            {
                CommonSession.AmbulanceAsset_List = value;
            }
        }

        /// <summary>
        /// Like the properties around it, each access constructs a new data-access object.
        /// </summary>
        public AmbulanceMedicineDB ambulanceMedicineDB
        {
            get { return new AmbulanceMedicineDB(strConnectionString); }
        }

        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
         : base(httpContextAccessor, _strConnectionString)
        {
            // Later helpers depend on strConnectionString, so it must be set before SetScreenTitle
            // runs and before ambulanceLogCommon is first read.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(SupportScreenId.Other.AmbulanceMedicine ,strConnectionString);
            // Must be assigned before GetPermission below, because ambulanceLogCommon passes
            // Configuration into the helper it builds.
            Configuration = configuration;
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            // Permissions for the ambulance medicine task are looked up once per request and
            // exposed as flags for the page.
            var (create, edit, delete) = ambulanceLogCommon.GetPermission(TaskId.Support.AmbulanceMedicine);
            AllowCreate = create;
            AllowEdit = edit;
            AllowDelete = delete;
        }

        public async Task OnGet()
        {
            try
            {
                // A failure here is only logged, so the page still renders with ddlAmbulance left
                // null.
                ddlAmbulance = await ambulanceLogCommon.LoadDropDown();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public async Task OnPost()
        {
            try
            {
                // Ambulance is the bound selection, and a value of 0 or less loads nothing.
                if (Ambulance > 0)
                {
                    LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster ss = new();
                    ss.AmbulanceId = Ambulance;

                    // Loads the full list for the ambulance, obsolete rows included, whereas
                    // OnGetChangeMedicineData filters them out.
                    AmbulanceMedicine_List = await ambulanceMedicineDB.GetAmbulanceMedicineList(ss);
                    AmbulanceMedicineMaster_List = AmbulanceMedicine_List;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading page";
            }

            // Runs even when loading failed or no ambulance was chosen, so the session slot then
            // takes whatever AmbulanceMedicineMaster_List holds after binding.
            CommonSession.AmbulanceAsset_List = AmbulanceMedicineMaster_List;
            // Reloaded after every POST, outside the try block, so a failure here is not caught.
            ddlAmbulance = await ambulanceLogCommon.LoadDropDown();
        }

        public async Task<IActionResult> OnGetChangeMedicineData(string AmbulanceId)
        {
            // Convert.ToInt32 turns a null id into 0, and for 0 or less the handler returns
            // whatever the session list already holds.
            if (Convert.ToInt32(AmbulanceId) > 0)
            {
                LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster ss = new();
                ss.AmbulanceId = Convert.ToInt32(AmbulanceId);

                // The fetched list is stored in session, then filtered and stored again, so
                // session ends up holding only the non-obsolete rows.
                AmbulanceMedicine_List = await ambulanceMedicineDB.GetAmbulanceMedicineList(ss);

                // Filter All records based on IsObsolete  
                AmbulanceMedicine_List = AmbulanceMedicine_List.Where(e => e.IsObsolete == false).ToList();
            }
            return new JsonResult(AmbulanceMedicine_List);
        }

        /// <summary>
        /// Expects a JSON array: element 0 is the list of edited rows (Id, StockItemId, Remark)
        /// with Id 0 marking a new row, and the first entry of element 1 carries the AmbulanceId.
        /// </summary>
        public async Task<IActionResult> OnPostSaveOrUpdate([FromBody] object formData)
        {
            List<LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster> ambulanceMastersListCurrent = new();
            List<LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster> ambulanceMastersListOriginal = new();
            try
            {
                // A payload with a missing index throws, is caught below and leaves StatusCode at
                // 0.
                dynamic objectData = JsonConvert.DeserializeObject(formData.ToString());

                LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster ss = new();
                ss.AmbulanceId = objectData[1][0].AmbulanceId;
                Ambulance = objectData[1][0].AmbulanceId;

                // Database copy taken before the edits and used to find the rows the user removed.
                ambulanceMastersListOriginal = await ambulanceMedicineDB.GetAmbulanceMedicineList(ss);

                // Awaited, so both lists are complete before the session list is replaced.
                await Task.Run(() =>
                {
                    foreach (dynamic item in objectData[0])
                    {
                        // Every posted row is stamped with the ambulance taken from element 1,
                        // whatever AmbulanceId the row itself carries.
                        LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster ambulancemaster_bulk = new()
                        {
                            Id = item.Id,
                            AmbulanceId = Ambulance,
                            StockItemId = item.StockItemId,
                            Remark = item.Remark
                        };
                        ambulanceMastersListCurrent.Add(ambulancemaster_bulk);
                    }

                    // A stored row counts as removed when no posted row with a nonzero Id has its
                    // Id. Example: stored Ids 3 and 4 with posted rows Id 3 and Id 0 mark row 4 as
                    // removed, because Id 0 rows never match.
                    var deletedAmbulanceMasters = ambulanceMastersListOriginal
                 .Where(original => !ambulanceMastersListCurrent.Where(e => e.Id != 0).Any(current => current.Id == original.Id))
                 .ToList();

                    // Mark deleted records as obsolete
                    foreach (var deletedDelivery in deletedAmbulanceMasters)
                    {
                        // Removed rows are appended as copies flagged IsDeleted and IsObsolete, so
                        // the save loop writes them as obsolete instead of dropping them.
                        LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster ambulanceData_del = new();
                        ambulanceData_del.Id = deletedDelivery.Id;
                        ambulanceData_del.AmbulanceId = deletedDelivery.AmbulanceId;
                        ambulanceData_del.Remark = deletedDelivery.Remark;
                        ambulanceData_del.StockItemId = deletedDelivery.StockItemId;
                        ambulanceData_del.IsDeleted = true;
                        ambulanceData_del.IsObsolete = true;
                        ambulanceMastersListCurrent.Add(ambulanceData_del);
                    }
                });

                // Replaces the session list with the merged rows, which ValidateForSave and
                // CreateOrUpdateAmbulanceMedicine then read from there.
                AmbulanceMedicine_List = ambulanceMastersListCurrent;

                // When validation fails, StatusCode stays 0 and the message goes only to TempData.
                if (ValidateForSave(Ambulance))
                {
                    StatusCode = await CreateOrUpdateAmbulanceMedicine();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(new { StatusCode = StatusCode });
        }

        public async Task<IActionResult> OnPostFilterDatas([FromBody] object formData)
        {
            DataSet dataSet = new DataSet();
            try
            {
                // Expects the properties code, name, OtherLocationSourceTypeId and
                // OtherLocationSourceId, each read through .Value.
                dynamic objectData = JObject.Parse(formData.ToString());

                StringBuilder generatedQuery = new StringBuilder();
                // DISTINCT collapses the repeats the left joins to stock batches and
                // other-location batches can produce, which is one per batch row.
                generatedQuery.Append(" SELECT distinct	ISNULL(SIM.Id,0) as Id,ISNULL(SIM.Code,'') as Code,ISNULL(SIM.Title,'') as Title,");
                // queryName follows the trailing comma above and must supply the remaining select
                // columns with no closing comma, since FROM comes next.
                generatedQuery.Append(queryName);
                generatedQuery.Append(" FROM sIp.tStockItemMaster SIM left JOIN sSupport.tAmbulanceMedicine AM on SIM.Id = AM.StockItemId");
                generatedQuery.Append(" inner JOIN sIp.tStockItemPlanning SIP ON SIP.StockItemId=SIM.Id");
                generatedQuery.Append(" LEFT OUTER JOIN sIp.tItemSubGroupMaster ISGM ON SIM.ItemSubGroupId = ISGM.Id ");
                generatedQuery.Append(" LEFT OUTER JOIN sIp.tItemMainGroupMaster IMGM ON ISGM.ItemMainGroupId = IMGM.Id ");
                generatedQuery.Append(" LEFT JOIN sFinanceCommon.tStockUomMaster UOM on UOM.Id=SIM.IssueStockUomId ");
                generatedQuery.Append(" left JOIN sProcurement.tStockBatch SB ON SIM.Id = SB.StockItemId ");         
                generatedQuery.Append(" left JOIN sProcurement.tOtherStockBatch OSBH  ON OSBH.StockBAtchID = SB.ID ");                
                // An empty code or description turns that filter off. Otherwise the value is used
                // as a LIKE pattern exactly as sent, so any % wildcards come from the caller.
                generatedQuery.Append(" WHERE  ((  ISNULL( SIM.Code , '')  Like @rCode) OR(@rCode = '')) ");
                generatedQuery.Append(" AND (( ISNULL( SIM.Title , '') Like @rDescription) OR(@rDescription = '')) ");
                // SelectCondition sits between the text filters and the org filter, so it must be
                // empty or begin with a connective such as AND.
                generatedQuery.Append(SelectCondition);
                generatedQuery.Append(" AND SIM.IsObsolete = 0 AND SIM.OrgId = @rOrgId ");              
                // A store location of 0 lets every row pass. Otherwise only batches with
                // other-location source type 1 at the user's store match, and items without such
                // batch rows drop out.
                generatedQuery.Append(" AND ((OSBH.OtherLocationSourceTypeId=1 and OSBH.OtherLocationSourceId=@rStoreLocationId) OR (@rStoreLocationId=0)) ");
                // The requested source id follows the same pattern, where 0 means any source.
                generatedQuery.Append(" AND ((OSBH.OtherLocationSourceId=@rOtherLocationSourceId) OR (@rOtherLocationSourceId=0)) ");

                // Org, store and location come from the session profile rather than the request
                // body, so results stay within the user's organisation.
                dataSet = await clConnObj.getDataSetAsync(generatedQuery.ToString(), CommandType.Text,
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, objectData.code.Value),
                    clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, objectData.name.Value),
                    clConnObj.GetSqlParam("@rOtherLocationSourceTypeId", SqlDbType.Int, objectData.OtherLocationSourceTypeId.Value),
                    clConnObj.GetSqlParam("@rOtherLocationSourceId", SqlDbType.Int, objectData.OtherLocationSourceId.Value),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), 
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                     clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(clConnObj.DataTableToJSONArray(dataSet.Tables[0]));
        }

        /// <summary>
        /// Writes the session list row by row through one reused AmbulanceData object and takes
        /// StatusCode from the last row written: Id 0 gives Create (1), any other Id gives Update
        /// (2). Example: rows [Id 5, new] end on Id 0 and give 1, while rows [new, Id 5] give 2.
        /// </summary>
        private async Task<int> CreateOrUpdateAmbulanceMedicine()
        {
            long result = 0;
            LordeFen.Core.Business.Support.OtherBE.AmbulanceMaster AmbulanceData = new();
            int count = 0;
            try
            {
                if (AmbulanceMedicine_List != null)
                {
                    count = AmbulanceMedicine_List.Count;
                }

                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        // Existing rows are always written with their IsObsolete flag, so the rows
                        // the save handler marked as removed are stored as obsolete.
                        if (AmbulanceMedicine_List[i].Id != 0)
                        {
                            AmbulanceData.Id = AmbulanceMedicine_List[i].Id;
                            if (AmbulanceMedicine_List[i].IsObsolete)
                            {
                                AmbulanceData.IsObsolete = true;
                            }
                            else
                            {
                                AmbulanceData.IsObsolete = false;
                            }

                            AmbulanceData.AmbulanceId = AmbulanceMedicine_List[i].AmbulanceId;
                            AmbulanceData.StockItemId = AmbulanceMedicine_List[i].StockItemId;
                            AmbulanceData.Remark = AmbulanceMedicine_List[i].Remark;
                            AmbulanceData.OrgId = SecuritySession.UserProfile.OrgId;

                            // The same CreateAmbulanceMedicine call serves existing rows and the
                            // new rows below, and only Id differs between them.
                            long resultcheck = await ambulanceMedicineDB.CreateAmbulanceMedicine(AmbulanceData);
                            // result keeps only the value of the last call, so the success check
                            // below depends on the final write.
                            result = resultcheck;
                        }
                        else if (AmbulanceMedicine_List[i].Id == 0 && !AmbulanceMedicine_List[i].IsObsolete)
                        {
                            // Id is reset to 0 because AmbulanceData may still hold the previous
                            // row's Id. New rows are written only when they are not obsolete.
                            AmbulanceData.Id = 0;
                            AmbulanceData.IsObsolete = false;
                            AmbulanceData.AmbulanceId = AmbulanceMedicine_List[i].AmbulanceId;
                            AmbulanceData.StockItemId = AmbulanceMedicine_List[i].StockItemId;
                            AmbulanceData.Remark = AmbulanceMedicine_List[i].Remark;
                            AmbulanceData.OrgId = SecuritySession.UserProfile.OrgId;

                            long resultcheck = await ambulanceMedicineDB.CreateAmbulanceMedicine(AmbulanceData);
                            result = resultcheck;
                        }

                    }
                }

                // result stays 0 when the list is empty or every row was skipped, and that case
                // gives -101.
                if (result > 0)
                {
                    string actionName = "";
                    if (AmbulanceData.Id == 0)
                    {
                        actionName = "Create";
                        StatusCode = 1;
                    }
                    else
                    {
                        actionName = "Update";
                        StatusCode = 2;
                    }

                    // One audit entry is written per save, not per row.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Support.AmbulanceMedicine,
                  actionName, 0, "", (int)LogLevelType.Transaction, 2023);
                }
                else
                {
                    StatusCode = -101;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                StatusCode = -101;
            }
            return StatusCode;
        }

        /// <summary>
        /// Rejects an ambulance id of 0 or less and a missing or empty list. It then counts every
        /// row with a nonzero Id and every Id 0 row that is not obsolete. Example: a single row
        /// with Id 0 and IsObsolete true counts 0 and fails.
        /// </summary>
        private bool ValidateForSave(int AmbulanceId)
        {
            int count = 0;

            if (AmbulanceId <= 0)
            {
                TempData["ErrorMessage"] = "Select Ambulance";
                return false;
            }

            if (AmbulanceMedicine_List != null && AmbulanceMedicine_List.Count > 0)
            {
                for (int i = 0; i < AmbulanceMedicine_List.Count; i++)
                {
                    if (AmbulanceMedicine_List[i].Id == 0 && !AmbulanceMedicine_List[i].IsDeleted && !AmbulanceMedicine_List[i].IsObsolete)
                    {
                        count = count + 1;
                    }
                    else if (AmbulanceMedicine_List[i].Id == 0 && AmbulanceMedicine_List[i].IsDeleted && !AmbulanceMedicine_List[i].IsObsolete)
                    {
                        count = count + 1;
                    }
                    else if (AmbulanceMedicine_List[i].Id != 0)
                    {
                        count = count + 1;

                    }
                }

                if (count <= 0)
                {
                    TempData["ErrorMessage"] = "Add atleast one Ambulance Medicine";
                    return false;
                }
            }
            else
            {
                TempData["ErrorMessage"] = "Add atleast one Ambulance Medicine";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns 0 when both code and title are null, when nothing matches or when the lookup
        /// throws. Otherwise it returns the item id, code, title and available quantity.
        /// </summary>
        public async Task<IActionResult> OnGetItemCode(string ItemCode, string ItemTitle, string Ambulance)
        {            
            try
            {
                if (ItemCode == null && ItemTitle == null)
                {
                    return new JsonResult(0);
                }

                // Org, store location and location come from the session profile.
                StockTransferRequestDetail? StockTransferRequestDetailmsg = await FetchStockTransferRequestDetailItemData(SecuritySession.UserProfile.OrgId, ItemCode, ItemTitle, Ambulance, SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.LocationId);
                if (StockTransferRequestDetailmsg != null)
                {
                    return new JsonResult(new { ItemId = StockTransferRequestDetailmsg.Id, ItemCode = StockTransferRequestDetailmsg.ItemCode, ItemTitle = StockTransferRequestDetailmsg.ItemTitle, AvailableQuantity=StockTransferRequestDetailmsg.AvailableQuantity });
                }
                else
                {
                    return new JsonResult(0);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(0);
            }
        }

        public async Task<StockTransferRequestDetail> FetchStockTransferRequestDetailItemData(int orgId, string ItemCode, string ItemTitle, string Ambulance, int StoreLocationId,int LocationId)
        {
            StockTransferRequestDetail StockTransferRequestDetailObject = new StockTransferRequestDetail();
            try
            {
                // Maps the procedure's Code and Title columns onto ItemCode and ItemTitle of
                // StockTransferRequestDetail.
                Dictionary<string, string> csMapping = new Dictionary<string, string>
                    {
                        {"Code", "ItemCode"},
                        {"Title","ItemTitle"}
                    };
                clConnObj.customMapper<StockTransferRequestDetail>(csMapping);
                IEnumerable<StockTransferRequestDetail> StockTransferRequestDetail_list = await clConnObj.ExecuteSQLAsync<StockTransferRequestDetail>("sIp.pStockItemMasterGet", System.Data.CommandType.StoredProcedure,
                                new SqlParameter[] {
                                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId),
                                    clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar,ItemCode),
                                     clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar,ItemTitle),
                                    clConnObj.GetSqlParam("@rIsWildCardSearch", System.Data.SqlDbType.SmallInt, "0"),
                                    clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, StoreLocationId),
                                     clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, LocationId)
                });

                // FirstOrDefault gives null when no row matches, and the caller turns that into 0.
                // Only the first of several matches is used.
                StockTransferRequestDetailObject = StockTransferRequestDetail_list.FirstOrDefault();                
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // If the query throws, the initial empty object is returned instead of null, so
            // OnGetItemCode returns its default fields instead of 0.
            return StockTransferRequestDetailObject;
        }
          

    }
}
