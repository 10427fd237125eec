/*
 * Calls examination data access classes directly, with default connection options. Three things
 * are checked: saves with optional text left null or empty fail without a NullReferenceException,
 * each read registers its Dapper column-to-property map, and a synchronous audio ratio save lets
 * its failure escape. All classes share one static ExaminationDB instance.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dapper;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.ClinicalInformation.MRODA;
using LordeFen.Tests.Web;
using Microsoft.Extensions.Options;
using Xunit;

namespace LordeFen.Tests.Infrastructure
{
    /// <summary>
    /// Examination data access without SQL Server: every call fails when it opens the connection, so what is
    /// checked is what happens before that (parameters built, type maps registered) and what reaches the caller.
    /// </summary>
    [Collection("Controllers")]
    public class ExaminationTests
    {
        private static readonly IOptions<ConnectionStrings> Conn = Options.Create(new ConnectionStrings());
        private static readonly ExaminationDB Db = new ExaminationDB(Conn, Options.Create(new AppSettings()));

        [Fact]
        public async Task Saves_without_an_optional_remark_get_as_far_as_the_database()
        {
            var errors = ErrorSink.Capture();

            await Db.CreateNose(new Nose());
            await Db.CreateThroat(new Throat());
            await Db.CreateDiagnosis(new Diagnosis());
            // The second argument is passed as null on purpose, to show that the optional value is
            // not dereferenced.
            await Db.CreatePastHistory(new Disease(), null);
            await Db.CreateChiefComplaits(new ChiefComplaints(), new List<ChiefComplaints>());
            await Db.CreateComplaint(new Complaint());
            // Empty strings, not nulls, are given for the two result fields this save reads.
            await new ExaminationCommonDB(Conn).SaveAudiometry(new Auditory { LeftAcOshaResult = "", RightAcOshaResult = "" });
            await new DeathCertificateDB(Conn).InsertDeathCertificate(new DeathCertificate());

            // Events must exist, which proves the calls got far enough to fail and log, and none
            // of them may be a NullReferenceException.
            Assert.NotEmpty(errors.Events);
            Assert.DoesNotContain(errors.Events, e => e.Exception is NullReferenceException);
        }

        [Fact]
        public async Task Column_renames_are_registered_for_the_type_that_is_read()
        {
            // Passing null resets Dapper to its default map, so the assertions below can pass only
            // if the reads register the maps again.
            foreach (var type in new[] { typeof(RespiratorySymptom), typeof(HabitType), typeof(Disease) })
                SqlMapper.SetTypeMap(type, null);

            await Db.GetRespiratoryHistoryList(1);
            await Db.GetHabitTypelistForHabitHygine(new HabitType(), "A");
            await Db.GetOPDQuickDiseaseList("Asthma");

            // GetMember takes the column name, so the column IsCoughPresent must map to the Cought
            // property.
            Assert.Equal("Cought", SqlMapper.GetTypeMap(typeof(RespiratorySymptom)).GetMember("IsCoughPresent")?.Property?.Name);
            Assert.Equal("HabitTypeId", SqlMapper.GetTypeMap(typeof(HabitType)).GetMember("Id")?.Property?.Name);
            Assert.Equal("DiseaseType", SqlMapper.GetTypeMap(typeof(Disease)).GetMember("Title")?.Property?.Name);
        }

        [Fact]
        public void A_failed_audio_ratio_save_reaches_the_caller()
        {
            // This call is synchronous, and the exception must propagate instead of being
            // swallowed.
            Assert.ThrowsAny<Exception>(() => new ExaminationAudioAllDB(Conn).SaveAudiometry(1, "0.5", "0.6"));
        }
    }
}
