/*
 * Checks DefaultReport against the web program. Decode and Encode must turn the ids of the link
 * back and forth. Fill must run each stored procedure of a report detail read from JSON,
 * sub-reports included, into the typed DataSet that the JSON names, with a lambda answering in
 * place of SQL Server.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using LordeFen.Report.Datasets.ClinicalInformation.Examination;
using LordeFen.Report.Pages;
using Xunit;

namespace LordeFen.Report.Tests
{
    public class DefaultReportTests
    {
        // The web program's link: ReportURL + Encode(id) + "&OrgId=" + Encode(orgId) + "&TaskId=" + Encode(taskId).
        [Theory]
        [InlineData("NDI", "42")]
        [InlineData("MTIzNDU2Nzg5", "123456789")]
        [InlineData("not*base64", "")]
        [InlineData(null, "")]
        public void Decode_reads_the_web_programs_encoding(string encoded, string expected)
        {
            // Text that is not base64, and a null argument, both give an empty string rather than
            // an exception.
            Assert.Equal(expected, DefaultReport.Decode(encoded));
        }

        [Fact]
        public void Encode_matches_the_web_program_and_reverses()
        {
            // Encode trims first, so the spaces around 42 change nothing.
            Assert.Equal("NDI", DefaultReport.Encode(" 42 "));
            Assert.Equal("Ünïcode/+", DefaultReport.Decode(DefaultReport.Encode("Ünïcode/+")));
        }

        [Fact]
        public void Fill_runs_each_procedure_into_the_table_of_the_typed_DataSet_that_the_web_program_named()
        {
            string json = "{\"Id\":12,\"DataSetName\":\"Prescription\",\"DataSetType\":\"" + typeof(Prescription).AssemblyQualifiedName + "\"," +
                "\"SProc\":[{\"Name\":\"[sExamination].[pRptPrescription]\",\"TableName\":\"pRptPrescription\"," +
                "\"Parameters\":[{\"Name\":\"@rExaminationId\",\"Value\":7,\"Type\":12},{\"Name\":\"@rCode\",\"Value\":null,\"Type\":16}]}]," +
                "\"SubReport\":[{\"SProc\":[{\"Name\":\"sCommon.pCompanyInformationGet\",\"TableName\":\"ReportInfo\",\"Parameters\":[]}]}]}";
            ReportDetail detail = DefaultReport.ReadReportDetail(json);
            var calls = new List<string>();
            var parameters = new List<SqlParameter>();

            // The same one-row table answers both the main procedure and the sub-report's, and
            // each call's name and parameters are recorded.
            DefaultReport.Fill(detail, (name, sqlParameters) =>
            {
                calls.Add(name);
                parameters.AddRange(sqlParameters);
                var result = new DataTable();
                result.Columns.Add("NO", typeof(int));
                result.Columns.Add("Extra", typeof(int));
                result.Rows.Add(7, 3);
                var set = new DataSet();
                set.Tables.Add(result);
                return set;
            });

            Assert.Equal(new[] { "[sExamination].[pRptPrescription]", "sCommon.pCompanyInformationGet" }, calls);
            Assert.Equal(new[] { "@rExaminationId", "@rCode" }, parameters.ConvertAll(p => p.ParameterName));
            // The first parameter's 7 is expected as a long with DbType Int64, and the JSON null
            // of the second as DBNull.
            Assert.Equal(DbType.Int64, parameters[0].DbType);
            Assert.Equal(7L, parameters[0].Value);
            Assert.Equal(System.DBNull.Value, parameters[1].Value);
            Assert.IsType<Prescription>(detail.DataSet);
            DataTable main = detail.DataSet.Tables[0];
            // The answer is copied into the typed table named by TableName, and both columns keep
            // their values.
            Assert.IsType<Prescription.pRptPrescriptionDataTable>(main);
            Assert.Equal(7, main.Rows[0]["NO"]);
            Assert.Equal(3, main.Rows[0]["Extra"]);
            // The sub-report gets a DataSet of its own, with its rows under the TableName
            // ReportInfo.
            Assert.Equal(1, detail.SubReport[0].DataSet.Tables["ReportInfo"].Rows.Count);
        }
    }
}
