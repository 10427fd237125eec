/*
 * Wraps the database work for item sub groups. GetItemSubGroup runs sIp.pItemSubGroupMasterGet to
 * search, or to fetch a single record by id. CreateOrUpdateItemSubGroupMaster strips a leading
 * formula symbol from the code and name, runs sIp.pItemSubGroupMasterUpdate, writes an audit entry
 * on success, and turns the numeric result into a dictionary holding an Id of "1" or "2" and a
 * message. LoadGenderDropDownList reads the active main groups for the page dropdowns. Every query
 * is scoped to the signed-in user's organisation through SecuritySession.UserProfile.OrgId.
 */
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Serilog;
using System.Data;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.ItemSubGroupMaster
{
    public class ItemSubGroupMasterCommon
    {
        // SQL Statement
        private const string _CreateOrUpdateItemSubGroup = "sIp.pItemSubGroupMasterUpdate";
        /// <summary>
        /// Both names are stored procedures, run with CommandType.StoredProcedure.
        /// </summary>
        private const string _GetItemSubGroup = "sIp.pItemSubGroupMasterGet";

        /// <summary>
        /// Connection options supplied by the page that creates this helper.
        /// </summary>
        readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        public ItemSubGroupMasterCommon(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }

        clConn clConnObj
        {
            // Each access builds a new clConn from the stored options.
            get { return new clConn(strConnectionString); }
        }

        // Method to retrieve item sub group details based on various criteria
        public async Task<List<ItemSubGroup>> GetItemSubGroup(ItemSubGroup itemSubGroup)
        {
            // Starts empty, so a failed query returns an empty list rather than null.
            List<ItemSubGroup> itemSubGroups = new List<ItemSubGroup>();
            try
            {
                // Pairs the Title column with the Name property of ItemSubGroup for the mapping of
                // the rows below.
                Dictionary<string, string> customColumnMappings = new Dictionary<string, string>();
                customColumnMappings.Add("Title", "Name");
                clConnObj.customMapper<ItemSubGroup>(customColumnMappings);

                // The Index page calls this with Id 0 for a filtered list, and the Update page
                // calls it with a real Id to load one record. Null code or title are sent as empty
                // strings. A main group id of 0 or less goes out as an empty @rItemSubGroupId
                // rather than a number.
                IEnumerable<ItemSubGroup> entities = await clConnObj.ExecuteSQLAsync<ItemSubGroup>(
                _GetItemSubGroup,
                CommandType.StoredProcedure,
                new SqlParameter[] {
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, itemSubGroup.Id),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, itemSubGroup.Code ?? ""),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, itemSubGroup.Name ?? ""),
                        (Convert.ToInt32(itemSubGroup.ItemMainGroupId) > 0 ? clConnObj.GetSqlParam("@rItemSubGroupId", SqlDbType.NVarChar, itemSubGroup.ItemMainGroupId) : clConnObj.GetSqlParam("@rItemSubGroupId", SqlDbType.NVarChar, ""))
                });

                // The cast requires that the returned sequence is a List. Any other type throws
                // here, and the catch leaves the empty list as the result.
                itemSubGroups = (List<ItemSubGroup>)entities;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return itemSubGroups;
        }

        // Method to create or update an item sub group in masters
        public async Task<Dictionary<string, string>> CreateOrUpdateItemSubGroupMaster(ItemSubGroup itemSubGroup)
        {
            // Stays 0 when the input is null or the save throws, and that value leads to an error
            // reply below.
            Int32 Result = 0;
            try
            {

                // Substring(0, 1) needs at least one character, so an empty or null Code or Name
                // throws here. The exception is logged, Result stays 0, and the reply is "Error in
                // Creating Data" or "Error in Updating Data".
                if (itemSubGroup != null)
                {
                    // Formula character check
                    var firstCharCode = itemSubGroup.Code.Substring(0, 1);              
                    var firstCharName = itemSubGroup.Name.Substring(0, 1);
                    // A first character from this set is removed before saving; for example, Code
                    // "=SUM" becomes "SUM" and Name "+North" becomes "North".
                    string[] formulaSymbols = { "=", "+", "-", "@", "%", "|" };
                    bool containsSpecialCharCode = false;
                    bool containsSpecialCharName = false;

                    // Check for the existence of special characters
                    int i;
                    // Both first characters are compared with every symbol. Only one leading
                    // character is removed, so a code of "==A" is saved as "=A".
                    for (i = 0; i < formulaSymbols.Length; i++)
                    {
                        if (firstCharCode == formulaSymbols[i])
                        {
                            containsSpecialCharCode = true;
                        }
                        if (firstCharName == formulaSymbols[i])
                        {
                            containsSpecialCharName = true;
                        }
                    }

                    // Remove the special character at the first position
                    if (containsSpecialCharCode)
                    {
                        itemSubGroup.Code = itemSubGroup.Code.Remove(0, 1);
                    }
                    if (containsSpecialCharName)
                    {
                        itemSubGroup.Name = itemSubGroup.Name.Remove(0, 1);
                    }


                    // Runs the save procedure with the stripped values, the user's organisation
                    // and the user ids; the same procedure serves creation when Id is 0 and update
                    // otherwise.
                    DataSet ds = await clConnObj.getDataSetAsync(_CreateOrUpdateItemSubGroup, CommandType.StoredProcedure,
                                        new SqlParameter[] {
                                                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, itemSubGroup.Id),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                                                    clConnObj.GetSqlParam("@rItemMainGroupId", SqlDbType.NVarChar, itemSubGroup.ItemMainGroupId),
                                                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, itemSubGroup.Code),
                                                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, itemSubGroup.Name),
                                                    clConnObj.GetSqlParam("@rOrderIndex", SqlDbType.NVarChar, itemSubGroup.OrderIndex),
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, itemSubGroup.IsObsolete.ToString()),
                                                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, itemSubGroup.CreatedBy),
                                                    clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, itemSubGroup.UpdatedBy)
                            });
                    // The outcome code is the first column of the first row of the first result
                    // table.
                    Result = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // A positive Result with Id above 0 is a successful update. The branches below treat a
            // positive Result with Id 0 as a creation, -102 and -103 as duplicates, and anything
            // else as an error.
            if (Result > 0 && itemSubGroup.Id > 0)
            {
                // The audit entry is written only when the user has a session id, and it records
                // the stripped Code and Title.
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                                    (int)MaterialManagementScreenId.InventoryPlanning.ItemSubGroupMaster, "Update", itemSubGroup.Id,
                                                    "Id-" + itemSubGroup.Id.ToString() + " Code-" + itemSubGroup.Code + " Title-" + itemSubGroup.Name, 3, 2023);
                }
                return new Dictionary<string, string>
                {
                    {"Id","1"},
                    {"TempData","Updated Successfully"}
                };
            }
            else if (Result > 0 && itemSubGroup.Id == 0)
            {
                // This audit entry passes itemSubGroup.Id, which is still 0 on this path because
                // the new record's id is not read back.
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                                    (int)MaterialManagementScreenId.InventoryPlanning.ItemSubGroupMaster, "Create", itemSubGroup.Id,
                                                    " Code-" + itemSubGroup.Code + " Title-" + itemSubGroup.Name, 3, 2023);
                }
                return new Dictionary<string, string>
                {
                    {"Id","1"},
                    {"TempData","Created Successfully"}
                };
            }
            else if (Result == -102)
            {
                // -102 from the procedure means the code is already in use.
                return new Dictionary<string, string>
                {
                    {"Id","2"},
                    {"TempData","Code Already Exists"}
                };

            }
            else if (Result == -103)
            {
                // -103 from the procedure means the name is already in use.
                return new Dictionary<string, string>
                {
                    {"Id","2"},
                    {"TempData","Name Already Exists"}
                };

            }
            else
            {
                // Covers a Result of 0, including the value left by a caught exception, and any
                // other code; the message depends on whether a create or an update was attempted.
                if (itemSubGroup.Id == 0)
                {
                    return new Dictionary<string, string>
                    {
                        {"Id","2"},
                        {"TempData","Error in Creating Data"}
                    };


                }
                else
                {
                    return new Dictionary<string, string>
                    {
                        {"Id","2"},
                        {"TempData","Error in Updating Data"}
                    };
                }
            }
        }

        // Load the item main groups for the dropdown
        public async Task<List<SelectListItem>> LoadGenderDropDownList()
        {
            // Returned empty when the query fails.
            List<SelectListItem> list = new List<SelectListItem>();
            try
            {
                // Selects main groups that are not obsolete and not deleted in the user's
                // organisation, aliasing the columns to value and Text for SelectListItem.
                // DISTINCT applies to the whole selected row.
                var sql = @"select DISTINCT(Id) as value,Name as Text from sIP.tItemMainGroup 
                          where  IsObsolete = @rIsObsolete 
                          and OrgId = @rOrgId and IsDeleted = 0";

                IEnumerable<SelectListItem> selectListItems = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql,
                  CommandType.Text,
                  new SqlParameter[] {   
                                         clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                  });
                // The rows are copied into a new List for the page's select list.
                list = selectListItems.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return list;
        }
    }
}
