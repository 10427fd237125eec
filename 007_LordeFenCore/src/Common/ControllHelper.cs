/*
 * Supplies controller helpers that turn int arrays into comma-joined strings and back, build a
 * JSON audit of property differences between two objects, fill a dropdown from a SQL query behind
 * a placeholder item, and read typed values from a string dictionary. Only LoadDropDownList needs
 * an instance, because it reaches the database through a clConn built from the injected options.
 */
using KellermanSoftware.CompareNetObjects;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Application.MasterBE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Core.Common
{
    public class ControllHelper
    {
        /// <summary>
        /// Starts with a space so it can be appended straight after a table name; NOLOCK is a SQL
        /// Server hint that reads without taking shared locks.
        /// </summary>
        public const string _sqltablelock = " WITH (NOLOCK)";
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public ControllHelper(IOptions<ConnectionStrings> strConnectionString)
        {
            this.strConnectionString = strConnectionString;
        }
        /// <summary>  
        /// Initializes a new instance of the <see cref="clConn" /> class.  
        /// </summary>  
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Get the String From CheckBox List
        /// </summary>
        /// <param name="str">
        /// String
        /// </param>
        /// <returns>
        /// CheckBox List
        /// </returns>
        public static string GetStringFromCheckBoxList(int[] str)
        {
            string result = string.Empty;
            if (str != null && str.Length > 0)
            {
                // Joins without spaces, so [3, 7, 12] becomes "3,7,12"; null or empty input gives
                // an empty string.
                result = string.Join(",", str);
            }
            return result;
        }
        public static string GetJsonStringFromClass(object obj_old, object obj_new)
        {
            try
            {
                CompareLogic compareLogic = new CompareLogic();
                // Caps the collected differences at 99.
                compareLogic.Config.MaxDifferences = 99;
                ComparisonResult result = compareLogic.Compare(obj_old, obj_new);
                var oNewReqBody = new List<AuditDelta>();
                // Each difference becomes one AuditDelta: changing Name from "A" to "B" yields one
                // entry with before "A" and after "B".
                foreach (Difference difference in result.Differences)
                {
                    var oAudit = new AuditDelta();
                    oAudit.FieldName = difference.PropertyName;
                    oAudit.ValueBefore = difference.Object1Value;
                    oAudit.ValueAfter = difference.Object2Value;                     
                      oNewReqBody.Add(oAudit);
                }
                return JsonConvert.SerializeObject(oNewReqBody);
            }
            catch (Exception)
            {
                // Any failure returns an empty string, which callers can tell apart from "[]", the
                // result when nothing differs.
                return string.Empty;
            }

        }
        public static int[] GetCheckBoxListFromString(string str)
        {
            int[] result = null;
            if (str != null && str.Length > 0)
            {
                // "3,7,12" becomes [3, 7, 12], but null or empty input gives null rather than an
                // empty array; an empty segment, such as one left by a trailing comma, makes
                // Convert.ToInt32 throw a FormatException.
                result = str.Split(',').Select(n => Convert.ToInt32(n)).ToArray();
            }
            return result;
        }
        /// <summary>
        /// LoadDropDownList
        /// </summary>
        /// <param name="SQL_String">
        /// sql string
        /// </param>
        /// <param name="IsAll">
        /// is all item
        /// </param>
        /// <returns>
        /// LoadDropDown List
        /// </returns>
        public async Task<List<SelectListItem>> LoadDropDownList(string SQL_String, bool IsAll)
        {
            List<SelectListItem> objSelectListItems = new List<SelectListItem>();
            if (IsAll)
            {
                // Select [ All ]
                SelectListItem obj_All = new SelectListItem("- ALL -", "-1");
                objSelectListItems.Add(obj_All);
            }
            else
            {
                // Select [ Select ]
                SelectListItem obj_sel = new SelectListItem("- Select -", "-1");
                objSelectListItems.Add(obj_sel);
            }

            // Runs the query text as given and reads only the first result table, which must have
            // columns named Value and Text or the row indexer throws.
            DataSet dsResult = await clConnObj.getDataSetAsync(SQL_String, CommandType.Text);
            for (int i = 0; i < dsResult.Tables[0].Rows.Count; i++)
            {
                objSelectListItems.Add(new SelectListItem()
                {
                    Value = dsResult.Tables[0].Rows[i]["Value"].ToString(),
                    Text = dsResult.Tables[0].Rows[i]["Text"].ToString()
                });
            }
            return objSelectListItems;
        }

        /// <summary>
        /// A missing key yields 0, an empty string or false by type, and any other type yields
        /// null. The int branch boxes an int and the long branch a long, so {"age":"42"} with
        /// typeof(int) gives a boxed 42 that must be unboxed as an int.
        /// </summary>
        public static object? isKeyExistsDic(string keyName, Dictionary<string, string> keyValuePairs, Type type)
        {

            if (type == typeof(int))
            {

                return keyValuePairs.ContainsKey(keyName) ? Convert.ToInt32(keyValuePairs[keyName]) : 0;

            }
            else if (type == typeof(long))
            {
                return keyValuePairs.ContainsKey(keyName) ? Convert.ToInt64(keyValuePairs[keyName]) : 0;
            }
            else if (type == typeof(string))
            {
                return keyValuePairs.ContainsKey(keyName) ? Convert.ToString(keyValuePairs[keyName]) : string.Empty;

            }
            else if (type == typeof(bool))
            {
                // Convert.ToBoolean accepts "True" or "false" in any case; other text such as "1"
                // throws a FormatException.
                return keyValuePairs.ContainsKey(keyName) ? Convert.ToBoolean(keyValuePairs[keyName]) : false;

            }


            return null;
        }

    }
}
