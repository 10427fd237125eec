/*
 * Runs one of many fixed, parameterized SQL lookups chosen by a numeric view flag and returns the
 * matching rows as JSON inside a status envelope. The single method tests Viewflag in a chain of
 * branches, builds the SQL text and its parameters for that case, and runs it through
 * clConnObj.getDataSetAsync. Only the first table of the resulting DataSet is converted by
 * DataTableToJSONArray and wrapped in a JsonResult. Most branches filter by organisation and store
 * or location from the request, while flags 18 to 26 take both from SecuritySession.UserProfile.
 * Every error, including a flag with no branch, is logged and turned into a status code of -1, so
 * callers never see an exception.
 */
namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
	using LordeFen.Core;
	using LordeFen.Core.Common;
	using static LordeFen.Core.Business.ClinicalInformationBE.FreezeEmployeeList;
	using LordeFen.SessionHelper;
	using Microsoft.AspNetCore.Mvc;
	using Microsoft.Extensions.Configuration;
	using Microsoft.Extensions.Options;
	using Microsoft.Extensions.Primitives;
	using System;
	using System.Threading.Tasks;
	using System.Data;
	using Microsoft.Data.SqlClient;
	using Serilog;
	using System.Data.Common;
	using Newtonsoft.Json;

	public partial class StockStatusDB
	{
		/// <summary>
		/// Searches rows for the lookup selected by Viewflag and returns them as a
		/// CommonSearchList. StatusCode 1 means success and -1 means failure, so callers must check
		/// StatusCode rather than catch exceptions. A null argument fails at the first Viewflag
		/// test, inside the try, and also comes back as -1.
		/// </summary>
		public async Task<CommonSearchList> GetCommonSearchListByBinding(BindCommonSearchQueryString bindCommonSearchQueryString)
		{
			// Starts as an empty DataSet with no tables and is replaced only when a branch runs.
			// With no matching branch, Tables[0] later throws and the method returns the failure
			// status.
			var loStockStatusDs = new DataSet();
			// Holds the SQL text of the chosen branch and is passed to getDataSetAsync as a
			// CommandType.Text command.
			var colNameParameter = String.Empty;
			// The same instance is returned on both the success path and the failure path; only
			// the fields that path sets carry meaning.
			CommonSearchList cls = new CommonSearchList();
			// The try also covers reading Tables[0] and the JSON conversion, so failures there
			// produce the same -1 result as database errors.
			try
			{
				// The flags are tested in order and only the first match runs. Values 1 to 15 and
				// 17 to 28 have branches; 16 and any other value fall through to the empty-DataSet
				// path.
				if (bindCommonSearchQueryString.Viewflag == 1)
				{
					// This is the only branch that matches anywhere in Code and Title ('%' on both
					// sides); most others match only at the start. For example, AssetTag "AB"
					// matches the codes "AB-1" and "XAB". An empty @rCode or @rTitle makes the OR
					// term true, which turns that filter off.
					colNameParameter = @"Select id,Code,Title From sAssetManagement.tAssetMaster Where OrgId=@rOrgId And StoreLocationId=@rStoreLocationId And (Code like '%' +  @rCode + '%'  OR (@rCode = '') ) AND (Title like '%' + @rTitle +'%' Or (@rTitle='')) Order By Id Desc";
					// AssetTag and Assetname are passed as they are, without the empty-string
					// defaulting used by the other branches.
					loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
						 , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, bindCommonSearchQueryString.OrgId),
						   clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, bindCommonSearchQueryString.StoreLocationId),
						 clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, bindCommonSearchQueryString.AssetTag),
						 clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, bindCommonSearchQueryString.Assetname));
				}
				else if (bindCommonSearchQueryString.Viewflag == 2)
				{
					// Style 103 in CONVERT formats FindingDate as dd/mm/yyyy text, so the caller
					// gets a string rather than a date. Number is a prefix match: "F1" matches
					// "F10" and "F1-2", and ISNULL lets rows with a null Number match an empty
					// search. DocumentSourceId has to equal the request's Id.
					colNameParameter = @"SELECT   Id 
                                               ,  Number,  convert(varchar, FindingDate, 103) AS FindingDate
                                               , 
                                               FindingDetail as Remark,FindingTypeId,SeverityId  From sBi.tFinding WHERE  ((  ISNULL( Number , '')  Like @rCode + '%' ) OR(@rCode = '')) " +
										$" AND  DocumentSourceId = @rDocumentSourceId AND OrgId = @rOrgId AND StoreLocationId = @rStoreLocationId";

					// A null or empty Number becomes "" so that the @rCode = '' test in the SQL
					// turns the number filter off. The numeric ids are passed as strings, with
					// SqlDbType Int or BigInt set on each parameter.
					loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
						, clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Number) ? "" : bindCommonSearchQueryString.Number),
						  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, bindCommonSearchQueryString.OrgId.ToString()),
						  clConnObj.GetSqlParam("@rDocumentSourceId", SqlDbType.BigInt, bindCommonSearchQueryString.Id.ToString()),
						  clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, bindCommonSearchQueryString.StoreLocationId.ToString())
                          );

				}
				else if (bindCommonSearchQueryString.Viewflag == 3)
				{
					// One @rDocumentSourceId value is checked against two columns, depending on
					// the source type. With type 1018 it must equal DocumentSourceId, and with
					// type 1020 it must equal FindingAuditId. A row passes if either pair matches.
					// Both dates use style 103 (dd/mm/yyyy).
					colNameParameter = @" SELECT Id, Number, DocumentSourceTypeId, DocumentSourceId, ActionDetail as Remark, ActionTypeId,ActionStatusId, AssignedToEmployeeId,convert(varchar, ActionDate, 103) as ActionDate, convert(varchar, ActionDueDate, 103) As ActionDueDate FROM sBi.vActionAudit where ((  ISNULL( Number , '')  Like @rCode + '%' ) OR(@rCode = '')) " +
										" AND  OrgId = @rOrgId and storeLocationId = @rStoreLocationId" +
										" AND  ((DocumentSourceId = @rDocumentSourceId AND DocumentSourceTypeId = 1018) OR (FindingAuditId = @rDocumentSourceId AND DocumentSourceTypeId = 1020))";

					// Uses the same four parameters as the previous branch, so Id is read as
					// whichever source id the SQL compares against.
					loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
						, clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Number) ? "" : bindCommonSearchQueryString.Number),
						  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, bindCommonSearchQueryString.OrgId.ToString()),
						  clConnObj.GetSqlParam("@rDocumentSourceId", SqlDbType.BigInt, bindCommonSearchQueryString.Id.ToString()),
						  clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, bindCommonSearchQueryString.StoreLocationId.ToString())
						  );
				}
				else if (bindCommonSearchQueryString.Viewflag == 4)
				{
					// FilePath and Remark are turned into empty strings by ISNULL, so the JSON has
					// "" for them instead of null. Rows are limited to documents whose
					// DocumentSourceId equals the request's Id.
					colNameParameter = @" SELECT Id, Number, DocumentSourceTypeId, DocumentSourceId, DocumentDetail, DocumentTypeId,convert(varchar, DocumentDate, 103) as DocumentDate, FileName, IsNull(FilePath,'') As FilePath, ISNULL(Remark,'') as Remark FROM sBi.tDocument where ((  ISNULL( Number , '')  Like @rCode + '%' ) OR(@rCode = '')) " +
										" AND  OrgId = @rOrgId and storeLocationId = @rStoreLocationId AND  DocumentSourceId = @rDocumentSourceId";

					// Binds the same Number, OrgId, Id and StoreLocationId set as the two previous
					// branches.
					loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
						, clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Number) ? "" : bindCommonSearchQueryString.Number),
						  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, bindCommonSearchQueryString.OrgId.ToString()),
						  clConnObj.GetSqlParam("@rDocumentSourceId", SqlDbType.BigInt, bindCommonSearchQueryString.Id.ToString()),
						  clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, bindCommonSearchQueryString.StoreLocationId.ToString())
						  );
				}
				else if (bindCommonSearchQueryString.Viewflag == 5)
				{
					// Returns only model numbers that are not obsolete and not empty, sorted
					// alphabetically, with Number as a prefix filter.
					colNameParameter = @" SELECT ModelNumber,Id,IsObsolete,OrgId,StoreLocationId From sAssetManagement.vExtAssetModelNumber WHERE((ISNULL(ModelNumber, '''')  Like @rCode + '%') OR(@rCode = ''))  AND IsObsolete = 0 AND ModelNumber!= '' AND OrgId = @rOrgId AND StoreLocationId = @rStoreLocationId ORDER BY  ModelNumber ASC";

					// This branch has no source-id parameter; the scope is only the organisation
					// and the store location.
					loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
						, clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Number) ? "" : bindCommonSearchQueryString.Number),
						  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, bindCommonSearchQueryString.OrgId.ToString()),
						  clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, bindCommonSearchQueryString.StoreLocationId.ToString())
						  );
				}
				else if (bindCommonSearchQueryString.Viewflag == 6)
				{
					// Three optional filters: a Code prefix, an EmployeeName prefix, and an exact
					// type match. @rOtherType = 0 turns the type filter off, so Othertype 0
					// returns every type. For example, Othertype 3 keeps only rows whose
					// CSRBenefiterTypeId is 3. SELECT * also adds Title again under the name
					// OtherType. The scope here is LocationId, not OrgId.
					colNameParameter = @"SELECT *, Title as OtherType FROM sHrm.vExtCsrBenefiterMaster  WHERE  ((  ISNULL( Code , '')  Like @rCode + '%' ) OR(@rCode = ''))  "+
										 "  AND (( ISNULL( EmployeeName , '')  Like @rDescription + '%') OR(@rDescription = ''))  "+
										 "  AND (( ISNULL( CSRBenefiterTypeId , '')  = @rOtherType) OR (@rOtherType = 0))"+
										 "  AND LocationId = @rLocationId";

					// The code filter reads Code and the name filter reads Name, unlike the asset
					// branches, which read Number.
					loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
						, clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Code) ? "" : bindCommonSearchQueryString.Code),
						clConnObj.GetSqlParam("@rOtherType", SqlDbType.Int, bindCommonSearchQueryString.Othertype),
						clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Name) ? "" : bindCommonSearchQueryString.Name),
						clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, bindCommonSearchQueryString.LocationId.ToString())
						);

				}
				else if (bindCommonSearchQueryString.Viewflag == 7)
				{
					// Title is trimmed on both sides before the prefix match, so a stored "
					// Gauze" still matches the search "Ga". Obsolete items are left out. The scope
					// needs OrgId, LocationId and StoreLocationId together, and the result is
					// sorted by Code and then Title.
					colNameParameter = @"SELECT Id,Code,Title,IsBatchWiseTracking FROM sIp.vExtStockItemMaster  WHERE  ((  ISNULL( Code , '')  Like @rCode + '%' ) OR(@rCode = ''))  " +
										" AND (( RTRIM(LTRIM(ISNULL( Title , '')))  Like @rDescription + '%') OR(@rDescription = ''))  " +
										" AND IsObsolete = 0 AND OrgId = @rOrgId AND LocationId = @rLocationId AND StoreLocationId = @rStoreLocationId" +
										" order by Code,Title asc";
					// Five parameters are bound. Code and Name default to "" so that their filters
					// are turned off when the request leaves them blank.
					loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
							, clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Code) ? "" : bindCommonSearchQueryString.Code),
							  clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Name) ? "" : bindCommonSearchQueryString.Name),
							  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, bindCommonSearchQueryString.OrgId.ToString()),
							  clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, bindCommonSearchQueryString.StoreLocationId.ToString()),
							  clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, bindCommonSearchQueryString.LocationId.ToString())
							);
				}
				else if (bindCommonSearchQueryString.Viewflag == 8)
				{
					// A prefix search on PolicyNumber, scoped only by OrgId, with no store or
					// location condition.
					colNameParameter = @"Select Id , PolicyNumber From sSupport.tPolicyMaster  WHERE  ((  ISNULL( PolicyNumber , '')  Like @rCode + '%' ) OR(@rCode = ''))  " +
										" AND  OrgId = @rOrgId";
					// The request field Code feeds the PolicyNumber filter.
					loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
							, clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Code) ? "" : bindCommonSearchQueryString.Code),
							  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, bindCommonSearchQueryString.OrgId.ToString())
							);
				}
				else if (bindCommonSearchQueryString.Viewflag == 9)
				{

					// Vendor lookup by Code prefix and Title prefix within one LocationId, sorted
					// by Code ascending. Obsolete vendors are included; flag 17 adds that
					// exclusion and a category restriction.
					colNameParameter = @"SELECT Id,Code,Title From sProcurement.tVendorMaster WHERE  ((  ISNULL( Code , '')  Like @rCode + '%' ) OR(@rCode = ''))  " +
										" AND((ISNULL(Title, '')  Like @rDescription + '%') OR(@rDescription = ''))  AND LocationId = @rLocationId" +
										" ORDER BY  Code ASC ";
					// Here the title filter reads the request's Title field, not Name as in flags
					// 6 and 7.
					loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
							, clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Code) ? "" : bindCommonSearchQueryString.Code),
							  clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Title) ? "" : bindCommonSearchQueryString.Title),
							  clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, bindCommonSearchQueryString.LocationId.ToString())
							);
				}
				else if (bindCommonSearchQueryString.Viewflag == 10)
				{
					// Number is a prefix filter within one organisation and store location; the
					// newest Id comes first.
					colNameParameter = @" SELECT Id,Number,OrgId,StoreLocationId From sAssetManagement.vExtRecordManualEvent Where OrgId=@rOrgId And StoreLocationId=@rStoreLocationId " +
										" And ((ISNULL(Number, '''')  Like @rCode + '%') OR(@rCode = ''))" +
										" ORDER BY  Id Desc";
					// Number defaults to "" so that an unset Number lists every row in scope.
					loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
							, clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Number) ? "" : bindCommonSearchQueryString.Number),
							  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, bindCommonSearchQueryString.OrgId.ToString()),
							  clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, bindCommonSearchQueryString.StoreLocationId.ToString())
							);
				}
				else if (bindCommonSearchQueryString.Viewflag == 11)
				{
					// Employee search by Code prefix and EmployeeName prefix within one OrgId,
					// newest Id first.
					colNameParameter = @" SELECT Id AS  Id,Code AS  Code,EmployeeName AS  EmployeeName , EmployeeJobTitleId AS  EmployeeJobTitleId From sCommon.vEmployeeMaster Where OrgId=@rOrgId   And ((ISNULL(Code, '')  Like @rCode + '%') OR(@rCode = ''))" +
										" And ((ISNULL(EmployeeName, '')  Like @rDescription + '%') OR(@rDescription = ''))" +
										 " ORDER BY  Id Desc";
					// The employee-name filter is fed from the request's Title field.
					loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
							, clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Code) ? "" : bindCommonSearchQueryString.Code),
							  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, bindCommonSearchQueryString.OrgId.ToString()),
							  clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Title) ? "" : bindCommonSearchQueryString.Title)
							);
				}
				else if (bindCommonSearchQueryString.Viewflag == 12)
				{
					// Lists users that are not obsolete. DisplayTitle is matched through @rCode
					// and LoginTitle through @rDescription, both as prefixes.
					colNameParameter = @"Select Id , DisplayTitle, LoginTitle From sSecurity.tUser WHERE  ((  ISNULL( DisplayTitle , '')  Like @rCode + '%' ) OR(@rCode = ''))  " +
										" AND (( ISNULL( LoginTitle , '')  Like @rDescription + '%') OR(@rDescription = ''))" +
										" AND  IsObsolete = 0" +
										"  AND OrgId = @rOrgId";
					// Displaytitle fills @rCode and Title fills @rDescription, so the parameter
					// names do not match the columns they filter.
					loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
							, clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Displaytitle) ? "" : bindCommonSearchQueryString.Displaytitle),
							  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, bindCommonSearchQueryString.OrgId.ToString()),
							  clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Title) ? "" : bindCommonSearchQueryString.Title)
							);
				}
				else if (bindCommonSearchQueryString.Viewflag == 13)
				{
					// Returns all vendor columns, with Code as a prefix filter within one
					// LocationId.
					colNameParameter = @"SELECT * From sProcurement.tVendorMaster" +
										" WHERE (( ISNULL( Code , '') Like @rCode + '%' ) OR (@rCode = ''))" +
										" AND LocationId = @rLocationId";
					// Unlike most branches, LocationId and OtherType are passed as values, not
					// strings.
					loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
							, clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Code) ? "" : bindCommonSearchQueryString.Code),
							  clConnObj.GetSqlParam("@rDescription", SqlDbType.VarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Description) ? "" : bindCommonSearchQueryString.Description),
							  clConnObj.GetSqlParam("@rOtherType", SqlDbType.Int, bindCommonSearchQueryString.OtherType),
							  clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, bindCommonSearchQueryString.LocationId)
							);
				}
				else if (bindCommonSearchQueryString.Viewflag == 14)
				{
					// Stock inward records for the organisation whose ToStoreLocationId is the
					// given store, filtered by a Number prefix and listed newest first.
					colNameParameter = @"SELECT * From sProcurement.tStockInward" +
										" WHERE (( ISNULL( Number , '') Like @rCode + '%' ) OR (@rCode = ''))" +
										" AND OrgId = @rOrgId" +
										" AND ToStoreLocationId = @rStoreLocationId" +
										" order by Id DESC";

					// The request's Code field fills the Number filter, through @rCode.
					loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
							, clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Code) ? "" : bindCommonSearchQueryString.Code),
							  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, bindCommonSearchQueryString.OrgId),
							  clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, bindCommonSearchQueryString.StoreLocationId)
							);
				}
				else if (bindCommonSearchQueryString.Viewflag == 15)
				{
					// Matches FromStoreLocationId, where flag 14 matches ToStoreLocationId, so the
					// store is the side the request comes from. Listed newest first.
					colNameParameter = @"SELECT * From sProcurement.tStockInwardRequest" +
										"  WHERE (( ISNULL( Number , '') Like @rCode + '%' ) OR(@rCode = ''))" +
										" AND OrgId = @rOrgId" +
										" AND FromStoreLocationId = @rStoreLocationId" +
										" order by Id DESC";

					// As in flag 14, the request's Code field supplies the Number prefix.
					loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
							, clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Code) ? "" : bindCommonSearchQueryString.Code),
							  clConnObj.GetSqlParam("@rDescription", SqlDbType.VarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Description) ? "" : bindCommonSearchQueryString.Description),
							  clConnObj.GetSqlParam("@rOtherType", SqlDbType.Int, bindCommonSearchQueryString.OtherType),
							  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, bindCommonSearchQueryString.OrgId),
							  clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, bindCommonSearchQueryString.StoreLocationId)
							);
				}
				else if (bindCommonSearchQueryString.Viewflag == 17)
				{
					// Like flag 9, but also leaves out obsolete vendors and keeps only vendors
					// whose category has the code MANPOWER in this organisation. The category code
					// is uppercased before the comparison, so "Manpower" and "MANPOWER" both
					// qualify.
					colNameParameter = @"SELECT Id,Code,Title From sProcurement.tVendorMaster WHERE  ((  ISNULL( Code , '')  Like @rCode + '%' ) OR(@rCode = ''))  " +
										" AND((ISNULL(Title, '')  Like @rDescription + '%') OR(@rDescription = '')) and IsObsolete = 0 AND LocationId = @rLocationId" +
										" AND VendorCategoryId in (select isnull(Id,0) as VendorCategoryId from sProcurement.tVendorCategoryMaster " +
										" where orgid=@rOrgId"
										+ " and upper(code)  = 'MANPOWER') ";

					// Both @rOrgId for the category subquery and @rLocationId for the vendor scope
					// are required.
					loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
							, clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Code) ? "" : bindCommonSearchQueryString.Code),
							  clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Title) ? "" : bindCommonSearchQueryString.Title),
							  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, bindCommonSearchQueryString.OrgId.ToString()),
							  clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, bindCommonSearchQueryString.LocationId.ToString())
							);
				}
				else if (bindCommonSearchQueryString.Viewflag == 18)
				{
					// Most columns pass through sCommon.fXMLTagsReplace; CreatedDateTime is
					// returned as it is. RowNumber numbers the filtered rows from the highest Id
					// down, and COUNT(1) over() puts the full filtered count on every row. For
					// example, three matching rows with Ids 9, 7 and 4 get RowNumber 1, 2 and 3
					// and TotalRecords 3 each. Number must match exactly here, not as a prefix.
					colNameParameter = "SELECT " +
										$"  sCommon.fXMLTagsReplace([Id])   AS  Id " +
										$",sCommon.fXMLTagsReplace([Number])   AS Number" +
										$",sCommon.fXMLTagsReplace([ReturnByName])   AS ReturnByName" +
										$",sCommon.fXMLTagsReplace([FromStoreLocationId]) AS FromStoreLocationId" +
										$",sCommon.fXMLTagsReplace([Remark])   AS Remark" +
										$",sCommon.fXMLTagsReplace([Remark])   AS Remark" +
										$",sCommon.fXMLTagsReplace([StockInwardId])   AS StockInwardId" +
										$",sCommon.fXMLTagsReplace([CreatedUserId])   AS CreatedUserId" +
										$",CreatedDateTime   AS CreatedDateTime" +
										$",sCommon.fXMLTagsReplace([OrgId])   AS OrgId" +
										$",Row_Number() OVER(ORDER BY  Id desc) AS RowNumber,COUNT(1) over() AS TotalRecords" +
										" From sProcurement.tStockInwardReturn " +
										" WHERE ((Number = @rNumber) OR(ISNULL(@rNumber, '') = ''))" +
										" AND OrgId = @rOrgId" +
										" AND FromStoreLocationId = @rStoreLocationId";

					// OrgId and StoreLocationId come from SecuritySession.UserProfile, not from
					// the request. Number is passed as it is; the SQL's ISNULL(@rNumber,'') = ''
					// drops the filter whether it arrives as SQL NULL or empty.
					loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
							, clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, bindCommonSearchQueryString.Number),
							  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
							  clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId));
				}
				else if (bindCommonSearchQueryString.Viewflag == 19)
				{
					// Stock issues from the session's store, with the same exact Number match and
					// the same RowNumber and TotalRecords columns as flag 18, plus the request,
					// department and source columns.
					colNameParameter = "SELECT " +
										$" sCommon.fXMLTagsReplace([Id])   AS  Id ,  sCommon.fXMLTagsReplace([Number])   AS Number, sCommon.fXMLTagsReplace([IssuedByName])   AS IssuedByName" +
										$",sCommon.fXMLTagsReplace([ToOrganizationDepartmentId])   AS ToOrganizationDepartmentId, sCommon.fXMLTagsReplace([FirstAidId])   AS FirstAidId" +
										$",sCommon.fXMLTagsReplace([FromStoreLocationId])   AS FromStoreLocationId, sCommon.fXMLTagsReplace([Remark])   AS Remark" +
										$", sCommon.fXMLTagsReplace([CreatedUserId])   AS CreatedUserId,CreatedDateTime   AS CreatedDateTime," +
										$" sCommon.fXMLTagsReplace([StockIssueRequestId])   AS StockIssueRequestId,sCommon.fXMLTagsReplace([OrgId])   AS OrgId" +
										$",sCommon.fXMLTagsReplace([OtherLocationSourceTypeId])   AS OtherLocationSourceTypeId" +
										$",sCommon.fXMLTagsReplace([OtherLocationSourceId])   AS OtherLocationSourceId" +
										$",sCommon.fXMLTagsReplace([StockIssueTypeId])   AS StockIssueTypeId" +
										$",Row_Number() OVER(ORDER BY  Id desc) AS RowNumber, COUNT(1) over() AS TotalRecords" +
										" From sProcurement.tStockIssue WHERE OrgId = @rOrgId AND FromStoreLocationId = @rStoreLocationId" +
										" AND ((Number = @rNumber) OR(ISNULL(@rNumber, '') = ''))";
					// Number is turned into "" by ??. The ids come from the session profile and
					// are bound as VarChar, so SQL Server converts them when comparing with the id
					// columns.
					loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
							, clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, bindCommonSearchQueryString.Number ?? ""),
							  clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, SecuritySession.UserProfile.StoreLocationId),
							  clConnObj.GetSqlParam("@rOrgId", SqlDbType.VarChar, SecuritySession.UserProfile.OrgId)

							  );

				}
				else if (bindCommonSearchQueryString.Viewflag == 20)
				{
					// Issue returns received into the session's store (ToStoreLocationId), with
					// exact Number match and the same RowNumber and TotalRecords paging columns.
					colNameParameter = " SELECT " +
										$" sCommon.fXMLTagsReplace([Id])   AS  Id ,  sCommon.fXMLTagsReplace([Number]) AS Number" +
										$",sCommon.fXMLTagsReplace([ReturnedByName])   AS ReturnedByName, sCommon.fXMLTagsReplace([ToStoreLocationId]) AS ToStoreLocationId" +
										$", sCommon.fXMLTagsReplace([Remark])   AS Remark, sCommon.fXMLTagsReplace([CreatedUserId])  AS CreatedUserId" +
										$", CreatedDateTime AS CreatedDateTime, sCommon.fXMLTagsReplace([OrgId]) AS OrgId" +
										$", sCommon.fXMLTagsReplace([StockIssueId])   AS StockIssueId" +
										$", Row_Number() OVER(ORDER BY  Id desc) AS RowNumber,COUNT(1) over() AS TotalRecords" +
										" From sProcurement.tStockIssueReturn WHERE OrgId = @rOrgId AND ToStoreLocationId = @rStoreLocationId" +
										" AND ((Number = @rNumber) OR(ISNULL(@rNumber, '') = ''))";

					// Binds the same three parameters in the same way as flag 19.
					loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
							, clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, bindCommonSearchQueryString.Number ?? ""),
							  clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, SecuritySession.UserProfile.StoreLocationId),
							  clConnObj.GetSqlParam("@rOrgId", SqlDbType.VarChar, SecuritySession.UserProfile.OrgId)
							  );
				}
				else if (bindCommonSearchQueryString.Viewflag == 21)
				{
		            // The inner join to sSecurity.tUser gives the creator's DisplayTitle as
		            // DiscardedByName, so a discard whose CreatedUserId has no user row is not
		            // returned. A null DisplayTitle becomes "". Number is exposed under the alias
		            // title, not Number.
		            colNameParameter = "SELECT " +
										$"  sCommon.fXMLTagsReplace(SD.Id)  AS  Id " +
										$",  sCommon.fXMLTagsReplace(Number)  AS  title " +
										$",  sCommon.fXMLTagsReplace(FromStoreLocationId) AS  FromStoreLocationId " +
										$",  sCommon.fXMLTagsReplace(DiscardReasonId) AS  DiscardReasonId " +
										$",  sCommon.fXMLTagsReplace(DiscardRemark) AS  DiscardRemark " +
										$",  sCommon.fXMLTagsReplace(SD.OrgId) AS  OrgId " +
										$",  sCommon.fXMLTagsReplace(SD.CreatedUserId) AS  CreatedUserId " +
										$",  SD.CreatedDateTime AS  CreatedDateTime " +
										$",  Row_Number() OVER(ORDER BY  SD.Id desc) AS RowNumber" +
										$",  COUNT(1) over() AS TotalRecords " +
										$",sCommon.fXMLTagsReplace(isnull(EM.DisplayTitle ,'')) AS DiscardedByName " +
										"  From sProcurement.tStockDiscard SD inner join sSecurity.tUser EM on SD.CreatedUserId = EM.Id " +
										" WHERE((Number = @rNumber) OR(ISNULL(@rNumber, '') = '')) " +
										" AND SD.OrgId = @rOrgId AND FromStoreLocationId = @rStoreLocationId";

					// Number is passed without defaulting, and the SQL's ISNULL handles a null
					// value. The session ids are sent as NVarChar strings.
					loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
							, clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, bindCommonSearchQueryString.Number),
							  clConnObj.GetSqlParam("@rOrgId", SqlDbType.NVarChar, SecuritySession.UserProfile.OrgId.ToString()),
							  clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.NVarChar, SecuritySession.UserProfile.StoreLocationId.ToString())
							  );
				}
				else if (bindCommonSearchQueryString.Viewflag == 22)
				{
					// Stock resets for the session's store; the store parameter is named
					// @rStoreLocation here, so the parameter below must keep that exact name.
					colNameParameter = " SELECT " +
										$"  sCommon.fXMLTagsReplace([Id])   AS Id" +
										$", sCommon.fXMLTagsReplace([Number])   AS Number" +
										$", sCommon.fXMLTagsReplace([ResetByName])   AS ResetByName" +
										$",sCommon.fXMLTagsReplace([ToStoreLocationId])   AS ToStoreLocationId" +
										$", sCommon.fXMLTagsReplace([Remark])   AS Remark" +
										$",sCommon.fXMLTagsReplace([CreatedUserId])   AS CreatedUserId" +
										$", CreatedDateTime   AS CreatedDateTime" +
										$",sCommon.fXMLTagsReplace([OrgId])   AS OrgId" +
										$", Row_Number() OVER(ORDER BY  Id desc) AS RowNumber" +
										$", COUNT(1) over() AS TotalRecords " +
										" From sProcurement.tStockReset " +
										" WHERE ((Number = @rNumber) OR(ISNULL(@rNumber, '') = ''))  AND ToStoreLocationId = @rStoreLocation AND OrgId= @rOrgId";
					// The parameter name @rStoreLocation must stay in step with the SQL text
					// above, or the query fails and the method returns -1.
					loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
							, clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, bindCommonSearchQueryString.Number),
							  clConnObj.GetSqlParam("@rOrgId", SqlDbType.NVarChar, SecuritySession.UserProfile.OrgId.ToString()),
							  clConnObj.GetSqlParam("@rStoreLocation", SqlDbType.NVarChar, SecuritySession.UserProfile.StoreLocationId.ToString())
							  );
				}
				else if (bindCommonSearchQueryString.Viewflag == 23)
				{
					// Issue requests from the session's store, with exact Number match and the
					// standard RowNumber and TotalRecords columns.
					colNameParameter = " SELECT " +
										 $" sCommon.fXMLTagsReplace([Id])AS Id" +
										 $", sCommon.fXMLTagsReplace([Number])   AS Number" +
										 $", sCommon.fXMLTagsReplace([FromStoreLocationId])   AS FromStoreLocationId" +
										 $",sCommon.fXMLTagsReplace([ToDepartmentId])   AS ToDepartmentId" +
										 $", sCommon.fXMLTagsReplace([FirstAidId])   AS FirstAidId" +
										 $",sCommon.fXMLTagsReplace([RequestedByName])   AS RequestedByName" +
										 $", sCommon.fXMLTagsReplace([Remark])   AS Remark" +
										 $",sCommon.fXMLTagsReplace([CreatedUserId])   AS CreatedUserId" +
										 $", CreatedDateTime   AS CreatedDateTime" +
										 $",sCommon.fXMLTagsReplace([OrgId])   AS OrgId" +
										 $", Row_Number() OVER(ORDER BY  Id desc) AS RowNumber" +
										 $", COUNT(1) over() AS TotalRecords  " +
										" From sProcurement.tStockIssueRequest WHERE((Number = @rNumber) OR(ISNULL(@rNumber, '') = '')) AND OrgId = @rOrgId AND FromStoreLocationId = @rStoreLocationId";
					// The same session-sourced OrgId and StoreLocationId as flags 21 to 25.
					loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
							, clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, bindCommonSearchQueryString.Number),
							  clConnObj.GetSqlParam("@rOrgId", SqlDbType.NVarChar, SecuritySession.UserProfile.OrgId.ToString()),
							  clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.NVarChar, SecuritySession.UserProfile.StoreLocationId.ToString())
							  );
				}
				else if (bindCommonSearchQueryString.Viewflag == 24)
				{
					// Stock transfers out of the session's store, including the originating
					// transfer request id, with exact Number match.
					colNameParameter = " SELECT " +
										$" sCommon.fXMLTagsReplace([Id])   AS Id" +
										$", sCommon.fXMLTagsReplace([Number])   AS Number" +
										$",sCommon.fXMLTagsReplace([StockTransferRequestId])   AS StockTransferRequestId" +
										$", sCommon.fXMLTagsReplace([TransferredByName])   AS TransferredByName" +
										$",sCommon.fXMLTagsReplace([Remark])   AS Remark" +
										$", sCommon.fXMLTagsReplace([CreatedUserId])   AS CreatedUserId" +
										$",CreatedDateTime   AS CreatedDateTime" +
										$", sCommon.fXMLTagsReplace([FromStoreLocationId])   AS FromStoreLocationId" +
										$",sCommon.fXMLTagsReplace([ToStoreLocationId])   AS ToStoreLocationId" +
										$", sCommon.fXMLTagsReplace([OrgId])   AS OrgId" +
										$",Row_Number() OVER(ORDER BY  Id desc) AS RowNumber, COUNT(1) over() AS TotalRecords" +
										" From sProcurement.tStockTransfer WHERE ((Number = @rNumber) OR(ISNULL(@rNumber, '') = '')) AND OrgId = @rOrgId AND FromStoreLocationId = @rStoreLocationId";
					// The bindings follow the session-scoped pattern of the nearby branches.
					loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
							, clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, bindCommonSearchQueryString.Number),
							  clConnObj.GetSqlParam("@rOrgId", SqlDbType.NVarChar, SecuritySession.UserProfile.OrgId.ToString()),
							  clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.NVarChar, SecuritySession.UserProfile.StoreLocationId.ToString())
							  );
				}
				else if (bindCommonSearchQueryString.Viewflag == 25)
				{
					// Transfer requests from the session's store with exact Number match; flag 27
					// queries the same table with an extra requester filter.
					colNameParameter = "SELECT " +
										$"  sCommon.fXMLTagsReplace([Id])   AS  Id " +
										$",  sCommon.fXMLTagsReplace([Number])   AS  Number " +
										$",  sCommon.fXMLTagsReplace([FromStoreLocationId])   AS  FromStoreLocationId " +
										$",sCommon.fXMLTagsReplace([ToStoreLocationId])   AS  ToStoreLocationId " +
										$",  sCommon.fXMLTagsReplace([RequestedByName])   AS  RequestedByName " +
										$",sCommon.fXMLTagsReplace([Remark])   AS  Remark " +
										$",  sCommon.fXMLTagsReplace([CreatedUserId])   AS  CreatedUserId " +
										$",CreatedDateTime   AS  CreatedDateTime " +
										$",  sCommon.fXMLTagsReplace([OrgId])   AS  OrgId " +
										$",  Row_Number() OVER(ORDER BY  Id desc) AS RowNumber" +
										$",COUNT(1) over() AS TotalRecords " +
										" From sProcurement.tStockTransferRequest WHERE ((Number = @rNumber) OR(ISNULL(@rNumber, '') = '')) " +
										$" AND OrgId = @rOrgId AND FromStoreLocationId = @rStoreLocationId";

					// Number may be null; the SQL's ISNULL(@rNumber,'') makes that equivalent to
					// no filter.
					loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
							, clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, bindCommonSearchQueryString.Number),
							  clConnObj.GetSqlParam("@rOrgId", SqlDbType.NVarChar, SecuritySession.UserProfile.OrgId.ToString()),
							  clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.NVarChar, SecuritySession.UserProfile.StoreLocationId.ToString())
							  );
				}
				else if (bindCommonSearchQueryString.Viewflag == 26)
				{
					// Unlike flags 18 to 25, Number is a prefix match here: "IR" matches "IR-001"
					// and "IR-002". Scope is the session's ToStoreLocationId and OrgId.
					colNameParameter = " SELECT " +
										$" sCommon.fXMLTagsReplace([Id])   AS Id" +
										$",  sCommon.fXMLTagsReplace([Number])   AS Number" +
										$",  sCommon.fXMLTagsReplace([ReturnedByName])   AS ReturnedByName" +
										$",  sCommon.fXMLTagsReplace([ToStoreLocationId])   AS ToStoreLocationId" +
										$",  sCommon.fXMLTagsReplace([ParticipantSourceTypeId])   AS ParticipantSourceTypeId" +
										$",  sCommon.fXMLTagsReplace([ParticipantSourceId])   AS ParticipantSourceId" +
										$",  sCommon.fXMLTagsReplace([Remark])   AS Remark" +
										$",  sCommon.fXMLTagsReplace([CreatedUserId])   AS CreatedUserId" +
										$",  CreatedDateTime   AS CreatedDateTime" +
										$",  sCommon.fXMLTagsReplace([OrgId])   AS OrgId" +
										$",  Row_Number() OVER(ORDER BY  Id desc) AS RowNumber" +
										$",  COUNT(1) over() AS TotalRecords " +
										" From sOrderEntry.tIssueReturn WHERE(" +
										"(ISNULL(Number, '')  Like @rNumber +'%' ) OR(@rNumber = ''))  AND ToStoreLocationId = @rStoreLocationId AND OrgId= @rOrgId";
					// ?? "" is needed because the SQL tests @rNumber = '' directly, without
					// ISNULL. A NULL there would make the test unknown and filter out every row.
					loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
							, clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, bindCommonSearchQueryString.Number ?? ""),
							  clConnObj.GetSqlParam("@rOrgId", SqlDbType.NVarChar, SecuritySession.UserProfile.OrgId.ToString()),
							  clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.NVarChar, SecuritySession.UserProfile.StoreLocationId.ToString())
							);
				}
				else if (bindCommonSearchQueryString.Viewflag == 27)
				{
					// Same table as flag 25, but RequestedByName must equal @rDescription exactly
					// unless it is empty. OrgId and store come from the request, not the session.
					colNameParameter = " SELECT " +
										 $" sCommon.fXMLTagsReplace([Id])   AS  Id " +
										 $", sCommon.fXMLTagsReplace([Number])   AS  Number " +
										 $", sCommon.fXMLTagsReplace([FromStoreLocationId])   AS  FromStoreLocationId " +
										 $",sCommon.fXMLTagsReplace([ToStoreLocationId])   AS ToStoreLocationId" +
										 $", sCommon.fXMLTagsReplace([RequestedByName])   AS RequestedByName" +
										 $", sCommon.fXMLTagsReplace([Remark])AS Remark" +
										 $", sCommon.fXMLTagsReplace([CreatedUserId])   AS CreatedUserId" +
										 $", CreatedDateTime   AS CreatedDateTime" +
										 $",sCommon.fXMLTagsReplace([OrgId])   AS OrgId" +
										 $", Row_Number() OVER(ORDER BY  Id desc) AS RowNumber" +
										 $", COUNT(1) over() AS TotalRecords " +
										" From sProcurement.tStockTransferRequest WHERE ((Number = @rNumber) OR(ISNULL(@rNumber, '') = ''))" +
										$"    AND ((RequestedByName = @rDescription) OR(ISNULL(@rDescription, '') = ''))" +
										$" AND OrgId = @rOrgId AND FromStoreLocationId = @rStoreLocationId ";

					// Number and Description both default to "" so that their exact-match filters
					// are turned off when left blank.
					loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
							, clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Number) ? "" : bindCommonSearchQueryString.Number),
							  clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Description) ? "" : bindCommonSearchQueryString.Description),
							  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, bindCommonSearchQueryString.OrgId.ToString()),
							  clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, bindCommonSearchQueryString.StoreLocationId.ToString())
							  );
				}
		        else if (bindCommonSearchQueryString.Viewflag == 28)
		        {
			        // Adjustments from the given store. The inner join to sSecurity.tUser supplies
			        // AdjustedByName and drops rows with no matching user. Number is a prefix
			        // match, and RowNumber and TotalRecords follow SA.Id descending.
			        colNameParameter = "SELECT " +
			                           $"  sCommon.fXMLTagsReplace(SA.Id)   AS  Id " +
			                           $",  sCommon.fXMLTagsReplace([Number])   AS  Number " +
			                           $",  sCommon.fXMLTagsReplace(SA.CreatedUserId)   AS  CreatedUserId " +
			                           $",  SA.CreatedDateTime   AS  CreatedDateTime " +
			                           $",  sCommon.fXMLTagsReplace(SA.OrgId)   AS  OrgId " +
			                           $",  sCommon.fXMLTagsReplace(SA.FromStoreLocationId)   AS  FromStoreLocationId " +
			                           $",  Row_Number() OVER(ORDER BY  SA.Id desc) AS RowNumber" +
			                           $", COUNT(1) over() AS TotalRecords" +
			                           $",  sCommon.fXMLTagsReplace(isnull(EM.DisplayTitle ,'')) AS AdjustedByName " +
			                           "  From sProcurement.tStockAdjustment SA inner join sSecurity.tUser EM on SA.CreatedUserId = EM.Id " +
			                           " WHERE  ((  ISNULL( Number , '')  Like @rNumber+ '%' ) OR(@rNumber = ''))" +
			                           "  AND   SA.OrgId = @rOrgId" +
			                           "  AND SA.FromStoreLocationId = @rStoreLocationId";

			        // OrgId and StoreLocationId come from the request here, unlike the
			        // session-scoped flags 18 to 26.
			        loStockStatusDs = await clConnObj.getDataSetAsync(colNameParameter, CommandType.Text
					        , clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Number) ? "" : bindCommonSearchQueryString.Number),
					          clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, string.IsNullOrEmpty(bindCommonSearchQueryString.Description) ? "" : bindCommonSearchQueryString.Description),
					          clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, bindCommonSearchQueryString.OrgId.ToString()),
					          clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, bindCommonSearchQueryString.StoreLocationId.ToString())
					        );
		        }

				// Reached only after a branch has filled loStockStatusDs. Zero matching rows still
				// give StatusCode 1 with an empty JSON array.
				cls.StatusCode = 1;
				cls.StatusMessage = "Success";
				// Only Tables[0] is serialized; any further tables in the DataSet are ignored.
				cls.CommonSearchListOut = new JsonResult(clConnObj.DataTableToJSONArray(loStockStatusDs.Tables[0], false));
				return cls;
			}
			catch (Exception ex)
			{
				// The exception and its message go to the Serilog static logger; callers only see
				// the generic message below.
				Log.Error(ex, ex.Message);
				cls.StatusCode = -1;
				// CommonSearchListOut is not set on this path, so callers should read it only when
				// StatusCode is 1.
				cls.StatusMessage = "Request failure, please contact to system administrator.";
				return cls;
			}
		}
	}
}
