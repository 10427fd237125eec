/*
 * Backs the survey analysis dashboard page. On every GET or POST it loads the survey title
 * dropdown and the user's dashlet list, then turns dashlet ids 51 to 59 into a visibility flag and
 * an order value for the view. Named handlers return JSON for the client: the dashboard's result
 * tables, a template preview, decrypted text, an encoded survey title id, and the result of saving
 * the user's dashlet choice through a stored procedure. Permissions are read once, in the
 * constructor. Each handler catches exceptions, logs them with Serilog and answers with an empty
 * string or "error" instead of throwing.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Server.IIS;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.Support.MyDashboardBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.HealthSurveyDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Support.HealthSurvey.SurveyAnalysisDashboard
{
    /// <summary>
    /// The constructor sets strConnectionString from configuration, and both database helper
    /// properties below are built from it.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        public IConfiguration Configuration { get; }
        public IOptions<ConnectionStrings> strConnectionString { get; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }


        /// <summary>
        /// As a bound property, it is filled from the posted form on POST requests.
        /// </summary>
        [BindProperty]
        public int SurveyTitleId { get; set; }

        public List<SelectListItem> _ddlSurveyTitle { get; set; }

        /// <summary>
        /// LoadDropdown overwrites this on both GET and POST, so any values bound from a post are
        /// replaced by the stored list.
        /// </summary>
        [BindProperty]
        public List<MyDashboard.GetDashletlist> _GetDashletlist { get; set; }

        [BindProperty]
        public bool IsTotalEmployee { get; set; }
        
    
        [BindProperty]
        public int OrderIndexTotalEmployee { get; set; }

        [BindProperty]
        public bool IsSurveyedEmployee { get; set; }
        
       
        [BindProperty]
        public int OrderIndexSurveyedEmployee { get; set; }

        [BindProperty]
        public bool IsTotalRiskCount { get; set; }
       
    
        [BindProperty]
        public int OrderIndexTotalRiskCount { get; set; }

        [BindProperty]
        public bool IsPercentageRisk { get; set; }
        
        [BindProperty]
        public int OrderIndexPercentageRisk { get; set; }

        [BindProperty]
        public bool IsIndicatorPercentage { get; set; }
       
       
        [BindProperty]
        public int OrderIndexIndicatorPercentage { get; set; }

        [BindProperty]
        public bool IsIndicatorWiseCount { get; set; }
       
        [BindProperty]
        public int OrderIndexIndicatorWiseCount { get; set; }

        [BindProperty]
        public bool IsDepartmentWiseCount { get; set; }
       
        
        [BindProperty]
        public int OrderIndexDepartmentWiseCount { get; set; }

        [BindProperty]
        public bool IsIndicatorBreakdown { get; set; }
        
       
        [BindProperty]
        public int OrderIndexIndicatorBreakdown { get; set; }

        [BindProperty]
        public bool IsHealthChampion { get; set; }
      
        [BindProperty]
        public int OrderIndexHealthChampion { get; set; }

        /// <summary>
        /// Each access creates a new helper from strConnectionString, so it works only after the
        /// constructor has set that property.
        /// </summary>
        private SurveyAnalysisDashboardDB _surveyAnalysisDashboardDB
        {
            get { return new SurveyAnalysisDashboardDB(strConnectionString); }
        }

        private SurveyTemplateMasterDB SurveyTemplateMasterDBObj
        {
            get { return new SurveyTemplateMasterDB(strConnectionString); }
        }

        public async Task LoadDropdown()
        {
            try
            {
                _ddlSurveyTitle = await _surveyAnalysisDashboardDB.GetSurveyAnalysisDashboardDropdownList();

                _GetDashletlist = await _surveyAnalysisDashboardDB.DashletDataBind();

                // Set orderIndex using the loop index
                var loopIndex = 1;
                foreach (var _dashlet in _GetDashletlist)
                {
                    var _UserDashletId = _dashlet.UserDashletId;
                    // The order is read before the zero check below, so the OrderIndex* fields
                    // receive the stored value. For example, a third dashlet stored with 0 gets 3
                    // in the list, while its OrderIndex* field is set to 0.
                    var _OrderIndex = _dashlet.OrderIndex;
                    if (_dashlet.OrderIndex == 0)
                    {
                        
                        _dashlet.OrderIndex = loopIndex;
                    }
                
                    // An id outside 51 to 59 matches no case and changes no flag. If the same id
                    // appears twice, the later order value wins.
                    switch (_UserDashletId)
                    {
                        case 51:
                            IsTotalEmployee = true;
                            OrderIndexTotalEmployee = _OrderIndex;
                            break;
                      
                        case 52:
                            IsSurveyedEmployee = true;
                            OrderIndexSurveyedEmployee = _OrderIndex;
                            break;
                      
                        case 53:
                            IsTotalRiskCount = true;
                            OrderIndexTotalRiskCount = _OrderIndex;
                            break;
                        
                        case 54:
                            IsPercentageRisk = true;
                            OrderIndexPercentageRisk = _OrderIndex;
                            break;
                      
                        case 55:
                            IsIndicatorPercentage = true;
                            OrderIndexIndicatorPercentage = _OrderIndex;
                            break;
                      
                        case 56:
                            IsIndicatorWiseCount = true;
                            OrderIndexIndicatorWiseCount = _OrderIndex;
                            break;
                     
                        case 57:
                            IsHealthChampion = true;
                            OrderIndexHealthChampion = _OrderIndex;
                            break;
                      
                        case 58: 
                            IsDepartmentWiseCount = true;
                            OrderIndexDepartmentWiseCount = _OrderIndex;
                            break;
                    
                        case 59:
                            IsIndicatorBreakdown = true;
                            OrderIndexIndicatorBreakdown = _OrderIndex;
                            break;
                    
                    }
                    
                  
                    // The counter advances for every dashlet, matched or not, so it always equals
                    // the item's 1-based position in the list.
                    loopIndex++;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            ScreenName = SetScreenTitle((int)SupportScreenId.HealthSurvey.SurveyAnalysisDashboard, _strConnectionString);
            Configuration = configuration;
            // This replaces the injected options with ones built from configuration; the base
            // constructor still receives the injected options.
            strConnectionString = getconnectionstring(configuration);
            // The tuple holds create, update and reopen permissions in that order. Only the first
            // two are kept.
            var _screenPermission = GetPermission();
            AllowCreate = _screenPermission.Item1;
            AllowEdit = _screenPermission.Item2;
        }

        public async Task OnGet()
        {
            await LoadDropdown();
        }

        public async Task OnPost()
        {
            await LoadDropdown();
        }

        /// <summary>
        /// All three checks use the same SurveyAnalysisDashboard task id and differ only in the
        /// permission type.
        /// </summary>
        public Tuple<bool, bool, bool> GetPermission()
        {
            var _AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.SurveyAnalysisDashboard, PermissionType.Create);
            var _AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.SurveyAnalysisDashboard, PermissionType.Update);
            var _AllowReopen = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.SurveyAnalysisDashboard, PermissionType.Reopen);
            return new Tuple<bool, bool, bool>(_AllowCreate, _AllowEdit, _AllowReopen);
        }

        /// <summary>
        /// Called as a named GET handler. The dataset's tables are serialized in order and returned
        /// as dt1 to dt6 for the client.
        /// </summary>
        public async Task<IActionResult> OnGetSurveyAnalysisDashboardData(int AssignSurveyId)
        {
            try
            {
                var data = await _surveyAnalysisDashboardDB.GetSurveyAnalysisDashboardData(AssignSurveyId);

                // A null dataset, or one with no tables, produces an empty JSON string that the
                // client can test for.
                if (data != null && data.Tables.Count > 0)
                {
                    return new JsonResult(new
                    {
                        dt1 = clOnnObj.DataTableToJSONArray(data.Tables[0], false),
                        dt2 = clOnnObj.DataTableToJSONArray(data.Tables[1], false),
                        dt3 = clOnnObj.DataTableToJSONArray(data.Tables[2], false),
                        dt4 = clOnnObj.DataTableToJSONArray(data.Tables[3], false),
                        dt5 = clOnnObj.DataTableToJSONArray(data.Tables[4], false),
                        dt6 = clOnnObj.DataTableToJSONArray(data.Tables[5], false)
                    });
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        public async Task<IActionResult> OnGetHealthSurveyPreview(int SurveyTemplateId)
        {
            try
            {
                var data = await SurveyTemplateMasterDBObj.GetHealthSurveyPreview(SurveyTemplateId);
                // Both a null preview and an empty one map to the same empty JSON string.
                if (!string.IsNullOrEmpty(data))
                {
                    return new JsonResult(data);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// The decrypted text is returned as JSON. Any error thrown while decrypting is logged, and
        /// an empty string is returned instead.
        /// </summary>
        public IActionResult OnPostDecryptData(string cipherText)
        {
            try
            {
                string result = LordeFen.Core.Common.Common.DecryptAPIString_unicode(cipherText);
                return new JsonResult(result);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }




        /// <summary>
        /// The id is turned into its decimal string before encoding. ViewEmployerReport.OnGet
        /// reverses this with Common.Decode followed by Convert.ToInt64.
        /// </summary>
        public IActionResult OnGetEncodeData(long SurveyTitleID)
        {
            try
            {
                string result = LordeFen.Core.Common.Common.Encode(SurveyTitleID.ToString());

                return new JsonResult(result);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        

         /// <summary>
         /// The dashlet list is read from the JSON request body. Only checked items become
         /// RoleDashlet elements, each carrying the session user id, the item's RoleDashletId and
         /// its OrderIndex. For example, two checked items give a Table element with two children,
         /// and no checked items give an empty Table element.
         /// </summary>
         public async Task<JsonResult> OnPostSaveDashlet([FromBody] List<MyDashboard.GetDashletlist> dashlets)
        {
            string ls_IsSuccess = "";

            try
            {
                var sb = new System.Text.StringBuilder();
                sb.Append("<Table>");

                foreach (var dashlet in dashlets)
                {
                    if (dashlet.IsCheck == true)
                    {
                        sb.Append("<RoleDashlet ");
                        sb.Append($"UserId='{SecuritySession.UserProfile.UserId}' ");
                        sb.Append($"DashletId='{dashlet.RoleDashletId}' ");
                        sb.Append($"OrderIndex='{dashlet.OrderIndex}' ");
                        sb.Append("/>\r\n");
                    }
                }

                sb.Append("</Table>");
                string xmlstring = sb.ToString();
                // The procedure receives the XML, the session user id and dashlet type master id
                // 4. Its scalar result is passed back to the client as it comes.
                string responsetxt = await clOnnObj.ExecuteSQLScalarAsync("sSecurity.pUserDashletUpdate", CommandType.StoredProcedure,
                        clOnnObj.GetSqlParam("@rRoleDashletImpXml", System.Data.SqlDbType.NVarChar, xmlstring),
                        clOnnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                        clOnnObj.GetSqlParam("@rDashletTypeMasterId", System.Data.SqlDbType.Int, 4.ToString()));

                ls_IsSuccess = responsetxt;
                // Only the result "1" sets the TempData message; any other text is still returned
                // to the client unchanged.
                if (ls_IsSuccess == "1")
                {
                    TempData["Message"] = "Updated Successfully";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // The literal "error" lets the client tell an exception apart from whatever the
                // stored procedure returned.
                ls_IsSuccess = "error";
            }

            return new JsonResult(ls_IsSuccess);
        }
    }
}
