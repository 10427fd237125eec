/*
 * Serves a page that links a selected user to sources, sites and roles. OnGet fills the role and
 * user dropdowns from one query that returns two result tables. The other handlers answer AJAX
 * posts with JSON. The three save handlers check permission flags set in the constructor and
 * require a nonzero ddlUserId; they run a SQL command built from the bound properties, not from
 * the posted body, and split its output message on '~' into JSON fields. The two change handlers
 * read their input from the posted body and return a flag or an XML string.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Common;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Xml;
using LordeFen.Core.Framework.BaseFrameworkBE;
using static LordeFen.Core.IdHelper;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public partial class UserLocationModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from configuration, so the options injected for the base class
        /// are not the ones used here; every clConn built through clConnObj uses this value.
        /// </summary>
        public IOptions<ConnectionStrings> strConnectionStrings;
        
        /// <summary>
        /// Filled in the constructor from the screen id and this page's connection strings.
        /// </summary>
        public string ScreenName { get; set; }
        /// <summary>
        /// True when the current user may update the user-location task; OnPostSave and
        /// OnPostSaveUserAccess check it.
        /// </summary>
        public bool AllowEdit { get; set; }
        /// <summary>
        /// OnPostSaveSite checks this flag, which is read from the user-site task rather than the
        /// user-location task.
        /// </summary>
        public bool AllowSiteEdit { get; set; }
        public bool AllowSiteRead { get; set; }

        [BindProperty]
        public string MappingXml { get; set; }
        /// <summary>
        /// Holds the data XML of whichever DataSet OnPostChangeddlSourceType queried.
        /// </summary>
        [BindProperty]
        public string MappingXml1 { get; set; }
        [BindProperty]
        public int ddlUser { get; set; }
        [BindProperty]
        public string hdnListArea { get; set; }
        [BindProperty]
        public string StorelocationIdList { get; set; }
        [BindProperty]
        public int ddlSourceTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSourceTypeList { get; set; }
        [BindProperty]
        public int ddlRoleId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlRoleList { get; set; }
        /// <summary>
        /// The user that all three save handlers act on; 0 means no user was chosen and is rejected
        /// before any SQL runs.
        /// </summary>
        [BindProperty, Required]
        public long ddlUserId { get; set; }
        [BindProperty]
        public string UserTitle { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlUserList { get; set; }

        /// <summary>
        /// Each read of this property builds a new clConn, so a single handler works with several
        /// instances.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionStrings); } }

        [BindProperty]
        public string Message { get; private set; } = "";

        [BindProperty]
        public string ErrorMessage { get; private set; } = "";

        /// <summary>
        /// Runs before any handler, so ScreenName and the permission flags are ready when OnGet or
        /// a post handler executes.
        /// </summary>
        public UserLocationModel(IOptions<ConnectionStrings> _strConnectionString,
           IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionStrings = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Security.UserLocation, strConnectionStrings);
            GetPermission();

        }
        private void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.UserLocation, PermissionType.Update);
            AllowSiteEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.UserSite, PermissionType.Update);
            AllowSiteRead = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.UserSite, PermissionType.Read);
        }
        /// <summary>
        /// Loads the dropdown lists before the page renders; no other data is fetched on GET.
        /// </summary>
        public async Task OnGet()
        {
            await LoadDropDowns();
        }
        public async Task<IActionResult> OnPostSave([FromBody] dynamic Obj)
        {
            // The permission check comes first, so a caller without update rights gets the
            // permission message even when no user is selected.
            if (!AllowEdit)
            {
                return new JsonResult(new { msg = "You do not have permission to save", m = "e" });
            }
            if (ddlUserId == 0)
            {
                return new JsonResult(new { msg = "Please select user", m = "e" });
            }
            else
            {
                string Result = "";

                // The output parameter @rMsg sits at index 4 and is read back by position, so
                // adding or reordering entries here changes which parameter is read.
                SqlParameter[] p ={
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,ddlUserId.ToString()),
                        clConnObj.GetSqlParam("@rSourceTypeID", SqlDbType.Int,ddlSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rSourceIDList", SqlDbType.VarChar,MappingXml),
                        clConnObj.GetSqlParam("@rListID", SqlDbType.Int,2.ToString()),
                        clConnObj.GetSqlParam("@rMsg", SqlDbType.VarChar, "", Utils.ToSqlDirection("out"), 100),
                        clConnObj.GetSqlParam("@rUserIdCreatePriv", SqlDbType.BigInt,SecuritySession.UserProfile.UserId.ToString())
                };

                string Query = mr.awvk.s;
                clConnObj.ExecuteNonQuerySQL(Query, p);
                // After execution the output parameter holds the command's message, sized above at
                // 100 characters.
                Result = p[4].Value.ToString();

                // The message must have at least three '~'-separated parts: for "a~b~c" the
                // response is m="a", msg="b", Mq="c".
                return new JsonResult(new { m = Result.Split('~')[0], msg = Result.Split('~')[1], Mq = Result.Split('~')[2] });
            }
        }
        /// <summary>
        /// Saves the user's site list, gated by the site-edit flag instead of the location-edit
        /// flag.
        /// </summary>
        public async Task<IActionResult> OnPostSaveSite([FromBody] dynamic Obj)
        {
            if (!AllowSiteEdit)
            {
                return new JsonResult(new { msg = "You do not have permission to save", m = "e" });
            }
            if (ddlUserId == 0)
            {
                return new JsonResult(new { msg = "Please select user", m = "e" });
            }
            else
            {
                string Result = "";

                // Here @rMsg is at index 3, matching the p[3] read below, and only the first two
                // '~' parts reach the response.
                SqlParameter[] p ={
                        clConnObj.GetSqlParam("@rListId", SqlDbType.Int,"2"),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar,StorelocationIdList),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,ddlUserId.ToString()),
                        clConnObj.GetSqlParam("@rMsg", SqlDbType.VarChar, "", Utils.ToSqlDirection("out"), 100),
                        clConnObj.GetSqlParam("@rSourceTypeID", SqlDbType.Int,ddlSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rUserIdCreatePriv", SqlDbType.BigInt,SecuritySession.UserProfile.UserId.ToString())
                };

                string Query = mr.awvl.s;
                clConnObj.ExecuteNonQuerySQL(Query, p);
                Result = p[3].Value.ToString();

                return new JsonResult(new { m = Result.Split('~')[0], msg = Result.Split('~')[1] });
            }
        }
        /// <summary>
        /// Saves the user's role, with the same permission flag and user check as OnPostSave.
        /// </summary>
        public async Task<IActionResult> OnPostSaveUserAccess([FromBody] dynamic Obj)
        {
            if (!AllowEdit)
            {
                return new JsonResult(new { msg = "You do not have permission to save", m = "e" });
            }
            if (ddlUserId == 0)
            {
                return new JsonResult(new { msg = "Please select user", m = "e" });
            }
            else
            {
                string Result = "";

                // @rMsg is at index 2; the int ddlRoleId is sent as a BigInt parameter.
                SqlParameter[] p ={
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,ddlUserId.ToString()),
                        clConnObj.GetSqlParam("@rRoleId", SqlDbType.BigInt,ddlRoleId.ToString()),
                        clConnObj.GetSqlParam("@rMsg", SqlDbType.VarChar, "", Utils.ToSqlDirection("out"), 100),
                        clConnObj.GetSqlParam("@rUserIdCreatePriv", SqlDbType.BigInt,SecuritySession.UserProfile.UserId.ToString())
                };

                string Query = mr.awvm.s;
                clConnObj.ExecuteNonQuerySQL(Query, p);
                Result = p[2].Value.ToString();

                return new JsonResult(new { m = Result.Split('~')[0], msg = Result.Split('~')[1] });
            }
        }
        /// <summary>
        /// Builds the dropdown data: a fixed two-item source type list, then roles and users from
        /// one query that returns two tables.
        /// </summary>
        public async Task LoadDropDowns()
        {
            bool repDelete = false;
            // The values 1 and 95 are the ids that OnPostChangeddlSourceType branches on.
            ddlSourceTypeList = new List<SelectListItem>() { (new SelectListItem { Text = "Other", Value = "1" }), (new SelectListItem { Text = "Employee", Value = "95" }) };
            // The ids that GetBigIntIdForOrg returns for 1 and 2 in the current organisation are
            // appended after the query prefix, separated by a comma; the string then closes with
            // ")" and orders the rows by DisplayTitle.
            string Query = mr.avby.s + mr.aqpc.s + GetBigIntIdForOrg(SecuritySession.UserProfile.OrgId, 1L) + "," + GetBigIntIdForOrg(SecuritySession.UserProfile.OrgId, 2L) + ") ORDER BY DisplayTitle";
            // @rIsObsolete is sent as false and @rOrgId as the session's organisation.
            var ds = (await clConnObj.getDataSetAsync(Query, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, repDelete.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())));
            // Table 0 supplies the roles: column 0 is an int id and column 1 the display text;
            // Field<int> throws if the column holds another type.
            ddlRoleList = ds.Tables[0].AsEnumerable().OrderBy(r => r.Field<string>(1)).Select(r => new SelectListItem()
            {
                Text = r.Field<string>(1),
                Value = r.Field<int>(0).ToString()
            }).ToList();
            // Inserted after sorting, so "- All -" with value 0 stays first whatever the role
            // names are.
            ddlRoleList.Insert(0, new SelectListItem { Text = "- All -", Value = "0" });

            // Table 1 supplies the users, with a long id in column 0 that matches the long
            // ddlUserId.
            ddlUserList = ds.Tables[1].AsEnumerable().OrderBy(r => r.Field<string>(1)).Select(r => new SelectListItem()
            {
                Text = r.Field<string>(1),
                Value = r.Field<long>(0).ToString()
            }).ToList();
            ddlUserList.Insert(0, new SelectListItem { Text = "- All -", Value = "0" });
        }
        /// <summary>
        /// For the user id in the posted body, asks the database whether all sources are assigned
        /// and returns that flag as m.
        /// </summary>
        public async Task<IActionResult> OnPostChangeddlUser([FromBody] dynamic Obj)
        {
            long UserID;
            // A value that does not parse leaves UserID at 0, and 0 is still sent to the command.
            long.TryParse(Obj.ddlUser.ToString(), out UserID);

            SqlParameter[] p ={

                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,UserID.ToString()),
                        clConnObj.GetSqlParam("@IsAllSourceAssigned", SqlDbType.Bit, "", Utils.ToSqlDirection("out"), 100),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
            };

            string Query = mr.avzi.s;
            clConnObj.ExecuteNonQuerySQL(Query, p);

            // The bit output arrives as text, so m is "True" or "False", or empty when the value
            // is DBNull.
            hdnListArea = p[1].Value.ToString();

            // Builds <MapIds><MapId ID="1" IsSelected="1"/></MapIds> into MappingXml; this XML is
            // not part of the JSON response.
            XmlDocument doc = new XmlDocument();
            XmlNode subNode;

            XmlNode root = doc.DocumentElement;
            root = doc.CreateElement("MapIds");
            doc.AppendChild(root);

            subNode = doc.CreateElement("MapId");

            XmlAttribute attr = doc.CreateAttribute("ID");
            attr.Value = 1.ToString();
            subNode.Attributes.Append(attr);

            attr = doc.CreateAttribute("IsSelected");
            attr.Value = "1";
            subNode.Attributes.Append(attr);

            root.AppendChild(subNode);
            MappingXml = doc.OuterXml;

            ddlSourceTypeList = new List<SelectListItem>() { (new SelectListItem { Text = "Other", Value = "1" }), (new SelectListItem { Text = "Employee", Value = "95" }) };

            return new JsonResult(new { m = hdnListArea });
        }
        /// <summary>
        /// Returns source data for the chosen source type as XML in m: types 0 and 1 each run their
        /// own query, and type 95 returns an empty string.
        /// </summary>
        public async Task<IActionResult> OnPostChangeddlSourceType([FromBody] dynamic Obj)
        {
            int SourceTypeID;
            // An empty value defaults to 1; a non-empty value that fails to parse becomes 0
            // through TryParse and so takes the first branch.
            if (string.IsNullOrEmpty(Obj.ddlSourceTypeId.ToString()))
                SourceTypeID = 1;
            else
                int.TryParse(Obj.ddlSourceTypeId.ToString(), out SourceTypeID);
            if (SourceTypeID == 0)
            {
                string Query = mr.axos.s;
                SqlParameter[] p ={
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                };
                DataSet ds = (await clConnObj.getDataSetAsync(Query, CommandType.Text, p));

                // SetModified accepts only rows in the Unchanged state and throws
                // InvalidOperationException for a row in any other state.
                foreach (DataRow drImage in ds.Tables[0].Rows)
                {
                    drImage.SetModified();
                }
                // GetXml writes the DataSet's data as XML without its schema.
                MappingXml1 = (ds.GetXml() == null) ? "" : ds.GetXml().ToString();
            }
            else if (SourceTypeID == 1)
            {
                string Query = mr.axot.s;
                SqlParameter[] p ={
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                };
                DataSet ds = (await clConnObj.getDataSetAsync(Query, CommandType.Text, p));

                foreach (DataRow drImage in ds.Tables[0].Rows)
                {
                    drImage.SetModified();
                }
                MappingXml1 = (ds.GetXml() == null) ? "" : ds.GetXml().ToString();
            }
            else if (SourceTypeID == 95)
            {
                // For the Employee type no query runs and m is empty.
                string Query = "";
                return new JsonResult(new { m = Query });
            }
            // A type other than 0, 1 or 95 skips every branch, so m carries MappingXml1 without
            // this handler assigning it.
            return new JsonResult(new { m = MappingXml1 });
        }
    }
}
