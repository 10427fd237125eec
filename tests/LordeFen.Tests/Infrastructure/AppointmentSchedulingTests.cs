/*
 * Three appointment list readers (regular, wellness and visiting doctor) share one options object
 * that holds no connection string. Each is expected to throw InvalidOperationException, which
 * places the failure at the connection rather than at any earlier return.
 */
using System;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Xunit;

namespace LordeFen.Tests.Infrastructure
{
    public class AppointmentSchedulingTests
    {
        private static readonly IOptions<ConnectionStrings> NoDatabase = Options.Create(new ConnectionStrings());

        // With no code or patient name typed, the search must reach the query; here no connection
        // string is set, so opening the connection is what fails.
        [Fact]
        public async Task A_schedule_search_without_code_or_name_reaches_the_query()
        {
            // An empty AppointmentFlag, with no code or name set, is the unfiltered search.
            var appointment = new AppointmentScheduling { AppointmentFlag = "" };

            Assert.IsType<InvalidOperationException>(await Record.ExceptionAsync(() =>
                new AppointmentSchedulingDB(NoDatabase).GetAppointmentSchedulingList(appointment)));
            // The wellness reader also takes an empty configuration and default AppSettings; only
            // its connection is exercised here.
            Assert.IsType<InvalidOperationException>(await Record.ExceptionAsync(() =>
                new WellnessAppointmentSchedulingDB(NoDatabase, new ConfigurationBuilder().Build(), Options.Create(new AppSettings())).GetWellnessAppointmentSchedulingList(appointment)));
            Assert.IsType<InvalidOperationException>(await Record.ExceptionAsync(() =>
                new VisitingDoctorAppointmentSchedulingDB(NoDatabase).GetAppointmentSchedulingList(new VisitingDoctorAppointmentScheduling())));
        }
    }
}
