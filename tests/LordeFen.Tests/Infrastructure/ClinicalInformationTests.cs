using System;
using System.Reflection;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using Microsoft.Extensions.Options;
using Xunit;

namespace LordeFen.Tests.Infrastructure
{
    public class ClinicalInformationTests
    {
        private static readonly IOptions<ConnectionStrings> NoDatabase = Options.Create(new ConnectionStrings());

        /// <summary>
        /// A prescription total of 2.5 must stay 2.5 when the OPD save strips special characters from its text form.
        /// </summary>
        [Theory]
        [InlineData(typeof(OPDQuickDB))]
        [InlineData(typeof(MobOPDQuickDB))]
        public void PrescriptionTotal_KeepsItsDecimalPoint(Type dbType)
        {
            var db = Activator.CreateInstance(dbType, NoDatabase, null, null);
            var clean = dbType.GetMethod("RemoveAllSpecialCharacters", BindingFlags.NonPublic | BindingFlags.Instance);

            Assert.Equal("2.5", clean.Invoke(db, new object[] { "2.5" }));
        }

        /// <summary>
        /// When the OPD import's procedure calls fail, the caller gets a message, not the empty text it reads as
        /// "valid" and "imported".
        /// </summary>
        [Fact]
        public async Task OpdImport_FailedCalls_ReturnAMessage()
        {
            var db = new ImportExaminationDB(NoDatabase);

            Assert.NotEqual("", await db.ValidateOPD("<Examinations></Examinations>", "<Examinations></Examinations>", 1, 1, 1, 0));
            Assert.NotEqual("", await db.ImportOPD("<Examinations></Examinations>", "<Examinations></Examinations>", 1, 1, 1, 1));
        }
    }
}
