/*
 * Loads one saved manual asset event by its event number and shows its values. The constructor
 * sets the configuration, screen title and status options. OnGet treats its id as the event Number
 * produced by a successful create, fetches the event with the session organisation id and copies
 * each field into the page properties. A missing or empty id leaves every field blank with no
 * message, while an unknown number or a failed lookup sets an error message.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Common.Master.AssetManualEvent
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        #region Asset Record Manual
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public string AssetOperationalNo { get; set; }

        [Required]
        [BindProperty]
        public int AssetTagId { get; set; }

        [Required]
        [BindProperty]
        public string AssetTag { get; set; }

        [BindProperty]
        public string? AssetName { get; set; }

        [BindProperty]
        public string? Location { get; set; }

        [BindProperty]
        public string? Category { get; set; }

        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? EventDate { get; set; }

        [Required]
        [BindProperty]
        public int StatusId { get; set; }

        [Required]
        [BindProperty]
        public List<SelectListItem> ddlStatus { get; set; }

        [BindProperty]
        public string? Remark { get; set; }

        [Required]
        [BindProperty]
        public int Id { get; set; }

        #endregion
        [BindProperty]
        public List<AssetListing> _listAssetManualEventObj { get; set; }
        public AssetManualEventCommon _Common => new AssetManualEventCommon(strConnectionString , configuration);
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Set before _Common is first read below, so the helper built there receives the
                // configuration.
                this.configuration = configuration;

                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)FinancialManagementScreenId.AssetManagement.AssetLog, strConnectionString);
                // Done in the constructor so the status dropdown is ready before OnGet runs.
                ddlStatus = _Common.BindDropDownListStatus();

                
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            this.configuration = configuration;

        }

        public async Task OnGet(string id)
        {
            try
            {
              
                // Without an id nothing is fetched and no error is set; the page shows blank
                // fields.
                if (LordeFen.Core.Common.Common.CheckNullString(id) != "")
                {
                    AssetRecordManualEventDB AssetRecordManualEventDBObj = new AssetRecordManualEventDB(strConnectionString);
                    // The same short-then-int organisation id conversion as on the Create page, so
                    // an id outside the short range throws and is reported through the catch
                    // below.
                    AssetRecordEvent ObjAssetRecordManualEventData = await AssetRecordManualEventDBObj.GetAssetRecordManualEventDataByNumber((int)short.Parse(SecuritySession.UserProfile.OrgId.ToString()), id.ToString());
                    // A null result means no event has this number in the user's organisation; the
                    // else branch sets the load error message.
                    if (ObjAssetRecordManualEventData != null)
                    {
                        AssetOperationalNo = ObjAssetRecordManualEventData.Number;
                        AssetTagId = ObjAssetRecordManualEventData.AssetId;
                        AssetTag = ObjAssetRecordManualEventData.AssetCode;
                        AssetName = ObjAssetRecordManualEventData.AssetName;
                        Location = ObjAssetRecordManualEventData.LocationName;
                        Category = ObjAssetRecordManualEventData.CategoryName;
                        // EventDate has no BindProperty, so its value comes only from this
                        // assignment and is not read back from posted form data.
                        EventDate = ObjAssetRecordManualEventData.EventDate; 
                        // The stored status is converted to int so the matching status option
                        // shows as selected.
                        StatusId = LordeFen.Core.Common.Common.CheckNullInt(ObjAssetRecordManualEventData.StatusId);
                        Remark = ObjAssetRecordManualEventData.Remark;
                        


                    }
                    else

                        TempData["ErrorMessage"] = "Error on loading data";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

    }

}
