using System.Reflection;
using System.Runtime.CompilerServices;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Tests.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using Xunit;
using CSR = LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CSRReportCriteria;
using ExaminationStatus = LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExaminationStatusReportCriteria;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class ReportCriteriaSignedInUserTests
    {
        /// <summary>
        /// A cache that keeps what it answers under its key and, on a miss, answers the examinations
        /// of the signed-in user's store location, as the query would.
        /// </summary>
        private sealed class StoreLocationCache : ICache
        {
            private readonly Dictionary<string, object> entries = new Dictionary<string, object>();

            public Task<T> GetOrAddAsync<T>(string key, Func<Task<T>> value) where T : class
            {
                if (!entries.TryGetValue(key, out object entry))
                    entries[key] = entry = new List<SelectListItem> { new SelectListItem("Examination of store " + SecuritySession.UserProfile.StoreLocationId, "1") };
                return Task.FromResult((T)entry);
            }

            public void Remove(string key) => entries.Remove(key);
        }

        private static void SignIn(int storeLocationId)
        {
            new SecuritySession(new HttpContextAccessor { HttpContext = new DefaultHttpContext { Session = new MemorySession() } });
            SecuritySession.UserProfile = new LoggedInUser { OrgId = 7, StoreLocationId = storeLocationId, LocationId = 2 };
        }

        /// <summary>
        /// Two users of one organisation at different store locations each get the examinations of
        /// their own store location, not the list cached for the one who opened the screen first.
        /// </summary>
        [Fact]
        public async Task CSR_examination_list_is_the_users_own_store_location_s()
        {
            var page = (CSR.IndexModel)RuntimeHelpers.GetUninitializedObject(typeof(CSR.IndexModel));
            typeof(CSR.IndexModel).GetField("_Cache", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(page, new StoreLocationCache());

            SignIn(3);
            var first = await page.LoadExaminationDropDowns();
            SignIn(4);
            var second = await page.LoadExaminationDropDowns();

            Assert.Equal("Examination of store 3", Assert.Single(first).Text);
            Assert.Equal("Examination of store 4", Assert.Single(second).Text);
        }

        /// <summary>
        /// The same criteria build every parameter for the examination list (10047), which takes no
        /// freeze flag; the examination status report (10048), whose freeze setting can't be read, is
        /// not handed on with the flag and every filter after it missing: the failure reaches the caller.
        /// </summary>
        [Fact]
        public void Examination_status_parameters_are_not_cut_short_when_the_freeze_setting_is_unreadable()
        {
            SignIn(3);
            var page = (ExaminationStatus.IndexModel)RuntimeHelpers.GetUninitializedObject(typeof(ExaminationStatus.IndexModel));
            foreach (string builder in new[] { "builder1", "builder2" })
                typeof(ExaminationStatus.IndexModel).GetField(builder, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(page, new System.Text.StringBuilder());
            var criteria = JObject.Parse(@"{""Report"":10048,""Round"":""0"",""ExaminationType"":""1"",""Function"":"""",""DepartmentGroup"":"""",
                ""Department"":"""",""EmployeeCode"":"""",""Grade"":"""",""Designation"":"""",""JobTitle"":"""",""EmployeeType"":"""",
                ""Company"":"""",""Business"":"""",""Vertical"":"""",""CompanyGroup"":"""",""TargetGroup"":"""",""MedicalAgency"":"""",
                ""Contractor"":"""",""Gender"":"""",""Status"":"""",""AgeFrom"":"""",""AgeTo"":"""",""FromDate"":""2024-01-01"",""ToDate"":""2024-01-31"",
                ""EmployeeTypeGroup"":""5"",""EmployeeSubType"":"""",""EmployeeGroup"":""""}");

            var examinationList = (JObject)criteria.DeepClone();
            examinationList["Report"] = 10047;

            var withoutFlag = page.GetParameters(examinationList);

            Assert.Contains(withoutFlag, p => p.Name == "@rEmployeeGroupId");
            Assert.ThrowsAny<Exception>(() => page.GetParameters(criteria));
        }
    }
}
