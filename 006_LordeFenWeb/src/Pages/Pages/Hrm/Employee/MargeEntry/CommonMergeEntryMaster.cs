/*
 * Serves the merge-entry screen from the MergeEntryMaster table: it lists the distinct groups, the
 * names within a group, and the id/Title rows of the table configured for a name, then reassigns
 * references from a Group A id (or several ids) to a Group B id in every table and column
 * configured for that name. The update is followed by an audit log entry. Each method catches its
 * own exceptions, logs them through Serilog and returns an empty list or an error result instead
 * of throwing. No state is shared beyond the connection options, and the methods need no
 * particular call order.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.MargeEntry
{
    public class CommonMergeEntryMaster
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CommonMergeEntryMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;

        }

        /// <summary>
        /// Each read of this property builds a new clConn from the stored options, so every call
        /// below, including the GetSqlParam calls, works on a fresh instance.
        /// </summary>
        public clConn clConn
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public async Task<List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>> GetTypeList()
        {
            List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> typeList = new List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>();
            try
            {
                // Value and Text both come from the Group column, so the posted value is the group
                // name itself.
                string sql = "Select Distinct [Group] as Value,[Group] as Text from  MergeEntryMaster order by [Group]";
                typeList = (await clConn.ExecuteSQLAsync<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>(sql, CommandType.Text, null)).ToList();
            }
            catch (Exception ex)
            {
                // On failure the empty list created above is returned, which gives an empty
                // dropdown.
                Log.Error(ex, ex.Message);
            }
            return typeList;
        }

        public async Task<List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>> GetParameterList(string Type)
        {
            List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> parameterList = new List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>();
            try
            {
                string sql = Resources.SPQueries.sGetParameterList;
                // A null Type throws inside the try, so the result is an empty list.
                parameterList = (await clConn.ExecuteSQLAsync<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>(sql, CommandType.Text, new[] { clConn.GetSqlParam("@rName", SqlDbType.VarChar, 100, Type.ToString()) })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return parameterList;
        }
        public async Task<List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>> GetGroupAandBList(string parameter)
        {
            List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> groupAandBList = new List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>();
            try
            {
                // Only the first matching row's TableName is used here; FiledName is not read.
                string sql = "select FiledName,TableName from MergeEntryMaster where Name=@rName";
                var ds = await clConn.getDataSetAsync(sql, CommandType.Text, new[] {
                            clConn.GetSqlParam("@rName", SqlDbType.VarChar, 100, parameter.ToString())});
                string sqlgroupABXP = string.Empty;
                DataTable dtIdentifiers = ds.Tables[0];
                // When no row matches the name, the method returns an empty list and runs no
                // second query.
                if (dtIdentifiers.Rows.Count > 0)
                {
                    // These two names list every row of their table; every other name is limited
                    // to the user's OrgId and to rows with IsObsolete=0. For example, "Process
                    // Type" with table T gives "select id as Value,Title as Text from T order by
                    // Title".
                    if(parameter == "Medical Coverage" || parameter == "Process Type")
                    {
                        sqlgroupABXP = "select id as Value,Title as Text from " + dtIdentifiers.Rows[0][1]?.ToString() + " order by Title"; ;
                    } else
                    {
                        sqlgroupABXP = "select id as Value,Title as Text from " + dtIdentifiers.Rows[0][1]?.ToString() + " where OrgId=" + SecuritySession.UserProfile.OrgId + " and IsObsolete=0 order by Title"; ;
                    }
                    

                    groupAandBList = (await clConn.ExecuteSQLAsync<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>(sqlgroupABXP, CommandType.Text, null)).ToList();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return groupAandBList;
        }

        public async Task<Dictionary<string, string>> UpdateGroupAandBMergeEntry(string parameterId,string groupAId,string groupBId, string[] MergeEntryGroupAMultipleId,string EntryType)
        {
            try
            {
                // Every returned row is used: column 0 is the column to change and column 1 is the
                // table to update, so one name can rewrite several tables.
                string sql = "select FiledName,UpdateTableName from MergeEntryMaster where Name=@rName";
                var ds = await clConn.getDataSetAsync(sql, CommandType.Text, new[] {
                            clConn.GetSqlParam("@rName", SqlDbType.VarChar, 100, parameterId.ToString())});
                var dt = ds.Tables[0];
                // An EntryType other than "Merge" or "Bulk" runs no update but still writes the
                // audit entry and reports success.
                if (EntryType == "Merge")
                {
                    for (int i = 0; i <= dt.Rows.Count - 1; i++)
                    {
                        string sqlmergeNext = string.Empty;
                        // Rows for this one table hold ids inside text, so the id is replaced
                        // within the text and rows are matched by LIKE on the id followed by a
                        // space. For example, A "12" and B "30" turn "5 12 7" into "5 30 7", while
                        // other tables need an exact match and get the whole value set to B.
                        if (dt.Rows[i][1].ToString() != "sSupport.tHealthCounselling")
                        {
                            sqlmergeNext = " Update " + dt.Rows[i][1]?.ToString()  + "  set    " + dt.Rows[i][0]?.ToString() + "=@groupBId  where  " + dt.Rows[i][0]?.ToString() + "=@groupAId ";
                        }
                        else
                        {
                            sqlmergeNext = " Update " + dt.Rows[i][1]?.ToString() + "  set    " + dt.Rows[i][0]?.ToString() + "= Replace(" + dt.Rows[i][0]?.ToString() + ",@groupAId,@groupBId )  where  " + dt.Rows[i][0]?.ToString() + " like '%' + @groupAId + ' %' ";
                        }
                        // The UPDATE statements run one at a time in row order. An exception stops
                        // the loop, skips the audit entry and returns the error result.
                        var dsmergeNext = await clConn.getDataSetAsync(sqlmergeNext, CommandType.Text, new[] {
                            clConn.GetSqlParam("@groupAId", SqlDbType.VarChar, 100, groupAId),
                            clConn.GetSqlParam("@groupBId", SqlDbType.VarChar, 100, groupBId)});
                    }
                }
                else if (EntryType == "Bulk")
                {
                    // Each posted id takes the place of groupAId, giving ids × configured rows
                    // statements. For example, ids ["4","9"] with two rows run four updates. A
                    // null array throws and returns the error result, and an empty array updates
                    // nothing but still reports success.
                    for (int m = 0; m <= MergeEntryGroupAMultipleId.Length - 1; m++)
                    {
                        
                        for (int i = 0; i <= dt.Rows.Count - 1; i++)
                        {
                            string sqlBulk = string.Empty;
                            if (dt.Rows[i][1].ToString() != "sSupport.tHealthCounselling")
                            {
                                sqlBulk = " Update " + dt.Rows[i][1]?.ToString() + "  set    " + dt.Rows[i][0]?.ToString() + "=@groupBId  where  " + dt.Rows[i][0]?.ToString() + "=@entryId ";
                            }
                            else
                            {
                                sqlBulk = " Update " + dt.Rows[i][1]?.ToString() + "  set    " + dt.Rows[i][0]?.ToString() + "= Replace(" + dt.Rows[i][0]?.ToString() + ",@entryId,@groupBId )  where  " + dt.Rows[i][0]?.ToString() + " like '%' + @entryId + ' %' ";
                            }
                            var dsBulk = await clConn.getDataSetAsync(sqlBulk, CommandType.Text, new[] {
                                clConn.GetSqlParam("@groupAId", SqlDbType.VarChar, 100, groupAId ?? string.Empty),
                                clConn.GetSqlParam("@groupBId", SqlDbType.VarChar, 100, groupBId),
                                clConn.GetSqlParam("@entryId", SqlDbType.VarChar, 100, MergeEntryGroupAMultipleId[m])});
                        }
                    }
                }
                    
                // The audit entry is written only after every update has run, and records "A-B". A
                // null groupAId concatenates as empty, so the entry becomes "-30" when B is "30".
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)Core.Framework.BaseFrameworkBE.BaseframeworkScreenId.Configuration.Configuration, "Update", 0, groupAId + "-" + groupBId, 3, 2023, false, false, null);
                // "1" is the code that OnPost turns into a success message.
                return new Dictionary<string, string>() {
                            { "Id", "1" },
                            { "TempData", "Updated Successfully"},
                        };
                 
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // "2" is the code that OnPost shows as an error message.
                return new Dictionary<string, string>() {
                            { "Id", "2" },
                            { "TempData", "Error on Updating data"},
                        };
                
            }
        }
    }
}
