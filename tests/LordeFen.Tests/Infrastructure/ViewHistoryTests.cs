using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.SessionHelper;
using LordeFen.Tests.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using Xunit;

namespace LordeFen.Tests.Infrastructure
{
    [Collection("Controllers")]
    public class ViewHistoryTests
    {
        /// <summary>
        /// Without SQL Server the organisation's lab tests come back as an empty list, as for an organisation that has none.
        /// </summary>
        [Fact]
        public async Task History_parameters_without_lab_tests_still_offer_the_vitals_and_pulmonary_entries()
        {
            new SecuritySession(new HttpContextAccessor { HttpContext = new DefaultHttpContext { Session = new MemorySession() } });
            SecuritySession.UserProfile = new LoggedInUser { OrgId = 7 };

            var parameters = await new ViewHistoryDB(Options.Create(new ConnectionStrings()), Options.Create(new AppSettings())).GetParameterList();

            Assert.Equal(12, parameters.Count);
        }
    }
}
