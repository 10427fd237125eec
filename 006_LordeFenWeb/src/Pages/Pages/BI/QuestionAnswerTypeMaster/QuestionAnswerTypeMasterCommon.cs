/*
 * Holds the data logic shared by the create, update and index pages for question answer types.
 * BindDropDownListQuestionAnswerGroup and LoadQuestionMastergroupId run the same query for the
 * non-obsolete rows of sBi.tQuestionMasterType as drop-down items. CreateAnswerType turns the
 * client's JSON into a header record plus detail rows, refuses to obsolete a type that is still
 * referenced, saves through QuestionDB and writes an audit entry. QuestionMasterTypeGet works in
 * the opposite direction: it loads the first matching header and, for answer group 1, its detail
 * rows into the same QuestionMasterType shape that CreateAnswerType reads.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.BIBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.BiDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using System.Data;
using Microsoft.Data.SqlClient;
using static LordeFen.Web.Pages.Pages.BI.QuestionAnswerTypeMaster.UpdateModel;
using LordeFen.Infrastructure.Helper;
using Newtonsoft.Json;

namespace LordeFen.Web.Pages.Pages.BI.QuestionAnswerTypeMaster
{
    public class QuestionAnswerTypeMasterCommon
    {
        /// <summary>
        /// The columns are aliased Value and Text to match the SelectListItem properties that each
        /// row is read into.
        /// </summary>
        private const string SelectListSql = @"select Id as Value, Title as Text from sBi.tQuestionMasterType WHERE IsObsolete=@rIsObsolete";

        /// <summary>
        /// Every helper property below wraps this setting in a new object on each read.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public QuestionAnswerTypeMasterCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public QuestionDB questionDB
        {
            get
            {
                return new QuestionDB(strConnectionString);
            }
        }
        public QuestionDB _QuestionDB
        {
            get
            {
                return new QuestionDB(strConnectionString);
            }
        }
      
        public async Task<List<SelectListItem>> BindDropDownListQuestionAnswerGroup()
        {
            // b.ToString() gives "False", which is passed as the Bit value so that only rows with
            // IsObsolete false are requested.
            bool b = false;
            string sSQl = SelectListSql;
            return (await clConnObj.ExecuteSQLAsync<SelectListItem>(sSQl, System.Data.CommandType.Text,
                                                      new SqlParameter[] {
                                            clConnObj.GetSqlParam("@rIsObsolete",System.Data.SqlDbType.Bit,b.ToString())}
                                                      )).ToList();
        }
        /// <summary>
        /// Runs the same non-obsolete query as BindDropDownListQuestionAnswerGroup and returns the
        /// same list.
        /// </summary>
        public async Task<List<SelectListItem>> LoadQuestionMastergroupId(int Id)
        {
            bool b = false;
            string sSQl = SelectListSql;
            return (await clConnObj.ExecuteSQLAsync<SelectListItem>(sSQl, System.Data.CommandType.Text,
                                                      new SqlParameter[] {
                                            clConnObj.GetSqlParam("@rIsObsolete",System.Data.SqlDbType.Bit,b.ToString())}
                                                      )).ToList();
        }
        /// <summary>
        /// Result codes: -101 when a type being marked obsolete is still referenced, and 0 when
        /// anything throws. That includes a null or malformed body, or a missing _list on a
        /// non-obsolete save. Otherwise the value returned by CreateQuestionAnswerTypeMasterAdd is
        /// passed back.
        /// </summary>
        public async Task<Int64> CreateAnswerType(object str)
        {
            try
            {
                // Newtonsoft matches property names case-insensitively, so a client field named
                // isObsolete or IsObsolete both fill IsObsolete.
                QuestionMasterType questionMasterTypeobj = JsonConvert.DeserializeObject<QuestionMasterType>(str.ToString());
                LordeFen.Core.Framework.BIBE.QuestionAnswerTypeMaster _QuestionAnswerTypeMaster = new LordeFen.Core.Framework.BIBE.QuestionAnswerTypeMaster();
                List<LordeFen.Core.Framework.BIBE.QuestionAnswerMaster> ListValuMasterdataList = new List<Core.Framework.BIBE.QuestionAnswerMaster>();
                LordeFen.Core.Framework.BIBE.QuestionAnswerMaster _questionAnswerMaster;
                bool _isreferal = false;
                // The reference check runs only when marking a type obsolete, using typeId as the
                // existing row id; if the row is referenced, nothing is saved and no audit is
                // written.
                if (questionMasterTypeobj.IsObsolete == true)
                {
                    // Block Edit & Obsolete for Tx
                    _isreferal = await IsReferedInTransaction(System.Convert.ToInt32(questionMasterTypeobj.typeId));
                    if (_isreferal == true)
                    {
                        return -101;
                    }
                }
                Int64 Result = 0;
                // typeId 0 stands for a new type; a non-zero id targets an existing row, and this
                // also decides the audit action below.
                _QuestionAnswerTypeMaster.Id = questionMasterTypeobj.typeId;
                _QuestionAnswerTypeMaster.Code = questionMasterTypeobj._code;
                _QuestionAnswerTypeMaster.Title = questionMasterTypeobj._name;
                _QuestionAnswerTypeMaster.OrgId = SecuritySession.UserProfile.OrgId;
                _QuestionAnswerTypeMaster.CreatedUserId = SecuritySession.UserProfile.UserId;
                _QuestionAnswerTypeMaster.QuestionAnswerGroupId = questionMasterTypeobj.answergroupId;
                _QuestionAnswerTypeMaster.IsObsolete = questionMasterTypeobj.IsObsolete;
                // Obsoleting saves only the header with an empty detail list, so any posted _list
                // is ignored here, and an Update audit is logged without checking Result.
                if (questionMasterTypeobj.IsObsolete == true)
                {
                    Result = await _QuestionDB.CreateQuestionAnswerTypeMasterAdd(ListValuMasterdataList, _QuestionAnswerTypeMaster);
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 9105, "Update", 0, Result.ToString(), 3, 2023, false, false);
                    return Result;
                }
                // Each posted row becomes a QuestionAnswerMaster stamped with the user's OrgId.
                // For example, rows {A, Yes} and {B, No} give a list of two details, which are
                // saved together with the header in one call.
                for (int i = 0; i < questionMasterTypeobj._list.Count; i++)
                {
                    _questionAnswerMaster = new LordeFen.Core.Framework.BIBE.QuestionAnswerMaster();
                    _questionAnswerMaster.Code = questionMasterTypeobj._list[i].code;
                    _questionAnswerMaster.Title = questionMasterTypeobj._list[i].name;
                    _questionAnswerMaster.OrgId = SecuritySession.UserProfile.OrgId;
                    ListValuMasterdataList.Add(_questionAnswerMaster);

                }
                Result = await _QuestionDB.CreateQuestionAnswerTypeMasterAdd(ListValuMasterdataList, _QuestionAnswerTypeMaster);
                // An audit entry is written only for a positive result: Create when typeId was 0,
                // Update otherwise.
                if (Result > 0)
                {
                    if (questionMasterTypeobj.typeId == 0)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 9105, "Create", 0, Result.ToString(), 3, 2023, false, false);
                    }
                    else
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 9105, "Update", 0, Result.ToString(), 3, 2023, false, false);
                    }
                }
                return Result;

            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
                return 0;
            }
        }
        /// <summary>
        /// Returns null when the search finds nothing; otherwise only the first row is used, even
        /// if several match. Detail rows are fetched only when the header's answer group is 1, so
        /// for any other group _list stays null. If a later step throws, the error is logged and
        /// the partly filled object is returned rather than null.
        /// </summary>
        public async Task<QuestionMasterType> QuestionMasterTypeGet(LordeFen.Core.Framework.BIBE.QuestionAnswerTypeMaster QuestionAnswerTypeMasterData)
        {
            QuestionMasterType questionMasterTypeObj = new QuestionMasterType();
            try
            {
                List<LordeFen.Core.Framework.BIBE.QuestionAnswerMaster> listmaster = new List<Core.Framework.BIBE.QuestionAnswerMaster>();
                var getQuestionMasterTyperesult = await questionDB.GetQuestionAnswerTypeMaster(QuestionAnswerTypeMasterData);
                if (getQuestionMasterTyperesult != null && getQuestionMasterTyperesult.Count() > 0)
                {

                    questionMasterTypeObj.typeId = getQuestionMasterTyperesult[0].Id;
                    questionMasterTypeObj._code = getQuestionMasterTyperesult[0].Code;
                    questionMasterTypeObj._name = getQuestionMasterTyperesult[0].Title;
                    questionMasterTypeObj.answergroupId = getQuestionMasterTyperesult[0].QuestionAnswerGroupId;
                    questionMasterTypeObj.IsObsolete = getQuestionMasterTyperesult[0].IsObsolete;

                    if (questionMasterTypeObj.answergroupId == 1)
                    {

                        listmaster =
                await questionDB.GetQuestionAnswerTypeMasterDetail(questionMasterTypeObj.typeId);
                        // Keeps each detail's Id along with its code and name in the client shape.
                        questionMasterTypeObj._list = listmaster.Select(m => new _QuestionMaster { Id = m.Id, code = m.Code, name = m.Title }).ToList();

                    }
                }
                else
                {
                    return null;
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return questionMasterTypeObj;
        }
        /// <summary>
        /// Asks CommonUtilityDB whether the given row of sBi.tQuestionAnswerTypeMaster is
        /// referenced elsewhere, requesting only a yes or no answer with IsScreenNameReturn false.
        /// </summary>
        private async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            CommonUtilityDB commonUtilityObj = new CommonUtilityDB(strConnectionString);
            CommonUtility commonUtilityData = new CommonUtility();
            commonUtilityData.TableEnumValue = TableEnum.sBi_tQuestionAnswerTypeMaster;
            commonUtilityData.IsScreenNameReturn = false;
            commonUtilityData.TableRowId = Convert.ToInt32(tableRowId);
            bool _isRefer = await commonUtilityObj.CheckForReferalIntigrity(commonUtilityData);
            return _isRefer;
        }
        /// <summary>
        /// The JSON shape exchanged with the page script: header fields plus _list of detail rows.
        /// CreateAnswerType deserializes into it and QuestionMasterTypeGet fills it.
        /// </summary>
        public class QuestionMasterType
        {
            public List<_QuestionMaster> _list { get; set; }
            public int answergroupId { get; set; }
            public int typeId { get; set; }
            public string _name { get; set; }
            public string _code { get; set; }
            public bool IsObsolete { get; set; }
        }

        /// <summary>
        /// One detail row; Id is filled when loading and is not read when saving.
        /// </summary>
        public class _QuestionMaster
        {
            public int Id { get; set; }
            public string code { get; set; }
            public string name { get; set; }

        }
    }
}
