/*
 * Backs the edit screen for question answer types. The constructor sets the connection string,
 * navigation id, screen title and all three permission flags, and OnGet loads the answer-group
 * drop-down. Saving and lookup use the same QuestionAnswerTypeMasterCommon calls as the create
 * page. Two further handlers delete data: OnGetDelete removes a whole type through CommonUtilityDB
 * and audits it, and OnGetDeleteDetail removes one answer row with a direct SQL statement limited
 * to the user's organisation.
 */
using System.Data;

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.BIBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.BiDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.BI.QuestionAnswerTypeMaster
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Overwritten in the constructor; clConnObj, _Common and questionDB each build a new
        /// object around its current value on every read.
        /// </summary>
        public Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString = default!;
        public string ScreenName { get; set; } = string.Empty;
        public bool AllowEdit { get; set; } = false;
        public bool AllowDelete { get; set; } = false;
        public bool AllowCreate { get; set; } = false;
        public bool IsObsolete { get; set; } = false;
        [BindProperty]
        public int? hdnNavId { get; set; }
        [BindProperty]
        public string Title { get; set; } = string.Empty;
        [BindProperty]
        public string Titles { get; set; } = string.Empty;
        [BindProperty]
        public string Codes { get; set; } = string.Empty;
        [BindProperty]
        public int Id { get; set; }
        [BindProperty]
        public string Code { get; set; } = string.Empty;
        [BindProperty]
        public int QuestionAnswerGroup { get; set; }
        [BindProperty]
        public int typeId { get; set; }
        [BindProperty]
        public List<SelectListItem> _QuestionAnswerGroup { get; set; } = default!;
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);

            }
        }
        public QuestionAnswerTypeMasterCommon _Common
        {
            get
            {
                return new QuestionAnswerTypeMasterCommon(strConnectionString);
            }
        }
        public QuestionDB questionDB
        {
            get
            {
                return new QuestionDB(strConnectionString);
            }
        }
        /// <summary>
        /// Unlike the create and index pages, these steps have no try block, so an exception from
        /// any of them, including a non-numeric hdnNavId, leaves the constructor.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnnectionString,
          Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
          : base(httpContextAccessor, _strConnnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            hdnNavId = System.Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            ScreenName = SetScreenTitle(BIScreenId.QuestionAnswerTypeMaster, strConnectionString);
            GetPermission();
        }
        /// <summary>
        /// Each flag is queried on its own for the same task id; nothing is caught, so a failing
        /// query also ends construction.
        /// </summary>
        public void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.QuestionAnswerTypeMaster, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.QuestionAnswerTypeMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.QuestionAnswerTypeMaster, PermissionType.Delete);

        }
        /// <summary>
        /// Same save path as the create page: the JSON reply is -101, 0 or the save result from
        /// CreateAnswerType.
        /// </summary>
        public async Task<ActionResult> OnPostSaveDetails([FromBody] object str)
        {
            try
            {
                Int64 json = 0;
                Int64 Result = await _Common.CreateAnswerType(str);
                json = Result;

                return new Microsoft.AspNetCore.Mvc.JsonResult(json);
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
                return new Microsoft.AspNetCore.Mvc.JsonResult(0);
            }
        }
        /// <summary>
        /// The reply is null when nothing matches, the first matching type with its details
        /// otherwise, or 0 if this handler throws.
        /// </summary>
        public async Task<JsonResult> OnGetQuestionMasterType(string code, string title)
        {
            try
            {
                LordeFen.Core.Framework.BIBE.QuestionAnswerTypeMaster obj = new LordeFen.Core.Framework.BIBE.QuestionAnswerTypeMaster();
                obj.Code = code;
                obj.Title = title;
                obj.OrgId = SecuritySession.UserProfile.OrgId;
                QuestionAnswerTypeMasterCommon.QuestionMasterType _listitems = (await _Common.QuestionMasterTypeGet(obj));
                return new JsonResult(_listitems);
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(0);
            }
        }
        /// <summary>
        /// Not wrapped in a try block, so a failed query surfaces as an error instead of leaving
        /// the drop-down empty.
        /// </summary>
        public async Task OnGet()
        {
            this._QuestionAnswerGroup = await _Common.BindDropDownListQuestionAnswerGroup();
        }
        /// <summary>
        /// DeleteRecord receives the OrgId, the row id and the table name. An audit entry is logged
        /// only when it returns 1, and the return code goes back to the caller unchanged, or 0 if
        /// anything throws.
        /// </summary>
        public async Task<JsonResult> OnGetDelete(int typeid)
        {
            try
            {
                this.Id = typeid;
                CommonUtilityDB commonUtilityObj = new CommonUtilityDB(strConnectionString);
                int ReturnCode = 0;

                ReturnCode = await commonUtilityObj.DeleteRecord(SecuritySession.UserProfile.OrgId, this.Id, "sBi.tQuestionAnswerTypeMaster");

                if (ReturnCode == 1)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 9105, "Delete", 0, typeid.ToString(), 3, 2023, false, false);

                }

                return new JsonResult(ReturnCode);



            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(0);
            }
        }
        public async Task<JsonResult> OnGetDeleteDetail(int Id)
        {
            try
            {
                // The delete and the trailing Select 1 run as one batch, so the scalar is 1 once
                // the batch completes, whether or not a row matched. The OrgId condition limits
                // the delete to the user's organisation.
                string sSQl = @" delete from sBi.tQuestionAnswerMaster where Id = @rId and OrgId = @rOrgId" +
                              " Select 1 as Result";

                string Result = await clOnnObj.ExecuteSQLScalarAsync(sSQl, System.Data.CommandType.Text,
                                          new SqlParameter[]{
                                                clOnnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt,Id.ToString()),
                                                clOnnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.BigInt,SecuritySession.UserProfile.OrgId.ToString()),
                                          });
                // The scalar comes back as a string, so a success reply is "1" while the failure
                // reply is the number 0.
                return new JsonResult(Result);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(0);
            }
        }
        /// <summary>
        /// Has the same property names as QuestionAnswerTypeMasterCommon.QuestionMasterType, except
        /// that isObsolete is lower case here.
        /// </summary>
        public class QuestionMasterType
        {
            public List<_QuestionMaster> _list { get; set; }
            public int answergroupId { get; set; }
            public int typeId { get; set; }
            public string _name { get; set; }
            public string _code { get; set; }
            public bool isObsolete { get; set; }
        }

        public class _QuestionMaster
        {
            public string code { get; set; }
            public string name { get; set; }

        }
    }
}
