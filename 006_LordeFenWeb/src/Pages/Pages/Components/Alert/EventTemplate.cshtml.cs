/*
 * Serves a Razor page for editing event alert templates, grouped by alert mode. OnGet fills the
 * alert-mode dropdown through LoadDropDownList. OnPostAlertModeChanged returns, as JSON, the
 * template rows for the chosen mode and the user's organisation. OnPostSaveDatas turns the posted
 * rows into one XML string and hands it to TemplateDB, writing an audit entry when the save
 * succeeds. Both data-access properties build a new object from the injected connection strings on
 * every read.
 */
#region NameSpaces
using Microsoft.AspNetCore.Mvc;
using System.Data;
using Microsoft.Data.SqlClient;
using LordeFen.Infrastructure.Component.AlertDA;
using LordeFen.Core.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Components.AlertBE;
using System.Text;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using LordeFen.Infrastructure.Helper;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.ComponentModel.DataAnnotations;
#endregion

namespace LordeFen.Web.Pages.Pages.Components.Alert
{
    public class EventTemplateModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor and read by clConnObj and _templateDB each time they build a
        /// data-access object.
        /// </summary>
        public IOptions<ConnectionStrings> strConnectionStrings;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowDelete { get; set; }
        #region Parameters/DDL's
        [BindProperty]
        public string Message { get; private set; } = "";
        [BindProperty]
        public string ErrorMessage { get; private set; } = "";
        [Required(ErrorMessage = "Please Select Alert Mode")]
        [BindProperty]
        public int ddlAlertMode {  get; set; }
        public static int ddlAlertModeWithoutReffresh {  get; set; } = 0;
        [BindProperty]
        [Required]
        public List<SelectListItem>? ddlAlertModeList { get; set; }
        #endregion
        #region DataList's
        [BindProperty]
        public List<Template> DataTemplateList { get; set; }
        #endregion
        /// <summary>
        /// Each read returns a new clConn, so the two reads in LoadDropDownList use separate
        /// instances.
        /// </summary>
        public LordeFen.Core.Common.clConn clConnObj
        {
            get { return new clConn(strConnectionStrings); }
        }
        #region DAL object Initialization
        /// <summary>
        /// Each read constructs a new TemplateDB from the stored connection strings.
        /// </summary>
        public TemplateDB _templateDB
        {
            get { return new TemplateDB(strConnectionStrings); }
        }
        #endregion

        #region Constructor
        public EventTemplateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor)
            : base(httpContextAccessor, _strConnectionString)
        {
            ScreenName = SetScreenTitle(ComponentsScreenId.Alert.EventTemplate, _strConnectionString);
            strConnectionStrings = _strConnectionString;
            GetPermission();
        }
        /// <summary>
        /// Only AllowEdit is set from the Update permission; AllowCreate and AllowDelete keep their
        /// default of false.
        /// </summary>
        private void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Alert.EventTemplate, PermissionType.Update);
        }
        #endregion

        #region Page Events
        public async Task OnGet()
        {
            await LoadDropDownList();
        }
        public async Task<IActionResult> OnPostSaveDatas([FromBody] object formData)
        {
            try
            {
                // The payload is expected to be a two-element array: element 0 holds the template
                // rows and element 1 holds an object carrying ddlAlertModeId. For example,
                // [[{...}], [{"ddlAlertModeId":"3"}]] gives AlertModeId 3.
                dynamic objectData = JsonConvert.DeserializeObject(formData.ToString());
                var AlertModeId = Convert.ToInt32(objectData[1][0].ddlAlertModeId.ToString());
                var StrXmlDoc = new StringBuilder();
                var StrAllXmlDataValue = string.Empty;
                var EvtTmpXML = string.Empty;
                // A mode of zero or less skips the save and falls through to the dropdown reload
                // and the "Error" result at the end.
                if (AlertModeId > 0)
                {
                    // One Template instance is reused for every row, so each row overwrites its
                    // fields and only the XML keeps values per row. After the loop it holds the
                    // last row plus the mode and the XML.
                    var template = new Template();
                    StrXmlDoc.Append("<Table>\r\n");
                    // The loop runs on a thread-pool task, but the await finishes it before the
                    // closing tag is appended, so element order is kept.
                    await Task.Run(() =>
                    {
                        foreach (var data in objectData[0])
                        {
                            template.IsAutoSend = data.IsAutoSend;
                            template.TemplateName = data.TemplateName;
                            template.MailSubject = data.MailSubject;
                            template.EventId = data.EventId;
                            template.OrgId = SecuritySession.UserProfile.OrgId;

                            if (AlertModeId > 0)
                            {
                                XMLConversion strReplaceValue = new XMLConversion();
                                string BranchDetail = "EventTemplateDetail";
                                StrXmlDoc.Append("<" + BranchDetail + " ");
                                StrXmlDoc.Append("OrgId = '" + template.OrgId.ToString() + "' ");
                                // Null values become empty attributes, and the text fields pass
                                // through ReplaceXMLSymbols. A row produces, for example,
                                // <EventTemplateDetail OrgId = '5' MailSubject='Hi'
                                // Template='Body' AlertModeId='3' EventId='7' IsAutoSend='True'
                                // />.
                                StrXmlDoc.Append("MailSubject='" + strReplaceValue.ReplaceXMLSymbols(template.MailSubject == null ? "" : template.MailSubject) + "' ");
                                StrXmlDoc.Append("Template='" + strReplaceValue.ReplaceXMLSymbols(template.TemplateName == null ? "" : template.TemplateName) + "' ");
                                StrXmlDoc.Append("AlertModeId='" + AlertModeId + "' ");
                                StrXmlDoc.Append("EventId='" + strReplaceValue.ReplaceXMLSymbols(template.EventId == null ? "" : template.EventId.ToString()) + "' ");
                                StrXmlDoc.Append("IsAutoSend='" + strReplaceValue.ReplaceXMLSymbols(template.IsAutoSend == null ? "" : template.IsAutoSend.ToString()) + "' ");
                                StrXmlDoc.Append("/>\r\n");
                            }
                        }
                    });
                    // With no rows, the document is still written as "<Table>\r\n</Table>" and
                    // sent to the database.
                    StrXmlDoc.Append("</Table>");
                    EvtTmpXML = StrXmlDoc.ToString();
                    template.AlertModeId = AlertModeId;
                    template.EvtTmpXML = EvtTmpXML;
                    var result = await _templateDB.CreateEventTemplate(template);
                    // Only a return value of 1 counts as success. Any other value returns "Error"
                    // without an audit entry.
                    if (result == 1)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 
                            (int)TaskId.Alert.EventTemplate, "Save", (int)ActivityType.Confirmation, "AlertModeId - " + AlertModeId
                        );
                        // The client receives the string "1" as the success signal.
                        return new JsonResult("1");
                    }
                    else
                    {
                        return new JsonResult("Error");
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and reported to the client with the same "Error" string as
                // a failed save.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("Error");
            }
            // Reached only when the mode is not positive.
            await LoadDropDownList();
            return new JsonResult("Error");
        }
        public async Task<IActionResult> OnPostAlertModeChanged([FromBody] object Obj)
        {
            try
            {
                // The body is expected to be an object whose ddlAlertMode property is a JSON
                // value.
                dynamic AlertModeId = JObject.Parse(Obj.ToString());
                // An empty mode skips the query, so DataTemplateList keeps its value, which is
                // null on a fresh request, and null is serialised. A non-numeric mode throws in
                // Convert.ToInt32 and is caught below.
                if (AlertModeId.ddlAlertMode.Value != "" )
                {
                    var template = new Template();
                    List<Template> templateresult = new List<Template>();
                    template.AlertModeId = Convert.ToInt32(AlertModeId.ddlAlertMode.Value);
                    template.OrgId = SecuritySession.UserProfile.OrgId;
                    DataTemplateList = null;
                    DataTemplateList = await _templateDB.BindEventTemplateGrid(template);
                }
                return new JsonResult(DataTemplateList);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // An empty string is returned on error, which lets the caller tell it apart from a
                // null grid.
                return new JsonResult("");
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Failures are only logged, so ddlAlertModeList stays unset and the page renders without
        /// options.
        /// </summary>
        private async Task LoadDropDownList()
        {
            try
            {
                bool rIsObsolete = false;
                // The Boolean is sent as its string form, "False", into a bit parameter.
                string QueryName = Queries.AlertQry.SelectAlertMode;
                var ds = await clConnObj.getDataSetAsync(
                    QueryName,
                    CommandType.Text,
                    [
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString())
                ]);
                var data = ds;
                var dropDownItems = new List<SelectListItem>();
                // Reads the first result table and expects columns named Value and Text, in query
                // row order.
                for (int i = 0; i < data.Tables[0].Rows.Count; i++)
                    dropDownItems.Add(new SelectListItem
                    {
                        Value = data.Tables[0].Rows[i]["Value"].ToString(),
                        Text = data.Tables[0].Rows[i]["Text"].ToString()
                    }
                    );
                ddlAlertModeList = dropDownItems;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return;
            }
        }
        #endregion
    }
}
