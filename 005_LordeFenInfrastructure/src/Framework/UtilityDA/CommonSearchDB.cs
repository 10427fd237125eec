/*
 * Runs paged lookup searches against a table named in the caller's CommonSearch object and returns
 * the matching rows as an XML string. GetColumnList asks a stored procedure for a table's columns
 * and fills the object's header and data-type lists. BuildQueryN, BuildQuery and
 * OPDQuickBuildQuery each take a list of column names and compose a T-SQL batch that filters,
 * numbers and pages the rows. The reader from that batch is turned row by row into message
 * elements by WriteCommonSearchXML and CreateElement. The only shared state is the injected
 * connection-string options, from which a new clConn is built whenever one is needed. Every public
 * method logs and swallows exceptions inside its try block and returns whatever result it had
 * built so far.
 */
#region Imports
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using Microsoft.Data.SqlClient;
using Serilog;

#endregion

namespace LordeFen.Infrastructure.Framework.UtilityDA
{
    /// <summary>
    /// Data access for the common search lookups.
    /// </summary>
    public class CommonSearchDB
    {
        #region Variables
        /// <summary>
        /// Connection settings kept only to build clConn instances; assigned once in the
        /// constructor and never changed.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        #endregion

        /// <summary>
        /// Only stores the options; no connection is opened here, so construction does not depend
        /// on the database being reachable.
        /// </summary>
        public CommonSearchDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #region Private Methods
        /// <summary>
        /// get dal object.
        /// </summary>
        /// <returns>DAL object is built and returned</returns>
        private clConn clOnnObj
        {
            // Returns a new clConn on every read, so each use of clOnnObj, even two in one
            // statement, works on a separate instance built from the same options.
            get
            {
                return new clConn(strConnectionString);
            }
        }
        #endregion

        #region StoreProcedures
        /// <summary>
        /// StoreProcedure for Get Color LegendList
        /// </summary>
        private const string _GetColorLegendList = "[sCommon].[pCommonSearchGetHeaderList]";
        private const string _CommonSearchPageListGet = "[sCommon].[pCommonSearchPageListGet]";



        #endregion

        #region Methods
        /// <summary>
        /// Function is used to Get CommonSearch Column List with Details.
        /// </summary>
        /// <param name="CommonSearchObject"></param>
        /// <returns></returns>
        public async Task<CommonSearch> GetColumnList(CommonSearch CommonSearchObject)
        {
            // The two lists are filled in step, so index i of the header list and of the type list
            // describe the same column.
            List<string> CommonSearchHeaderListObject = new List<string>();
            List<string> ColDataTypeObject = new List<string>(); 
            DataSet dsCommonSearchColumnObject = new DataSet();
            try
            {
                // Asks for the columns of the table named by TableTitle; each row of the first
                // result set is read with the column name in item 0 and a SQL type name in item 1.
                dsCommonSearchColumnObject = await clOnnObj.getDataSetAsync(_GetColorLegendList, CommandType.StoredProcedure,
                                clOnnObj.GetSqlParam("@rTableTitle", SqlDbType.NVarChar, CommonSearchObject.CodeSearchCriteriaObject.TableTitle)
                                );

                int iRow = dsCommonSearchColumnObject.Tables[0].Rows.Count;
                for (int i = 0; i <= iRow - 1; i++)
                {
                    CommonSearchHeaderListObject.Add(dsCommonSearchColumnObject.Tables[0].Rows[i].ItemArray[0].ToString());
                    // The type name is parsed case-insensitively, so 'nvarchar' becomes
                    // SqlDbType.NVarChar and then STRING_VARCHAR; a name that is not a SqlDbType
                    // member throws and leaves the loop for the catch block.
                    ColDataTypeObject.Add(GetCustomDataType((SqlDbType)Enum.Parse(typeof(SqlDbType), dsCommonSearchColumnObject.Tables[0].Rows[i].ItemArray[1].ToString(), true)));
                }

                CommonSearchObject.ColDataTypeList = ColDataTypeObject;
                CommonSearchObject.ColHeaderList = CommonSearchHeaderListObject;
            }
            catch (Exception ex)
            {
                // On failure the object comes back with its earlier ColHeaderList and
                // ColDataTypeList, because both are assigned only after every row has been read.
                Log.Error(ex, ex.Message);
            }
            return CommonSearchObject;
        }

        /// <summary>
        /// Maps a SqlDbType to the name of a DataTypeEnum member through a fixed chain of
        /// comparisons; Decimal gives STRING_CURRENCYIMPLICIT, Money gives STRING_CURRENCYEXPLICIT,
        /// and any type not listed falls through to STRING_VARCHAR.
        /// </summary>
        private string GetCustomDataType(SqlDbType dataTypePassed)
        {
            if (dataTypePassed == SqlDbType.DateTime) { return DataTypeEnum.STRING_DATETIME.ToString(); }
            else if (dataTypePassed == SqlDbType.Decimal) { return DataTypeEnum.STRING_CURRENCYIMPLICIT.ToString(); }
            else if (dataTypePassed == SqlDbType.NVarChar) { return DataTypeEnum.STRING_VARCHAR.ToString(); }
            else if (dataTypePassed == SqlDbType.Int) { return DataTypeEnum.STRING_INT32.ToString(); }
            else if (dataTypePassed == SqlDbType.Float) { return DataTypeEnum.STRING_FLOAT.ToString(); }
            else if (dataTypePassed == SqlDbType.Bit) { return DataTypeEnum.STRING_BOOLEAN.ToString(); }
            else if (dataTypePassed == SqlDbType.Money) { return DataTypeEnum.STRING_CURRENCYEXPLICIT.ToString(); }
            else if (dataTypePassed == SqlDbType.Time) { return DataTypeEnum.STRING_TIME.ToString(); }
            else if (dataTypePassed == SqlDbType.SmallInt) { return DataTypeEnum.STRING_INT16.ToString(); }
            else if (dataTypePassed == SqlDbType.Xml) { return DataTypeEnum.STRING_XML.ToString(); }
            else if (dataTypePassed == SqlDbType.TinyInt) { return DataTypeEnum.STRING_INT8.ToString(); }
            else if (dataTypePassed == SqlDbType.Image) { return DataTypeEnum.STRING_BLOB.ToString(); }
            else if (dataTypePassed == SqlDbType.SmallDateTime) { return DataTypeEnum.STRING_INT16.ToString(); }
            else if (dataTypePassed == SqlDbType.VarChar) { return DataTypeEnum.STRING_STR255.ToString(); }
            else if (dataTypePassed == SqlDbType.Text) { return DataTypeEnum.STRING_TEXT.ToString(); }
            else if (dataTypePassed == SqlDbType.BigInt) { return DataTypeEnum.STRING_INT32.ToString(); }
            else if (dataTypePassed == SqlDbType.Date) { return DataTypeEnum.STRING_DATETIME.ToString(); }
            else { return DataTypeEnum.STRING_VARCHAR.ToString(); }
        }
        /// <summary>
        /// BuildQuery Without Fixed Column .
        /// </summary>
        /// <param name="HeaderListObject"></param>
        /// <param name="CommonSearchObject"></param>
        /// <returns></returns>
        public async Task<string> BuildQueryN(IList<string> HeaderListObject, CommonSearch CommonSearchObject)
        {
            // Starts as null, so a failure before the XML prolog is written, such as an empty
            // header list whose element 0 is read below, makes the method return null rather than
            // an empty string.
            string objResult = null;
            int iHeader = HeaderListObject.Count;
            int iHeaderIndex = 0;
            try
            {
                StringBuilder strQueryObj = new StringBuilder();

                // Only the paging variables are declared in the batch; @rCode, @rDescription and
                // @rOtherType arrive as command parameters instead.
                strQueryObj.Append("DECLARE @rStartIndex Int = 0 DECLARE @rPageSize Int = 0 DECLARE @lUpperBound Int ");
                strQueryObj.Append(" SET @rStartIndex = " + CommonSearchObject.StartIndex.ToString());
                strQueryObj.Append(" SET @rPageSize = " + CommonSearchObject.PageSize.ToString());
                // Values below 1 are raised to 1 inside the batch and the upper bound is
                // exclusive: StartIndex 11 with PageSize 10 gives @lUpperBound 21 and rows 11 to
                // 20, while StartIndex 0 with PageSize 0 gives row 1 only.
                strQueryObj.Append(" IF @rStartIndex  < 1 SET @rStartIndex = 1 IF @rPageSize < 1 SET @rPageSize = 1 ");
                strQueryObj.Append(" SET @lUpperBound = @rStartIndex + @rPageSize ");
                strQueryObj.Append(" SELECT * FROM (");
                strQueryObj.Append(" SELECT ");
                // Each header becomes a column passed through sCommon.fXMLTagsReplace and aliased
                // with its own name, in list order; CreateElement reads these columns by position,
                // so it must receive this same list.
                for (iHeaderIndex = 0; iHeaderIndex <= HeaderListObject.Count - 1; iHeaderIndex++)
                {
                    strQueryObj.Append(" sCommon.fXMLTagsReplace([");
                    strQueryObj.Append(HeaderListObject[iHeaderIndex].ToString());
                    strQueryObj.Append("]) ");
                    strQueryObj.Append("  AS  " + HeaderListObject[iHeaderIndex].ToString());
                    if (iHeaderIndex != iHeader - 1)
                    {
                        strQueryObj.Append(" , ");
                    }
                }
                // This separator joins the last header column to RowNumber, which numbers rows by
                // the caller's sort criteria or, when there are none, by the first header
                // descending.
                strQueryObj.Append(" , ");
                strQueryObj.Append(" Row_Number() OVER(ORDER BY  " + (CommonSearchObject.SortCriteriaListObject.Count != 0 ? GetRowNumberOrder(CommonSearchObject) : HeaderListObject[0].ToString() + " desc") + ") AS RowNumber,");
                // COUNT(1) OVER() repeats on every row the number of rows that pass the filters,
                // counted before paging; CreateElement reads it by name.
                strQueryObj.Append(" COUNT(1) over() AS TotalRecords");
                strQueryObj.Append(" From ");
                strQueryObj.Append(CommonSearchObject.CodeSearchCriteriaObject.TableTitle);
                strQueryObj.Append(" WHERE ");

                strQueryObj.Append(" (( ");
                strQueryObj.Append(" ISNULL( ");
                strQueryObj.Append(CommonSearchObject.CodeSearchCriteriaObject.CodeField);
                strQueryObj.Append(" , '') ");
                // Prefix match on the code field: CodeText 'AB' matches 'AB12', and an empty
                // CodeText matches every row, including those where ISNULL turns a NULL field into
                // ''.
                strQueryObj.Append(" Like @rCode + '%' ) OR(@rCode = '')) ");


                // The remark filter is added only when IsRemarkFieldInVisible is false, and then
                // applies the same prefix rule to RemarkText.
                if (!CommonSearchObject.CodeSearchCriteriaObject.IsRemarkFieldInVisible)
                {
                    strQueryObj.Append("   AND ");
                    strQueryObj.Append("(( ISNULL( ");
                    strQueryObj.Append(CommonSearchObject.CodeSearchCriteriaObject.RemarkField);
                    strQueryObj.Append(" , '') ");
                    strQueryObj.Append(" Like @rDescription + '%') OR(@rDescription = '')) ");
                }

                // Unless AllRecords is set, rows whose IsObsolete is not 0 are left out, which
                // requires the table to have an IsObsolete column.
                if (!CommonSearchObject.CodeSearchCriteriaObject.AllRecords)
                {
                    strQueryObj.Append(" AND ");
                    strQueryObj.Append(" IsObsolete = 0 ");
                }


                // Added only when IsOtherTypeFieldVisible is set; an OtherType of 0 turns the
                // condition off inside the query.
                if (CommonSearchObject.CodeSearchCriteriaObject.IsOtherTypeFieldVisible)
                {
                    strQueryObj.Append("   AND ");
                    strQueryObj.Append("(( ISNULL( ");
                    strQueryObj.Append(CommonSearchObject.CodeSearchCriteriaObject.OtherTypeField);
                    strQueryObj.Append(" , '') ");
                    strQueryObj.Append(" = @rOtherType) OR (@rOtherType = 0)) ");
                }



                // SelectCondition is appended as written, as one more AND clause.
                if (!string.IsNullOrEmpty(CommonSearchObject.CodeSearchCriteriaObject.SelectCondition))
                {
                    strQueryObj.Append(" AND ");
                    strQueryObj.Append(CommonSearchObject.CodeSearchCriteriaObject.SelectCondition);
                }
                // Closes the derived table PS; the outer WHERE keeps only rows whose RowNumber
                // lies in the requested page.
                strQueryObj.Append(") PS");
                strQueryObj.Append(" WHERE PS.RowNumber >= CONVERT(varchar(9), @rStartIndex) AND PS.RowNumber <  CONVERT(varchar(9), @lUpperBound)");

                // The outer ORDER BY repeats the sort criteria for the page; a SortBy that is
                // neither Ascending nor Descending adds no direction here, so SQL Server's default
                // ascending order applies.
                if (CommonSearchObject.SortCriteriaListObject.Count != 0)
                {
                    strQueryObj.Append(" ORDER BY ");

                    for (int iSortColIndex = 0; iSortColIndex <= CommonSearchObject.SortCriteriaListObject.Count - 1; iSortColIndex++)
                    {
                        strQueryObj.Append(" PS.");
                        strQueryObj.Append("[" + CommonSearchObject.SortCriteriaListObject[iSortColIndex].FieldName.Replace("]", "]]") + "]");
                        switch (CommonSearchObject.SortCriteriaListObject[iSortColIndex].SortBy)
                        {
                            case RecordSortOrder.Ascending:
                                strQueryObj.Append(" ASC ");
                                break;
                            case RecordSortOrder.Descending:
                                strQueryObj.Append(" DESC ");
                                break;
                        }
                        if (iSortColIndex != CommonSearchObject.SortCriteriaListObject.Count - 1)
                        {
                            strQueryObj.Append(",");
                        }
                    }
                }

                else
                {
                    // Without sort criteria the page is shown ordered by CodeField ascending,
                    // while RowNumber above chose the page's rows by the first header descending.
                    strQueryObj.Append(" ORDER BY ");
                    strQueryObj.Append("[");
                    strQueryObj.Append(CommonSearchObject.CodeSearchCriteriaObject.CodeField);
                    strQueryObj.Append("]");
                    strQueryObj.Append(" ASC ");
                }

                using IDataReader dr = await clOnnObj.getIDataReaderAsync(strQueryObj.ToString(), CommandType.Text,
                               clOnnObj.GetSqlParam("@rCode", SqlDbType.VarChar, 30, CommonSearchObject.CodeText),
                               clOnnObj.GetSqlParam("@rDescription", SqlDbType.VarChar, 30, CommonSearchObject.RemarkText),
                               clOnnObj.GetSqlParam("@rOtherType", SqlDbType.Int, 4, CommonSearchObject.OtherType.ToString())
                               );

                // The prolog and messages root are written only after the reader has opened; each
                // row then adds one message element.
                objResult = @"<?xml version=""1.0"" encoding=""utf-8"" ?>";
                objResult += "<messages>";

                while (dr.Read())
                {

                    WriteCommonSearchXML(dr, HeaderListObject, ref objResult);
                }
                objResult += "</messages>";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return objResult;
        }
        /// <summary>
        /// Method is used to Write CommonSearch RecordS
        /// </summary>
        /// <param name="dataReaderObjet"></param>
        /// <param name="HeaderListObject"></param>
        /// <param name="CommonSearchXml"></param>
        private void WriteCommonSearchXML(IDataReader dataReaderObjet, IList<string> HeaderListObject, ref string CommonSearchXml)
        {
            // Writes one self-closing message element around the attributes from CreateElement,
            // for example <message    Code = ' A1 '  TotalRecords = ' 5' />.
            CommonSearchXml = CommonSearchXml + @"<message  ";
            CreateElement(ref CommonSearchXml, dataReaderObjet, HeaderListObject);
            CommonSearchXml = CommonSearchXml + @" />";
        }

        /// <summary>
        /// Adds one attribute per header, taking reader column i for header i, so the reader's
        /// first columns must be the header columns in the same order; RowNumber is not written and
        /// TotalRecords is read by name.
        /// </summary>
        private void CreateElement(ref string CommonSearchXml, IDataReader dataReaderObjet, IList<string> HeaderListObject)
        {
            string strDataValue;
            for (int i = 0; i <= HeaderListObject.Count - 1; i++)
            {
                string strCommonSearchColumn;
                // DateTime values are parsed back from their text and rewritten in the current
                // culture's default format, decimals go through
                // ApplicationHelper.FormatNumberToCurrencyDecimalDegits, and everything else uses
                // ToString, which turns DBNull into an empty string.
                if (dataReaderObjet[i].GetType() == typeof(DateTime))
                {
                    strDataValue = DateTime.Parse(dataReaderObjet[i].ToString()).ToString();
                }
                else if (dataReaderObjet[i].GetType() == typeof(decimal))
                {
                    strDataValue = ApplicationHelper.FormatNumberToCurrencyDecimalDegits((decimal.Parse(dataReaderObjet[i].ToString()))).ToString();
                }
                else
                { strDataValue = dataReaderObjet[i].ToString(); }

                strCommonSearchColumn = HeaderListObject[i].ToString();
                // Values are written with a leading and a trailing space inside the quotes, so
                // 'A1' appears as ' A1 ', and attribute names are the trimmed header text.
                CommonSearchXml = CommonSearchXml + "  " + strCommonSearchColumn.Trim() + " = '" + " " + strDataValue + " '";
            }
            string xmlNodeValue;
            xmlNodeValue = "";
            // TotalRecords gets a leading space but no trailing one, so a count of 42 is written
            // as ' 42'.
            xmlNodeValue = ((System.Data.IDataReader)dataReaderObjet)["TotalRecords"].ToString();
            CommonSearchXml = CommonSearchXml + "  " + "TotalRecords = '" + " " + xmlNodeValue + "'";
        }

        /// <summary>
        /// Builds the Row_Number ORDER BY list, doubling any ']' in a field name so it stays inside
        /// its brackets; criteria Name descending and Code ascending give '[Name] DESC, [Code]
        /// ASC', and any SortBy other than Descending becomes ASC.
        /// </summary>
        private string GetRowNumberOrder(CommonSearch CommonSearchObject)
        {
            List<string> sortList = new List<string>();
            for (int iSortColIndex = 0; iSortColIndex <= CommonSearchObject.SortCriteriaListObject.Count - 1; iSortColIndex++)
            {
                sortList.Add("[" + CommonSearchObject.SortCriteriaListObject[iSortColIndex].FieldName.Replace("]", "]]") + "]" + (CommonSearchObject.SortCriteriaListObject[iSortColIndex].SortBy == RecordSortOrder.Descending ? " DESC" : " ASC"));
            }
            return string.Join(", ", sortList);
        }

        /// <summary>
        /// BuildQuery
        /// </summary>
        /// <param name="HeaderListObject"></param>
        /// <param name="CommonSearchObject"></param>
        /// <returns></returns>
        public async Task<string> BuildQuery(IList<string> HeaderListObject, CommonSearch CommonSearchObject)
        {
            // Starts empty, so a failure before the reader opens returns an empty string, unlike
            // BuildQueryN which returns null.
            string CommonSearchXml = string.Empty;
            int iHeader = HeaderListObject.Count;
            int iHeaderIndex = 0;
            try
            {
                StringBuilder strQueryObj = new StringBuilder();

                // @rCode and @rDescription are declared inside the batch because the whole text
                // goes to the stored procedure as one string and no other parameters are passed.
                strQueryObj.Append("DECLARE @rCode Nvarchar(30) DECLARE @rDescription Nvarchar(30) DECLARE @rStartIndex Int = 0 DECLARE @rPageSize Int = 0 DECLARE @lUpperBound Int ");
                strQueryObj.Append(" SET @rStartIndex = " + CommonSearchObject.StartIndex.ToString());
                strQueryObj.Append(" SET @rPageSize = " + CommonSearchObject.PageSize.ToString());
                strQueryObj.Append(" IF @rStartIndex  < 1 SET @rStartIndex = 1 IF @rPageSize < 1 SET @rPageSize = 1 ");
                strQueryObj.Append(" SET @lUpperBound = @rStartIndex + @rPageSize ");

                // The search text is trimmed, its single quotes are doubled so it stays inside the
                // literal, and it is passed through sCommon.fSearchStringGet; the LIKE conditions
                // below use the result as the whole pattern and add no '%' of their own.
                strQueryObj.Append(" SET @rCode = sCommon.fSearchStringGet('");
                // A null CodeText makes Trim throw, which the catch block logs before the method
                // returns an empty string.
                strQueryObj.Append(CommonSearchObject.CodeText.Trim().Replace("'", "''"));
                strQueryObj.Append("') ");

                // When the remark field is hidden, @rDescription is never set and stays NULL; the
                // remark condition is then left out too, so nothing reads it.
                if (!CommonSearchObject.CodeSearchCriteriaObject.IsRemarkFieldInVisible)
                {
                    strQueryObj.Append(" SET @rDescription = sCommon.fSearchStringGet('");
                    strQueryObj.Append(CommonSearchObject.RemarkText.Trim().Replace("'", "''"));
                    strQueryObj.Append("') ");
                }


                strQueryObj.Append(" SELECT * FROM (");
                strQueryObj.Append(" SELECT ");
                for (iHeaderIndex = 0; iHeaderIndex <= HeaderListObject.Count - 1; iHeaderIndex++)
                {
                    strQueryObj.Append(" sCommon.fXMLTagsReplace([");
                    strQueryObj.Append(HeaderListObject[iHeaderIndex].ToString());
                    strQueryObj.Append("]) ");
                    strQueryObj.Append("  AS  " + HeaderListObject[iHeaderIndex].ToString());
                    if (iHeaderIndex != iHeader - 1)
                    {
                        strQueryObj.Append(" , ");
                    }
                }
                strQueryObj.Append(" , ");
                // Same column list and RowNumber ordering as BuildQueryN; this builder adds no
                // other-type filter.
                strQueryObj.Append(" Row_Number() OVER(ORDER BY  " + (CommonSearchObject.SortCriteriaListObject.Count != 0 ? GetRowNumberOrder(CommonSearchObject) : HeaderListObject[0].ToString() + " desc") + ") AS RowNumber,");
                strQueryObj.Append(" COUNT(1) over() AS TotalRecords");
                strQueryObj.Append(" From ");
                strQueryObj.Append(CommonSearchObject.CodeSearchCriteriaObject.TableTitle);
                strQueryObj.Append(" WHERE ");

                strQueryObj.Append(" (( ");
                strQueryObj.Append(" ISNULL( ");
                strQueryObj.Append(CommonSearchObject.CodeSearchCriteriaObject.CodeField);
                strQueryObj.Append(" , '') ");
                strQueryObj.Append(" Like @rCode) OR(@rCode = '')) ");


                if (!CommonSearchObject.CodeSearchCriteriaObject.IsRemarkFieldInVisible)
                {
                    strQueryObj.Append("   AND ");
                    strQueryObj.Append("(( ISNULL( ");
                    strQueryObj.Append(CommonSearchObject.CodeSearchCriteriaObject.RemarkField);
                    strQueryObj.Append(" , '') ");
                    strQueryObj.Append(" Like @rDescription) OR(@rDescription = '')) ");
                }

                if (!CommonSearchObject.CodeSearchCriteriaObject.AllRecords)
                {
                    strQueryObj.Append(" AND ");
                    strQueryObj.Append(" IsObsolete = 0 ");
                }

                if (!string.IsNullOrEmpty(CommonSearchObject.CodeSearchCriteriaObject.SelectCondition))
                {
                    strQueryObj.Append(" AND ");
                    strQueryObj.Append(CommonSearchObject.CodeSearchCriteriaObject.SelectCondition);
                }
                strQueryObj.Append(") PS");
                strQueryObj.Append(" WHERE PS.RowNumber >= CONVERT(varchar(9), @rStartIndex) AND PS.RowNumber <  CONVERT(varchar(9), @lUpperBound)");

                // Declared here and disposed by the using block below once every row has been
                // written.
                IDataReader dr;

                if (CommonSearchObject.SortCriteriaListObject.Count != 0)
                {
                    strQueryObj.Append(" ORDER BY ");

                    for (int iSortColIndex = 0; iSortColIndex <= CommonSearchObject.SortCriteriaListObject.Count - 1; iSortColIndex++)
                    {
                        strQueryObj.Append(" PS.");
                        strQueryObj.Append("[" + CommonSearchObject.SortCriteriaListObject[iSortColIndex].FieldName.Replace("]", "]]") + "]");
                        switch (CommonSearchObject.SortCriteriaListObject[iSortColIndex].SortBy)
                        {
                            case RecordSortOrder.Ascending:
                                strQueryObj.Append(" ASC ");
                                break;
                            case RecordSortOrder.Descending:
                                strQueryObj.Append(" DESC ");
                                break;
                        }
                        if (iSortColIndex != CommonSearchObject.SortCriteriaListObject.Count - 1)
                        {
                            strQueryObj.Append(",");
                        }
                    }
                }

                else
                {
                    strQueryObj.Append(" ORDER BY ");
                    strQueryObj.Append("[");
                    strQueryObj.Append(CommonSearchObject.CodeSearchCriteriaObject.CodeField);
                    strQueryObj.Append("]");
                    strQueryObj.Append(" ASC ");
                }

                // The composed batch goes to pCommonSearchPageListGet as @rQueryString; the rows
                // read back are used by CreateElement as if they had the header columns first and
                // a TotalRecords column.
                using (dr = await clOnnObj.getIDataReaderAsync(_CommonSearchPageListGet, CommandType.StoredProcedure,
                               clOnnObj.GetSqlParam("@rQueryString", SqlDbType.NVarChar, strQueryObj.ToString())
                               ))
                {
                    CommonSearchXml = @"<?xml version=""1.0"" encoding=""utf-8"" ?>";
                    CommonSearchXml += "<messages>";
                    while (dr.Read())
                    {

                        WriteCommonSearchXML(dr, HeaderListObject, ref CommonSearchXml);
                    }
                    CommonSearchXml += "</messages>";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return  CommonSearchXml;
        }

        /// <summary>
        /// OPDQuickBuildQuery
        /// </summary>
        /// <param name="HeaderListObject"></param>
        /// <param name="CommonSearchObject"></param>
        /// <returns></returns>
        public async Task<string> OPDQuickBuildQuery(IList<string> HeaderListObject, CommonSearch CommonSearchObject)
        {
            // Starts empty; on failure the error is logged and whatever XML had been built is
            // returned.
            string CommonSearchXml = string.Empty;
            int iHeader = HeaderListObject.Count;
            int iHeaderIndex = 0;
            try
            {
                StringBuilder strQueryObj = new StringBuilder();

                // @rCode defaults to '' here, so when CodeText is null or empty no SET is emitted
                // and the condition below matches every row.
                strQueryObj.Append("DECLARE @rCode Nvarchar(30) = '' DECLARE @rDescription Nvarchar(30) DECLARE @rStartIndex Int = 0 DECLARE @rPageSize Int = 0 DECLARE @lUpperBound Int ");
                strQueryObj.Append(" SET @rStartIndex = " + CommonSearchObject.StartIndex.ToString());
                strQueryObj.Append(" SET @rPageSize = " + CommonSearchObject.PageSize.ToString());
                strQueryObj.Append(" IF @rStartIndex  < 1 SET @rStartIndex = 1 IF @rPageSize < 1 SET @rPageSize = 1 ");
                strQueryObj.Append(" SET @lUpperBound = @rStartIndex + @rPageSize ");

                if (!string.IsNullOrEmpty(CommonSearchObject.CodeText))
                {
                    // The code text is trimmed and its quotes doubled, then used as a plain
                    // prefix, with '%' appended in the WHERE clause rather than built by
                    // sCommon.fSearchStringGet.
                    strQueryObj.Append(" SET @rCode =  '" + CommonSearchObject.CodeText.Trim().Replace("'", "''") + "'");
                }


                strQueryObj.Append(" SELECT * FROM (");
                strQueryObj.Append(" SELECT ");
                for (iHeaderIndex = 0; iHeaderIndex <= HeaderListObject.Count - 1; iHeaderIndex++)
                {
                    strQueryObj.Append(" sCommon.fXMLTagsReplace([");
                    strQueryObj.Append(HeaderListObject[iHeaderIndex].ToString());
                    strQueryObj.Append("]) ");
                    strQueryObj.Append("  AS  " + HeaderListObject[iHeaderIndex].ToString());
                    if (iHeaderIndex != iHeader - 1)
                    {
                        strQueryObj.Append(" , ");
                    }
                }
                strQueryObj.Append(" , ");
                // Without sort criteria RowNumber follows the first header with no direction,
                // which SQL Server treats as ascending.
                strQueryObj.Append(" Row_Number() OVER(ORDER BY  " + (CommonSearchObject.SortCriteriaListObject.Count != 0 ? GetRowNumberOrder(CommonSearchObject) : HeaderListObject[0].ToString()) + ") AS RowNumber,");
                strQueryObj.Append(" COUNT(1) over() AS TotalRecords");
                strQueryObj.Append(" From ");
                strQueryObj.Append(CommonSearchObject.CodeSearchCriteriaObject.TableTitle);
                strQueryObj.Append(" WHERE ");

                strQueryObj.Append(" (( ");
                strQueryObj.Append(" ISNULL( ");
                // The typed code text is matched against RemarkField, not CodeField;
                // IsRemarkFieldInVisible and the other-type settings are not consulted in this
                // builder.
                strQueryObj.Append(CommonSearchObject.CodeSearchCriteriaObject.RemarkField);
                
                strQueryObj.Append(" , '') ");
                strQueryObj.Append(" Like @rCode + '%') OR(@rCode = '')) ");

              
                if (!CommonSearchObject.CodeSearchCriteriaObject.AllRecords)
                {
                    strQueryObj.Append(" AND ");
                    strQueryObj.Append(" IsObsolete = 0 ");
                }

                if (!string.IsNullOrEmpty(CommonSearchObject.CodeSearchCriteriaObject.SelectCondition))
                {
                    strQueryObj.Append(" AND ");
                    strQueryObj.Append(CommonSearchObject.CodeSearchCriteriaObject.SelectCondition);
                }
                strQueryObj.Append(") PS");
                strQueryObj.Append(" WHERE PS.RowNumber >= CONVERT(varchar(9), @rStartIndex) AND PS.RowNumber <  CONVERT(varchar(9), @lUpperBound)");

                if (CommonSearchObject.SortCriteriaListObject.Count != 0)
                {
                    strQueryObj.Append(" ORDER BY ");

                    for (int iSortColIndex = 0; iSortColIndex <= CommonSearchObject.SortCriteriaListObject.Count - 1; iSortColIndex++)
                    {
                        strQueryObj.Append(" PS.");
                        strQueryObj.Append("[" + CommonSearchObject.SortCriteriaListObject[iSortColIndex].FieldName.Replace("]", "]]") + "]");
                        switch (CommonSearchObject.SortCriteriaListObject[iSortColIndex].SortBy)
                        {
                            case RecordSortOrder.Ascending:
                                strQueryObj.Append(" ASC ");
                                break;
                            case RecordSortOrder.Descending:
                                strQueryObj.Append(" DESC ");
                                break;
                        }
                        if (iSortColIndex != CommonSearchObject.SortCriteriaListObject.Count - 1)
                        {
                            strQueryObj.Append(",");
                        }
                    }
                }

                else
                {
                    // The default page order still uses CodeField even though the filter above
                    // used RemarkField.
                    strQueryObj.Append(" ORDER BY ");
                    strQueryObj.Append("[");
                    strQueryObj.Append(CommonSearchObject.CodeSearchCriteriaObject.CodeField);
                    strQueryObj.Append("]");
                    strQueryObj.Append(" ASC ");
                }

                using IDataReader dr = await clOnnObj.getIDataReaderAsync(_CommonSearchPageListGet, CommandType.StoredProcedure,
                               clOnnObj.GetSqlParam("@rQueryString", SqlDbType.NVarChar, strQueryObj.ToString())
                               );


                // The XML is assembled as in the other builders: one message element per row
                // between the messages root tags.
                CommonSearchXml = @"<?xml version=""1.0"" encoding=""utf-8"" ?>";
                CommonSearchXml += "<messages>";
                while (dr.Read())
                {

                    WriteCommonSearchXML(dr, HeaderListObject, ref CommonSearchXml);
                }
                CommonSearchXml += "</messages>";
              
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return CommonSearchXml;
        }

        #endregion
    }
}
