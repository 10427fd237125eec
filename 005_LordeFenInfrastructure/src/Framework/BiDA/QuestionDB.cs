/*
 * Stores and reads question setup records through stored procedures: questions, their sub groups
 * and main groups, questionnaires, answer types and the answer options under a type. Create
 * methods send an object's fields as parameters and return the procedure's scalar as a long. Any
 * exception is logged with Serilog and turns into 0. List methods return the mapped rows, or an
 * empty list after a logged error. Saving an answer type saves the type first and then its options
 * under the id that came back. Saving a main group also clears an org-keyed cache entry.
 */
using LazyCache;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BIBE;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Serilog;


namespace LordeFen.Infrastructure.Framework.BiDA
{
    public class QuestionDB
    {
        /// <summary>
        /// Kept so that clConnObj can build a connection helper from it whenever it is read.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Procedure names for the answer-type and answer-option methods. The other methods write
        /// their procedure names inline.
        /// </summary>
        private const string _QuestionAnswerMasterAdd = "sBi.pQuestionAnswerMasterAdd";
        private const string _QuestionAnswerTypeMasterAdd = "sBi.pQuestionAnswerTypeMasterAdd";
        private const string _QuestionAnswerTypeMasterGet = "sBi.pQuestionAnswerTypeMasterGet";
        private const string _QuestionAnswerMasterGet = "sBi.pQuestionAnswerMasterGet";
        /// <summary>
        /// Cache service owned by the instance. In this class it is only used to remove an entry in
        /// CreateQuestionMainGroupMaster.
        /// </summary>
        private readonly IAppCache cache = new CachingService();

        public QuestionDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read builds a new clConn from the stored options, so every use in a method, each
        /// GetSqlParam call included, goes through its own new instance.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }


        public async System.Threading.Tasks.Task<long> CreateQuestionMaster(QuestionMaster QuestionMasterData)
        {
            long StatusCode = 0;
            try
            {
                string Scalar = await clConnObj.ExecuteSQLScalarAsync("sBi.pQuestionMasterAdd", CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@rId", SqlDbType.Int, QuestionMasterData.Id.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, QuestionMasterData.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, QuestionMasterData.Name),
                                clConnObj.GetSqlParam("@rQuestionSubGroupId", SqlDbType.Int, QuestionMasterData.QuestionSubGroupId.ToString()),
                                clConnObj.GetSqlParam("@rQuestionAnswerTypeId", SqlDbType.Int, QuestionMasterData.QuestionAnswerTypeId.ToString()),
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, Convert.ToString(QuestionMasterData.IsObsolete)),
                                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, QuestionMasterData.CreatedUserId.ToString()));

                // Convert.ToInt64 gives 0 for a null string and throws FormatException for text
                // that is not a number. The catch below logs that and leaves the result at 0.
                StatusCode = Convert.ToInt64(Scalar);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Returns the question rows matching the setup object's fields, with IsWildCardSearch sent
        /// as a bit. A failure and an empty result both come back as an empty list.
        /// </summary>
        public async Task<List<QuestionMaster>> GetQuestionMasterList(QuestionMaster setupObject, bool IsWildCardSearch)
        {
            List<QuestionMaster> QuestionMasterList = new List<QuestionMaster>();
            try
            {
                // Three name pairs are handed to customMapper for QuestionMaster before the query
                // runs.
                Dictionary<string, string> dictMappings = new Dictionary<string, string>
                {
                    { "QuestionMaster", "Name" },
                    { "SubGroupMaster", "QuestionSubGroup" },
                    {"AnswerTypeMaster", "QuestionAnswer" }
                };

                clConnObj.customMapper<QuestionMaster>(dictMappings);

                IEnumerable<QuestionMaster> QuestionMasterList1 = await clConnObj.ExecuteSQLAsync<QuestionMaster>("[sBi].[pQuestionMasterGet]",
                                                    CommandType.StoredProcedure,
                                                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, setupObject.Id.ToString()),
                                                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, setupObject.Name),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, setupObject.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rMainGroupId", SqlDbType.Int, setupObject.MainGroupId.ToString()),
                                                    clConnObj.GetSqlParam("@rQuestionSubGroupId", SqlDbType.Int, setupObject.QuestionSubGroupId.ToString()),
                                                    clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, Convert.ToString(IsWildCardSearch)));

                // ToList runs inside the try, so an error while enumerating is caught and logged
                // like an error from the call itself.
                QuestionMasterList = QuestionMasterList1.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return QuestionMasterList;
        }



        /// <summary>
        /// Same pattern for a sub group. It adds a Code and the parent main group id, and returns
        /// the scalar, or 0 on a null scalar or a logged error.
        /// </summary>
        public async System.Threading.Tasks.Task<long> CreateQuestionSubGroupMaster(QuestionSubGroupMaster QuestionSubGroupMasterData)
        {
            long StatusCode = 0;
            try
            {
                string Scalar = await clConnObj.ExecuteSQLScalarAsync("sBi.pQuestionSubGroupMasterAdd", CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@rId", SqlDbType.Int, QuestionSubGroupMasterData.Id.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, QuestionSubGroupMasterData.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, QuestionSubGroupMasterData.Title),
                                clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, QuestionSubGroupMasterData.Code),
                                clConnObj.GetSqlParam("@rQuestionMainGroupId", SqlDbType.Int, QuestionSubGroupMasterData.QuestionMainGroupId.ToString()),
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, Convert.ToString(QuestionSubGroupMasterData.IsObsolete)),
                                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, QuestionSubGroupMasterData.CreatedUserId.ToString()));

                StatusCode = Convert.ToInt64(Scalar);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Sub group search. Its one mapping pairs MainGroupId with QuestionMainGroupId for
        /// QuestionSubGroupMaster.
        /// </summary>
        public async Task<List<QuestionSubGroupMaster>> GetQuestionSubGroupMasterList(QuestionSubGroupMaster setupObject, bool IsWildCardSearch)
        {
            List<QuestionSubGroupMaster> QuestionSubGroupMasterList = new List<QuestionSubGroupMaster>();
            try
            {
                Dictionary<string, string> dictMappings = new Dictionary<string, string>
                {
                    { "MainGroupId", "QuestionMainGroupId" }
                };

                clConnObj.customMapper<QuestionSubGroupMaster>(dictMappings);

                IEnumerable<QuestionSubGroupMaster> QuestionSubGroupMasterList1 = await clConnObj.ExecuteSQLAsync<QuestionSubGroupMaster>("[sBi].[pQuestionSubGroupMasterGet]",
                                                    CommandType.StoredProcedure,
                                                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, setupObject.Id.ToString()),
                                                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, setupObject.Title),
                                                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, setupObject.Code),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, setupObject.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rQuestionMainGroupId", SqlDbType.Int, setupObject.QuestionMainGroupId.ToString()),
                                                    clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, Convert.ToString(IsWildCardSearch)));

                QuestionSubGroupMasterList = QuestionSubGroupMasterList1.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return QuestionSubGroupMasterList;
        }

        /// <summary>
        /// Saves a main group under its questionnaire id, with the same scalar-to-long handling as
        /// the other create methods.
        /// </summary>
        public async System.Threading.Tasks.Task<long> CreateQuestionMainGroupMaster(QuestionMainGroupMaster QuestionMainGroupMasterData)
        {
            long StatusCode = 0;
            try
            {
                string Scalar = await clConnObj.ExecuteSQLScalarAsync("sBi.pQuestionMainGroupMasterAdd", CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@rId", SqlDbType.Int, QuestionMainGroupMasterData.Id.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, QuestionMainGroupMasterData.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, QuestionMainGroupMasterData.Title),
                                clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, QuestionMainGroupMasterData.Code),
                                clConnObj.GetSqlParam("@rQuestionnaireId", SqlDbType.Int, QuestionMainGroupMasterData.QuestionnaireId.ToString()),
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, Convert.ToString(QuestionMainGroupMasterData.IsObsolete)),
                                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, QuestionMainGroupMasterData.CreatedUserId.ToString()));

                StatusCode = Convert.ToInt64(Scalar);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Runs after the try/catch, so the entry keyed as the session org id plus
            // "_LoadQuestionMainGroupDropDowns" is removed whether or not the save succeeded. Any
            // exception from this line is not caught here.
            cache.Remove(SecuritySession.UserProfile.OrgId + "_LoadQuestionMainGroupDropDowns");
            return StatusCode;
        }
        /// <summary>
        /// Unlike the other list methods, this one makes no customMapper call before its query.
        /// </summary>
        public async Task<List<QuestionMainGroupMaster>> GetQuestionMainGroupMasterList(QuestionMainGroupMaster setupObject, bool IsWildCardSearch)
        {
            List<QuestionMainGroupMaster> QuestionMainGroupMasterList = new List<QuestionMainGroupMaster>();
            try
            {
                IEnumerable<QuestionMainGroupMaster> QuestionMainGroupMasterList1 = await clConnObj.ExecuteSQLAsync<QuestionMainGroupMaster>("[sBi].[pQuestionMainGroupMasterGet]",
                                                    CommandType.StoredProcedure,
                                                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, setupObject.Id.ToString()),
                                                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, setupObject.Title),
                                                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, setupObject.Code),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, setupObject.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rQuestionnaireId", SqlDbType.Int, setupObject.QuestionnaireId.ToString()),
                                                    clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, Convert.ToString(IsWildCardSearch)));

                QuestionMainGroupMasterList = QuestionMainGroupMasterList1.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return QuestionMainGroupMasterList;
        }


        /// <summary>
        /// Saves a questionnaire with its functionality and purpose ids and returns the scalar as a
        /// long, or 0 after a logged error.
        /// </summary>
        public async System.Threading.Tasks.Task<long> CreateQuestionnairesMaster(QuestionnairesMaster QuestionnairesMasterData)
        {
            long StatusCode = 0;
            try
            {
                string Scalar = await clConnObj.ExecuteSQLScalarAsync("sBi.pQuestionnairesMasterAdd", CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@rId", SqlDbType.Int, QuestionnairesMasterData.Id.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, QuestionnairesMasterData.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, QuestionnairesMasterData.Title),
                                clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, QuestionnairesMasterData.Code),
                                clConnObj.GetSqlParam("@rFunctionalityId", SqlDbType.Int, QuestionnairesMasterData.FunctionalityId.ToString()),
                                clConnObj.GetSqlParam("@rQuestionnairePurposeId", SqlDbType.Int, QuestionnairesMasterData.QuestionnairePurposeId.ToString()),
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, Convert.ToString(QuestionnairesMasterData.IsObsolete)),
                                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, QuestionnairesMasterData.CreatedUserId.ToString()));

                StatusCode = Convert.ToInt64(Scalar);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Questionnaire search by id, title, code, org, functionality and purpose. The one mapping
        /// pairs Functionality with FunctionalityName.
        /// </summary>
        public async Task<List<QuestionnairesMaster>> GetQuestionnairesMasterList(QuestionnairesMaster setupObject, bool IsWildCardSearch)
        {
            List<QuestionnairesMaster> QuestionnairesMasterList = new List<QuestionnairesMaster>();
            try
            {
                Dictionary<string, string> dictMappings = new Dictionary<string, string>
                {
                    { "Functionality", "FunctionalityName" }
                };

                clConnObj.customMapper<QuestionnairesMaster>(dictMappings);

                IEnumerable<QuestionnairesMaster> QuestionnairesMasterList1 = await clConnObj.ExecuteSQLAsync<QuestionnairesMaster>("[sBi].[pQuestionnairesMasterGet]",
                                                    CommandType.StoredProcedure,
                                                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, setupObject.Id.ToString()),
                                                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, setupObject.Title),
                                                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, setupObject.Code),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, setupObject.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rFunctionalityId", SqlDbType.Int, setupObject.FunctionalityId.ToString()),
                                                    clConnObj.GetSqlParam("@rQuestionnairePurposeId", SqlDbType.Int, setupObject.QuestionnairePurposeId.ToString()),
                                                    clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, Convert.ToString(IsWildCardSearch)));

                QuestionnairesMasterList = QuestionnairesMasterList1.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return QuestionnairesMasterList;
        }

        /// <summary>
        /// Saves an answer type, then its options. The type's scalar is treated as its id, and only
        /// a positive id leads to the options being saved under it through
        /// CreateQuestionAnswerMasterAdd.
        /// </summary>
        public async Task<long> CreateQuestionAnswerTypeMasterAdd(List<QuestionAnswerMaster> ListValueTypeDataList, QuestionAnswerTypeMaster QuestionAnswerTypeMasterData)
        {
            long Result = 0;
            long QuestionAnswerStatusCode = 0;

            try
            {
                string Scalar = await clConnObj.ExecuteSQLScalarAsync(_QuestionAnswerTypeMasterAdd, CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, QuestionAnswerTypeMasterData.Code),
                 clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, QuestionAnswerTypeMasterData.Title),
                 clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, Convert.ToString(QuestionAnswerTypeMasterData.IsObsolete)),
                 clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, Convert.ToString(QuestionAnswerTypeMasterData.CreatedUserId)),
                 clConnObj.GetSqlParam("@rQuestionAnswerGroupId", SqlDbType.Int, QuestionAnswerTypeMasterData.QuestionAnswerGroupId.ToString()),
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, QuestionAnswerTypeMasterData.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rId", SqlDbType.Int, QuestionAnswerTypeMasterData.Id.ToString())

                 );
                Result = Convert.ToInt64(Scalar);

                // Example: a scalar of 42 with an options save that returns 7 gives a return of
                // 42. A scalar of 42 with an options save that returns 0 gives -1. A scalar of 0
                // sets the status to 1 and returns 0, not -1.
                if (Result > 0)
                {
                    if (ListValueTypeDataList != null && ListValueTypeDataList.Count > 0)
                    {
                        // Pass question answer master record
                        QuestionAnswerStatusCode = await CreateQuestionAnswerMasterAdd(ListValueTypeDataList, Result);
                    }
                    else
                    {
                        // when there is no question answer master record but valid type record
                        QuestionAnswerStatusCode = 1;
                    }
                }
                else
                {
                    QuestionAnswerStatusCode = 1;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }


            // -1 is returned when the answer options did not save or an exception left both values
            // at 0, for example when the type call throws. Otherwise the type id or scalar is returned.
            if (QuestionAnswerStatusCode > 0)
            {
                return Result;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Saves each option in list order, one procedure call per item, all under the given type
        /// id, and returns the last call's scalar. An empty list returns 0. An error stops the loop
        /// and is logged; options saved before it stay saved, and Result keeps the last successful
        /// scalar, or 0.
        /// </summary>
        public async Task<long> CreateQuestionAnswerMasterAdd(List<QuestionAnswerMaster> QuestionAnswerMasterDataList, long QuestionAnswerTypeId)
        {
            long Result = 0;
            try
            {
                foreach (var item in QuestionAnswerMasterDataList)
                {
                    // IsObsolete is sent as @rIsDelete after Convert.ToInt32, and the item's own
                    // Id goes as @rQuestionAnswerMasterId.
                    string Scalar = await clConnObj.ExecuteSQLScalarAsync(_QuestionAnswerMasterAdd, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rQuestionAnswerTypeId", SqlDbType.Int, QuestionAnswerTypeId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, item.Code),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, item.Title),
                    clConnObj.GetSqlParam("@rQuestionAnswerMasterId", SqlDbType.Int, item.Id.ToString()),
                    clConnObj.GetSqlParam("@rIsDelete", SqlDbType.Int, Convert.ToString(Convert.ToInt32(item.IsObsolete))),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, item.OrgId.ToString())
                    );
                    // Overwritten on each pass, so only the final item's scalar reaches the
                    // caller.
                    Result = Convert.ToInt64(Scalar);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        public async Task<List<QuestionAnswerTypeMaster>> GetQuestionAnswerTypeMaster(QuestionAnswerTypeMaster QuestionAnswerTypeMasterDataobject)
        {
            List<QuestionAnswerTypeMaster> QuestionAnswerTypeMastertDataList = new List<QuestionAnswerTypeMaster>();

            try
            {
                // Pairs three type-prefixed names with Id, Code and Title for customMapper.
                Dictionary<string, string> dictMappings = new Dictionary<string, string>
                {
                    { "QuestionAnswerTypeId", "Id" },
                    { "QuestionAnswerTypeCode", "Code" },
                    { "QuestionAnswerTypeName", "Title" }
                };
                clConnObj.customMapper<QuestionAnswerTypeMaster>(dictMappings);
                IEnumerable<QuestionAnswerTypeMaster> QuestionAnswerTypeMastertDataList1 = await clConnObj.ExecuteSQLAsync<QuestionAnswerTypeMaster>(_QuestionAnswerTypeMasterGet, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, QuestionAnswerTypeMasterDataobject.Code),
                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, QuestionAnswerTypeMasterDataobject.Title),
                clConnObj.GetSqlParam("@rQuestionAnswerGroupId", SqlDbType.Int, QuestionAnswerTypeMasterDataobject.QuestionAnswerGroupId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, QuestionAnswerTypeMasterDataobject.OrgId.ToString()),
                clConnObj.GetSqlParam("@rWildCardSearch", SqlDbType.Bit, Convert.ToString(QuestionAnswerTypeMasterDataobject.IsWildCardSearch))
                );
                QuestionAnswerTypeMastertDataList = QuestionAnswerTypeMastertDataList1.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return QuestionAnswerTypeMastertDataList;
        }

        /// <summary>
        /// Fetches the options of one answer type. The int id is sent as NVarChar text, and no org
        /// or wildcard filter is passed.
        /// </summary>
        public async Task<List<QuestionAnswerMaster>> GetQuestionAnswerTypeMasterDetail(int QuestionAnswerTypeMasterId)
        {
            List<QuestionAnswerMaster> QuestionAnswerMastertDataList = new List<QuestionAnswerMaster>();

            try
            {
                // A single pair, Name with Title, is given to customMapper for
                // QuestionAnswerMaster before the query.
                Dictionary<string, string> dictMappings = new Dictionary<string, string>
                {
                    { "Name", "Title" }
                };
                clConnObj.customMapper<QuestionAnswerMaster>(dictMappings);

                IEnumerable<QuestionAnswerMaster> QuestionAnswerMastertDataList1 = await clConnObj.ExecuteSQLAsync<QuestionAnswerMaster>(_QuestionAnswerMasterGet, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.NVarChar, QuestionAnswerTypeMasterId.ToString()));

                QuestionAnswerMastertDataList = QuestionAnswerMastertDataList1.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return QuestionAnswerMastertDataList;
        }
    }

}
