/*
 * Builds and runs dropdown queries against a table named by the caller, returning either a raw
 * DataSet or a list of SelectListItem entries for MVC select elements. Each method works through
 * clConnObj, which creates a fresh clConn from the stored connection-string options on every
 * access, so calls share no connection state. Table, column and filter names are joined directly
 * into the SQL text. Every public method catches any exception, logs it through Serilog and
 * returns the empty result it created first.
 */
using System.Text;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Serilog;

namespace LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;

public class CommonFunctionsDB
{
    private readonly IOptions<ConnectionStrings> strConnectionString;
    private clConn clConnObj => new clConn(strConnectionString);

    public CommonFunctionsDB(IOptions<ConnectionStrings> strConnectionString)
    {
        this.strConnectionString = strConnectionString;
    }

    /// <summary>
    /// Returns all distinct rows and columns of LoadDropDownData.TableName as a DataSet. On failure
    /// it returns the empty DataSet made at the start.
    /// </summary>
    public async Task<System.Data.DataSet> LoadDropDown(LoadDropDown LoadDropDownData)
    {
        var DropDownManager = new System.Data.DataSet();

        try
        {
            var TableName = LoadDropDownData.TableName;
            var KeyFieldName = LoadDropDownData.KeyFieldName;
            var FieldName = LoadDropDownData.FieldName;
            var DescriptionFieldName = LoadDropDownData.DescriptionFieldName;
            var DelimiterCharacter = LoadDropDownData.DelimiterCharacter;
            if (!string.IsNullOrEmpty(LoadDropDownData.DelimiterCharacter))
            {
                DelimiterCharacter = LoadDropDownData.DelimiterCharacter;
            }

            var Condition = LoadDropDownData.Condition;
            var SortOrderObject = LoadDropDownData.SortOrderObject;
            var DisplayDefaultTextAsAll =LoadDropDownData.DisplayDefaultTextAsAll;
            var SBQuery = new StringBuilder();
            SBQuery.Append("SELECT DISTINCT * ");
            SBQuery.Append(" FROM " + TableName);


            var SQLQuery = SBQuery.ToString();

            DropDownManager = await clConnObj.getDataSetAsync(SQLQuery, System.Data.CommandType.Text);
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        return DropDownManager;
    }


    /// <summary>
    /// Builds a two-part UNION query. The first part always returns the row whose key equals
    /// IncludeId, even when Condition would exclude it. The second part returns the rows that match
    /// Condition, and UNION drops the duplicate when the included row matches both. The outer
    /// select renames the columns to Value and Text, the SelectListItem property names the rows are
    /// read into. Placeholder entries may be put in front of the data rows.
    /// </summary>
    public async Task<List<SelectListItem>> LoadDropDownList(LoadDropDown LoadDropDownData)
    {
        var SelectListItemList = new List<SelectListItem>();
        var DisplayBothForGender = false;
        var SortOrder = LordeFen.Core.Framework.BaseFrameworkBE.SortOrder.DisplayOrder_ASC;
        try
        {
            var TableName = LoadDropDownData.TableName;
            var KeyFieldName = LoadDropDownData.KeyFieldName;
            var FieldName = LoadDropDownData.FieldName;
            var DescriptionFieldName = LoadDropDownData.DescriptionFieldName;
            var DelimiterCharacter = LoadDropDownData.DelimiterCharacter;
            var Condition = LoadDropDownData.Condition;
            SortOrder = LoadDropDownData.SortOrderObject;
            var DisplayDefaultTextAsAll = LoadDropDownData.DisplayDefaultTextAsAll;
            var DisplayBothSelectAndAll = LoadDropDownData.IsBothSelectAndAllRequired;
            var IsDescriptionRequired = string.IsNullOrEmpty(DelimiterCharacter);

            var SBQuery = new StringBuilder();
            SBQuery.Append("SELECT "+KeyFieldName+" as Value , "+FieldName+" as Text FROM ");
            SBQuery.Append(" ( ");
            SBQuery.Append("SELECT ");
            // Keys are cast to NVARCHAR(25), so both halves of the UNION and SelectListItem.Value
            // carry text.
            SBQuery.Append("CAST("+TableName+"." + KeyFieldName + " AS NVARCHAR(25)) AS "+KeyFieldName);

            if (string.IsNullOrEmpty(DescriptionFieldName))
            {
                SBQuery.Append(" , ");
                SBQuery.Append("CAST("+ TableName + "."+ FieldName+ " AS NVARCHAR(300)) AS "+ FieldName);
            }
            else
            {
                SBQuery.Append(" , ");
                // With a description column, the text joins the field, the delimiter and the
                // description with spaces. For example, table T, FieldName Name,
                // DescriptionFieldName Code and delimiter "-" give CAST(T.Name +  ' - '  + T.Code
                // AS NVARCHAR(500)) AS Name.
                SBQuery.Append("CAST(" + TableName + "."  + FieldName + " +  ' "+ DelimiterCharacter + " '  + " + TableName + "." + DescriptionFieldName+ " AS NVARCHAR(500)) AS "+  FieldName);
            }

            SBQuery.Append(" FROM " +    TableName);


            // IncludeId is written into the SQL as a literal, so that one item stays listed
            // whatever the filter.
            SBQuery.Append(" WHERE "+KeyFieldName+" = "+ LoadDropDownData.IncludeId.ToString() +" ");

            SBQuery.Append(" UNION ");

            SBQuery.Append("SELECT DISTINCT ");
            SBQuery.Append("CAST("+TableName+"."+ KeyFieldName + " AS NVARCHAR(25)) AS "+KeyFieldName);


            if (string.IsNullOrEmpty(DescriptionFieldName))
            {
                SBQuery.Append(" , ");
                SBQuery.Append("CAST(" + TableName + "." + FieldName + " AS NVARCHAR(300)) AS " + FieldName);
            }
            else
            {
                SBQuery.Append(" , ");
                SBQuery.Append("CAST(" + TableName + "." + FieldName + " +  ' " + DelimiterCharacter + " '  + " + TableName + "." + DescriptionFieldName + " AS NVARCHAR(500)) AS " + FieldName);
            }

            


            SBQuery.Append(" FROM " +    TableName);

            // WHERE 1 = 1 lets Condition be appended with AND whether or not it is empty.
            SBQuery.Append(" WHERE 1 = 1 ");

            if (!string.IsNullOrEmpty(Condition))
            {
                SBQuery.Append(" AND "+Condition+"");
            }

            SBQuery.Append(" ) ");
            SBQuery.Append(" AS NewTable ");

            // ID_ASC and ID_DESC cast the key back to INT, so keys sort numerically (9 before 10)
            // and must hold numeric text. None adds no ORDER BY, and any other value falls back to
            // FieldName ascending.
            switch (SortOrder)
            {
                case LordeFen.Core.Framework.BaseFrameworkBE.SortOrder.DisplayOrder_ASC:
                    SBQuery.Append(" ORDER BY " + FieldName + " ASC ");
                    break;
                case LordeFen.Core.Framework.BaseFrameworkBE.SortOrder.DisplayOrder_DESC:
                    SBQuery.Append(" ORDER BY " + FieldName + " DESC ");
                    break;
                case LordeFen.Core.Framework.BaseFrameworkBE.SortOrder.ID_ASC:
                    SBQuery.Append(" ORDER BY CAST(" + KeyFieldName + " AS INT ) ASC ");
                    break;
                case LordeFen.Core.Framework.BaseFrameworkBE.SortOrder.ID_DESC:
                    SBQuery.Append(" ORDER BY CAST(" + KeyFieldName + " AS INT ) DESC ");
                    break;
                case LordeFen.Core.Framework.BaseFrameworkBE.SortOrder.None:
                    break;
                default:
                    SBQuery.Append(" ORDER BY " + FieldName + " ASC ");
                    break;
            }

            var SQLQuery = SBQuery.ToString();

            var DropDownList = await clConnObj.ExecuteSQLAsync<SelectListItem>(SQLQuery, System.Data.CommandType.Text);

            // A null result adds nothing, not even a placeholder, so the list comes back empty.
            if (DropDownList != null)
            {
                // One placeholder object serves the text options. Select gives it Value -1, and
                // DisplayDefaultTextAsAll then overwrites its text with "- All -". It is added
                // only when IsSelectNotRequired is false.
                var itemSelect = new SelectListItem();
                if (!LoadDropDownData.IsSelectNotRequired)
                {
                    itemSelect.Value = "-1";
                    itemSelect.Text = "- Select -";
                }

                if (DisplayDefaultTextAsAll)
                {
                    itemSelect.Text = "- All -";
                }

                if (DisplayBothForGender)
                {
                    itemSelect.Text = "Both";
                }

                if (!LoadDropDownData.IsSelectNotRequired)
                {
                    SelectListItemList.Add(itemSelect);
                }

                // When both Select and All are wanted, a second entry with Value 0 follows the
                // placeholder and comes before the data rows.
                if (DisplayBothSelectAndAll)
                {
                    itemSelect = new SelectListItem();

                    itemSelect.Value = "0";
                    itemSelect.Text = "- ALL -";

                    SelectListItemList.Add(itemSelect);
                }

                // Rows are copied into new SelectListItem objects in query order, after any
                // placeholders.
                foreach (var Items in DropDownList)
                {
                    itemSelect = new SelectListItem();
                    itemSelect.Text = Items.Text;
                    itemSelect.Value = Items.Value;

                    SelectListItemList.Add(itemSelect);
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        return SelectListItemList;
    }
    /// <summary>
    /// Runs the caller's SQL text unchanged and returns every result set it produces as tables of
    /// one DataSet.
    /// </summary>
    public async Task<System.Data.DataSet> GetDataset(string Sql)
    {
        var DataSetObject = new System.Data.DataSet();
        try
        {
            DataSetObject = await clConnObj.getDataSetAsync(Sql, System.Data.CommandType.Text);
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        return DataSetObject;
    }
}
