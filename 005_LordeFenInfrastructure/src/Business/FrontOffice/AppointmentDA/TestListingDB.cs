/*
 * Backs a test-result screen. It reads examination listings, test dropdowns and page-load keys,
 * turns a test request's results into an XML string, and saves that XML. It also looks up the
 * report id and employee id that feed report parameters. The intended order is GetXMLData, then
 * SaveTemplateResult with that string. An empty string from a failed build makes the save do
 * nothing. Most read methods log and swallow errors and return a default (empty list, empty
 * DataSet, 0 or empty string). GetTestListingDatas is the exception: it rethrows. Session values
 * supply the org, location and store ids.
 */
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using System.Text;
using Serilog;

namespace LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA
{
    public class TestListingDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> options;
        public TestListingDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options)
        {
            strConnectionString = _strConnectionString;
            this.options = options;
        }
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Builds a new ExaminationDB from the same connection and app settings on every access.
        /// </summary>
        public ExaminationDB _ExaminationDB
        {
            get { return new ExaminationDB(strConnectionString, options); }
        }
        /// <summary>
        /// Hands the listing query to ExaminationDB, using the page index carried on the same
        /// Examination object, and rethrows after logging.
        /// </summary>
        public async Task<DataSet> GetTestListingDatas(Examination Examination)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await _ExaminationDB.GetEmployeeExaminationListingDS(Examination, Examination.PageIndex);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ds;
        }
        /// <summary>
        /// Returns non-obsolete tests for the given source in the session's org, followed by a
        /// synthetic "--All--" entry with Id -1. When genderId is 1, StaticTestId values 1032 and
        /// 1027 are excluded. For any other gender, 1013 is excluded. If the query fails, the error
        /// is logged and the list returned is empty, without the "--All--" entry.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadDropDowns(long id, int genderId)
        {
            List<CommonIDTitle<int, string>> Lists = new List<CommonIDTitle<int, string>>();
            CommonIDTitle<int, string> _desEmp;
            try
            {
                string _dbProcedure = "select Id,Title from [sOrderEntry].[vExtTestMaster] where IsObsolete = @rIsObsolete AND SourceId = @rSourceId and OrgId = @rOrgId and StaticTestId <> case when @rGenderId = 1 then 1032 else 1013 end  and StaticTestId <> case when @rGenderId = 1 then 1027 else 1013 end";
                IEnumerable<CommonIDTitle<int, string>> TestMaster = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(_dbProcedure, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, id.ToString()),
                    clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, genderId.ToString()));

                Lists = TestMaster.ToList();
                _desEmp = new CommonIDTitle<int, string>();
                _desEmp.Id = -1;
                _desEmp.Title = "--All--";
                // The catch-all entry is added last, so it appears after the queried rows rather
                // than at the top.
                Lists.Add(_desEmp);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Lists;
        }
        /// <summary>
        /// Joins examination to setup to subtype and returns the examination's SetupId and
        /// MainTypeId. On error an empty DataSet with no tables is returned, so callers indexing
        /// Tables[0] must check first.
        /// </summary>
        public async Task<DataSet> GetPageLoadDatas(long id)
        {
            DataSet ds = new DataSet();
            try
            {
                string _dbProcedure = "select SetupId,SSS.MainTypeId from sExamination.tExamination E inner join sExamination.tSetupMaster s on E.SetupId = s.Id inner join sExamination.tSubTypeMaster SSS on S.SubTypeId = SSS.Id where e.Id = @rSourceId";
                ds = await clConnObj.getDataSetAsync(_dbProcedure, CommandType.Text,
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, id.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Skips the database call for null or empty XML and returns 0. A failed save is also
        /// logged and returns 0, so 0 covers both "nothing sent" and "error".
        /// </summary>
        public async Task<int> SaveTemplateResult(string xml)
        {
            int Result = 0;
            try
            {
                TestRequetDB _TestRequetDB = new TestRequetDB(strConnectionString);
                if (!string.IsNullOrEmpty(xml))
                {
                    Result = await _TestRequetDB.BulkUpdateTestRequestDetail(xml);
                } 
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Builds the XML consumed by SaveTemplateResult. On failure an empty string is returned,
        /// so nothing is saved.
        /// </summary>
        public async Task<string> GetXMLData(TestRequest testRequest, int CommandTimeOut)
        {
            long id = 0;
            // TestValue is reset for each row, so a row with none of the three input types visible
            // gets an empty value.
            string TestValue = string.Empty;
            string strRemark = string.Empty;
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("<Examinations>");
            try
            {
                TestRequetDB _TestRequetDB = new TestRequetDB(strConnectionString);
                List<TestRequest> TestList = await _TestRequetDB.GetTestResultAllParameterList(testRequest, CommandTimeOut);
                if (TestList.Count > 0)
                {
                    // Each row becomes one TestRequestDetail element. Rows returned in a list stay
                    // in that order.
                    foreach (TestRequest x in TestList)
                    {
                        string Numericval = x.NumericFormate;
                        string TxtValue = x.TestResult;
                        int TestSpecificationId = x.TestSpecificationId;
                        string strRequestRemark = string.Empty;
                        TestValue = string.Empty;
                        // The three visibility checks run in sequence, so a later visible input
                        // overrides an earlier one. The dropdown wins over text, and text wins
                        // over numeric. For example, with the numeric box and the dropdown both
                        // visible and NormalDropDownListId 5, the value is "5". With an id of 0,
                        // the value is empty.
                        if (x.IsNumericTextBoxVisible)
                        { TestValue = Numericval ?? string.Empty; }

                        if (x.IsTextResultTextBoxVisible)
                        { TestValue = TxtValue ?? string.Empty; }

                        if (x.IsNormalDropDownListVisible)
                        { TestValue = x.NormalDropDownListId > 0 ? x.NormalDropDownListId.ToString() : string.Empty; }

                        if (x.IsplcRequestRemarkVisible)
                        {
                            strRequestRemark = x.RequestRemark ?? string.Empty;
                        }

                        id = x.TestRequestDetailId;
                        if (x.TemplateResultRemark != null)
                        { strRemark = x.TemplateResultRemark; }
                        else
                        { strRemark = ""; }
                        strBuilder.Append("<TestRequestDetail>");
                        strBuilder.Append("<ServiceValue>" + ReplaceSpecialChar(TestValue) + "</ServiceValue>");
                        strBuilder.Append("<TestRequestDetailId>" + id.ToString() + "</TestRequestDetailId>");
                        strBuilder.Append("<Remark>" + ReplaceSpecialChar(strRemark) + "</Remark>");
                        // Newlines are turned into "<br />" before escaping, so "a\nb" becomes
                        // "a<br />b" and then "a#lt;br /#gt;b" in the XML.
                        strBuilder.Append("<RequestRemark>" + ReplaceSpecialChar(strRequestRemark.Replace("\n", "<br />")) + "</RequestRemark>");
                        strBuilder.Append("<TestSpecificationId>" + TestSpecificationId.ToString() + "</TestSpecificationId>");
                        strBuilder.Append("</TestRequestDetail>");
                    }
                }
                strBuilder.Append("</Examinations>");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return string.Empty;
            }
            return strBuilder.ToString();
        }
        /// <summary>
        /// Replaces &amp;, &gt;, ", &lt; and ' with the #-prefixed tokens shown, one pass per
        /// character. The input must not be null. The callers above guarantee this with ?? and
        /// explicit null checks.
        /// </summary>
        private string ReplaceSpecialChar(string str)
        {
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("'", "#39;");

            return str;
        }

        /// <summary>
        /// Reads a report's format group id, with NULL mapped to 0 by ISNULL. If no row matches,
        /// Rows[0] throws, the error is logged, and 0 is returned.
        /// </summary>
        public async Task<short> GetReportId(int id)
        {
            short ReportFormatGroupId = 0;
            try
            {
                string _dbProcedure = "select ISNULL(ReportFormatGroupId,0) as ReportFormatGroupId from sCommon.tReport where Id = @rId";
                DataSet ds = await clConnObj.getDataSetAsync(_dbProcedure, CommandType.Text,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString()));
                ReportFormatGroupId = short.Parse(ds.Tables[0].Rows[0]["ReportFormatGroupId"].ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReportFormatGroupId;
        }

        /// <summary>
        /// Looks the code up among employees and, for the session's location only, among CSR
        /// beneficiaries. The UNION merges duplicate ids, and the first row's Id is taken. No match
        /// makes Rows[0] throw, which is logged and yields an empty string.
        /// </summary>
        public async Task<string> GetEmployeeId(string ParticipantCode)
        {
            string EmployeeId = string.Empty;
            try
            {
                string _dbProcedure = "select Id from sHrm.tEmployeeMaster where Code = @rCode union Select Id From sHrm.tCsrBenefiterMaster where Code = @rCode and LocationId = @rLocationId";
                DataSet ds = await clConnObj.getDataSetAsync(_dbProcedure, CommandType.Text,
                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, 300, ParticipantCode),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
                    );
                EmployeeId = ds.Tables[0].Rows[0]["Id"].ToString();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeId;
        }

        /// <summary>
        /// Maps flg 1 to format group 2 and any other value to 9. It then finds the report
        /// configured for that group at the session's store location. A missing row or an error
        /// both return 0.
        /// </summary>
        public async Task<int> GetReportId2(int flg)
        {
            int ReportId = 0;
            try
            {
                int ReportFormatGroupId = flg == 1 ? 2 : 9;
                int StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                string _dbProcedure = "select ReportId from sCommon.tReportFormatGroupStoreLocation where ReportFormatGroupId=@rReportFormatGroupId And StoreLocationId=@rStoreLocationId";
                DataSet ds = await clConnObj.getDataSetAsync(_dbProcedure, CommandType.Text,
                    clConnObj.GetSqlParam("@rReportFormatGroupId", SqlDbType.Int, ReportFormatGroupId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString())
                    );
                if (ds.Tables[0].Rows.Count == 0)
                {
                    ReportId = 0;
                }
                else
                {
                    ReportId = int.Parse(ds.Tables[0].Rows[0]["ReportId"].ToString());
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReportId;
        }
        /// <summary>
        /// Builds six report parameters in a fixed order: report id, store location, round, org,
        /// location and employee. The round parameter is filled from SetupId. Every parameter is
        /// typed DbType.String, even where the value is an int. A report id of 0 comes through
        /// unchanged when no report is configured.
        /// </summary>
        public async Task<List<ReportParameter>> GetParameters(string EmployeeId, int flg, string SetupId)
        {
            List<ReportParameter> ReportParameterDataList = new List<ReportParameter>();
            ReportParameter ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rReportId";
            ReportParameterData.Value = await GetReportId2(flg);
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);
            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rStoreLocationId";
            ReportParameterData.Value = SecuritySession.UserProfile.StoreLocationId;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);
            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rRoundId";
            ReportParameterData.Value = SetupId;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);
            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rOrgId";
            ReportParameterData.Value = SecuritySession.UserProfile.OrgId;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);
            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rLocationId";
            ReportParameterData.Value = SecuritySession.UserProfile.LocationId;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);
            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rEmployeeId";
            ReportParameterData.Value = EmployeeId;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);
            return ReportParameterDataList;
        }
    }
}
