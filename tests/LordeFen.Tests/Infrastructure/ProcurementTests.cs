/*
 * Checks procurement data classes where no database is needed: the XML built for stock issue and
 * inward request lines, and how the stock issue and stock transfer imports report a failed lookup.
 * Every class shares one options object with no connection string, so any lookup fails, and both
 * import tests expect a status of 0 rather than success. The inward XML builder is non-public and
 * is reached by reflection.
 */
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using Microsoft.Extensions.Options;
using Xunit;

namespace LordeFen.Tests.Infrastructure
{
    public class ProcurementTests
    {
        private static readonly IOptions<ConnectionStrings> Connection = Options.Create(new ConnectionStrings());

        [Fact]
        public void RequestXml_ItemWithoutRemark_KeepsItsLine()
        {
            string issueXml = new StockIssueRequestDB(Connection).GetXmlForStockIssueRequestDetail(new Dictionary<int, StockIssueRequestDetail>
            {
                [1] = new StockIssueRequestDetail { StockItemId = 5, RequestedQuantity = 2, UpdatedUserId = 7 }
            });
            // GetXmlForStockInwardRequestDetail is fetched by name, so renaming it breaks this
            // test at run time, not at compile time.
            string inwardXml = (string)typeof(StockInwardReturnDB).GetMethod("GetXmlForStockInwardRequestDetail", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(new StockInwardReturnDB(Connection), new object[] { new Dictionary<long, StockInwardRequestDetail>
                {
                    [1] = new StockInwardRequestDetail { StockItemId = 5, RequestedQuantity = 2, UpdatedUserId = 7 }
                } });

            // A line with no Remark still yields its element, carrying an empty Remark attribute;
            // the attribute is spelled UpdatedUserID although the property is UpdatedUserId.
            Assert.Equal("<StockIssueRequest><StockIssueRequestDetail StockItemId=\"5\" RequestedQuantity=\"2\" Remark=\"\" UpdatedUserID=\"7\" /></StockIssueRequest>", issueXml);
            Assert.Equal("<StockInwardRequest><StockInwardRequestDetail StockItemId=\"5\" RequestedQuantity=\"2\" Remark=\"\" UpdatedUserID=\"7\" /></StockInwardRequest>", inwardXml);
        }

        [Fact]
        public async Task StockIssueImport_FailedLookup_IsNotReportedAsSuccess()
        {
            var sheet = new DataTable();
            // These are the columns the issue import reads; the single row gives it one item to
            // look up.
            foreach (string column in new[] { "StockItemCode", "StockItemName", "IssuedQuantity", "BatchNo" })
            {
                sheet.Columns.Add(column);
            }
            sheet.Rows.Add("GLV", "Gloves", "5", "B1");
            var ds = new DataSet();
            ds.Tables.Add(sheet);

            var result = await new StockIssueDB(Connection).Import(sheet, ds);

            // Item1 is the import's status, and it must be 0 when the item lookup fails on the
            // missing connection.
            Assert.Equal(0, result.Item1);
        }

        [Fact]
        public async Task StockTransferImport_FailedLookup_IsNotReportedAsSuccess()
        {
            var sheet = new DataTable();
            // Unlike the issue sheet, the transfer sheet has no StockItemCode column.
            foreach (string column in new[] { "StockItemName", "TransferQuantity", "BatchNo" })
            {
                sheet.Columns.Add(column);
            }
            sheet.Rows.Add("Gloves", "5", "B1");
            var ds = new DataSet();
            ds.Tables.Add(sheet);

            var result = await new StockTransfer_NewDB(Connection).Import(sheet, ds);

            Assert.Equal(0, result.Item1);
        }
    }
}
