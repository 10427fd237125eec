/*
 * Compares the results of two chosen periodic rounds for chosen parameters, working per user
 * through ExaminationDB. GET fills two checkbox lists: rounds for the user's store location and
 * parameters for the user's organisation. POST first clears the user's stored comparison rows. It
 * then checks that exactly two rounds and at least one parameter are ticked, adds one comparison
 * row per ticked parameter and reads the rows back into CompareList. A separate JSON handler
 * returns a department-by-department breakdown for one parameter and the two rounds.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Microsoft.Extensions.Configuration;
using System.Linq;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Infrastructure.Helper;
using SkiaSharp;
using System.Data;

using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.MIS.CompareParameter
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// The constructor fills this field from getconnectionstring(configuration); the injected
        /// options are passed only to the base constructor.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings>  strConnectionString;
        private readonly Microsoft.Extensions.Options.IOptions<AppSettings> _appSetting;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// After a POST, setupname1 and setupname2 hold Setup and Setup2 from the first returned
        /// comparison row, which are the two round names.
        /// </summary>
        [BindProperty]
        public string setupname1 { get; set; }
        [BindProperty]
        public string setupname2 { get; set; }

        /// <summary>
        /// These lists are bound from the posted form, so a POST only sees the rounds and
        /// parameters the page sends back, with IsCheck set by the checkboxes.
        /// </summary>
        [BindProperty]
        public List<GetPeriodicRoundList> PeriodicRoundList { get; set; }
        [BindProperty]
        public List<GetParameterList> ParameterList { get; set; }
        [BindProperty]
        public List<GetCompareList> CompareList { get; set; }
        public class GetPeriodicRoundList
        {
            public string PeriodicName { get; set; }
            public long PeriodicId { get; set; }
            public bool IsCheck { get; set; }
        }
        public class GetParameterList
        {
            public string ParameterName { get; set; }
            public long ParameterId { get; set; }
            public bool IsCheck { get; set; }
        }
        /// <summary>
        /// Parameter1 and Parameter2 are the values for the first and second round. Setup1id and
        /// Setup2id are filled only by OnPost, and Department only by OnGetResultDepartmentwise.
        /// </summary>
        public class GetCompareList
        {
            public string ParameterName { get; set; }
            public decimal Parameter1 { get; set; }
            public decimal Parameter2 { get; set; }
            public long ParameterId { get; set; }
            public int Setup1id { get; set; }
            public int Setup2id { get; set; }
            public string status { get; set; }
            public string Department { get; set; }
        }

        /// <summary>
        /// Any exception here is logged and then swallowed, so the page can still be built with
        /// ScreenName unset and all three permission flags false.
        /// </summary>
        public IndexModel(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.Extensions.Options.IOptions<AppSettings> options, IHttpContextAccessor httpContextAccessor,IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {

                this.strConnectionString = getconnectionstring(configuration);
                _appSetting = options;
                ScreenName = SetScreenTitle(MISScreenId.MIS.CompareParameter, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.MIS.CompareParameter, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.MIS.CompareParameter, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.MIS.CompareParameter, PermissionType.Delete);
        }
        /// <summary>
        /// Each read of this property builds a new ExaminationDB, so every database call in a
        /// handler uses its own instance.
        /// </summary>
        private LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.ExaminationDB DBObject
        {
            get
            {
                return new LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.ExaminationDB(strConnectionString, _appSetting);
            }
        }
        /// <summary>
        /// If either bind step throws, the lists after it stay unset and TempData carries "Error on
        /// Loading" to the page.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await BindPeriodicData();
                await BindParameterData();
            }
            catch (Exception ex)
            {

                TempData["ErrorMessage"] = "Error on Loading";
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public async Task BindPeriodicData()
        {
            var List = await DBObject.PeriodicSetupGet(SessionHelper.SecuritySession.UserProfile.StoreLocationId);
            PeriodicRoundList = List.Select(m => new GetPeriodicRoundList
            {
                PeriodicId = m.Id,
                PeriodicName = m.Setup
            }).ToList();
        }
        public async Task BindParameterData()
        {
            var List = await DBObject.ParameterMasterGet(SessionHelper.SecuritySession.UserProfile.OrgId);
            ParameterList = List.Select(m => new GetParameterList
            {
                ParameterId = (long)m.Id,
                ParameterName = m.ParameterName
            }).ToList();
        }
        /// <summary>
        /// The order matters. Old temporary rows are removed, rounds are validated, rows are
        /// inserted per parameter, the parameter count is checked, results are read back and the
        /// action is audited.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                int Counts = 0;
                int CountParameter = 0;
                int ParameterId = 0;
                List<string> PRList = new List<string>();
                PRList.Clear();
                int OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                List<LordeFen.Core.Business.ClinicalInformationBE.Examination> ExaminationDataList = new List<LordeFen.Core.Business.ClinicalInformationBE.Examination>();
                long UserId = SessionHelper.SecuritySession.UserProfile.UserId;
                int result = 0;
                var SetupId1 = 0;
                var Setu1 = "";
                var SetupId2 = 0;
                var Setup2 = "";
                string parameter = "";
                // Only a return value of 1 counts as success. Any other value skips all later
                // steps and sets "Error in Compare".
                var deleteresult = await DBObject.TempCompareParameterRemove(UserId);
                result = deleteresult;
                if (result == 1)
                {
                    // The second ticked round goes to SetupId2, and every other ticked round
                    // overwrites SetupId1. For example, with A, B and C ticked, A goes to slot 1,
                    // B to slot 2, C overwrites slot 1 and Counts reaches 3, so the check below
                    // rejects it. With only A ticked, SetupId2 stays 0.
                    for (int i = 0; i < PeriodicRoundList.Count; i++)
                    {
                        if (PeriodicRoundList[i].IsCheck)
                        {
                            Counts++;
                            if (Counts == 2)
                            {
                                // Ids are narrowed from long to int through their text form. An id
                                // above int.MaxValue makes int.Parse throw, and the outer catch
                                // handles it.
                                SetupId2 = int.Parse(PeriodicRoundList[i].PeriodicId.ToString());
                                Setup2 = (PeriodicRoundList[i].PeriodicName.ToString());
                                PRList.Add(Setup2);
                            }
                            else
                            {
                                SetupId1 = int.Parse(PeriodicRoundList[i].PeriodicId.ToString());
                                Setu1 = (PeriodicRoundList[i].PeriodicName.ToString());
                                PRList.Add(Setu1);
                            }
                        }
                    }
                    if (Counts > 2)
                    {
                        TempData["ValidationMessage"] = "Please Select only two Rounds to Compare";
                        return;
                    }
                    // An id of 0 stands for "not selected", so these two checks rely on real round
                    // ids being nonzero.
                    if (SetupId1 == 0)
                    {
                        TempData["ValidationMessage"] = "Please Select Round";
                        return;
                    }
                    if (SetupId2 == 0)
                    {
                        TempData["ValidationMessage"] = "Please Select another Round to Compare";
                        return;
                    }
                    // Each ticked parameter adds one row for this user, carrying both round names
                    // and ids. result keeps only the return value of the last insert.
                    for (int i = 0; i < ParameterList.Count; i++)
                    {
                        if (ParameterList[i].IsCheck)
                        {
                            CountParameter++;
                            ParameterId = int.Parse(ParameterList[i].ParameterId.ToString());
                            parameter = ParameterList[i].ParameterName;

                            LordeFen.Core.Business.ClinicalInformationBE.Examination compare = new LordeFen.Core.Business.ClinicalInformationBE.Examination();
                            compare.ParameterId = ParameterId;
                            compare.ParameterName = parameter;
                            compare.Setup = Setu1;
                            compare.Setup2 = Setup2;
                            compare.OrgId = OrgId;
                            int result1 = await DBObject.CompareParameterResultAdd(UserId, compare,SetupId1, SetupId2);
                            result = result1;
                        }
                    }
                    // This check runs after the loop. With nothing ticked, no insert has happened
                    // and the page only shows the message.
                    if (CountParameter == 0)
                    {
                        TempData["ValidationMessage"] = "Please Select atleast one Parameter";
                        return;
                    }
                    ExaminationDataList.Clear();
                    // Results are read back only when the last insert returned 1. The two round
                    // names for the headings come from the first row.
                    if (result == 1)
                    {
                        ExaminationDataList = await DBObject.GetCompareParameterResult(UserId);
                    }
                    setupname1 = ExaminationDataList[0].Setup;
                    setupname2= ExaminationDataList[0].Setup2;
                    CompareList.Clear();
                    // Each row is tagged with the two round ids. These are the values
                    // OnGetResultDepartmentwise expects as setip1Id and setup2Id.
                    CompareList = ExaminationDataList.Select(m => new GetCompareList
                    {
                        ParameterId = m.ParameterId,
                        Parameter1 = m.Parameter1,
                        Parameter2=m.Parameter2,
                        ParameterName = m.ParameterName,
                        status = m.Status,
                        Setup1id= SetupId1,
                        Setup2id = SetupId2
                    }).ToList();
                    // An audit record of the comparison is written only when the session has a
                    // nonzero user id.
                    if (SessionHelper.SecuritySession.UserProfile.UserId != 0)
                    {
                        await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (int)MISScreenId.MIS.CompareParameter, "Compare", 0, "", (int)AuditActionType.New, (int)TaskAudit.Mis, false);
                        return;
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Error in Compare";
                    return;
                }

            }
            catch (Exception ex)
            {

                TempData["ErrorMessage"] = "Error on Loading";
                Serilog.Log.Error(ex, ex.Message);
            }
           
        }
        /// <summary>
        /// Passes the parameter, both round ids and both round names unchanged, together with the
        /// session's OrgId. It returns the department-wise rows as JSON. On any exception it logs
        /// the error and returns JSON null instead of failing the request.
        /// </summary>
        public async Task<JsonResult> OnGetResultDepartmentwise(int paraId,int setip1Id,int setup2Id,string set1name,string set2name)
        {
            try
            {
                int OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                var getfunctional = await DBObject.GetCompareParameterResultDepartmentWise(paraId,setip1Id,setup2Id,set1name,set2name, OrgId);
                CompareList = getfunctional.Select(m => new GetCompareList
                {
                    ParameterId = m.ParameterId,
                    Department=m.Department,
                    Parameter1 = m.Parameter1,
                    Parameter2 = m.Parameter2,
                    status = m.Status
                }).ToList();
                return new JsonResult(CompareList);
            }
            catch (Exception ex)
            {
                
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }
    }
}
