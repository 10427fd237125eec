/*
 * Backs the common auto-complete search and the stock status grid, turning a query object into
 * database calls through the shared clConnObj helper. GetNamesAsync picks one query by ContextKey:
 * a contractor or user stored procedure, inline SQL for findings, actions, documents and login
 * titles, or a generic master procedure whose rows may then be filtered in memory.
 * StockStatusListGetAsync maps paging and sort fields onto a single listing procedure. Both
 * methods catch any exception, log it through Serilog and return a status code and message in
 * place of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using static LordeFen.Core.Business.ClinicalInformationBE.FreezeEmployeeList;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    /// <summary>
    /// Working As DBMS_StockStatus Class & having variable For SP Name, SP Field Variable 
    /// </summary>
    public partial class StockStatusDB
    {
        /// <summary>
        /// Get List Of Document and SP Make Filter According To search Criteria
        /// </summary>
        /// <param name="getNamesQueryString">Get Names For Common Search </param> 
        public async Task<CommonSearchList> GetNamesAsync(GetNamesQueryString getNamesQueryString)
        {
            CommonSearchList commonSearchList = new CommonSearchList();
            // A prefix containing "%%" ends the search at once, before any database call, and
            // returns the empty result with StatusCode, StatusMessage and CommonSearchListOut all
            // left at their defaults.
            if (getNamesQueryString.PrefixText.Contains("%%"))
            {
                getNamesQueryString.PrefixText.Replace("%%", "%");
                return commonSearchList;
            }
            // A zero count is written back into the caller's query object, so the caller sees 10
            // after the call.
            if (getNamesQueryString.count == 0)
            {
                getNamesQueryString.count = 10;
            }
            List<object>? lstSrc = null;
            try
            {
                // ContextKey values are matched exactly and case-sensitively; any key not named in
                // this chain other than "User" falls to the generic master procedure further down.
                if (getNamesQueryString.ContextKey == "sHrm.ContractorCode")
                {
                    // In this branch the typed prefix is sent as @rContextKey, not as a prefix
                    // parameter, and a null LocationId is passed through as null.
                    lstSrc = (List<object>)await clConnObj.ExecuteSQLAsync<object>("sCommon.pAutoCompleteContractorSearchGet", CommandType.StoredProcedure,
                         clConnObj.GetSqlParam("@rContextKey", SqlDbType.NVarChar, getNamesQueryString.PrefixText),
                        clConnObj.GetSqlParam("@rf", SqlDbType.Int, 1),
                        clConnObj.GetSqlParam("@rorgid", SqlDbType.Int, getNamesQueryString.OrgId),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, getNamesQueryString.LocationId == null ? null : getNamesQueryString.LocationId)
                        );
                }
                else if (getNamesQueryString.ContextKey == "Finding")
                {
                    // An empty prefix matches every row through the @rCode = '' test, while a
                    // prefix such as "F1" matches numbers starting with F1. Style 103 formats the
                    // date as dd/mm/yyyy text.
                    string sqlStatement = "SELECT   Id , Number,  convert(varchar, FindingDate, 103) AS FindingDate , FindingDetail as Remark,FindingTypeId,SeverityId  From sBi.tFinding WHERE  ((  ISNULL( Number , '')  Like @rCode + '%' ) OR(@rCode = ''))  AND  DocumentSourceId = @rDocumentSourceId AND OrgId = @rOrgId AND StoreLocationId = @rStoreLocationId";
                    // OrgId, DocId and StoreLocationId are converted to strings before being
                    // handed to GetSqlParam for their numeric parameters.
                    lstSrc = (List<object>)await clConnObj.ExecuteSQLAsync<object>(
                        sqlStatement,
                        CommandType.Text,
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, getNamesQueryString.PrefixText),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, getNamesQueryString.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rDocumentSourceId", SqlDbType.BigInt, getNamesQueryString.DocId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, getNamesQueryString.StoreLocationId.ToString())
                        );

                }
                else if (getNamesQueryString.ContextKey == "Action")
                {
                    // An action row qualifies either when it belongs directly to the given source
                    // with type 1018 or when its FindingAuditId matches that source with type
                    // 1020, so one DocId fetches both kinds.
                    string sqlStatement = $" SELECT Id, Number, DocumentSourceTypeId, DocumentSourceId, ActionDetail as Remark, ActionTypeId,ActionStatusId, AssignedToEmployeeId,convert(varchar, ActionDate, 103) as ActionDate, convert(varchar, ActionDueDate, 103) As ActionDueDate FROM sBi.vActionAudit where ((  ISNULL( Number , '')  Like @rCode + '%' ) OR(@rCode = ''))  AND  OrgId = @rOrgId and storeLocationId = @rStoreLocationId AND  ((DocumentSourceId = @rDocumentSourceId AND DocumentSourceTypeId = 1018) OR (FindingAuditId = @rDocumentSourceId AND DocumentSourceTypeId = 1020))";
                    lstSrc = (List<object>)await clConnObj.ExecuteSQLAsync<object>(
                        sqlStatement,
                        CommandType.Text,
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, getNamesQueryString.PrefixText),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, getNamesQueryString.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rDocumentSourceId", SqlDbType.BigInt, getNamesQueryString.DocId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, getNamesQueryString.StoreLocationId.ToString())
                        );

                }
                else if (getNamesQueryString.ContextKey == "Document")
                {
                    // Null FilePath and Remark come back as empty strings, so callers get text
                    // rather than null for those columns.
                    string sqlStatement = $" SELECT Id, Number, DocumentSourceTypeId, DocumentSourceId, DocumentDetail, DocumentTypeId,convert(varchar, DocumentDate, 103) as DocumentDate, FileName, IsNull(FilePath,'') As FilePath, ISNULL(Remark,'') as Remark FROM sBi.tDocument where ((  ISNULL( Number , '')  Like @rCode + '%' ) OR(@rCode = ''))  AND  OrgId = @rOrgId and storeLocationId = @rStoreLocationId AND  DocumentSourceId = @rDocumentSourceId";
                    lstSrc = (List<object>)await clConnObj.ExecuteSQLAsync<object>(
                        sqlStatement,
                        CommandType.Text,
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, getNamesQueryString.PrefixText),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, getNamesQueryString.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rDocumentSourceId", SqlDbType.BigInt, getNamesQueryString.DocId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, getNamesQueryString.StoreLocationId.ToString())
                        );

                }
                else if (getNamesQueryString.ContextKey == "LoginTitle")
                {
                    // Rows are shaped as Value and Text pairs, and only users not marked obsolete
                    // in the given organisation are returned.
                    string sqlStatement = $"Select Id as Value , DisplayTitle as Text From sSecurity.tUser WHERE  ((  ISNULL( DisplayTitle , '')  Like @rCode + '%' ) OR(@rCode = ''))      AND  IsObsolete = 0  AND OrgId = @rOrgId";
                    lstSrc = (List<object>)await clConnObj.ExecuteSQLAsync<object>(
                        sqlStatement,
                        CommandType.Text,
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, getNamesQueryString.PrefixText),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, getNamesQueryString.OrgId.ToString())
                        );

                }
                else if (getNamesQueryString.ContextKey != "User")
                {
                    //field Manipulation

                    string contextKey = getNamesQueryString.ContextKey;
                    // These two strings are filled as out parameters by GetSearchCondition and
                    // drive the optional arguments of the procedure call below.
                    string obsoletionFilter;
                    string excludingIdCriteria;
                    var userContextKey = GetContextKey(contextKey).Trim();
                    var searchCondition = GetSearchCondition(contextKey, out obsoletionFilter, out excludingIdCriteria).Trim();
                    // A null or empty filter becomes "", so a null obsoletionFilter still sends
                    // @rObsoletedId with an empty value, because null is not equal to "0".
                    var ObsoleteId = string.IsNullOrEmpty(obsoletionFilter) ? "" : obsoletionFilter.Trim();

                    // Optional parameters are passed as null when not wanted: the obsolete filter
                    // when it is exactly "0", and the exclusion list when it is empty. An
                    // exclusion string of "3,5" is sent as "(3,5)". The search condition gets a
                    // leading space so it can be appended to SQL text.
                    lstSrc = (List<object>)await clConnObj.ExecuteSQLAsync<object>("sCommon.pAutoCompleteMasterGetNew", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rContextKey", SqlDbType.NVarChar, userContextKey),
                        clConnObj.GetSqlParam("@rPrefixText", SqlDbType.NVarChar, getNamesQueryString.PrefixText.Trim()),
                        clConnObj.GetSqlParam("@rSearchCondition", SqlDbType.NVarChar, " " + searchCondition),
                        obsoletionFilter != "0" ? clConnObj.GetSqlParam("@rObsoletedId", SqlDbType.NVarChar, ObsoleteId) : null,
                        !string.IsNullOrEmpty(excludingIdCriteria) ? clConnObj.GetSqlParam("@rExcludingIds", SqlDbType.NVarChar, "(" + excludingIdCriteria.Trim() + ")") : null
                        );

                    // Vendor rows are reduced in memory to those whose dynamic LocationId equals
                    // the session user's location, so each row must expose a LocationId member or
                    // the comparison throws and the catch block reports failure.
                    if (userContextKey == "Procurement.VendorCode")
                    {
                        lstSrc = lstSrc.Where(e => ((dynamic)e).LocationId == Convert.ToInt32(SecuritySession.UserProfile.LocationId)).ToList();
                    }
                    else if (userContextKey == "Ip.StockItemMasterCode" || userContextKey == "InventoryPlanning.ItemTitleAll")
                    {
                        // Item rows are kept only where ProcurementSP.IsHaveAccess returns true
                        // for that row.
                        lstSrc = lstSrc.Where(ProcurementSP.IsHaveAccess).ToList();
                    }
                }
                else //Common Lookup Stored Procedure
                {
                    // The "User" key reaches this lookup, which again sends the typed prefix as
                    // @rContextKey and scopes by organisation and store location.
                    lstSrc = (List<object>)await clConnObj.ExecuteSQLAsync<object>("sCommon.pAutoCompleteopdsearchGet", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rContextKey", SqlDbType.NVarChar, getNamesQueryString.PrefixText),
                        clConnObj.GetSqlParam("@rf", SqlDbType.Int, 1),
                        clConnObj.GetSqlParam("@rorgid", SqlDbType.Int, getNamesQueryString.OrgId),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, getNamesQueryString.StoreLocationId)
                        );

                }
                // Success is reported as 1 and the rows are wrapped in a JsonResult; a branch that
                // finds nothing still reports success with an empty list.
                commonSearchList.StatusCode = 1;
                commonSearchList.StatusMessage = "Success";
                commonSearchList.CommonSearchListOut = new JsonResult(lstSrc);
                return commonSearchList;
            }
            catch (Exception ex)
            {
                // Any failure, including a database error or a failed cast in the filters above,
                // is logged with its exception and returned as status -1 with no list set.
                Log.Error(ex, ex.Message);
                commonSearchList.StatusCode = -1;
                commonSearchList.StatusMessage = "Request failure, please contact to system administrator.";
                return commonSearchList;
            }
        }





        /// <summary>
        /// SP Used For Carrying Listing Of Data 
        /// </summary>
        /// <param name="stockStatusQueryString">Working With Criteria Based On Passing Value For Criteria Searching</param>
        public async Task<StockStatusList> StockStatusListGetAsync(StockStatusQueryString stockStatusQueryString)
        {
            // Runs the paged, sorted stock status listing for one organisation and store location
            // and returns the typed rows with a material search status.
            StockStatusList stockStatusList = new StockStatusList();
            try
            {
                // Null inputs go to the procedure as null. A SortOrder of "-1" is sent as "0", and
                // any other value is passed as is. When PageNumber is null, the page is computed
                // from page and rows by Common.GetPageNumber.
                var lstSrc = await clConnObj.ExecuteSQLAsync<StockStatus>("[sProcurement].[pStockStatusListGet]", CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, stockStatusQueryString.OrgId == null ? null : stockStatusQueryString.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rPrefixText", SqlDbType.NVarChar, stockStatusQueryString.PrefixText),
                     clConnObj.GetSqlParam("@rSortExpression", SqlDbType.VarChar, !string.IsNullOrEmpty(stockStatusQueryString.SortName) ? stockStatusQueryString.SortName : null),
                     clConnObj.GetSqlParam("@rSortOrder", SqlDbType.Int, stockStatusQueryString.SortOrder == null ? null : stockStatusQueryString.SortOrder == "-1" ? "0" : stockStatusQueryString.SortOrder.ToString()),
                     clConnObj.GetSqlParam("@rPageNo", SqlDbType.Int, stockStatusQueryString.PageNumber == null ? Convert.ToString(LordeFen.Core.Common.Common.GetPageNumber(stockStatusQueryString.page, stockStatusQueryString.rows)) : stockStatusQueryString.PageNumber.ToString()),
                     clConnObj.GetSqlParam("@rPageSize", SqlDbType.Int, stockStatusQueryString.rows == null ? null : stockStatusQueryString.rows.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, stockStatusQueryString.StoreLocationId == null ? null : stockStatusQueryString.StoreLocationId.ToString())
                    );

                stockStatusList.StatusCode = (int)MaterialSearchStatusCode.Successful;
                stockStatusList.StatusMessage = MaterialSearchStatusMessage.Successful;
                // The rows are materialised into a list here, so the returned object holds no
                // pending query.
                stockStatusList.StockStatusListOut = lstSrc.ToList();
                return stockStatusList;
            }
            catch (Exception ex)
            {
                // On error the list is left unset and the caller sees only the unsuccessful code
                // and message.
                Log.Error(ex, ex.Message);
                stockStatusList.StatusCode = (int)MaterialSearchStatusCode.Unsuccessful;
                stockStatusList.StatusMessage = MaterialSearchStatusMessage.UnsuccessfulErrorMessage;
                return stockStatusList;
            }
        }



    }
}
