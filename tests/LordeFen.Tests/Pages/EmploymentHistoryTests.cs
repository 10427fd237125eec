using System.Runtime.CompilerServices;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Tests.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Xunit;
using FamilyDetails = LordeFen.Web.Pages.Pages.Hrm.Employee.FamilyDetails;
using History = LordeFen.Web.Pages.Pages.Hrm.Employee.History;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class EmploymentHistoryTests
    {
        private sealed class NoTempDataProvider : ITempDataProvider
        {
            public IDictionary<string, object> LoadTempData(HttpContext context) => new Dictionary<string, object>();
            public void SaveTempData(HttpContext context, IDictionary<string, object> values) { }
        }

        /// <summary>
        /// Changing a row of the employment history not saved yet changes the row with that temporary number,
        /// not the row at that position of the list (here a saved row comes first).
        /// </summary>
        [Fact]
        public async Task Unsaved_employment_history_row_is_changed_by_its_temporary_number()
        {
            var context = new DefaultHttpContext { Session = new MemorySession() };
            new SecuritySession(new HttpContextAccessor { HttpContext = context });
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

            await page.OnPostAdd();

            var rows = FamilyDetails.SessionExtensions.GetComplexData<List<History.GetCompanyList>>(context.Session, "CompanyDetailList");
            Assert.Equal(new[] { "Saved", "First", "Second, changed" }, rows.Select(r => r.CompanyName));
        }
    }
}
