/*
 * Unit tests for the non-public GetParameters methods of two report screens, called by reflection
 * after a user is placed in the static SecuritySession. Each test joins the returned parameters as
 * name=value pairs separated by semicolons, so both the names and their order must match. No web
 * host or fixture is involved.
 */
using LordeFen.Tests.Web;
using System.Reflection;
using System.Runtime.CompilerServices;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using AssetAdjustmentCreateModel = LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetAdjustment.CreateModel;
using LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.FirstAidInspection;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class StoresAndAssetsReportTests
    {
        /// <summary>
        /// The expected strings' OrgId 7 and StoreLocationId 3 come from this profile, so every
        /// test calls SignIn before GetParameters.
        /// </summary>
        private static void SignIn()
        {
            new SecuritySession(new HttpContextAccessor { HttpContext = new DefaultHttpContext { Session = new MemorySession() } });
            SecuritySession.UserProfile = new LoggedInUser { OrgId = 7, StoreLocationId = 3 };
        }

        /// <summary>
        /// GetMethod returns null for a missing name, so a renamed method fails here with a
        /// NullReferenceException rather than an assertion.
        /// </summary>
        private static List<ReportParameter> Invoke(object target, string method, params object[] args)
            => (List<ReportParameter>)target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);

        /// <summary>
        /// The asset adjustment report gets the user's organisation and store, the number, and each
        /// date only when one is given, rewritten as yyyy/MM/dd.
        /// </summary>
        [Theory]
        [InlineData("", "", "", "@rOrgId=7;@rStoreLocationId=3;@rNumber=")]
        [InlineData("AA-1", "2024-03-05", "", "@rOrgId=7;@rStoreLocationId=3;@rNumber=AA-1;@rFromDate=2024/03/05")]
        [InlineData("", "2024-03-05", "2024-03-09", "@rOrgId=7;@rStoreLocationId=3;@rNumber=;@rFromDate=2024/03/05;@rToDate=2024/03/09")]
        public void Asset_adjustment_report_sends_only_the_dates_given(string number, string fromDate, string toDate, string expected)
        {
            SignIn();
            // Builds the page model without running its constructor, so its fields keep default
            // values and no services are needed.
            var page = (AssetAdjustmentCreateModel)RuntimeHelpers.GetUninitializedObject(typeof(AssetAdjustmentCreateModel));

            var parameters = Invoke(page, "GetParameters", number, fromDate, toDate);

            // Example: number "AA-1", from "2024-03-05" and an empty to date give
            // @rNumber=AA-1;@rFromDate=2024/03/05 with no @rToDate entry.
            Assert.Equal(expected, string.Join(";", parameters.Select(p => p.Name + "=" + p.Value)));
        }

        /// <summary>
        /// The first-aid inspection report is limited to one inspection only when a number is
        /// given, and then by its hidden id.
        /// </summary>
        [Theory]
        [InlineData("", "42", "@rOrgId=7;@rStoreLocationId=3")]
        [InlineData("FAI-9", "42", "@rOrgId=7;@rStoreLocationId=3;@rFAIId=42")]
        public void First_aid_inspection_report_names_the_inspection_only_with_a_number(string inspectionNo, string hiddenId, string expected)
        {
            SignIn();
            // Builds the screen's helper with empty connection strings and null for its other two
            // arguments.
            var common = new FirstAidInspectionCommon(Options.Create(new ConnectionStrings()), null, null);

            var parameters = Invoke(common, "GetParameters", inspectionNo, hiddenId);

            // Example: with hidden id 42, an empty number leaves @rFAIId out, while "FAI-9"
            // appends @rFAIId=42.
            Assert.Equal(expected, string.Join(";", parameters.Select(p => p.Name + "=" + p.Value)));
        }
    }
}
