/*
 * Reads and writes generic lookup tables whose table and column names arrive at runtime inside a
 * CommonMaster object, mostly through stored procedures called via clConn with typed parameters.
 * For listing, obsoleting and deleting, a complete SQL statement is built here and passed to a
 * procedure as one string parameter; names go through QuoteSqlIdentifier and values through
 * EscapeSqlString or QuoteSqlLiteral on the way in. The two update methods first call
 * ObsoleteItemDataCheck, which for certain menu IDs consults Common.CanObsolete and yields -401 to
 * stop the modify procedure from running. Every public method catches all exceptions, logs them
 * with Serilog and returns a default such as 0, false, an empty string, an empty list, a new
 * object or null. Apart from the injected connection options, the only shared state is a LazyCache
 * instance from which AddMasterData evicts one key.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Framework.UtilityDA
{
    public class CommonMasterDB
    {
        /// <summary>
        /// Connection settings supplied through the constructor; every clConn and Common built
        /// below is created from them.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Expression-bodied, so each use constructs a new clConn: a single method call touches
        /// several separate instances, one per GetSqlParam call and one for the execute call.
        /// </summary>
        private clConn clOnnObj => new clConn(strConnectionString);
        /// <summary>
        /// Only AddMasterData touches this cache, and only to remove one key after the insert has
        /// returned.
        /// </summary>
        readonly LazyCache.IAppCache cache = new LazyCache.CachingService();
         public CommonMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Holds the screens-get procedure name; ValidateCommonMasterValues is its only user.
        /// </summary>
        const string _ValidateCommonMasterValues = "[sCommon].[pCommonMasterScreensGet]";
        const string _CommonMasterDetailsGet = "[sCommon].[pCommonMasterDetailsGet]";
        const string _CommonMasterCodeAdd = "[sCommon].[pCommonMasterCodeAdd]";
        const string _CommonMasterWithValueAdd = "[sCommon].[pCommonMasterWithValueAdd]";
        const string _CommonMasterCheckCode = "[sCommon].[pCommonMasterCheckCode]";
        const string _CommonMasterNumaricCheckDescription = "[sCommon].[pCommonMasterNumaricCheckDescription]";
        const string _CommonMasterCheckDescription = "[sCommon].[pCommonMasterCheckDescription]";
        const string _CommonMasterDataModify = "[sCommon].[pCommonMasterDataModify]";
        const string _CommonMasterDataWithValueModify = "[sCommon].[pCommonMasterDataWithValueModify]";
        const string _CommonMasterPageListGet = "[sCommon].[pCommonMasterPageListGet]";
        const string _CommonMasterDetailsObsolete = "[sCommon].[pCommonMasterDetailsObsolete]";
        const string _CommonMasterDetailsRemove = "[sCommon].[pCommonMasterDetailsRemove]";
        const string _RecordRemove = "sCommon.pRecordRemove";
        const string _CommonMasterGetCodeAndDescription = "[sCommon].[pCommonMasterGetCodeAndDescription]";
        const string _ScreenGroupDataListGet = "sCommon.pScreenGroupDataListGet";
        const string _ServiceItemTypeMasterGet = "[sOrderEntry].[pServiceItemTypeMasterGet]";
        const string _FurtherActionDataUpdate = "[sSafety].[pFurtherActionDataUpdate]";

        /// <summary>
        /// Built anew on each use from the same options, with null as its second argument; only
        /// ObsoleteItemDataCheck uses it, for CanObsolete.
        /// </summary>
        private Common CommonObj => new(strConnectionString, null);

        /// <summary>
        /// Doubles each single quote so the value can sit inside a T-SQL string literal, e.g. it's
        /// becomes it''s; null stays null, which StringBuilder.Append writes as nothing.
        /// </summary>
        private static string EscapeSqlString(string value) => value?.Replace("'", "''");

        /// <summary>
        /// Wraps the escaped value in single quotes: 12 becomes '12', and null becomes the empty
        /// literal ''.
        /// </summary>
        private static string QuoteSqlLiteral(string value) => "'" + (EscapeSqlString(value) ?? string.Empty) + "'";

        /// <summary>
        /// Splits a possibly schema-qualified name on dots, trims each part, removes one pair of
        /// existing brackets (turning ]] back into ]), then brackets each part again with any ]
        /// doubled. Example: sCommon.[tItem] gives [sCommon].[tItem], a]b gives [a]]b], and null or
        /// empty gives [].
        /// </summary>
        private static string QuoteSqlIdentifier(string name) =>
            string.Join(".", (name ?? string.Empty).Split('.')
                .Select(part => part.Trim())
                .Select(part => part.StartsWith("[") && part.EndsWith("]") && part.Length >= 2 ? part.Substring(1, part.Length - 2).Replace("]]", "]") : part)
                .Select(part => "[" + part.Replace("]", "]]") + "]"));
        
        /// <summary>
        /// Runs the details procedure for the menu and user and returns its first row, or null when
        /// it returns no rows; if the call throws, the empty CommonMaster created first is returned
        /// instead.
        /// </summary>
        public async Task<CommonMaster> GetMasterDetails(CommonMaster CommonMasterObject)
        {
            var CommonMasterObj = new CommonMaster();
            try
            {
                var result = await clOnnObj.ExecuteSQLAsync<CommonMaster>(_CommonMasterDetailsGet,CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rMenuId", SqlDbType.Int, CommonMasterObject.MenuID.ToString()),
                    clOnnObj.GetSqlParam("@rUserId", SqlDbType.Int, CommonMasterObject.UserId.ToString()));

                CommonMasterObj = result.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return CommonMasterObj;
        }

        /// <summary>
        /// Inserts a code and description row into the table named by TableTitle, using the column
        /// names carried in IdField, CodeField and RemarkField, and returns the procedure's scalar
        /// as an int, or 0 on any failure.
        /// </summary>
        public async Task<int> AddMasterData(CommonMaster CommonMasterObject)
        {
            int Result = 0;
            try
            {
                // The procedure's @rIsObsolete is NVarChar, so the flag is sent as the text true
                // or false rather than as a bit.
                var IsObsolete = CommonMasterObject.IsObsolete == true ? "true" : "false";
                
                var resultData = await clOnnObj.ExecuteSQLScalarAsync(_CommonMasterCodeAdd, CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, CommonMasterObject.OrgId.ToString()),
                clOnnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, CommonMasterObject.TableTitle),
                clOnnObj.GetSqlParam("@rIDField", SqlDbType.NVarChar, CommonMasterObject.IdField),
                clOnnObj.GetSqlParam("@rCodeField", SqlDbType.NVarChar, CommonMasterObject.CodeField),
                clOnnObj.GetSqlParam("@rDescriptionField", SqlDbType.NVarChar, CommonMasterObject.RemarkField),
                clOnnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, CommonMasterObject.MasterCode),
                clOnnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, CommonMasterObject.MasterDescription),
                clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar, IsObsolete),
                clOnnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, CommonMasterObject.UserId.ToString()),
                clOnnObj.GetSqlParam("@rIsStatic", SqlDbType.Bit, CommonMasterObject.IsStatic1to100.ToString())
                );
                // Convert.ToInt32 turns a null scalar into 0 and throws on non-numeric text, which
                // the catch reduces to a return of 0.
                Result = Convert.ToInt32(resultData);
                // Result is set before this eviction, so a failure here is logged but the insert's
                // value is still returned. The key is built from the signed-in user's OrgId in
                // SecuritySession, not from CommonMasterObject.OrgId, and no other write in this
                // class evicts it.
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadIssueTypeDropDown");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        public async Task<int> AddMasterDataWithValue(CommonMaster CommonMasterObject)
        {
            int Result = 0;
            try
            {
                var IsObsolete = CommonMasterObject.IsObsolete == true ? "true" : "false";
                var resultData = await clOnnObj.ExecuteSQLScalarAsync(_CommonMasterWithValueAdd, CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, CommonMasterObject.TableTitle),
                clOnnObj.GetSqlParam("@rValueField", SqlDbType.NVarChar, CommonMasterObject.CodeField),
                clOnnObj.GetSqlParam("@rDescriptionField", SqlDbType.NVarChar, CommonMasterObject.RemarkField),
                clOnnObj.GetSqlParam("@rValue", SqlDbType.NVarChar, CommonMasterObject.MasterValue.ToString()),
                clOnnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, CommonMasterObject.MasterDescription),
                clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar, IsObsolete),
                clOnnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, CommonMasterObject.UserId.ToString()),
                clOnnObj.GetSqlParam("@rIsStatic1to100", SqlDbType.Bit, CommonMasterObject.IsStatic1to100.ToString())
                );
                Result = Convert.ToInt32(resultData);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return Result;
        }

        /// <summary>
        /// Sends MasterCode, the code and id column names, the table and OrgId to the check
        /// procedure and returns its scalar as an int; the value's meaning comes from the
        /// procedure, and 0 is also what a failure returns.
        /// </summary>
        public async Task<int> CheckMasterCode(CommonMaster CommonMasterObject)
        {
            int Result = 0;
            try
            {
                var resultData = await clOnnObj.ExecuteSQLScalarAsync(_CommonMasterCheckCode, CommandType.StoredProcedure,
               clOnnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, CommonMasterObject.TableTitle),
               clOnnObj.GetSqlParam("@rCodeField", SqlDbType.NVarChar, CommonMasterObject.CodeField),
               clOnnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, CommonMasterObject.MasterCode),
               clOnnObj.GetSqlParam("@rIdField", SqlDbType.NVarChar, CommonMasterObject.IdField),
               clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, CommonMasterObject.OrgId.ToString())
               );
                Result = Convert.ToInt32(resultData);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return Result;
        }
        public async Task<int> CheckMasterDescription(CommonMaster CommonMasterObject)
        {
            int Result = 0;
            try
            {

                string storedProcedureName = "";

                // Any value other than true selects the text-description procedure; both
                // procedures receive the same six parameters, including MasterID, and here OrgId
                // goes as NVarChar rather than Int.
                if (CommonMasterObject.IsRemarkNumeric == true)
                {
                    storedProcedureName = _CommonMasterNumaricCheckDescription;
                }
                else
                {
                    storedProcedureName = _CommonMasterCheckDescription;
                }
                var resultData = await clOnnObj.ExecuteSQLScalarAsync(storedProcedureName, CommandType.StoredProcedure,
               clOnnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, CommonMasterObject.TableTitle),
               clOnnObj.GetSqlParam("@rDescriptionField", SqlDbType.NVarChar, CommonMasterObject.RemarkField),
               clOnnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, CommonMasterObject.MasterDescription),
               clOnnObj.GetSqlParam("@rIdField", SqlDbType.NVarChar, CommonMasterObject.IdField),
               clOnnObj.GetSqlParam("@rId", SqlDbType.NVarChar, CommonMasterObject.MasterID.ToString()),
               clOnnObj.GetSqlParam("@rOrgId", SqlDbType.NVarChar, CommonMasterObject.OrgId.ToString())

               );
                Result = Convert.ToInt32(resultData);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Updates one row after the relation check: when ObsoleteItemDataCheck returns -401 the
        /// modify procedure is not run and -401 is returned; otherwise its 0 is replaced by the
        /// modify procedure's scalar.
        /// </summary>
        public async Task<int> UpdateMasterData(CommonMaster CommonMasterObject)
        {
            int Result = 0;
            try
            {
                int IsObsolete;

                // The modify procedure's @rIsObsolete is Int, so the flag becomes 1 or 0 here,
                // unlike the text form used by AddMasterData.
                if (CommonMasterObject.IsObsolete == true)
                {
                    IsObsolete = 1;
                }
                else
                {
                    IsObsolete = 0;
                }
                // ObsoleteItemDataCheck waits synchronously on CanObsolete, so this line blocks
                // the calling thread while that check runs; an exception from it or from its
                // Enum.Parse is caught below and the method returns 0.
                Result = ObsoleteItemDataCheck(CommonMasterObject.IsObsolete, CommonMasterObject.MasterID, CommonMasterObject.TableTitle, CommonMasterObject.MenuID,CommonMasterObject.OrgId);
                if(Result != -401)
                {
                    var resultData = await clOnnObj.ExecuteSQLScalarAsync(_CommonMasterDataModify, CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, CommonMasterObject.TableTitle),
                clOnnObj.GetSqlParam("@rDescriptionField", SqlDbType.NVarChar, CommonMasterObject.RemarkField),
                clOnnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, CommonMasterObject.MasterDescription),
                clOnnObj.GetSqlParam("@rIdField", SqlDbType.NVarChar, CommonMasterObject.IdField),
                clOnnObj.GetSqlParam("@rId", SqlDbType.NVarChar, CommonMasterObject.MasterID.ToString()),
                clOnnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, CommonMasterObject.MasterCode),
                clOnnObj.GetSqlParam("@rCodeField", SqlDbType.NVarChar, CommonMasterObject.CodeField),
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, CommonMasterObject.OrgId.ToString()),
                clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, IsObsolete.ToString()),
                clOnnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, CommonMasterObject.UserId.ToString())
                );
                    Result = Convert.ToInt32(resultData);
                }                            
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return Result;
        }
        #region ObsoleteItemDataCheck
        /// <summary>
        /// Returns -401 or 0 for the menu given by MenuId. The id is parsed into
        /// CommonMasterActiveInActive; a number that matches no named member still parses and falls
        /// to default, giving 0. For the listed menus, CanObsolete is called only when IsObsolete
        /// is true, with Id, table and OrgId filled in; when IsObsolete is false, Status is read
        /// from a freshly constructed ObsoleteItem instead.
        /// </summary>
        private int ObsoleteItemDataCheck(bool IsObsolete, int Id, string TableTitle,int MenuId,int OrgId)
        {
            int _result = 0;
            CommonMasterActiveInActive useDetailsS = (CommonMasterActiveInActive)Enum.Parse(typeof(CommonMasterActiveInActive), MenuId.ToString());
            switch (useDetailsS)
            {
                case CommonMasterActiveInActive.HealthHazardList_ListItem:
                case CommonMasterActiveInActive.HealthHazardsList:
                case CommonMasterActiveInActive.ListOfOccupationalActivities:
                case CommonMasterActiveInActive.ListOfOccupationalActivities_ListItem:
                case CommonMasterActiveInActive.OrderItemMapping:
                case CommonMasterActiveInActive.OrderItemMapping_ListItem:
                case CommonMasterActiveInActive.OrderTypeAndService:
                case CommonMasterActiveInActive.OrderTypeAndService_ListItem:
                case CommonMasterActiveInActive.ParameterList:
                case CommonMasterActiveInActive.ParameterGroup:
                case CommonMasterActiveInActive.ParameterGroup_ParameterList:
                case CommonMasterActiveInActive.ParameterList_ListItem:
                case CommonMasterActiveInActive.ParameterList_Reference_RangeandUnit:
                case CommonMasterActiveInActive.ParameterGroup_ListItem:
                case CommonMasterActiveInActive.ScreeningType:
                case CommonMasterActiveInActive.ScreeningType_MappingListItem:
                case CommonMasterActiveInActive.ServiceList_List:
                case CommonMasterActiveInActive.ServiceList_ListItem:
                    {
                        LordeFen.Core.Framework.UtilityBE.ObsoleteItem result = new LordeFen.Core.Framework.UtilityBE.ObsoleteItem();
                        if (IsObsolete == true)
                        {
                            result.Id = Id;
                            result.TableName = TableTitle;
                            result.OrgId = OrgId;
                            // .Result blocks until CanObsolete finishes; an exception thrown there
                            // arrives wrapped in an AggregateException and reaches the caller's
                            // catch.
                            result = CommonObj.CanObsolete(result).Result;
                        }
                        if (result.Status == false)
                        {
                            _result = -401;// Relations Found
                        }
                    }
                    break;
                
                default:
                    _result = 0;// Not Relations Found
                    break;
            }
            return _result;
        }
        #endregion
        public async Task<int> UpdateMasterDataWithValue(CommonMaster CommonMasterObject)
        {
            int Result = 0;
            try
            {
                int IsObsolete;

                if (CommonMasterObject.IsObsolete == true)
                {
                    IsObsolete = 1;
                }
                else
                {
                    IsObsolete = 0;
                }

                // The relation check runs first, as in UpdateMasterData. A result of -401 skips the
                // modify procedure, so a referenced entry is not retired.
                Result = ObsoleteItemDataCheck(CommonMasterObject.IsObsolete, CommonMasterObject.MasterID, CommonMasterObject.TableTitle, CommonMasterObject.MenuID,CommonMasterObject.OrgId);
                if (Result != -401)
                {
                    var resultData = await clOnnObj.ExecuteSQLScalarAsync(_CommonMasterDataWithValueModify, CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, CommonMasterObject.TableTitle),
                clOnnObj.GetSqlParam("@rDescriptionField", SqlDbType.NVarChar, CommonMasterObject.RemarkField),
                clOnnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, CommonMasterObject.MasterDescription),
                clOnnObj.GetSqlParam("@rValue", SqlDbType.Decimal, CommonMasterObject.MasterValue.ToString()),
                clOnnObj.GetSqlParam("@rIdField", SqlDbType.NVarChar, CommonMasterObject.IdField),
                clOnnObj.GetSqlParam("@rId", SqlDbType.BigInt, CommonMasterObject.MasterID.ToString()),
                clOnnObj.GetSqlParam("@rValueField", SqlDbType.NVarChar, CommonMasterObject.CodeField),
                clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, IsObsolete.ToString()),
                clOnnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, CommonMasterObject.UserId.ToString())
                );
                    Result = Convert.ToInt32(resultData);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return Result;
        }

        public async Task<List<CommonMaster>> BuildQuery(CommonMaster CommonMasterObject)
        {
            var result = new CommonMaster();
            List<CommonMaster> ReturnListObject = new List<CommonMaster>();
            StringBuilder query = new StringBuilder();
            try
            {
                // Both search variables are Nvarchar(30); SQL Server silently truncates a longer
                // assignment, so only the first 30 characters of each fSearchStringGet result take
                // part in the LIKE.
                query.Append("DECLARE @rCode Nvarchar(30) DECLARE @rDescription Nvarchar(30)   ");
                query.Append("SET @rCode = sCommon.fSearchStringGet('");
                query.Append(EscapeSqlString(CommonMasterObject.MasterCode));
                query.Append("') ");
                query.Append("SET @rDescription = sCommon.fSearchStringGet('");
                query.Append(EscapeSqlString(CommonMasterObject.MasterDescription));
                query.Append("') ");
                query.Append("SELECT ");
                // CAST to NVARCHAR without a length yields at most 30 characters in SQL Server, so
                // the id comes back as text under the alias IdField.
                query.Append(" CAST (");
                query.Append(QuoteSqlIdentifier(CommonMasterObject.IdField));
                query.Append(" AS NVARCHAR) ");
                query.Append(" AS ");
                query.Append(" IdField ");
                query.Append(" ,  ");
                // Text codes are selected as they are, and rows with an empty code are excluded by
                // the WHERE below; numeric codes are cast to NVARCHAR and get no empty-code
                // filter.
                if (CommonMasterObject.IsRemarkNumeric == false)
                {
                    query.Append(QuoteSqlIdentifier(CommonMasterObject.CodeField));
                    query.Append("  AS ");
                    query.Append(" CodeField ");
                }
                else
                {
                    query.Append("CAST (");
                    query.Append(QuoteSqlIdentifier(CommonMasterObject.CodeField));
                    query.Append(" AS NVARCHAR) ");
                    query.Append(" AS ");
                    query.Append(" CodeField ");

                }
                query.Append(" ,  ");
                query.Append(QuoteSqlIdentifier(CommonMasterObject.RemarkField));
                query.Append(" AS ");
                query.Append(" RemarkField ");
                query.Append(" , ");
                // IsObsolete and, further down, OrgId are written as fixed, unbracketed names, so
                // every table queried here needs columns with exactly those names.
                query.Append("  IsObsolete ");
                query.Append("  From ");
                query.Append(QuoteSqlIdentifier(CommonMasterObject.TableTitle));
                if (CommonMasterObject.IsRemarkNumeric == false)
                {
                    query.Append("   Where  ");
                    query.Append(QuoteSqlIdentifier(CommonMasterObject.CodeField));
                    query.Append("   <> ''  ");
                    query.Append("   AND ");
                }
                else
                {
                    query.Append("   Where  ");
                }
                // Each filter is skipped when its variable is empty, so with both search variables
                // empty every row of the organisation matches.
                query.Append(" (( ");
                query.Append(QuoteSqlIdentifier(CommonMasterObject.CodeField));
                query.Append(" Like @rCode) OR(@rCode = '')) ");
                query.Append("   AND ");

                query.Append(" (( ");
                query.Append(QuoteSqlIdentifier(CommonMasterObject.RemarkField));
                query.Append(" Like @rDescription) OR(@rDescription = '')) ");
                query.Append("   AND ");
                query.Append(" OrgId = ");
                query.Append(CommonMasterObject.OrgId);
                // Example for IdField Id, CodeField Code, RemarkField Title, TableTitle
                // sCommon.tX, OrgId 5 and text codes: ... From [sCommon].[tX] Where [Code] <> ''
                // AND (([Code] Like @rCode) OR(@rCode = '')) AND (([Title] Like @rDescription)
                // OR(@rDescription = '')) AND OrgId = 5 ORDER BY [Id].
                query.Append(" ORDER BY ");
                query.Append(QuoteSqlIdentifier(CommonMasterObject.IdField));
                // The procedure receives the whole batch as one NVarChar value; @rQueryString is
                // the only parameter at this level.
                var ResultList = await clOnnObj.ExecuteSQLAsync<CommonMaster>(_CommonMasterPageListGet, CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rQueryString", SqlDbType.NVarChar, query.ToString())
                    );

                 ReturnListObject = ResultList.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return ReturnListObject;
        }

        /// <summary>
        /// Marks every id in CheckedItemsList obsolete with a single UPDATE ... IN (...) statement
        /// built here and run by the obsolete procedure, returning its scalar as an int. Unlike
        /// UpdateMasterData, no ObsoleteItemDataCheck runs first.
        /// </summary>
        public async Task<int> ObsoleteMasterData(IList<string> CheckedItemsList, CommonMaster CommonMasterObject)
        {
            int Result = 0;
            StringBuilder query = new StringBuilder();
            try
            {
                var itemsCount = CheckedItemsList.Count;
                query.Append("UPDATE  ");
                query.Append(QuoteSqlIdentifier(CommonMasterObject.TableTitle));
                query.Append("  SET IsObsolete = 1 WHERE ");
                query.Append(QuoteSqlIdentifier(CommonMasterObject.IdField));
                query.Append(" IN ");
                query.Append(" ( ");
                // Each id is quoted as a string literal and followed by a comma, except the last,
                // which closes the list: ids 3 and 7 give IN  ( '3' , '7'  ). An empty list leaves
                // the text ending at IN  ( with no items or closing parenthesis, so at least one
                // id is needed.
                for (int i = 0; i < itemsCount; i++)
                {
                    if ((i) != itemsCount - 1)
                    {
                        query.Append(QuoteSqlLiteral(CheckedItemsList[i]));
                        query.Append(" , ");
                    }
                    else
                    {
                        query.Append(QuoteSqlLiteral(CheckedItemsList[i]));
                        query.Append("  ) ");
                    }
                }

                // The statement text goes to the procedure as @rObsoleteQueryString; its scalar is
                // converted as in AddMasterData.
                var resultData = await clOnnObj.ExecuteSQLScalarAsync(_CommonMasterDetailsObsolete, CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rObsoleteQueryString", SqlDbType.NVarChar, query.ToString())
                );
                Result = Convert.ToInt32(resultData);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return Result;
        }
        /// <summary>
        /// Same construction as ObsoleteMasterData, but builds DELETE FROM ... WHERE id IN (...)
        /// and runs it through the remove procedure; the same at-least-one-id rule holds for
        /// CheckedItemsList.
        /// </summary>
        public async Task<int> DeleteMasterData(IList<string> CheckedItemsList, CommonMaster CommonMasterObject)
        {
            int Result = 0;
            StringBuilder query = new StringBuilder();
            try
            {
                var itemsCount = CheckedItemsList.Count;
                query.Append("DELETE FROM  ");
                query.Append(QuoteSqlIdentifier(CommonMasterObject.TableTitle));
                query.Append(" WHERE ");
                query.Append(QuoteSqlIdentifier(CommonMasterObject.IdField));
                query.Append(" IN ");
                query.Append(" ( ");
                for (int i = 0; i < itemsCount; i++)
                {
                    if ((i) != itemsCount - 1)
                    {
                        query.Append(QuoteSqlLiteral(CheckedItemsList[i]));
                        query.Append(" , ");
                    }
                    else
                    {
                        query.Append(QuoteSqlLiteral(CheckedItemsList[i]));
                        query.Append("  ) ");
                    }
                }

                var resultData = await clOnnObj.ExecuteSQLScalarAsync(_CommonMasterDetailsRemove, CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rDeleteQueryString", SqlDbType.NVarChar, query.ToString())
                );
                Result = Convert.ToInt32(resultData);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return Result;
        }
        /// <summary>
        /// Deletes one record through sCommon.pRecordRemove, passing the id, table name and
        /// organisation as parameters rather than building SQL text here.
        /// </summary>
        public async Task<int> DeleteRecord(int orgId, int Id, string TableName)
        {
            int Result = 0;
            StringBuilder query = new StringBuilder();
            try
            {
                var resultData = await clOnnObj.ExecuteSQLScalarAsync(_RecordRemove, CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString()),
                clOnnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, TableName),
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString())
                );
                Result = Convert.ToInt32(resultData);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return Result;
        }


        /// <summary>
        /// Sends either code-oriented parameters (text masters) or description and value ones
        /// (numeric masters) to the lookup procedure, then copies Result, IsObsolete, MasterID and,
        /// for text masters only, ResultCode into a new object.
        /// </summary>
        public async Task<CommonMaster> GetDescriptionOrValue(CommonMaster CommonMasterObject)
        {
            var CommonMasterData = new CommonMaster();

            try
            {
                List<SqlParameter> param = new List<SqlParameter>();

                // OrgId goes as NVarChar here, and the @rIsStatic1To100 and @rIsDescriptionValue
                // bits come from the flags' ToString text.
                param.Add(clOnnObj.GetSqlParam("@rOrgId", SqlDbType.NVarChar, CommonMasterObject.OrgId.ToString()));
                param.Add(clOnnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, CommonMasterObject.TableTitle));
                param.Add(clOnnObj.GetSqlParam("@rIsStatic1To100", SqlDbType.Bit, CommonMasterObject.IsStatic1to100.ToString()));
                param.Add(clOnnObj.GetSqlParam("@rIsDescriptionValue", SqlDbType.Bit, CommonMasterObject.IsRemarkNumeric.ToString()));
                if (CommonMasterObject.IsRemarkNumeric == false)
                {
                    param.Add(clOnnObj.GetSqlParam("@rCodeField", SqlDbType.NVarChar, CommonMasterObject.CodeField));
                    param.Add(clOnnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, CommonMasterObject.MasterCode));
                    param.Add(clOnnObj.GetSqlParam("@rDescriptionField", SqlDbType.NVarChar, CommonMasterObject.RemarkField));
                }
                else
                {
                    // In the numeric branch MasterCode is sent as @rDescription and CodeField as
                    // @rValueField.
                    param.Add(clOnnObj.GetSqlParam("@rDescriptionField", SqlDbType.NVarChar, CommonMasterObject.RemarkField));
                    param.Add(clOnnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, CommonMasterObject.MasterCode));
                    param.Add(clOnnObj.GetSqlParam("@rValueField", SqlDbType.NVarChar, CommonMasterObject.CodeField));
                }


                Dictionary<string, string> mapper = new Dictionary<string, string> { { "Id", "MasterID" } };
                clOnnObj.customMapper<CommonMaster>(mapper);
                var resultData = await clOnnObj.ExecuteSQLAsync<CommonMaster>(_CommonMasterGetCodeAndDescription, CommandType.StoredProcedure, param.ToArray());
                // Each row replaces CommonMasterData, so with several rows only the last one is
                // kept.
                foreach (var item in resultData)
                {
                    CommonMasterData = new CommonMaster();
                    CommonMasterData.Result = item.Result;
                    if (CommonMasterObject.IsRemarkNumeric == false)
                    {
                        CommonMasterData.ResultCode = item.ResultCode;
                    }

                    CommonMasterData.IsObsolete = item.IsObsolete;
                    CommonMasterData.MasterID = item.MasterID;
                }
                // Null is returned only when the kept Result is exactly the empty string; with no
                // rows, the object created at the start is the one compared.
                if (CommonMasterData.Result == "")
                {
                    CommonMasterData = null;
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return CommonMasterData;
        }

        /// <summary>
        /// Writes the further-action settings for a code and title through
        /// sSafety.pFurtherActionDataUpdate and returns the procedure's scalar text, or an empty
        /// string if the call throws.
        /// </summary>
        public async Task<string> UpdateFurtherAction(string code, string title, bool isSendAlert, int orgId,bool IsHospitalDoctor)
        {
            var Result = string.Empty;

            try
            {
                // orgId is passed as an int here, while most other calls in this class pass
                // ToString() text to GetSqlParam.
                Result = await clOnnObj.ExecuteSQLScalarAsync(_FurtherActionDataUpdate, CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, code),
                clOnnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, title),
                clOnnObj.GetSqlParam("@rIsSendAlert", SqlDbType.Bit, isSendAlert.ToString()),
                clOnnObj.GetSqlParam("@rIsHospitalDoctor", SqlDbType.Bit, IsHospitalDoctor.ToString()),
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId)
                
                );

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return Result;
        }

        /// <summary>
        /// Reads IsSendAlert for one code, title and organisation with an inline parameterised
        /// query. The scalar is a string, as UpdateFurtherAction's assignment shows;
        /// Convert.ToBoolean maps null to false, accepts True or False in any case, and throws on
        /// other text such as 1, which the catch turns into a false return.
        /// </summary>
        public async Task<bool> GetIsSendAlertValue(string code, string title, int orgId)
        {
            var isSendAlert = false;

            try
            {
                var query = $"Select IsSendAlert as result FROM sSafety.tFurtherActionMaster where Code = @rCode and Title = @rTitle and OrgId = @rOrgId";
              isSendAlert = Convert.ToBoolean( await clOnnObj.ExecuteSQLScalarAsync(query, CommandType.Text,
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId),
                clOnnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, code),
                clOnnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, title)

                ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return isSendAlert;
        }

        /// <summary>
        /// Same as GetIsSendAlertValue but reads IsHospitalDoctor from the same row, with the same
        /// null and parse rules.
        /// </summary>
        public async Task<bool> GetIsHospitalDoctorValue(string code, string title, int orgId)
        {
            var IsHospitalDoctor = false;

            try
            {
                var query = $"Select IsHospitalDoctor as result FROM sSafety.tFurtherActionMaster where Code = @rCode and Title = @rTitle and OrgId = @rOrgId";
                IsHospitalDoctor = Convert.ToBoolean(await clOnnObj.ExecuteSQLScalarAsync(query, CommandType.Text,
                  clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId),
                  clOnnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, code),
                  clOnnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, title)

                  ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return IsHospitalDoctor;
        }


        #region Get

        /// <summary>
        /// Loads the screen-group entries for a screen group and user; an empty result and a
        /// failure both come back as an empty list.
        /// </summary>
        public async Task<List<CommonMaster>> GetScreenGroupDataList(int ScreenGroupId, long UserId)
        {
            List<CommonMaster> CommonMasterDataList = new List<CommonMaster>();
            try
            {

                Dictionary<string, string> mapper = new Dictionary<string, string> { { "Page", "PagePath" } };
                clOnnObj.customMapper<CommonMaster>(mapper);
                var result = await clOnnObj.ExecuteSQLAsync<CommonMaster>(_ScreenGroupDataListGet, CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rScreenGroupId", SqlDbType.Int, ScreenGroupId.ToString()),
                    clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString())
                    );

                CommonMasterDataList = result.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            if (CommonMasterDataList.Count < 0)
            {
                return null;
            }
            return CommonMasterDataList;
        }

        /// <summary>
        /// Passes the screen enum as its integer value, with the item's id, code and title, to the
        /// screens procedure. Returns the first row, null when none comes back, or an empty
        /// MasterScreenValues if the call throws, including when masterScreenValuesData is null.
        /// </summary>
        public async Task<MasterScreenValues> ValidateCommonMasterValues(MasterScreen masterScreenEnum, MasterScreenValues masterScreenValuesData)
        {
            var MasterScreenValuesData = new MasterScreenValues();

            try
            {
                var resultData = await clOnnObj.ExecuteSQLAsync<MasterScreenValues>(_ValidateCommonMasterValues, CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rScreenId", SqlDbType.Int, Convert.ToInt32(masterScreenEnum).ToString()),
                    clOnnObj.GetSqlParam("@rId", SqlDbType.Int, masterScreenValuesData.Id.ToString()),
                    clOnnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, masterScreenValuesData.Code),
                    clOnnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, masterScreenValuesData.Title)
                    );

                MasterScreenValuesData = resultData.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return MasterScreenValuesData;
        }

        /// <summary>
        /// Runs the service item type procedure with no parameters and returns all its rows, or an
        /// empty list on failure.
        /// </summary>
        public async Task<List<CommonMaster>> GetServiceMainGroup(CommonMaster CommonMasterObject)
        {
            List<CommonMaster> ReturnListObject = new List<CommonMaster>();
            try
            {
                var rsult = await clOnnObj.ExecuteSQLAsync<CommonMaster>(_ServiceItemTypeMasterGet, CommandType.StoredProcedure);

                ReturnListObject = rsult.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return ReturnListObject;
        }
        /// <summary>
        /// Same procedure and arguments as GetScreenGroupDataList, but maps rows to ScreenGroupData
        /// and returns null instead of an empty list when no rows come back or the call throws.
        /// </summary>
        public async Task<List<ScreenGroupData>> GetAllScreenGroupDataList(int ScreenGroupId, long UserId)
        {
            List<ScreenGroupData> CommonMasterDataList = new List<ScreenGroupData>();
            try
            {

                Dictionary<string, string> mapper = new Dictionary<string, string> { { "Page", "PagePath" } };
                clOnnObj.customMapper<CommonMaster>(mapper);
                var result = await clOnnObj.ExecuteSQLAsync<ScreenGroupData>(_ScreenGroupDataListGet, CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rScreenGroupId", SqlDbType.Int, ScreenGroupId.ToString()),
                    clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString())
                    );

                CommonMasterDataList = result.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            if (CommonMasterDataList.Count <= 0)
            {
                return null;
            }
            return CommonMasterDataList;
        }

        public async Task<List<ScreenGroupData>> GetAllScreenGroupDataListRoleWise(int ScreenGroupId, int RoleId)
        {
            List<ScreenGroupData> CommonMasterDataList = new List<ScreenGroupData>();
            try
            {

                Dictionary<string, string> mapper = new Dictionary<string, string> { { "Page", "PagePath" } };
                clOnnObj.customMapper<CommonMaster>(mapper);
                var query = "sCommon.pScreenGroupDataListGetRoleWise";
                var result = await clOnnObj.ExecuteSQLAsync<ScreenGroupData>(query, CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rScreenGroupId", SqlDbType.Int, ScreenGroupId.ToString()),
                    clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, RoleId.ToString())
                    );

                CommonMasterDataList = result.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            if (CommonMasterDataList.Count <= 0)
            {
                return null;
            }
            return CommonMasterDataList;
        }
        /// <summary>
        /// Reads all indicator configuration labels from the examination procedure, returning an
        /// empty list on failure.
        /// </summary>
        public async Task<List<IndicatorConfiguration>> GetIndicatorConfigurationLabel()
        {
            List<IndicatorConfiguration> CommonMasterDataList = new List<IndicatorConfiguration>();
            try
            {
                var query = "[sExamination].[pGetIndicatorConfigurationLabel]";

                var result = await clOnnObj.ExecuteSQLAsync<IndicatorConfiguration>(query, CommandType.StoredProcedure);

                CommonMasterDataList = result.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return CommonMasterDataList;
        }
        #endregion
    }
}
