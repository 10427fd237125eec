/*
 * Backs the page that edits one bio-medical waste collection record and manages the documents
 * attached to it. OnGet decodes the record id from the query string and loads the record for the
 * user's store location and organisation. It then copies the record's values into bound string and
 * date properties for the form, and OnPost parses those strings back into an entity and saves it
 * through BioMedcialWasteCommon. The constructor reads the connection string, the upload mode and
 * the user's create, edit and delete permissions on each request, and the handlers that change
 * data check those flags before doing anything else. The document handlers pick the web root, a
 * configured folder or Azure Blob storage from UploadConfiguration, and pass the same choice to
 * stored procedures as a numeric mode of 1, 2 or 3.
 */
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using Serilog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using Microsoft.Azure.Storage.Blob;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using Microsoft.Extensions.Configuration;
using LordeFen.Web.Controllers;
namespace LordeFen.Web.Pages.Pages.Support.Other.BioMedicalWaste
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Upload mode read from user configuration. Null or "Local Drive" maps to mode 1 (files
        /// under the web root), "Different Drive" maps to mode 2 (files under DocumentPath), and
        /// any other value maps to mode 3.
        /// </summary>
        public readonly string UploadConfiguration;
        /// <summary>
        /// Base folder for document files when the upload mode is "Different Drive"; a "/" is
        /// appended before the organisation folder.
        /// </summary>
        public readonly string DocumentPath;
        /// <summary>
        /// Azure storage connection string from appSettings, parsed by OnGetAzureFile.
        /// </summary>
        public readonly string StorageConnection;
        /// <summary>
        /// The constructor replaces this with the result of getconnectionstring(configuration); the
        /// injected options only reach the base class.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment Environment;
        private readonly IConfiguration configuration;
        public string  ScreenName { get; set; }
        /// <summary>
        /// The permission flags are set by GetPermission during construction and are not bound, so
        /// a posted form cannot change them. If the constructor fails before GetPermission runs,
        /// they stay false and all changes are refused.
        /// </summary>
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        /// <summary>
        /// Holds the AgencyId as text so it can match a value in ddlVendor; OnPost converts it with
        /// int.Parse.
        /// </summary>
        [BindProperty]
        public string  Vendor { get; set; }
        /// <summary>
        /// Vendor choices. They are reloaded wherever the form is rendered again, because posted
        /// values do not rebuild the list.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlVendor { get; set; }
        [BindProperty]        
        public string ChallanNumber { get; set; }
        /// <summary>
        /// Nullable for binding, but OnPost reads CollectionDate.Value, so posting with no date
        /// ends in the catch block and shows "Error on saving data".
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? CollectionDate { get; set; }
        /// <summary>
        /// Weights and Amount are kept as strings so the form shows trimmed text. OnGet formats
        /// them with "0.###" and OnPost converts them back with decimal.Parse.
        /// </summary>
        [BindProperty]
        public string YellowBagKg { get; set; }
        [BindProperty]
        public string RedBagKg { get; set; }
        [BindProperty]
        public string BlueBagkg { get; set; }
        [BindProperty]
        public string BlackBagkg { get; set; }
        [BindProperty]
        public string YellowBarcodeNumber { get; set; }
        [BindProperty]
        public string RedBarcodeNumber { get; set; }
        [BindProperty]
        public string BlueBarcodeNumber { get; set; }
        [BindProperty]
        public string WhiteBarcodeNumber { get; set; }
        [BindProperty]
        public string PPCKg { get; set; }
        [BindProperty]
        public string Liquidwastkg { get; set; }
        [BindProperty]
        public string Amount { get; set; }
        [BindProperty]
        public string Remark { get; set; }
        [BindProperty]
        public int Id { get; set; }
        [BindProperty]
        public List<LordeFen.Core.Business.Support.OtherBE.BioMedicalWaste> BioMedicalWastedataObjectList { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        /// <summary>
        /// Set in OnGet from the decoded id so the view can keep the record id in the form.
        /// </summary>
        [BindProperty]
        public int HiddenId { get; set; }
        /// <summary>
        /// Each read builds a new instance from the current strConnectionString; nothing is cached
        /// between calls, so strConnectionString must be set before first use.
        /// </summary>
        public BioMedcialWasteCommon _common
        {
            get { return new BioMedcialWasteCommon(strConnectionString); }
        }
        BioMedicalWasteDB BioMedicalWasteServiceClient
        {
            get { return new BioMedicalWasteDB(strConnectionString); }
        }
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// The order matters: strConnectionString is assigned before SetScreenTitle, which takes it
        /// as an argument. Any exception is logged and swallowed so the page still builds, and
        /// fields after the failing step keep their defaults (null strings, false permissions).
        /// </summary>
        public UpdateModel(IWebHostEnvironment _environment, IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                this.configuration = configuration;
                Environment = _environment;
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)Core.Framework.BaseFrameworkBE.SupportScreenId.Other.BioMedicalWaste,strConnectionString);
                UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                StorageConnection = configuration["appSettings:StorageConnection"];
                DocumentPath = configuration["appSettings:DocumentPath"];
                GetPermission();
            }
            catch (Exception ex) {
                Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Asks SecurityHelper about the bio-medical waste task once for each permission type
        /// (create, update, delete).
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Support.BioMedicalWaste, Core.Framework.BaseFrameworkBE.PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Support.BioMedicalWaste, Core.Framework.BaseFrameworkBE.PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Support.BioMedicalWaste, Core.Framework.BaseFrameworkBE.PermissionType.Delete);
        }

        /// <summary>
        /// Id arrives encoded and is decoded before use. If no record matches, FirstOrDefault gives
        /// null, reading its fields throws, and the catch sends the user to Index with "No Record
        /// Found".
        /// </summary>
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // An empty Id skips loading, so the page renders with blank fields.
                if (Id != "")
                {

                   var BioMedicalWastedataObject = new  LordeFen.Core.Business.Support.OtherBE.BioMedicalWaste();
                    Id = LordeFen.Core.Common.Common.Decode(Id);
                    HiddenId = Convert.ToInt32(Id);
                    BioMedicalWastedataObject.Id = Convert.ToInt32(Id);
                    // The lookup is filtered by the session's store location and organisation, so
                    // a record from another organisation yields no row and the "No Record Found"
                    // path.
                    var BioMedicalWastedataObjectList = await BioMedicalWasteServiceClient.GetBioMedicalWaste(SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.OrgId, BioMedicalWastedataObject);
                    BioMedicalWastedataObject = BioMedicalWastedataObjectList.FirstOrDefault();
                    Vendor = BioMedicalWastedataObject.AgencyId.ToString();
                    ChallanNumber =  BioMedicalWastedataObject.ChallanNumber;
                    YellowBarcodeNumber = BioMedicalWastedataObject.YellowBarcodeNumber;
                    RedBarcodeNumber = BioMedicalWastedataObject.RedBarcodeNumber;
                    BlueBarcodeNumber = BioMedicalWastedataObject.BlueBarcodeNumber;
                    WhiteBarcodeNumber = BioMedicalWastedataObject.WhiteBarcodeNumber;
                    CollectionDate = BioMedicalWastedataObject.CollectionDate;
                     ddlVendor = await _common.BindDropDownList();
                    Remark = BioMedicalWastedataObject.Remark;
                    // A non-zero weight is written with at most three decimals and no trailing
                    // zeros: 12.500 becomes "12.5" and 1.23456 becomes "1.235". Zero is written as
                    // "0".
                    if ((BioMedicalWastedataObject.YellowBagKg != 0) && (BioMedicalWastedataObject.YellowBagKg != 0.0M))
                    {
                        YellowBagKg = Convert.ToDecimal(BioMedicalWastedataObject.YellowBagKg).ToString("0.###");
                    }
                    else
                    {
                        YellowBagKg = "0";
                    }

                    if ((BioMedicalWastedataObject.RedBagKg != 0) && (BioMedicalWastedataObject.RedBagKg != 0.0M))
                    {
                        RedBagKg = Convert.ToDecimal(BioMedicalWastedataObject.RedBagKg).ToString("0.###");
                    }
                    else
                    {
                        RedBagKg = "0";
                    }
              
                      
                    if ((BioMedicalWastedataObject.PPCKg != 0) && (BioMedicalWastedataObject.PPCKg != 0.0M))
                    {
                        PPCKg = Convert.ToDecimal(BioMedicalWastedataObject.PPCKg).ToString("0.###");
                    }
                    else
                    {
                        PPCKg = "0";
                    }
                    // Amount goes through the same "0.###" formatting as the weights, so a stored
                    // 250.00 shows as "250".
                    if ((BioMedicalWastedataObject.Amount != 0) && (BioMedicalWastedataObject.Amount != 0.0M))
                    {
                        Amount = Convert.ToDecimal(BioMedicalWastedataObject.Amount).ToString("0.###");
                    }
                    else
                    {
                        Amount = "0";
                    }


                    if ((BioMedicalWastedataObject.BlueBagkg != 0) && (BioMedicalWastedataObject.BlueBagkg != 0.0M))
                    {
                        BlueBagkg = Convert.ToDecimal(BioMedicalWastedataObject.BlueBagkg).ToString("0.###");
                    }
                    else
                    {
                        BlueBagkg = "0";
                    }
                    if ((BioMedicalWastedataObject.BlackBagkg != 0) && (BioMedicalWastedataObject.BlackBagkg != 0.0M))
                    {
                        BlackBagkg = Convert.ToDecimal(BioMedicalWastedataObject.BlackBagkg).ToString("0.###");
                    }
                    else
                    {
                        BlackBagkg = "0";
                    }
                    if ((BioMedicalWastedataObject.Liquidwastkg != 0) && (BioMedicalWastedataObject.Liquidwastkg != 0.0M))
                    {
                        Liquidwastkg = Convert.ToDecimal(BioMedicalWastedataObject.Liquidwastkg).ToString("0.###");
                    }
                    else
                    {
                        Liquidwastkg = "0";
                    }
                }
              
            }
            catch (Exception ex) {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "No Record Found";
                return RedirectToPage("./Index");
        }
            return Page();
        }
        /// <summary>
        /// Deletes the whole record. It needs AllowDelete; without it the page returns with an
        /// error message and nothing is deleted.
        /// </summary>
        public async Task<IActionResult> OnpostDelete(string Id)
        {
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "You do not have permission to delete";
                return Page();
            }
            try
            {
                // The posted id is encoded like the query-string id and is decoded before it is
                // converted to an int.
                Id = LordeFen.Core.Common.Common.Decode(Id);
                CommonUtilityDB CommonUtilityDBObj = new CommonUtilityDB(strConnectionString);
                int success = 0;
                // Result codes from DeleteRecord: 1 means deleted, 0 means failure, and -101 means
                // other data refers to the record. Any other value falls through and sends the
                // user back to this page.
                success = await BioMedicalWasteServiceClient.DeleteRecord(SecuritySession.UserProfile.OrgId, Convert.ToInt32(Id));
                if (success != -101)
                {
                    switch (success)
                    {
                        case 0:
                            TempData["ErrorMessage"] = "Error on loading data";
                            break;
                        // Only a successful delete writes an audit entry and leaves for the Create
                        // page; the audit arguments are passed through as given.
                        case 1:
                            await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.SupportScreenId.Other.BioMedicalWaste, "Delete", 0
                            , "", 3, 2023);
                            TempData["Message"] = "Record Deleted";
                            return RedirectToPage("./Create");
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                }

            }
            catch (Exception ex) {
                Log.Error(ex, ex.Message);

            }
            ddlVendor = await _common.BindDropDownList();
            // Id now holds the decoded value, so it is encoded again to rebuild the query string
            // that OnGet expects.
            return RedirectToPage("./Update", "", new { Id = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
        }
        /// <summary>
        /// Saves the edited form. It needs AllowEdit, and on success it always redirects to Create,
        /// whatever message the save returned.
        /// </summary>
        public async Task<IActionResult> OnPost(string Id)
        {
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to update";
                return Page();
            }
            
            // Decoded before the entity is built; an empty decoded id becomes entity Id 0.
            Id = LordeFen.Core.Common.Common.Decode(Id);
            List<LordeFen.Core.Business.Support.OtherBE.BioMedicalWaste> BioMedicalWastedataObjectList = new List<LordeFen.Core.Business.Support.OtherBE.BioMedicalWaste>();
            LordeFen.Core.Business.Support.OtherBE.BioMedicalWaste BioMedicalWastedataObject = new LordeFen.Core.Business.Support.OtherBE.BioMedicalWaste();
            try
            {
                if (Id.ToString() != string.Empty)
                {
                    BioMedicalWastedataObject.Id = Convert.ToInt32(Id);
                }
                else
                {
                    BioMedicalWastedataObject.Id = 0;
                }
                // int.Parse throws if no vendor was chosen or the value is not numeric, which
                // leads to the "Error on saving data" path.
                BioMedicalWastedataObject.AgencyId = int.Parse(Vendor);

                if (!string.IsNullOrEmpty(ChallanNumber))
                {
                    BioMedicalWastedataObject.ChallanNumber = ChallanNumber;
                  
                }
                else
                {
                    BioMedicalWastedataObject.ChallanNumber = "";
                }                
                BioMedicalWastedataObject.CollectionDate = CollectionDate.Value;
                // A null weight is stored as 0. Any text that decimal.Parse rejects, read with the
                // current culture, throws and ends in the catch block.
                if (YellowBagKg == null)
                {
                    BioMedicalWastedataObject.YellowBagKg = 0;
                }
                else
                {
                    BioMedicalWastedataObject.YellowBagKg = decimal.Parse(YellowBagKg);
                }

                if (BlackBagkg == null)
                {
                    BioMedicalWastedataObject.BlackBagkg = 0;
                }
                else
                {
                    BioMedicalWastedataObject.BlackBagkg = decimal.Parse(BlackBagkg);
                }

                if (BlueBagkg == null)
                {
                    BioMedicalWastedataObject.BlueBagkg = 0; ;
                }
                else
                {
                    BioMedicalWastedataObject.BlueBagkg = decimal.Parse(BlueBagkg);
                }
                if (Liquidwastkg == null)
                {
                    BioMedicalWastedataObject.Liquidwastkg = 0; ;
                }
                else
                {
                    BioMedicalWastedataObject.Liquidwastkg = decimal.Parse(Liquidwastkg);
                }

                if (RedBagKg == null)
                {
                    BioMedicalWastedataObject.RedBagKg = 0; 
                }
                else
                {
                    BioMedicalWastedataObject.RedBagKg = decimal.Parse(RedBagKg);
                }
                // Barcode numbers and the challan number are stored as "" when null or empty, so
                // the entity never carries null for them; Remark is passed through unchanged.
                if (!string.IsNullOrEmpty(YellowBarcodeNumber))
                {
                    BioMedicalWastedataObject.YellowBarcodeNumber = YellowBarcodeNumber;
                }
                else
                { 
                    BioMedicalWastedataObject.YellowBarcodeNumber = "";
                }
                if (!string.IsNullOrEmpty(WhiteBarcodeNumber))
                {
                    BioMedicalWastedataObject.WhiteBarcodeNumber = WhiteBarcodeNumber;
                }
                else
                {
                    BioMedicalWastedataObject.WhiteBarcodeNumber = "";
                }
                if (!string.IsNullOrEmpty(BlueBarcodeNumber))
                {
                    BioMedicalWastedataObject.BlueBarcodeNumber = BlueBarcodeNumber;
                }
                else
                {
                    BioMedicalWastedataObject.BlueBarcodeNumber = "";
                }
                if (!string.IsNullOrEmpty(RedBarcodeNumber))
                {
                    BioMedicalWastedataObject.RedBarcodeNumber = RedBarcodeNumber;
                }
                else
                {
                    BioMedicalWastedataObject.RedBarcodeNumber = "";
                }
                if (PPCKg == null)
                {
                    BioMedicalWastedataObject.PPCKg = 0;
                }
                else
                {
                    BioMedicalWastedataObject.PPCKg = decimal.Parse(PPCKg);
                }
                if (Amount == null)
                {
                    BioMedicalWastedataObject.Amount = 0;
                }
                else
                {
                    BioMedicalWastedataObject.Amount = decimal.Parse(Amount);
                }

                BioMedicalWastedataObject.Remark = Remark;
                // The session user is stored as CreatedUserId on every save, including updates.
                BioMedicalWastedataObject.CreatedUserId = SecuritySession.UserProfile.UserId;
                IDictionary<string, string> tempIDictionary = null; 
                // The save returns a dictionary. An "Id" of "1" puts "Tempvalue" into the success
                // message and "2" puts it into the error message. A null result, or any other Id,
                // redirects without a message.
                tempIDictionary = await _common.CreateOrUpdateBioMedicalWastedata(BioMedicalWastedataObject);
                if (tempIDictionary != null)
                {
                    if (tempIDictionary["Id"].ToString() == "1")
                    {
                        TempData["Message"] = tempIDictionary["Tempvalue"].ToString();
                    }
                    if (tempIDictionary["Id"].ToString() == "2")
                    {
                        TempData["ErrorMessage"] = tempIDictionary["Tempvalue"].ToString();
                    }
                }

            }
            catch (Exception ex){
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on saving data";
                // The form is shown again with the posted values, so the vendor list has to be
                // reloaded first.
                ddlVendor = await _common.BindDropDownList();
                return Page();
            }

            return RedirectToPage("./Create");
        }
        /// <summary>
        /// Gives client script the upload mode as JSON, reporting "Local Drive" when none is
        /// configured.
        /// </summary>
        public JsonResult OnGetConfiguration()
        {
            string strData = string.Empty;
            if (UploadConfiguration == null)
            {
                strData = "Local Drive";
            }
            else
            {
                strData = UploadConfiguration;
            }
            return new JsonResult(strData);
        }
        /// <summary>
        /// Returns, as JSON, the single value the stored procedure produces for record ExpId. If
        /// the call fails, the empty string is returned.
        /// </summary>
        public async Task<JsonResult> OnGetDocument(long ExpId)
        {
            string strData = "";
            try
            {
                // Both permission flags are sent to the procedure as true, not taken from
                // AllowDelete.
                bool allowReadPermission = true;
                bool allowDeletePermission = true;
                string rconfval;
                // Maps the upload mode to the numeric mode the procedure expects. For example,
                // "Different Drive" becomes "2", and an unrecognised value such as "Azure" becomes
                // "3".
                if (UploadConfiguration == null)
                {
                    rconfval = "1";
                }
                else if (UploadConfiguration == "Local Drive")
                {
                    rconfval = "1";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    rconfval = "2";
                }
                else
                {
                    rconfval = "3";

                }
                strData = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pgetBioMedicalWasteDatas]", CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@ReqId", SqlDbType.BigInt, ExpId.ToString()),
                  clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, allowReadPermission.ToString()),
                 clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, allowDeletePermission.ToString()),
                 //----For upload configuration
                 clConnObj.GetSqlParam("@rConfVal", SqlDbType.Int, 4, rconfval)
                  , clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString())
                  );
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); 
            }
            return new JsonResult(strData);
        }
        /// <summary>
        /// Reads an Azure blob for the user's organisation. It returns JSON 0 when either path part
        /// is rejected or when an exception occurs.
        /// </summary>
        public JsonResult OnGetAzureFile(string LetterTitle ,string Code , string Title)
        {
            try
            {
                // LetterTitle and Title are placed into the blob path, so each must be a single
                // segment; otherwise "..", "/" or "\" could move the path out of the
                // organisation's folder.
                if (!IsPathSegment(LetterTitle) || !IsPathSegment(Title))
                {
                    return new JsonResult(0);
                }
                var storageAccount = Microsoft.Azure.Storage.CloudStorageAccount.Parse(StorageConnection);
                var blobClient = storageAccount.CreateCloudBlobClient();
                var container = blobClient.GetContainerReference("lordefencontainer");
                container.CreateIfNotExists();
                string orgid = SecuritySession.UserProfile.OrgId.ToString();
                // Example: organisation 7, LetterTitle "15" and Title "scan.pdf" give
                // "Content/7/BioMedicalWaste/15/scan.pdf". The organisation comes from the
                // session, not from the request.
                string strData = AzureStorageProvider.GetAzureFile("Content/" + orgid + "/BioMedicalWaste/" + LetterTitle + "/" + Title);
                return new JsonResult(strData);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }
        /// <summary>
        /// Accepts only a non-empty value that cannot be read as a directory step. Both the raw
        /// value and its URL-decoded form are checked, so "%2E%2E" (decoded "..") and "a%2Fb"
        /// (decoded "a/b") are rejected, while "scan.pdf" passes.
        /// </summary>
        private static bool IsPathSegment(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            foreach (var candidate in new[] { value, Uri.UnescapeDataString(value) })
            {
                // Trimming catches values such as " .. ". The slash test runs on the untrimmed
                // text, which contains the same characters.
                var trimmed = candidate.Trim();
                if (trimmed == "." || trimmed == ".." || candidate.IndexOfAny(new[] { '/', '\\' }) >= 0)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Deletes one attached document. The stored procedure runs first and returns the deleted
        /// row's file name and MaintenenceId; the file is then removed from disk or blob storage.
        /// It returns JSON 1 on completion and 0 when permission is missing or an exception occurs.
        /// </summary>
        public async Task<JsonResult> OnGetDocumentDelete(int DELId)
        {
            if (!AllowDelete)
            {
                return new JsonResult(0);
            }
            try
            {
                var strPath = string.Empty;
                string rconfval;
                string strWebRootPath = Environment.WebRootPath;
                // strPath is only needed for the disk modes. In mode 3 it stays empty, because the
                // blob path is built separately.
                if (UploadConfiguration == null || UploadConfiguration== "Local Drive")
                {
                    strPath = strWebRootPath + "/Content/";
                    rconfval = "1";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    strPath = DocumentPath + "/";
                    rconfval = "2";
                }
                else
                {
                    rconfval = "3";
                }
                var dsImg = await clConnObj.getDataSetAsync("[sSupport].[pDeleteBioMedicalWasteeDatas]", CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@id", SqlDbType.Int, 4, DELId.ToString()),
                     clConnObj.GetSqlParam("@flag", SqlDbType.SmallInt, rconfval));

                // When CheckDsIsNull reports true, row 0 of table 0 supplies the file name and the
                // folder id used to locate the file.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(dsImg))
                {
                    int orgid = SecuritySession.UserProfile.OrgId;
                    var fileName = dsImg.Tables[0].Rows[0]["name"].ToString();
                    var MaintenenceId = dsImg.Tables[0].Rows[0]["MaintenenceId"].ToString();

                    // The text after the first dot is treated as the extension: "scan.pdf" gives
                    // "pdf". Splitting that piece again on '.' still leaves "pdf".
                    string[] imgname = fileName.Split('.');
                    string[] filedet = imgname[1].Split('.');
                    string FilePath = "";
                    // Example: web root "/srv/wwwroot", organisation 7, MaintenenceId "15" and
                    // "scan.pdf" give "/srv/wwwroot/Content/7/BioMedicalWaste/15/scan.pdf".
                    FilePath = strPath + orgid.ToString() + "/BioMedicalWaste/" + MaintenenceId + "/" + fileName;

                    // Files with these code, configuration or report extensions are not removed.
                    // The handler returns 0 and skips both the file step and the audit entry.
                    if (filedet[0] == "aspx" || filedet[0] == "config" || filedet[0] == "ashx" || filedet[0] == "js" ||
                    filedet[0] == "css" || filedet[0] == "ascx" || filedet[0] == "master" || filedet[0] == "rpt" ||
                    filedet[0] == "rdlc" || filedet[0] == "cs" || filedet[0] == "dll" || filedet[0] == "asax" ||
                    filedet[0] == "xsd")
                    {
                        return new JsonResult(0);
                    }
                    // Only the exact value "Azure" uses blob storage. Every other mode deletes the
                    // file from disk, and a file that is already gone is ignored.
                    if (UploadConfiguration != "Azure")
                    {
                        if (System.IO.File.Exists(FilePath))
                        {
                            System.IO.File.Delete(FilePath);
                        }
                    }
                    else
                    {
                        CommonController CommObj = new CommonController(strConnectionString,_httpContextAccessor, configuration,Environment);
                        // The blob path uses the same organisation/BioMedicalWaste/MaintenenceId
                        // layout as the disk path, without the base folder.
                        AzureStorageProvider.DeleteFile("Content/" + orgid.ToString() + "/BioMedicalWaste/" + MaintenenceId + "/" + fileName);
                    }
                }
                // The audit entry is written whether or not the procedure returned a row, and it
                // names the document id that was deleted.
                await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.SupportScreenId.Other.BioMedicalWaste,"Delete",0,
                   "BioMedicalWasteImageId " + DELId.ToString() , 3, 2023);
                return new JsonResult(1);
            }
            catch (Exception ex) {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
          
        }
    }
}
