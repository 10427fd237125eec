/*
 * Exercises two page models without a web host: the examination report criteria model and the
 * employment history model. Both are created with GetUninitializedObject, so their constructors
 * and injected services are skipped. SignIn builds a context with an in-memory session and sets
 * the profile through SecuritySession. The report test calls the private GetReportDetail by
 * reflection. The history tests seed the session's CompanyDetailList, set TempoId, call a post
 * handler and read the list back.
 */
using LordeFen.Tests.Web;
using System.Reflection;
using System.Runtime.CompilerServices;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Newtonsoft.Json.Linq;
using Xunit;
using CommonCriteria = LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CommonReportCriteria;
using FamilyDetails = LordeFen.Web.Pages.Pages.Hrm.Employee.FamilyDetails;
using History = LordeFen.Web.Pages.Pages.Hrm.Employee.History;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class ExaminationDetailReportAndHistoryTests
    {
        /// <summary>
        /// Gives TempData an empty load and a save that keeps nothing, so handlers can write
        /// messages without a cookie or session store behind them.
        /// </summary>
        private sealed class NoTempDataProvider : ITempDataProvider
        {
            public IDictionary<string, object> LoadTempData(HttpContext context) => new Dictionary<string, object>();
            public void SaveTempData(HttpContext context, IDictionary<string, object> values) { }
        }

        private static DefaultHttpContext SignIn()
        {
            var context = new DefaultHttpContext { Session = new MemorySession() };
            // The instance is discarded and is created only for what its constructor does with the
            // accessor. UserProfile is assigned on the type, so it is static state that each later
            // SignIn overwrites.
            new SecuritySession(new HttpContextAccessor { HttpContext = context });
            SecuritySession.UserProfile = new LoggedInUser { OrgId = 7, StoreLocationId = 3 };
            return context;
        }

        /// <summary>
        /// The examination detail reports pick their procedure and layout from the report id: disease
        /// detail and past history have their own, past history alone is landscape, any other id is the
        /// examination detail form.
        /// </summary>
        [Theory]
        [InlineData((int)CommonCriteria.ReportFormIdEnum.DiseaseDetail, "sExamination.pRptExaminationDiseaseDetail", "DiseaseDetail", ReportOrientation.Portrait)]
        [InlineData((int)CommonCriteria.ReportFormIdEnum.PastHistoryDetail, "sExamination.pRptExaminationPastHistoryDetail", "PastHistoryDetail", ReportOrientation.Landscape)]
        [InlineData(20500, "[sExamination].[pRptExaminationDetail]", "ExaminationDetailForm", ReportOrientation.Portrait)]
        public void Examination_detail_report_picks_its_procedure_by_report_id(int report, string procedure, string dataSet, ReportOrientation orientation)
        {
            SignIn();
            // Skipping the constructor leaves every field at its default; the test relies on
            // GetReportDetail working from the detail object, the JSON criteria and the signed-in
            // profile alone.
            var page = (CommonCriteria.IndexModel)RuntimeHelpers.GetUninitializedObject(typeof(CommonCriteria.IndexModel));
            var detail = new ReportDetail();

            typeof(CommonCriteria.IndexModel).GetMethod("GetReportDetail", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(page, new object[] { detail, JObject.Parse("{\"Report\":" + report + "}") });

            var sProc = Assert.Single(detail.SProc);
            // The expected 3 is the StoreLocationId that SignIn put on the profile, so the report
            // detail takes its store location from there.
            Assert.Equal((procedure, dataSet, orientation, 3), (sProc.Name, detail.DataSetName, detail.ReportOrientation, detail.StoreLocationId));
        }

        /// <summary>
        /// A row of the employment history not saved yet is taken off the list by its temporary number,
        /// without touching the saved rows.
        /// </summary>
        [Fact]
        public async Task Unsaved_employment_history_row_is_deleted_from_the_list_by_its_temporary_number()
        {
            var context = SignIn();
            // The first row is saved (it has a companyId and no TempId), and the other two are
            // unsaved rows numbered 1 and 2; TempoId 2 names the second of those.
            FamilyDetails.SessionExtensions.SetComplexData(context.Session, "CompanyDetailList", new List<History.GetCompanyList>
            {
                new History.GetCompanyList { companyId = 11, CompanyName = "Saved" },
                new History.GetCompanyList { TempId = 1, CompanyName = "First" },
                new History.GetCompanyList { TempId = 2, CompanyName = "Second" }
            });
            var page = (History.IndexModel)RuntimeHelpers.GetUninitializedObject(typeof(History.IndexModel));
            page.PageContext = new PageContext { HttpContext = context };
            page.TempData = new TempDataDictionary(context, new NoTempDataProvider());
            page.TempoId = 2;

            // Deleting by the position 0 would remove "Saved". The expected list instead loses
            // "Second", so the row was chosen by TempoId 2.
            await page.OnPostDelete(0);

            var left = FamilyDetails.SessionExtensions.GetComplexData<List<History.GetCompanyList>>(context.Session, "CompanyDetailList");
            Assert.Equal(new[] { "Saved", "First" }, left.Select(r => r.CompanyName));
            Assert.Equal("Deleted Successfully", page.TempData["Message"]);
        }

        /// <summary>
        /// Changing a row of the employment history not saved yet changes the row with that temporary number,
        /// not the row at that position of the list (here a saved row comes first).
        /// </summary>
        [Fact]
        public async Task Unsaved_employment_history_row_is_changed_by_its_temporary_number()
        {
            var context = SignIn();
            // The profile is replaced with one that carries UserId and SessionId, and an empty
            // configuration list is set for the add path to read.
            SecuritySession.UserProfile = new LoggedInUser { OrgId = 7, UserId = 5, SessionId = "s" };
            SecuritySession.ConfigurationItemList = new Dictionary<string, string>();
            FamilyDetails.SessionExtensions.SetComplexData(context.Session, "CompanyDetailList", new List<History.GetCompanyList>
            {
                new History.GetCompanyList { companyId = 11, CompanyName = "Saved" },
                new History.GetCompanyList { TempId = 1, CompanyName = "First" },
                new History.GetCompanyList { TempId = 2, CompanyName = "Second" }
            });
            var page = (History.IndexModel)RuntimeHelpers.GetUninitializedObject(typeof(History.IndexModel));
            page.PageContext = new PageContext { HttpContext = context };
            page.TempData = new TempDataDictionary(context, new NoTempDataProvider());
            page.TempoId = 2;
            page.CompanyName = "Second, changed";

            // Read as a 1-based position, 2 would be "First". Only "Second" changes and the list
            // keeps its three rows in order, so the add updated the row in place instead of
            // appending one.
            await page.OnPostAdd();

            var rows = FamilyDetails.SessionExtensions.GetComplexData<List<History.GetCompanyList>>(context.Session, "CompanyDetailList");
            Assert.Equal(new[] { "Saved", "First", "Second, changed" }, rows.Select(r => r.CompanyName));
        }
    }
}
