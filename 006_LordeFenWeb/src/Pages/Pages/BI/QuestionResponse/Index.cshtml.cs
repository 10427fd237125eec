/*
 * Drives a page where a user answers the questionnaire attached to one audit, saves or deletes
 * those answers, and requests an audit report. OnGet first loads the audit header by id and number
 * into bound properties, then uses the questionnaire, audit type and functionality it stored to
 * load the question rows, each with its own answer options. OnPost turns the posted rows into
 * response records tied to the audit and the session user and saves them in one call. Both post
 * handlers redirect back with AuditId and Number, so the page reloads through OnGet. Permission
 * flags and the screen title are set in the constructor.
 */
namespace LordeFen.Web.Pages.Pages.BI.QuestionResponse;

using System.Data;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.BIBE;
using LordeFen.Infrastructure.Framework.BiDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;

public class IndexModel : MasterPageModel
{
    #region Private Properties
    private readonly IOptions<ConnectionStrings> strConnectionString;
    /// <summary>
    /// Expression-bodied, so each access builds a new data access object from the connection string
    /// the constructor resolved.
    /// </summary>
    AuditDA AuditDBObject => new AuditDA(strConnectionString);
    public IConfiguration Configuration { get; }
    CommonFunction commonFunction => new CommonFunction(strConnectionString, Configuration);
    clConn clConnObj => new(strConnectionString);
    #endregion


    #region Constructor
    public IndexModel(IOptions<ConnectionStrings> _strConnectionString,IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
    {
        // The injected options handed to the base class are replaced here by
        // getconnectionstring(configuration). This must run before SetScreenTitle, which receives
        // the field, and before any use of AuditDBObject, commonFunction or clConnObj.
        strConnectionString = getconnectionstring(configuration);
        ScreenName = SetScreenTitle(BIScreenId.QuestionResponse, strConnectionString);
        // Sets the three Allow flags from the current user's task permissions each time a page
        // model is constructed.
        GetPermission();
        // commonFunction reads Configuration, so it is only usable after this assignment; no
        // earlier constructor line uses it.
        Configuration= configuration;
        
    }
    #endregion

    #region Public Properties
    public string ScreenName { get; set; }
    #endregion

    #region Bind Properties
    /// <summary>
    /// Not bound from the form; these are set only by GetPermission.
    /// </summary>
    public bool AllowEdit { get; set; }
    public bool AllowDelete { get; set; }
    public bool AllowCreate { get; set; }

    /// <summary>
    /// The bound audit header fields are posted back with the form, so OnPost and OnPostDelete know
    /// which audit to save against and redirect to.
    /// </summary>
    [BindProperty]
    public Int64 AuditId { get; set; }
    [BindProperty]
    public string Number { get; set; }
    [BindProperty]
    public string Functionality { get; set; }
    [BindProperty]
    public int FunctionalityId { get; set; }
    [BindProperty]
    public Int32? QuestionnaryId { get; set; }
    [BindProperty]
    public string Questionnaires { get; set; }
    [BindProperty]
    public int AuditTypeId { get; set; }
    [BindProperty]
    public string AuditType { get; set; }
    [BindProperty]
    public int AuditStatusId { get; set; }
    [BindProperty]
    public List<GetSelectList> QuestionResponseList { get; set; }

    /// <summary>
    /// One row per question. Answer's meaning depends on QuestionGroupId: an option Id for
    /// categorical questions, raw text for text questions, and a decimal string for any other
    /// group. List holds the options shown for that question.
    /// </summary>
    public class GetSelectList
    {
        public Int64 ResponseId { get; set; }
        public string MainGroup { get; set; }
        public string SubGroup { get; set; }
        public string Questions { get; set; }
        public Int32 QuestionId { get; set; }
        public Int32 QuestionGroupId { get; set; }
        public string Answer { get; set; }
        public List<SelectListItem> List{ get; set; }
    }


    #endregion

    #region Methods
    void GetPermission()
    {
        AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.QuestionResponse, PermissionType.Create);
        AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.QuestionResponse, PermissionType.Update);
        AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.QuestionResponse, PermissionType.Delete);
    }

    /// <summary>
    /// GetAuditDetail must finish first because GetQuestionnareList reads QuestionnaryId, AuditId,
    /// Number, AuditType, Functionality and Questionnaires, which it sets. On any exception the
    /// error is logged, a message goes into TempData, and the page renders with whatever was
    /// loaded.
    /// </summary>
    public async Task OnGet(Int64 auditid, string number)
    {
        try
        {
            await GetAuditDetail(auditid, number);

           await GetQuestionnareList();
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            this.TempData["ErrorMessage"] = "Error on Loading";
        }
    }
    /// <summary>
    /// Looks up the audit by id, number and the session user's store location and org. Number is
    /// taken from the argument, not from the returned record.
    /// </summary>
    public async Task GetAuditDetail (long _AuditId,string AuditNumber)
    {  
        AuditId=_AuditId;
        var _AuditList = await AuditDBObject.GetAudit(_AuditId, SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.OrgId,AuditNumber);
        var _Audit= _AuditList;

        Number = AuditNumber;
        FunctionalityId = _Audit.FunctionalityId;
        Functionality = _Audit.Functionality;
        QuestionnaryId = _Audit.QuestionnairesId;
        Questionnaires = _Audit.Questionnaire;
        AuditTypeId = _Audit.AuditTypeId;
        AuditType = _Audit.AuditType;

    }
    public async Task<List<SelectListItem>> FillAnswerList(int QuestionAnswerTypeId)
    {
        bool rIsObsolete = false; ;
        // The query aliases Id and Title to Value and Text, so each row maps directly onto a
        // SelectListItem, sorted by title.
        string ssqlf = "select Id as Value,Title as Text from sBi.tQuestionAnswerMaster where QuestionAnswerTypeId ="+QuestionAnswerTypeId.ToString() +"  order by Title";

        var filelistlanguage = await clConnObj.ExecuteSQLAsync<SelectListItem>(ssqlf, System.Data.CommandType.Text,
         clConnObj.GetSqlParam("@rIsObsolete",System.Data.SqlDbType.Bit ,rIsObsolete.ToString()),
         clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
        var _FillAnswer = filelistlanguage.ToList();

        return _FillAnswer;
    }
    public async Task GetQuestionnareList()
    {
        QuestionResponse _QuestionResponsedata= new QuestionResponse();
        // Convert.ToInt32 turns a null QuestionnaryId into 0, so an audit with no questionnaire is
        // queried with id 0.
        var QuestionnareDetailData =await AuditDBObject.GetQuestionResponseList(Convert.ToInt32(QuestionnaryId),
        AuditId,
        SecuritySession.UserProfile.StoreLocationId, 
        Number, 
        AuditType, 
        Functionality, 
        Questionnaires);
        var _QuestionnareDetailData = QuestionnareDetailData;

      

        // Each row gets its options through its own FillAnswerList call, waited on through .Result
        // inside the Select, so a questionnaire of 20 questions runs 20 option queries.
        QuestionResponseList = _QuestionnareDetailData.
            Select(m => new GetSelectList
            {
                ResponseId = m.Id,
                MainGroup = m.MainGroup,
                SubGroup = m.SubGroup,
                Questions = m.Question,
                QuestionId = m.QuestionId,
                QuestionGroupId = m.QuestionAnswerGroupId,
                List = FillAnswerList(m.QuestionAnswerTypeId).Result,
                Answer=m.QuestionAnswer,
            }).ToList();
    }
    /// <summary>
    /// Any exception is logged and reported through TempData. The redirect always happens and
    /// passes AuditId and Number as route values. OnGet binds them case-insensitively as auditid
    /// and number.
    /// </summary>
    public async Task<ActionResult> OnPost()
    {
        try
        {
            await CreateOrUpdateQuestionResponse();
            
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            this.TempData["ErrorMessage"] = "Error on Loading";
        }
        return RedirectToPage("./index", "", new {AuditId, Number});
    }
    /// <summary>
    /// The return code of DeleteQuestionResponse picks the outcome. A value of -101 shows the
    /// referenced-record message and 0 shows a general error. A value of 1 writes a "Delete"
    /// activity log entry keyed by the response id and shows "Record Deleted". Any other value sets
    /// no message. Exceptions are only logged, with no message for the user.
    /// </summary>
    public async Task<ActionResult> OnPostDelete(Int64 id)
    {
        int result = 0;
       
        try
        {
            var data = await AuditDBObject.DeleteQuestionResponse(id, SecuritySession.UserProfile.StoreLocationId);
            result = data;
            switch (result)
            {
                case -101:
                    this.TempData["ErrorMessage"] = "Reffered Record cannot be deleted";
                    break;
                case 0:
                    this.TempData["ErrorMessage"] = "Error on loading data";
                    break;
                case 1:
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                              (int)TaskId.BI.QuestionResponse, "Delete", 0, id.ToString(), (int)AuditScreenType.Selection, (int)ModuleId.BI, false, false);
                    this.TempData["Message"] = "Record Deleted";
                    break;
            }



        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        return RedirectToPage("./index", "", new { AuditId,Number });
    }
    /// <summary>
    /// Builds one QuestionResponse per posted row. Each copies the row's ResponseId and QuestionId,
    /// takes the audit as the document source and the session user as a faculty response source,
    /// and gets the session user's store, org and user id. When the list is null or empty, no save
    /// call is made, the result stays 0 and "Error in Creation" is shown.
    /// </summary>
    private async Task CreateOrUpdateQuestionResponse()
    {
        long CreatedClinicalInteractionId = 0;
        QuestionResponse qresponse;
        List<QuestionResponse> QuestionResponseList1 = new List<QuestionResponse>();
        if (QuestionResponseList != null)
        {
            if (QuestionResponseList.Count > 0)
            {
                for (int i = 0; i < QuestionResponseList.Count; i++)
                {
                    qresponse = new QuestionResponse();
                    qresponse.Id = QuestionResponseList[i].ResponseId;
                    qresponse.QuestionId= QuestionResponseList[i].QuestionId;
                    qresponse.DocumentSourceTypeId = (int)BIDocumentSourceType.Audit;
                    qresponse.DocumentSourceId = AuditId;
                    qresponse.ResponseSourceTypeId = (int)BIResponseSourceType.Faculty;
                    qresponse.ResponseSourceId = SecuritySession.UserProfile.UserId;
                    // A categorical answer is parsed as an int option id, and a null answer is
                    // skipped. Text is stored as given. Any other group is parsed as a decimal
                    // using the current culture, for example "4.5" to 4.5m, unless it is empty. A
                    // non-numeric value throws, and OnPost catches it before anything is saved.
                    switch (QuestionResponseList[i].QuestionGroupId)
                    {
                        case (int)BIQuestionAnswerGroup.Catagorical:
                            if (QuestionResponseList[i].Answer != null)
                            {
                                qresponse.QuestionAnswerListId = int.Parse(QuestionResponseList[i].Answer);
                            }
                           
                            break;
                        case (int)BIQuestionAnswerGroup.Text:
                            qresponse.QuestionAnswerFreeText = QuestionResponseList[i].Answer;
                            break;
                        default:
                            if (!string.IsNullOrEmpty(QuestionResponseList[i].Answer))
                            {
                                qresponse.QuestionAnswerNumericValue = decimal.Parse(QuestionResponseList[i].Answer);
                            }
                            
                            break;
                    }
                   
                    qresponse.StoreLocationId =SecuritySession.UserProfile.StoreLocationId;
                    qresponse.CreatedUserId = SecuritySession.UserProfile.UserId;
                    qresponse.OrgId = SecuritySession.UserProfile.OrgId;
                    QuestionResponseList1.Add(qresponse);
                }
                
                // All rows go to the data layer in a single call, and the returned value decides
                // success below.
                var _data=await AuditDBObject.CreateQuestionResponse(QuestionResponseList1);
                CreatedClinicalInteractionId = _data;
            }
            
        }

        // Only a positive return counts as success. That value is written into the "Save" activity
        // log entry as the record key.
        if (CreatedClinicalInteractionId > 0)
        {
            this.TempData["Message"] = "Saved Successfully";


            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                (int)TaskId.BI.QuestionResponse, "Save",0, CreatedClinicalInteractionId.ToString(), (int)AuditScreenType.Selection, (int)ModuleId.BI, false, false);
              

        }
        else
        {
            this.TempData["ErrorMessage"] = "Error in Creation";
        }
    }
    /// <summary>
    /// Called as the ProcessRequest GET handler and returns JSON. It fills the report description
    /// from the query values and chooses "PDF" when the user configuration value converts to true,
    /// otherwise "Screen". It then returns the view file string that commonFunction.GetReportDetail
    /// produces for ReportId.
    /// </summary>
    public async Task<JsonResult> OnGetProcessRequest(int ReportId,string Number,string AuditType, Int64 AuditId,Int32 QuestionnairesId,string Questionnaires, string Functionality)
    {
        ReportDetail rd = new ReportDetail();
        GetReportDetail(rd, Number, AuditType, AuditId, QuestionnairesId, Questionnaires, Functionality);

        bool IsShowReportInPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
        if (IsShowReportInPDF) { rd.ViewMode = "PDF"; } else { rd.ViewMode = "Screen"; }
     
        string _ViewFile = await commonFunction.GetReportDetail(rd, ReportId);
        return new JsonResult(_ViewFile);
    }
    /// <summary>
    /// Fills the caller's ReportDetail in place. The report uses one stored procedure whose result
    /// is loaded as table pQuestionResponseDetailGet of the QuestionResponse dataset. Exceptions
    /// are logged and swallowed, so the caller continues with a partly filled object.
    /// </summary>
    private void GetReportDetail(ReportDetail reportDetailData, string Number, string AuditType, Int64 AuditId, Int32 QuestionnairesId, string Questionnaires, string Functionality)
    {
        try
        {

            reportDetailData.Id = (int)RReports.Audit ;
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            reportDetailData.SProc = new List<ReportSProc>();

            ReportSProc mainsp = new ReportSProc();
            mainsp.Name = "sBi.pQuestionResponseDetailGet";
            mainsp.TableName = "pQuestionResponseDetailGet";
            reportDetailData.DataSetName = "QuestionResponse";
            mainsp.Parameters = GetParameters(Number, AuditType, AuditId, QuestionnairesId,Questionnaires,Functionality);
            reportDetailData.SProc.Add(mainsp);
            reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.BI.QuestionResponse);
            reportDetailData.ReportType = ReportType.Standard;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
    }
    /// <summary>
    /// Builds seven parameters, all typed DbType.String, including the numeric audit and
    /// questionnaire ids. The store location comes from the session user rather than from the
    /// request.
    /// </summary>
    private List<ReportParameter> GetParameters(string Number, string AuditType, Int64 AuditId, Int32 QuestionnairesId, string Questionnaires, string Functionality)
    {
        List<ReportParameter> _ReportParamList = new List<ReportParameter>();
        ReportParameter _ReportParam = null;
        _ReportParam = new ReportParameter();
        _ReportParam.Name = "@rAuditId";
        _ReportParam.Value = AuditId;
        _ReportParam.Type = DbType.String;
        _ReportParamList.Add(_ReportParam);

        _ReportParam = new ReportParameter();
        _ReportParam.Name = "@rQuestionnairesId";
        _ReportParam.Value = QuestionnairesId;
        _ReportParam.Type = DbType.String;
        _ReportParamList.Add(_ReportParam);

        _ReportParam = new ReportParameter();
        _ReportParam.Name = "@rStoreLocationId";
        _ReportParam.Value = SecuritySession.UserProfile.StoreLocationId;
        _ReportParam.Type = DbType.String;
        _ReportParamList.Add(_ReportParam);
        _ReportParam = new ReportParameter();
        _ReportParam.Name = "@rAuditNumber";
        _ReportParam.Value = Number;
        _ReportParam.Type = DbType.String;
        _ReportParamList.Add(_ReportParam);
        _ReportParam = new ReportParameter();
        _ReportParam.Name = "@rAuditType";
        _ReportParam.Value = AuditType;
        _ReportParam.Type = DbType.String;
        _ReportParamList.Add(_ReportParam);
        _ReportParam = new ReportParameter();
        _ReportParam.Name = "@rFunctionality";
        _ReportParam.Value = Functionality;
        _ReportParam.Type = DbType.String;
        _ReportParamList.Add(_ReportParam);
        _ReportParam = new ReportParameter();
        _ReportParam.Name = "@rQuestionnaires";
        _ReportParam.Value = Questionnaires;
        _ReportParam.Type = DbType.String;
        _ReportParamList.Add(_ReportParam);



        return _ReportParamList;
    }
    #endregion
}
