/*
 * Checks that the pantry inspection handler answers the signed-in user's organisation id as text,
 * or "0" when the session holds no profile. Each case builds a SecuritySession over a fresh
 * in-memory session, may set a profile, then calls OnPostGetOrgId directly on
 * CommonPantryInspectionList without a web host.
 */
using LordeFen.Tests.Web;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Canteen.PantryInspectionList;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class CanteenScreenTests
    {
        /// <summary>
        /// The pantry screens ask for the organisation of the signed-in user; without a profile in
        /// the session they get "0".
        /// </summary>
        [Theory]
        [InlineData(null, "0")]
        [InlineData(7, "7")]
        public void Pantry_screens_answer_the_signed_in_organisation_or_0(int? orgId, string expected)
        {
            new SecuritySession(new HttpContextAccessor { HttpContext = new DefaultHttpContext { Session = new MemorySession() } });
            // With orgId null no profile is stored, so the handler sees an empty session and
            // answers "0".
            if (orgId != null)
                SecuritySession.UserProfile = new LoggedInUser { OrgId = orgId.Value };

            var common = new CommonPantryInspectionList(Options.Create(new ConnectionStrings()), null);

            Assert.Equal(expected, common.OnPostGetOrgId().Value);
        }
    }
}
