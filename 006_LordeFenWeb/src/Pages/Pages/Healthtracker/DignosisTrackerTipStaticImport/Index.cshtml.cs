/*
 * Serves one screen's JSON post handlers. They report the current user's create, edit, delete and
 * print permissions, load display parameters for the user's organization, and save a posted item
 * list. The save handler turns the list into a single `<Display>` markup string with one
 * `<Tracker>` element per item, writes an audit entry, and then hands the string to the data
 * object. The load and save handlers log any exception and answer with an empty JSON string.
 * Connection settings are read from configuration when the page is constructed.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Options;
using LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA;
using LordeFen.SessionHelper;
using Serilog;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Security;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Http;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DignosisTrackerTipStaticImport
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        /// <summary>
        /// Each read builds a fresh instance from the current connection settings, so nothing is
        /// cached between calls.
        /// </summary>
        public clConn clConnObj { get { return new LordeFen.Core.Common.clConn(this.strConnectionString); } }

        /// <summary>
        /// Like clConnObj, every access creates a new data object.
        /// </summary>
        public DiagnosisTrackertipsDB obj { get { return new DiagnosisTrackertipsDB(this.strConnectionString); } }


        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Replaces the injected options with ones read from configuration, while the base
            // constructor still receives the injected ones. This must run before the next line,
            // which reads this field.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(MISScreenId.MIS.DiagnosisTrackerTipImport, this.strConnectionString);
        }

        public JsonResult OnPostLoadPermissions()
        {
            // Define a DataTable to store the results
            DataTable table = new DataTable();
            DataColumn dcCreate = new DataColumn("CreatePermission", typeof(bool));
            dcCreate.DefaultValue = false;
            DataColumn dcEdit = new DataColumn("EditPermission", typeof(bool));
            dcEdit.DefaultValue = false;
            DataColumn dcDelete = new DataColumn("DeletePermission", typeof(bool));
            dcDelete.DefaultValue = false;
            DataColumn dcPrint = new DataColumn("PrintPermission", typeof(bool));
            dcPrint.DefaultValue = false;
            table.Columns.Add(dcCreate);
            table.Columns.Add(dcEdit);
            table.Columns.Add(dcDelete);
            table.Columns.Add(dcPrint);

            // Create a new DataRow instance and assign values to each item
            DataRow row = table.NewRow();

            // Get permissions for the current user for the specified screen
            bool Create = SecurityHelper.IsTaskPermissionAllowed(
                MISScreenId.MIS.DiagnosisTrackerTipImport,
                PermissionType.Create);

            // The Update permission feeds the EditPermission column.
            bool Edit = SecurityHelper.IsTaskPermissionAllowed(
                MISScreenId.MIS.DiagnosisTrackerTipImport,
                PermissionType.Update);

            bool Delete = SecurityHelper.IsTaskPermissionAllowed(
                MISScreenId.MIS.DiagnosisTrackerTipImport,
                PermissionType.Delete);

            bool Print = SecurityHelper.IsTaskPermissionAllowed(
                MISScreenId.MIS.DiagnosisTrackerTipImport,
                PermissionType.Print);

            // Assign the permissions to the respective columns in the DataRow
            row["CreatePermission"] = Create;
            row["EditPermission"] = Edit;
            row["DeletePermission"] = Delete;
            row["PrintPermission"] = Print;

            // Add the DataRow to the DataTable
            table.Rows.Add(row);

            // Convert the DataTable to JSON and return it as the response
            return new JsonResult(clConnObj.DataTableToJSON(table));
        }

        public async Task<JsonResult> OnPostBindParametersToDisplay()
        {
            try
            {

                // Only the first table of the returned set is used. If the set has no tables, the
                // index throws, and the catch below answers with an empty string.
                DataSet DS = await obj.BindParametersToDisplay(SecuritySession.UserProfile.OrgId);
                return new JsonResult(clConnObj.DataTableToJSONArray(DS.Tables[0], false));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On failure the client receives an empty JSON string instead of an array.
                return new JsonResult("");
            }
        }



        public async Task<JsonResult> OnPostSaveParameters([FromBody] object DataList)
        {
            try
            {
                // The body is re-serialized through ToString and parsed as dynamic JSON, and a
                // ListItems collection with Id, Title and Typ members is expected. If ListItems is
                // missing, a runtime binder exception is thrown and handled by the catch.
                dynamic jsonObject = JsonConvert.DeserializeObject(DataList.ToString());

                string mergedDoc = "<Display>";
                string checkBoxValue = "";

                foreach (var item in jsonObject.ListItems)
                {
                    checkBoxValue = item.Title;
                    // Id and Typ get standard XML escaping, while Title gets '#' markers. For
                    // example, Id 5, Title "A&B" and Typ "D" give `<Tracker Id='5' Title='A#amp;B'
                    // Typ='D' />`.
                    mergedDoc = mergedDoc + "<Tracker Id='" + EscapeXmlAttribute(item.Id) + "' Title='" + ReplaceSpecialChar(checkBoxValue) + "' Typ='" + EscapeXmlAttribute(item.Typ) + "' />";
                }
                mergedDoc = mergedDoc + "</Display>";

                // Only "\n" is removed, so any "\r" characters remain in the string.
                string[] substrings = mergedDoc.Split(new[] { "\n" }, StringSplitOptions.None);
                string stringWithoutNewlines = string.Join("", substrings);


                // The audit entry is written before the save call.
                if (SecuritySession.UserProfile != null)
                {
                    //Added for Audit
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, Convert.ToInt32(MISScreenId.MIS.DiagnosisTrackerTipImport), "Save", 0, "", 3, AdditionalOperationAlias.Order, false, false);
                }


                obj.SaveParametersToDisplay(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, stringWithoutNewlines);


                return new JsonResult("");

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }


        /// <summary>
        /// Null or empty input yields "". Otherwise SecurityElement.Escape turns &amp; &lt; &gt; "
        /// ' into their XML entities.
        /// </summary>
        private static string EscapeXmlAttribute(object value)
        {
            string text = value?.ToString();
            return string.IsNullOrEmpty(text) ? "" : SecurityElement.Escape(text);
        }

        #region ReplaceSpecialChar

        /// <summary>
        /// Replaces &amp; &gt; &lt; and ' with '#'-prefixed markers instead of XML entities. Double
        /// quotes are left unchanged, which is harmless inside the single-quoted attribute. For
        /// example, "O'Neil &lt;x&gt;" becomes "O#39;Neil #lt;x#gt;".
        /// </summary>
        private string ReplaceSpecialChar(string str)
        {
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("'", "#39;");
            return str;
        }

        /// <summary>
        /// Decodes '&amp;'-style entities, not the '#' markers produced above, and the last step
        /// deletes any leftover "amp;". Tracing "&amp;amp;lt;": the first replacement gives
        /// "&amp;lt;", and the fourth turns that into "&lt;".
        /// </summary>
        public static string ReplaceReverseSpecialChar1(string str)
        {
            str = str.Replace("&amp;", "&");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");
            str = str.Replace("&39;", "'");
            str = str.Replace("amp;", "");

            return str;
        }
    }
    #endregion
}
