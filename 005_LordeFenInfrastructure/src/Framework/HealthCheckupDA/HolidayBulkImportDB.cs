/*
 * Validates a spreadsheet of holidays and imports it for the current user's organisation, and also
 * offers a few small lookup queries. ImportClickValidate takes the sheet as the first table of a
 * DataSet and loads the location master. It checks every row, rewrites dates, resolves each
 * location to its id and stamps audit columns. Only when no row fails does it hand the sheet to
 * ImportHolidayDetails, which turns the rows into an XML string for a stored procedure. Every
 * query takes its org and user ids from SecuritySession.UserProfile. Errors are logged with
 * Serilog and swallowed, so callers get an empty DataSet or a result code instead of an exception.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.HealthCheckupDA;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Data;
using System.Security;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Framework.HealthCheckupDA
{
    public class HolidayBulkImportDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration _Configuration;
        private readonly IOptions<AppSettings> appSettingsProperties;
        public readonly IHttpContextAccessor _context;
        public HolidayBulkImportDB(IOptions<ConnectionStrings> strConnectionString, IHttpContextAccessor context, IConfiguration configuration,
                        IOptions<AppSettings> _appSettingsProperties)
        {
            this.strConnectionString = strConnectionString;
            _Configuration = configuration;
            _context = context;
            appSettingsProperties = _appSettingsProperties;
        }
        /// <summary>
        /// Expression-bodied property, so each access builds a new clConn from the connection
        /// strings; a method that uses it twice, such as the query plus its parameter, works with
        /// two separate instances.
        /// </summary>
        clConn clConnObj => new clConn(strConnectionString);

        /// <summary>
        /// Also rebuilt on every access, passing the same injected options, accessor and
        /// configuration through.
        /// </summary>
        public ProviderSetupWiseDB _CommonProviderDB => new ProviderSetupWiseDB(strConnectionString, appSettingsProperties, _context, _Configuration);

        /// <summary>
        /// Reads the running counter kept for the provider master table of the current org. If the
        /// stored value is null the query returns 0, but if the org has no counter row the table
        /// comes back empty. On any error the DataSet is empty.
        /// </summary>
        public async Task<DataSet> GetMaxIdForProvider()
        {
            DataSet resultDs = new DataSet();
            try
            {
                string strQuery = "select isnull(CurrentNumber,0) as 'CurrentNumber' from sCommon.tTableRowId where OrgId=@rOrgId and TableTitle='sSupport.tProviderMaster'";
                resultDs = await clConnObj.getDataSetAsync(strQuery, CommandType.Text, new SqlParameter[]
                {
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString())
                });
            }
            catch (Exception exe)
            {
                Log.Error(exe, exe.Message);
            }
            return resultDs;
        }
        /// <summary>
        /// Returns at most one setup group id for the current org, from groups with MainTypeId 1
        /// whose IsProviderHealthCheckup flag is set (a null flag counts as not set). If several
        /// match, TOP 1 without ORDER BY leaves the choice to the server.
        /// </summary>
        public async Task<DataSet> GetActiveSetupGroupId()
        {
            DataSet resultDs = new DataSet();
            try
            {
                string strQuery = "select Top 1 Id from [sExamination].[tSetupGroupMaster] where MainTypeId = 1 and OrgId = @rOrgId and Isnull(IsProviderHealthCheckup,0)=1";
                resultDs = await clConnObj.getDataSetAsync(strQuery, CommandType.Text, new SqlParameter[]
                {
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString())
              });
            }
            catch (Exception exe)
            {
                Log.Error(exe, exe.Message);
            }
            return resultDs;
        }
        /// <summary>
        /// Lists the expected sheet column names for the holiday import, in ColumnIndex order, so a
        /// caller can check or map sheet headers against them.
        /// </summary>
        public async Task<DataSet> GetImportField()
        {
            DataSet resultDs = new DataSet();
            try
            {
                string strQuery = "select FieldName from [sCommon].[tImportFieldMaster] where FunctionalityName=@rFunctionalityName order by ColumnIndex";
                resultDs = await clConnObj.getDataSetAsync(strQuery, CommandType.Text, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rFunctionalityName",SqlDbType.NVarChar, "HolidayBulkImport")
                });
            }
            catch (Exception exe)
            {
                Log.Error(exe, exe.Message);
            }
            return resultDs;
        }
        /// <summary>
        /// Result codes are written to the first row's Result column: -1 means at least one row
        /// failed validation, -2 means the sheet had no rows and -3 means an exception was caught.
        /// On success the DataSet returned is the one the stored procedure produced, not the sheet.
        /// </summary>
        public async Task<DataSet> ImportClickValidate(DataSet dtExcelData, IOptions<ConnectionStrings> ConnectionString)
        {
            string Validate = "";
            try
            {
                string strQuery = "select Id,Title from sCommon.tLocationMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId ";
                strQuery += " select Id,TypeName as Title from sSupport.tCalenderEventTypeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";
                strQuery += " select LM.Title as Location, CETM.Code as OffTypeCode, EndDate as Holiday from sSupport.tCalenderEventMaster CEM Inner Join sSupport.tCalenderEventAssignmentDetails CEAD ON CEAD.CalenderEventMasterId = CEM.Id Inner Join sSupport.tCalenderEventTypeMaster CETM ON CETM.Id = CEM.CalenderEventTypeId Inner Join sCommon.tLocationMaster LM ON LM.Id = CEAD.SourceId Where CEAD.SourceTypeId = 1015 and CEM.IsObsolete = @rIsObsolete and CEM.OrgId = @rOrgId ";
                // The three SELECTs run as one batch, so they come back as three tables in
                // statement order. @rIsObsolete is false, which keeps only rows that are not
                // obsolete.
                DataSet resultDs = await clConnObj.getDataSetAsync(strQuery, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) });

                DataTable LocationMasterDT = resultDs.Tables[0];
                DataTable OffTypeMasterDT = resultDs.Tables[1];
                DataTable HolidayListDT = resultDs.Tables[2];

                // These columns are added to the caller's DataSet itself, so calling this twice on
                // the same DataSet would fail on duplicate column names.
                dtExcelData.Tables[0].Columns.Add("LocationId", typeof(int));
                dtExcelData.Tables[0].Columns.Add("offTypeId", typeof(int));

                dtExcelData.Tables[0].Columns.Add("CreatedUserId", typeof(Int64));
                dtExcelData.Tables[0].Columns.Add("CreatedDateTime", typeof(DateTime));
                dtExcelData.Tables[0].Columns.Add("UpdatedUserId", typeof(Int64));
                dtExcelData.Tables[0].Columns.Add("UpdatedDateTime", typeof(DateTime));
                dtExcelData.Tables[0].Columns.Add("IsObsolete", typeof(bool));
                dtExcelData.Tables[0].Columns.Add("OrgId", typeof(int));
                dtExcelData.Tables[0].Columns.Add("Result", typeof(int));
                dtExcelData.Tables[0].Columns.Add("ResultMessage");
                dtExcelData.Tables[0].Columns.Add("ValidateGridmsg");
                // Becomes -1 as soon as any row fails, but the loop keeps going so that every row
                // gets its own messages before anything is returned.
                int Flag = 1;

                if (dtExcelData.Tables[0].Rows.Count > 0)
                {
                    // Incremented before each row is checked, so the first data row is reported as
                    // Line No 2, the second as 3, and so on.
                    int liNo = 1;
                    for (int i = 0; i <= dtExcelData.Tables[0].Rows.Count - 1; i++)
                    {
                        liNo += 1;

                        // A DBNull cell turns into an empty string here, so a missing cell is
                        // treated as blank.
                        if (dtExcelData.Tables[0].Rows[i]["Holiday"].ToString() != "" && dtExcelData.Tables[0].Rows[i]["Holiday"].ToString().Length > 0)
                        {

                            // Only day/month/four-digit-year with slashes is accepted. With
                            // DateTimeStyles.None, surrounding spaces make parsing fail. A valid
                            // value is rewritten in place as year-month-day text, so 05/03/YYYY
                            // becomes YYYY-03-05 before it goes into the XML.
                            if (DateTime.TryParseExact(dtExcelData.Tables[0].Rows[i]["Holiday"].ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime holidayDate))
                            {
                                dtExcelData.Tables[0].Rows[i]["Holiday"] = holidayDate.ToString("yyyy-MM-dd");
                            }
                            else
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "</br> Line No  " + liNo.ToString() + " Holiday is not in correct format.";
                                }
                                else
                                {
                                    Validate = " Line No  " + liNo.ToString() + " Holiday is not in correct format.";
                                }
                            }

                        }
                        else
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "</br> Line No  " + liNo.ToString() + " Holiday  Cannot be blank.";
                            }
                            else
                            {
                                Validate = " Line No  " + liNo.ToString() + " Holiday Cannot be blank.";
                            }
                        }

                        // Reports a description only when it is empty. Whitespace-only text passes
                        // this check.
                        if (dtExcelData.Tables[0].Rows[i]["HolidayDescription"].ToString() == "" && dtExcelData.Tables[0].Rows[i]["HolidayDescription"].ToString().Length == 0)
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "</br> Line No  " + liNo.ToString() + " Holiday Description Cannot be blank.";
                            }
                            else
                            {
                                Validate = " Line No  " + liNo.ToString() + " Holiday Description Cannot be blank.";
                            }
                        }

                        if (dtExcelData.Tables[0].Rows[i]["Location"].ToString() != "" && dtExcelData.Tables[0].Rows[i]["Location"].ToString().Length > 0)
                        {
                            string findTitle = "";
                            // Single quotes are doubled so that the name can sit inside the
                            // DataTable.Select filter literal. The name is also decoded from its
                            // token form so it matches the stored title.
                            DataRow[] findLocationRows = LocationMasterDT.Select("Title = '" + ReplaceReverseSpecialChar(dtExcelData.Tables[0].Rows[i]["Location"].ToString().Trim().Replace("'", "''")) + "'");
                            try
                            {
                                // If no location matches, indexing [0] throws and the catch leaves
                                // findTitle empty, so the comparison below fails and the row
                                // reports that the location cannot be found.
                                findTitle = LocationMasterDT.Select("Title = '" + ReplaceReverseSpecialChar(dtExcelData.Tables[0].Rows[i]["Location"].ToString().Trim().Replace("'", "''") + "'"))[0].ItemArray[1].ToString();
                            }
                            catch
                            {
                                findTitle = "";
                            }

                            // Comparing in upper case makes the match case-insensitive. The id is
                            // taken from the row that the first Select found.
                            if (findTitle.ToUpper() == ReplaceReverseSpecialChar(dtExcelData.Tables[0].Rows[i]["Location"].ToString().Trim()).ToUpper())
                            {
                                dtExcelData.Tables[0].Rows[i]["LocationId"] = int.Parse(findLocationRows[0].ItemArray[0].ToString());
                                dtExcelData.Tables[0].Rows[i]["Location"] = dtExcelData.Tables[0].Rows[i]["Location"].ToString();
                            }
                            else
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "</br> Line No  " + liNo.ToString() + " " + dtExcelData.Tables[0].Rows[i]["Location"].ToString() + " Location  Cannot be Found.";
                                }
                                else
                                {
                                    Validate = " Line No  " + liNo.ToString() + " " + dtExcelData.Tables[0].Rows[i]["Location"].ToString() + " Location  Cannot be Found.";
                                }
                            }
                        }
                        else
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "</br> Line No  " + liNo.ToString() + " Location  Cannot be blank.";
                            }
                            else
                            {
                                Validate = " Line No  " + liNo.ToString() + " Location Cannot be blank.";
                            }
                        }

                        if (dtExcelData.Tables[0].Rows[i]["Active"].ToString() != "" && dtExcelData.Tables[0].Rows[i]["Active"].ToString().Length > 0)
                        {
                            // After trimming and decoding, only the exact text 1 or 0 is accepted;
                            // values such as true or 01 are rejected.
                            string active = ReplaceReverseSpecialChar(dtExcelData.Tables[0].Rows[i]["Active"].ToString().Trim());
                            if (active != "1" && active != "0")
                            {
                                Validate += "<br> Line No " + liNo.ToString() + " Please enter a valid Active value ('1' or '0').<br>";
                            }
                        }
                        else
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "</br> Line No  " + liNo.ToString() + " Active Cannot be blank.";
                            }
                            else
                            {
                                Validate = " Line No  " + liNo.ToString() + " Active Cannot be blank.";
                            }
                        }

                        // Audit values are stamped on every row, including rows that failed.
                        // CreatedDateTime and UpdatedDateTime use DateTime.Today, so they hold
                        // midnight of the current day with no time part.
                        dtExcelData.Tables[0].Rows[i]["CreatedUserId"] = SecuritySession.UserProfile.UserId.ToString();
                        dtExcelData.Tables[0].Rows[i]["CreatedDateTime"] = DateTime.Today;
                        dtExcelData.Tables[0].Rows[i]["UpdatedUserId"] = SecuritySession.UserProfile.UserId.ToString();
                        dtExcelData.Tables[0].Rows[i]["UpdatedDateTime"] = DateTime.Today;
                        dtExcelData.Tables[0].Rows[i]["IsObsolete"] = false;
                        dtExcelData.Tables[0].Rows[i]["OrgId"] = SecuritySession.UserProfile.OrgId;

                        // Validate holds only this row's messages. The row keeps them in
                        // ValidateGridmsg, and clearing Validate stops them from leaking into the
                        // next row.
                        if (Validate != "")
                        {
                            dtExcelData.Tables[0].Rows[i]["ValidateGridmsg"] = Validate;
                            dtExcelData.Tables[0].Rows[0]["Result"] = -1;
                            Validate = "";
                            Flag = -1;
                        }
                    }
                    if (Flag == -1)
                    {
                        return dtExcelData;
                    }

                    // Reached only when every row passed, so every row has a parsed date and a
                    // resolved LocationId when the XML is built.
                    return await ImportHolidayDetails(dtExcelData);
                }

                // An empty sheet has no row to carry the result code, so a blank row is added
                // first to hold -2 and its message.
                dtExcelData.Tables[0].Rows.Add(dtExcelData.Tables[0].NewRow());
                dtExcelData.Tables[0].Rows[0]["Result"] = -2;
                dtExcelData.Tables[0].Rows[0]["ResultMessage"] = "No Record Found";
                return dtExcelData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only through the catch above, because every path inside the try returns.
            dtExcelData.Tables[0].Rows[0]["Result"] = -3;
            dtExcelData.Tables[0].Rows[0]["ResultMessage"] = "Some Error Occured";
            return dtExcelData;
        }
        /// <summary>
        /// Builds one XML element per sheet row. For example, a row with LocationId 12 and Active 1
        /// becomes a HolidayData element with Holiday, HolidayDescription, LocationId='12' and
        /// Active='1' attributes. The whole string goes to the stored procedure together with the
        /// org and user ids. If that fails, the error is logged and an empty DataSet is returned.
        /// </summary>
        public async Task<DataSet> ImportHolidayDetails(DataSet dtExcelData)
        {
            DataSet resultDs = new DataSet();
            try
            {
                StringBuilder HolidaysXmlString = new StringBuilder();
                HolidaysXmlString.Append("<HolidayDatas>");

                foreach (DataRow dr in dtExcelData.Tables[0].Rows)
                {
                    HolidaysXmlString.Append("<HolidayData");

                    HolidaysXmlString.Append(" Holiday='" + dr["Holiday"].ToString() + "'");
                    // Only the description goes through SecurityElement.Escape, which escapes
                    // quotes, ampersands and angle brackets so that free text cannot break the
                    // single-quoted attribute. The other values are appended unescaped.
                    HolidaysXmlString.Append(" HolidayDescription='" + SecurityElement.Escape(dr["HolidayDescription"].ToString()) + "'");
                    HolidaysXmlString.Append(" LocationId='" + dr["LocationId"].ToString() + "'");
                    HolidaysXmlString.Append(" Active='" + dr["Active"].ToString() + "'");

                    HolidaysXmlString.Append(" />");

                }
                HolidaysXmlString.Append("</HolidayDatas>");
                string strQuery = "[sSupport].[pHolidayBulkImportCalendar]";
                resultDs = await clConnObj.getDataSetAsync(strQuery, CommandType.StoredProcedure, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                        clConnObj.GetSqlParam("@rHolidaysXML",SqlDbType.NVarChar, HolidaysXmlString.ToString()),
                    });
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return resultDs;
        }
        /// <summary>
        /// Turns the tokens used for special characters back into literal characters by running
        /// Replace calls one after another, so each rule sees the output of the rules before it.
        /// Text without any of these tokens comes back unchanged.
        /// </summary>
        private string ReplaceReverseSpecialChar(string str)
        {
            // The order of replacements matters. "&amp;" must be handled before the bare "amp;"
            // removal, otherwise "&amp;" would be left as a lone "&" by the wrong rule. Likewise,
            // the "&#39;" form must run before the "#39;" form.
            str = str.Replace("&amp;", "&");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");
            str = str.Replace("&39;", "`");
            // Any amp; still left after the full-entity rule above is deleted outright, not turned
            // into an ampersand.
            str = str.Replace("amp;", "");
            str = str.Replace("&#176;", "°");
            str = str.Replace("&#39;", "`");
            str = str.Replace("#amp;", "&");
            str = str.Replace("#gt;", ">");
            str = str.Replace("#quot;", "\"");
            str = str.Replace("#lt;", "<");
            // This rule yields two backquote characters, while the &#39; rule above yields one; it
            // only sees #39; tokens that the earlier rule did not consume.
            str = str.Replace("#39;", "``");
            // The numbered tokens from here on each map to one character, an empty string or a
            // doubled quote, as written. These are fixed one-way mappings, so changing a target
            // changes how names in the sheet match the master titles.
            str = str.Replace("#40;", "{");
            str = str.Replace("#41;", "}");
            str = str.Replace("#43;", ",");
            str = str.Replace("#45;", "^");
            str = str.Replace("#46;", "%");
            str = str.Replace("#47;", "!");
            str = str.Replace("#48;", "@");
            str = str.Replace("#49;", "#");
            str = str.Replace("#50;", "$");
            str = str.Replace("#51;", ")");
            str = str.Replace("#52;", "(");
            str = str.Replace("#53;", "?");
            str = str.Replace("#54;", "\"");
            str = str.Replace("#55;", "/");
            str = str.Replace("#56;", "");
            str = str.Replace("#57;", "\"\"");
            str = str.Replace("&#160;", "");
            return str;
        }
    }
}
