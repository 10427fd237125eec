/*
 * Checks support data classes whose connection string is unset. One test passes a checklist sheet
 * through CheckListMasterDB and reads the row back. The other expects the hospital import and the
 * ambulance check save to hand their failure up to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Infrastructure.Business.Support.CheckItemGroupDA;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using Microsoft.Extensions.Options;
using Xunit;

namespace LordeFen.Tests.Infrastructure
{
    /// <summary>
    /// Support data access without SQL Server: every call fails when it opens the connection.
    /// </summary>
    [Collection("Controllers")]
    public class SupportTests
    {
        private static readonly IOptions<ConnectionStrings> Conn = Options.Create(new ConnectionStrings());

        [Fact]
        public async Task A_checklist_sheet_row_keeps_its_own_description()
        {
            var ds = new DataSet();
            var sheet = ds.Tables.Add();
            foreach (var column in new[] { "CheckPointGroup", "CheckPointDescription", "Type", "OrderIndex" })
                sheet.Columns.Add(column);
            // The description holds a double space between "the" and "pressure".
            sheet.Rows.Add("Tyres", "Check the  pressure", "Text", "1");

            // GetDataTableResult changes the sheet's rows in place, and the test reads the same
            // row object afterwards.
            await new CheckListMasterDB(Conn).GetDataTableResult(ds, new DataTable());

            // The double space is collapsed to one, and the row keeps its own text.
            Assert.Equal("Check the pressure", sheet.Rows[0]["CheckPointDescription"]);
        }

        [Fact]
        public async Task A_failed_import_or_checklist_row_save_reaches_the_caller()
        {
            // ThrowsAnyAsync accepts any exception type, because only the fact that the failure
            // surfaces is checked.
            await Assert.ThrowsAnyAsync<Exception>(() => new ImportAffiliateHospitalDB(Conn).ImportHospitals("<Hospitals />", 1, 1));
            await Assert.ThrowsAnyAsync<Exception>(() => new AmbulanceAssetCheckDB(Conn).CreateAmbulanceAssetCheckDetail(new List<AmbulanceMaster> { new AmbulanceMaster() }, 1, 0));
        }
    }
}
