/*
 * Safety data classes for incident logs, root causes and corrective actions are called with
 * options that hold no connection string. The incident and root cause saves must return a result
 * dictionary whose Id is "-1", while the corrective action save is checked through the error
 * events it logs. The constructor sets up a SecuritySession over an in-memory session before each
 * test, and the Controllers collection keeps these tests from running alongside the others in that
 * collection.
 */
using System;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.SessionHelper;
using LordeFen.Tests.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using Xunit;
using static LordeFen.Core.Business.Safety.InitialIncidentReportBE.RootCauseValidationBE;

namespace LordeFen.Tests.Infrastructure
{
    /// <summary>
    /// Incident report saves without SQL Server, in a session with no profile (the ids come from the arguments):
    /// every call fails at the connection, so what is checked is what the caller gets back.
    /// </summary>
    [Collection("Controllers")]
    public class SafetyTests
    {
        private static readonly IOptions<ConnectionStrings> Conn = Options.Create(new ConnectionStrings());

        public SafetyTests()
        {
            // The object is discarded; only its construction matters, giving SecuritySession a
            // context whose session holds no profile.
            new SecuritySession(new HttpContextAccessor { HttpContext = new DefaultHttpContext { Session = new MemorySession() } });
        }

        [Fact]
        public async Task A_failed_incident_log_save_answers_with_an_error_message()
        {
            var db = new InitialIncidentLogDB(Conn);

            // Both the incident log save and the injured person save must answer "-1" as their Id
            // when the call fails.
            Assert.Equal("-1", (await db.InitialIncidentLogAddUpdate(new InitialIncidentLogDetail(), 1, 1, 1))["Id"]);
            Assert.Equal("-1", (await db.InitialIncidentInjuredPeopleAddUpdate(new InitialIncidentVictim(), 1, 1, 1))["Id"]);
        }

        [Fact]
        public async Task A_failed_root_cause_save_answers_with_an_error_message()
        {
            var db = new RootCauseValidationDB(Conn);

            Assert.Equal("-1", (await db.AddUpdateRootCauseValidation(new RootCauseValidation { RootCause = "Worn belt" }, 1, 1, 1))["Id"]);
            // The QA save takes one more numeric argument than the other saves.
            Assert.Equal("-1", (await db.AddUpdateRootCauseValidationQA(new RootCauseValidationQA { Question = "Checked?", Answer = "Yes" }, 1, 1, 1, 1))["Id"]);
        }

        [Fact]
        public async Task Team_check_without_remarks_gets_as_far_as_the_database()
        {
            // Capture starts before the call, so the events seen are the ones this save logs.
            var errors = ErrorSink.Capture();

            await new CorrectiveActionValidationDB(Conn).InsertOrUpdateCorrectiveActionValidation(new CorrectiveActionValidation(), 1, 1, 1);

            // An error must be logged, and none may be a NullReferenceException, which would mean
            // the save broke on the empty remarks before reaching the database.
            Assert.NotEmpty(errors.Events);
            Assert.DoesNotContain(errors.Events, e => e.Exception is NullReferenceException);
        }
    }
}
