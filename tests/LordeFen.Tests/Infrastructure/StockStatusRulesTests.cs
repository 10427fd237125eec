/*
 * Checks StockStatusDB helpers that need no database: the early exit of the name lookup, context
 * key parsing and inward request XML. It also covers command-kind detection and DataSet mapping in
 * clConn, and the purchase request PDF writer. One StockStatusDB, built with no connection string,
 * is shared by every test, and Call reaches its non-public instance methods by name through
 * reflection. The PDF test writes a real file and reads its bytes back to check the file's
 * structure.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using Microsoft.Extensions.Options;
using Xunit;
using static LordeFen.Core.Business.ClinicalInformationBE.FreezeEmployeeList;

namespace LordeFen.Tests.Infrastructure
{
    public class StockStatusRulesTests
    {
        private static readonly StockStatusDB Db = new StockStatusDB(Options.Create(new ConnectionStrings()), null);

        /// <summary>
        /// GetMethod looks up the name alone, so an overloaded private method throws
        /// AmbiguousMatchException and a renamed one returns null, which then fails on Invoke.
        /// </summary>
        private static object Call(string name, params object[] args) =>
            typeof(StockStatusDB).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Db, args);

        [Fact]
        public async Task GetNamesAsync_PrefixWithDoublePercent_ReturnsBeforeAnyQuery()
        {
            // A prefix containing "%%" is refused before any query runs, which is why no
            // connection is needed: StatusCode stays 0 and no list comes back.
            var result = await Db.GetNamesAsync(new GetNamesQueryString { PrefixText = "ab%%" });

            Assert.Equal(0, result.StatusCode);
            Assert.Null(result.CommonSearchListOut);
        }

        /// <summary>
        /// In the first key, the text before '@' is the master, and the rest is a list of
        /// '/'-separated pairs: IsActive:1 becomes "AND IsActive=1", while ObsoletedId:0 and
        /// ExcludingIds:5,6 go to the two out arguments. After '#', the text is taken as the
        /// condition as written, and both outputs stay empty.
        /// </summary>
        [Theory]
        [InlineData("Procurement.VendorCode@IsActive:1/ObsoletedId:0/ExcludingIds:5,6", "Procurement.VendorCode", "AND IsActive=1", "0", "5,6")]
        [InlineData("Ip.StockItemMasterCode#OrgId = 3", "Ip.StockItemMasterCode", "OrgId = 3", "", "")]
        public void ContextKey_SplitsMasterConditionObsoletionAndExclusions(string contextKey, string master, string condition, string obsoleted, string excluding)
        {
            // The last two slots receive the out parameters; Invoke writes them back into this
            // array, which is why the array is kept in a variable.
            var args = new object[] { contextKey, null, null };
            var searchCondition = (string)Call("GetSearchCondition", args);

            Assert.Equal(master, Call("GetContextKey", contextKey));
            Assert.Equal(condition, searchCondition.Trim());
            Assert.Equal(obsoleted, args[1]);
            Assert.Equal(excluding, args[2]);
        }

        [Fact]
        public void InwardRequestXml_HasOneElementPerCheckedItem()
        {
            var xml = (string)Call("GetXmlForStockInwardRequestDetail", new List<StockInwardRequestDetail>
            {
                new StockInwardRequestDetail { StockItemId = 7, RequestedQuantity = 2.5m, Remark = "urgent", UpdatedUserId = 9 }
            });

            // A RequestedQuantity of 2.5m is written as 2.5, and the attribute is spelled
            // UpdatedUserID.
            Assert.Equal("<StockInwardRequest><StockInwardRequestDetail StockItemId=\"7\" RequestedQuantity=\"2.5\" Remark=\"urgent\" UpdatedUserID=\"9\" /></StockInwardRequest>", xml);
        }

        [Fact]
        public void InwardRequestXml_ItemWithoutRemark_IsKeptWithEmptyRemark()
        {
            var xml = (string)Call("GetXmlForStockInwardRequestDetail", new List<StockInwardRequestDetail>
            {
                new StockInwardRequestDetail { StockItemId = 7, RequestedQuantity = 2.5m, UpdatedUserId = 9 }
            });

            // A missing Remark still gives an element with an empty Remark attribute, so the line
            // is not dropped.
            Assert.Equal("<StockInwardRequest><StockInwardRequestDetail StockItemId=\"7\" RequestedQuantity=\"2.5\" Remark=\"\" UpdatedUserID=\"9\" /></StockInwardRequest>", xml);
        }

        /// <summary>
        /// A bracketed procedure name with StoredProcedure counts as a command, but query text with
        /// StoredProcedure does not. The same text counts with CommandType.Text, and an empty
        /// string does not.
        /// </summary>
        [Theory]
        [InlineData("[sProcurement].[pGetFilteredProductListforStockEnquiryScreen]", CommandType.StoredProcedure, true)]
        [InlineData(" SELECT Id FROM sProcurement.TTagMaster ", CommandType.StoredProcedure, false)]
        [InlineData(" SELECT Id FROM sProcurement.TTagMaster ", CommandType.Text, true)]
        [InlineData("", CommandType.StoredProcedure, false)]
        public void IsCommand_TellsProcedureNameFromQueryText(string text, CommandType type, bool expected)
        {
            Assert.Equal(expected, new clConn(Options.Create(new ConnectionStrings())).isCommand(text, type));
        }

        [Fact]
        public void DataSetToList_MapsColumnsIgnoringCaseAndSkipsNulls()
        {
            // The column names "id" and "TITLE" differ in case from the Id and Title properties,
            // so they only match if case is ignored.
            var table = new DataTable();
            table.Columns.Add("id", typeof(long));
            table.Columns.Add("TITLE", typeof(string));
            table.Rows.Add(4L, "Gloves");
            table.Rows.Add(5L, System.DBNull.Value);
            var ds = new DataSet();
            ds.Tables.Add(table);

            var items = new clConn(Options.Create(new ConnectionStrings())).DataSetToList<ItemMaster>(ds);

            // The long values become the int Id, and the DBNull title is skipped, which leaves
            // Title null.
            Assert.Equal(new[] { 4, 5 }, items.ConvertAll(i => i.Id));
            Assert.Equal(new[] { "Gloves", null }, items.ConvertAll(i => i.Title));
        }

        [Fact]
        public void PurchaseRequestPdf_ListsOnlyTheVendorsItems_WithValidCrossReference()
        {
            // The two lines belong to vendors 3 and 4, and only vendor 3's line may reach the
            // file.
            var request = new StockInwardRequest
            {
                Number = "PR-12",
                StockInwardRequestDetailDictionary = new Dictionary<long, StockInwardRequestDetail>
                {
                    [1] = new StockInwardRequestDetail { ItemCode = "GLV", VendorId = 3, VendorCode = "V3" },
                    [2] = new StockInwardRequestDetail { ItemCode = "MSK", VendorId = 4, VendorCode = "V4" }
                }
            };
            var report = new StockStatusReportPDF();
            // GetFilePath gives the path to write, and through its out argument a file name that
            // must end in .pdf.
            string path = report.GetFilePath("V3", "Purchase Request", out string fileName);
            try
            {
                // The third argument, 3, is the vendor id whose items are written.
                report.GetPdfFile(path, request, 3);
                // Latin1 maps each byte to one char, so string offsets equal the byte offsets that
                // the cross-reference table records.
                string pdf = Encoding.Latin1.GetString(File.ReadAllBytes(path));

                Assert.StartsWith("%PDF-", pdf);
                Assert.Contains("(GLV | ", pdf);
                Assert.DoesNotContain("MSK", pdf);
                // The number after "startxref" and its line break (9 letters plus 1) is the byte
                // offset of the xref table, and the text found there must begin with "xref".
                int xref = int.Parse(pdf.Substring(pdf.LastIndexOf("startxref") + 10).Split('\n')[0]);
                Assert.StartsWith("xref", pdf.Substring(xref));
                // Index 3 of the xref section is object 1's entry, coming after the "xref" line,
                // the subsection line and the free entry for object 0. Its first ten digits give
                // the byte offset where "1 0 obj" must start.
                int firstObject = int.Parse(pdf.Substring(xref).Split('\n')[3].Substring(0, 10));
                Assert.StartsWith("1 0 obj", pdf.Substring(firstObject));
                Assert.EndsWith(".pdf", fileName);
            }
            finally
            {
                // The file is removed even when an assertion above fails.
                File.Delete(path);
            }
        }
    }
}
