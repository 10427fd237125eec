/*
 * Reads imported employee JSON records and missing-employee reports through stored procedures and
 * one text query. It hands them back as DataSets, a typed list or a string. Each method gets its
 * connection helper from the clConn property and builds parameters with clConn.GetSqlParam. Each
 * method catches every exception, logs it through Serilog and returns whatever it holds at that
 * point. Most calls read the organisation id from SecuritySession.UserProfile, so they need a
 * populated user profile. The two JSON readers replace CorporateEmailId and CorporateMobileNumber
 * values with asterisks of the same length.
 */
using System.Data;
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using Newtonsoft.Json.Linq;
using static LordeFen.Web.Pages.Pages.Administration.JSONImported.IndexModel;

namespace LordeFen.Web.Pages.Pages.Administration.JSONImported
{
    public class CommonJSONImportedMaster
    {
        /// <summary>
        /// Connection-string options injected through the constructor; every clConn instance is
        /// built from this value.
        /// </summary>
        public IOptions<ConnectionStrings> strConnectionString;
        public CommonJSONImportedMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read of this property constructs a new clConn, so the getDataSetAsync call and each
        /// GetSqlParam call inside one method are made on separate instances.
        /// </summary>
        public clConn clConn { get { return new clConn(strConnectionString); } }

        /// <summary>
        /// Calls prc_GetJSON, then masks and shortens the JSON text in column 1 of the first table
        /// in place. If fromDate or ToDate is null, the .ToString() call throws, the outer catch
        /// logs it, and an empty DataSet is returned.
        /// </summary>
        public async Task<DataSet> GetImportedJSONList(string? fromDate, string? ToDate, string? EmployeeCode)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConn.getDataSetAsync("prc_GetJSON", CommandType.StoredProcedure, new SqlParameter[] {
                clConn.GetSqlParam("@rEmployeeCode",SqlDbType.NVarChar,EmployeeCode),
                clConn.GetSqlParam("@rFromDate",SqlDbType.VarChar,fromDate.ToString()),
                clConn.GetSqlParam("@rToDate",SqlDbType.VarChar,ToDate.ToString()),
                });
                // A result with no tables is returned unchanged.
                if (ds.Tables.Count > 0)
                {
                    DataTable dataTable = ds.Tables[0];

                    foreach (DataRow row in dataTable.Rows)
                    {
                        // Column index 1 is read as the JSON text; a DBNull value gives an empty
                        // string and the row is skipped.
                        string jsonData = row[1].ToString();
                        if (!string.IsNullOrWhiteSpace(jsonData))
                        {
                            // The inner try keeps one bad row from stopping the loop. A failure in
                            // one row is logged, that row keeps its original text, and the
                            // remaining rows are still processed.
                            try
                            {
                                // Throws if the text is not a JSON array. The foreach cast also
                                // throws if an element is not an object; both land in the inner
                                // catch.
                                JArray jsonArray = JArray.Parse(jsonData);

                                foreach (JObject item in jsonArray)
                                {
                                    // Mask CorporateEmailId
                                    if (item["CorporateEmailId"] != null)
                                    {
                                        string emailId = item["CorporateEmailId"].ToString();
                                        string maskedEmail = new string('*', emailId.Length);
                                        item["CorporateEmailId"] = maskedEmail;
                                    }

                                    // Mask CorporateMobileNumber
                                    if (item["CorporateMobileNumber"] != null)
                                    {
                                        string mobileNumber = item["CorporateMobileNumber"].ToString();
                                        // Any non-empty value is masked, whatever its format; the
                                        // mask keeps the original length.
                                        if (!string.IsNullOrEmpty(mobileNumber))
                                        {
                                            string maskedMobile = new string('*', mobileNumber.Length);
                                            item["CorporateMobileNumber"] = maskedMobile;
                                        }
                                    }
                                }

                                // JArray.ToString() writes indented JSON, so line breaks and
                                // spaces count toward the 1000-character limit below.
                                jsonData = jsonArray.ToString();
                                if (jsonData.Length > 1000)
                                {
                                    // Keeps the first 1000 characters, e.g. a 1500-character text
                                    // becomes its first 1000 characters. The stored value may then
                                    // be cut partway through and no longer parse as JSON.
                                    jsonData = jsonData.Substring(0, 1000);
                                }
                                // Replace the original JSON string with the masked data
                                row[1] = jsonData;
                            }
                            catch (Exception ex)
                            {
                                Log.Error(ex, "Error processing JSON data: " + ex.Message);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Covers the database call and anything outside the per-row try; ds is still the
                // empty DataSet if the call itself failed.
                Log.Error(ex, "Error fetching data: " + ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Returns the missing-employee list for the current organisation. The OrgId is passed as a
        /// string for an Int parameter, and null dates fail the same way as in GetImportedJSONList.
        /// </summary>
        public async Task<DataSet> GetMissingEmployeeListFile(string? fromDate, string? ToDate,string? EmployeeCode)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConn.getDataSetAsync("sCommon.pSapMissingEmployeeGet", CommandType.StoredProcedure, new SqlParameter[] {
                clConn.GetSqlParam("@rOrgid",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                clConn.GetSqlParam("@rEmployeeCode",SqlDbType.NVarChar,EmployeeCode),
                clConn.GetSqlParam("@rFromDate",SqlDbType.VarChar,fromDate.ToString()),
                clConn.GetSqlParam("@rToDate",SqlDbType.VarChar,ToDate.ToString()),
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return ds;
        }

        /// <summary>
        /// Asks sCommon.pSapMissingEmployeeDetailGet for employee-wise detail. The flag is sent as
        /// the string "True" from Convert.ToString(true). No date range is sent.
        /// </summary>
        public async Task<DataSet> GetImportDetail(string? EmployeeCode)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConn.getDataSetAsync("sCommon.pSapMissingEmployeeDetailGet", CommandType.StoredProcedure, new SqlParameter[] {
                clConn.GetSqlParam("@rOrgid",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                clConn.GetSqlParam("@rEmployeeCode",SqlDbType.NVarChar,EmployeeCode), 
                clConn.GetSqlParam("@rIsEmployeewiseDetail",SqlDbType.Bit,Convert.ToString(true)),
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return ds;
        }

        /// <summary>
        /// Calls the same procedure as GetImportDetail, with a date range instead of the
        /// employee-wise flag, and maps rows to MissingDetailCls. On any failure it returns an
        /// empty list, never null.
        /// </summary>
        public async Task<List<MissingDetailCls>> GetMissingEmployeeDetailList(string? fromDate, string? ToDate,string? EmployeeCode)
        {
            List<MissingDetailCls> resultList = new List<MissingDetailCls>();
            try
            {
                IEnumerable<MissingDetailCls> resultRecords = await clConn.ExecuteSQLAsync<MissingDetailCls>("sCommon.pSapMissingEmployeeDetailGet", CommandType.StoredProcedure, new SqlParameter[] {
                clConn.GetSqlParam("@rOrgid",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                clConn.GetSqlParam("@rEmployeeCode",SqlDbType.NVarChar,EmployeeCode),
                clConn.GetSqlParam("@rFromDate",SqlDbType.VarChar,fromDate.ToString()),
                clConn.GetSqlParam("@rToDate",SqlDbType.VarChar,ToDate.ToString()),
                });
                // Materialises the results inside the try, so errors during enumeration are logged
                // here too.
                resultList = resultRecords.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return resultList;
        }

        /// <summary>
        /// Synchronous read of request data for the current organisation. No CommandType is passed,
        /// and both nullable dates go through Common.ConvertDateToString before being sent as Date
        /// parameters.
        /// </summary>
        public DataSet GetBulkDataFromLordeFenFile(DateTime? fromDate,DateTime? ToDate)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = clConn.getDataSet("sCommon.pSapRequestGet", new SqlParameter[] {
                clConn.GetSqlParam("@rFromDate", SqlDbType.Date, LordeFen.Core.Common.Common.ConvertDateToString(fromDate)),
                clConn.GetSqlParam("@rToDate", SqlDbType.Date, LordeFen.Core.Common.Common.ConvertDateToString(ToDate)),
                clConn.GetSqlParam("@rOrgid",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()) });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return ds;
        }

        /// <summary>
        /// Synchronous lookup of one employee's master data by code; an error yields an empty
        /// DataSet.
        /// </summary>
        public DataSet GetJSONDataFromLordeFenFile(string empcode)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = clConn.getDataSet("sHrm.pEmployeeMasterGetForSAP", new SqlParameter[] {
                clConn.GetSqlParam("@rempcode",SqlDbType.NVarChar,empcode)});
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return ds;
        }

        /// <summary>
        /// Loads the stored JSON for one import row by Id and returns it masked, without the
        /// 1000-character cut used in GetImportedJSONList.
        /// </summary>
        public async Task<string> GetJSONDataById(int id)
        {
            string jsonData = string.Empty;

            try
            {
                string query = "select XMLString from [sHrm].[tWebApiImportEmployee] where Id = @rId"; // Query to get JSON data by ID

                // FirstOrDefault yields null when no row matches; that null skips processing and
                // is what the method returns.
                jsonData = (await clConn.ExecuteSQLAsync<string>(query, CommandType.Text, new SqlParameter[]
                {
                 clConn.GetSqlParam("@rId", SqlDbType.Int, id)
                })).FirstOrDefault();


                if (!string.IsNullOrEmpty(jsonData))
                {
                    // If parsing or the JObject cast fails, jsonData keeps the text exactly as
                    // read from the table and that text is returned.
                    try
                    {
                        // Parse the JSON
                        JArray jsonArray = JArray.Parse(jsonData);
                        foreach (JObject item in jsonArray)
                        {
                            // Only when the current user's OrgId equals 3001 is Location
                            // overwritten with SubLocation, before masking. Items without
                            // SubLocation keep their Location.
                            if (SecuritySession.UserProfile.OrgId == 3001)
                            {
                                if (item["SubLocation"] != null)
                                {
                                    string subLocation = item["SubLocation"].ToString();
                                    item["Location"] = subLocation;
                                }
                            }

                            // Mask CorporateEmailId
                            if (item["CorporateEmailId"] != null)
                            {
                                string emailId = item["CorporateEmailId"].ToString();
                                string maskedEmail = new string('*', emailId.Length);
                                item["CorporateEmailId"] = maskedEmail;
                            }

                            // Mask CorporateMobileNumber
                            if (item["CorporateMobileNumber"] != null)
                            {
                                string mobileNumber = item["CorporateMobileNumber"].ToString();
                                if (!string.IsNullOrEmpty(mobileNumber))
                                {
                                    string maskedMobile = new string('*', mobileNumber.Length);
                                    item["CorporateMobileNumber"] = maskedMobile;
                                }
                            }
                        }
                        // Re-serialises the modified array as indented JSON, replacing the text
                        // read from the table.
                        jsonData = jsonArray.ToString();
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, "Error processing JSON data: " + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return jsonData;

        }

    }
}
