/*
 * Reads and writes discussion groups, group members, discussions, comments and activities, each
 * through stored procedures in the sCommunication schema run by clConn. Write methods run a
 * procedure as a scalar query and convert the returned value to Int64, while read methods run it
 * with Discussion as the result type and turn the dynamic result into a List<Discussion>.
 * CreateDiscussionGroup runs the group-add procedure first and then, only when that returned a
 * positive id and members were supplied, passes the id to CreateDiscussionGroupMember. Every
 * parameter value is sent as a string built with ToString alongside an explicit SqlDbType. Each
 * method logs a caught exception with Serilog and rethrows it.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.CommunicationBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Communication.CommunicationDA
{
    public class DiscussionDB
    {
        /// <summary>
        /// Injected connection-string options, kept only so each clConn can be built from them.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public DiscussionDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read of this property constructs a new clConn from the same options, so calls to
        /// GetSqlParam, customMapper and ExecuteSQLAsync within one method each go through a
        /// separate instance.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Returns the id produced by the group-add procedure; DiscussionList must not be null
        /// because its Count is read after the insert.
        /// </summary>
        public async Task<Int64> CreateDiscussionGroup(Discussion DiscussionData, List<Discussion> DiscussionList)
        {
            Int64 DiscussionGroupId = 0;
            Int64 LocalDiscussionGroupId = 0;

            string _SetupMasterAdd = "sCommunication.pDiscussionGroupAdd";

            try
            {

                #region collect parameters

                // Convert.ToInt64 turns a null scalar into 0 but throws InvalidCastException on
                // DBNull, and that throw is logged and rethrown by the catch below.
                DiscussionGroupId = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_SetupMasterAdd, CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, DiscussionData.DiscussionGroupId.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DiscussionData.OrgId.ToString()),
                             clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, DiscussionData.DiscussionGroup),
                             clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, DiscussionData.CreatedUserId.ToString())
                    ));
                // Members are added only when the group id is positive and at least one member is
                // given; for example, an id of 0 or an empty list skips every member call.
                if(DiscussionGroupId>0 && DiscussionList.Count > 0)
                {
                    LocalDiscussionGroupId = Convert.ToInt64(await CreateDiscussionGroupMember(DiscussionList, DiscussionGroupId));
                }
                else
                {
                    LocalDiscussionGroupId = DiscussionGroupId;
                }
                #endregion

            }
            catch (Exception ex)
            {
                // The bare throw keeps the original stack trace, so callers still see the database
                // exception after it is logged.
                Log.Error(ex, ex.Message);
                throw;
            }
            // Both branches return DiscussionGroupId, so the result is the value from the add
            // procedure whatever the member step returned.
            if (DiscussionGroupId > 0)
            {
                return DiscussionGroupId;
            }
            else
            {
                return DiscussionGroupId;
            }
        }

        /// <summary>
        /// Runs the member-add procedure once per list item, awaiting each call in list order; if
        /// one call fails, rows sent by earlier iterations are not undone here.
        /// </summary>
        public async Task<Int64> CreateDiscussionGroupMember(List<Discussion> DiscussionList, long DiscussionGroupId)
        {
            Int64 DiscussionGroupMemberId = 0;
            string _SetupMasterAdd = "sCommunication.pDiscussionGroupMemberAdd";

            try
            {
                foreach (var local in DiscussionList)
                {
                    #region collect parameters

                    DiscussionGroupMemberId = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_SetupMasterAdd, CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@rDiscussionGroupId", SqlDbType.BigInt, DiscussionGroupId.ToString()),
                                clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, local.SourceTypeId.ToString()),
                                 clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, local.SourceId.ToString()),
                                 clConnObj.GetSqlParam("@rIsDeleted", SqlDbType.Bit, local.IsObsolete.ToString())
                        ));
                    #endregion
                    // The procedure's scalar is replaced by the group id on every pass, so the
                    // method returns the group id when the list has items and 0 when it is empty;
                    // for example, group 42 with three members returns 42.
                    DiscussionGroupMemberId = DiscussionGroupId;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return DiscussionGroupMemberId;
        }
        public async Task<List<Discussion>> GetDiscussionGroupList(Discussion SetupObject, Boolean IsSearch)
        {
            List<Discussion> List = new List<Discussion>();
            string _SetupMasterGet = "sCommunication.pDiscussionGroupGet";
            dynamic dynObj = null;
            try
            {
                #region Mapper
                // Pairs the name Title with DiscussionGroup and hands the pair to customMapper for
                // Discussion before the query runs.
                var maps = new Dictionary<string, string>() {
                    { "Title", "DiscussionGroup"},

                    };
                clConnObj.customMapper<Discussion>(maps);
                #endregion
                #region get list
                dynObj = await clConnObj.ExecuteSQLAsync<Discussion>(_SetupMasterGet, CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, SetupObject.DiscussionGroupId.ToString()),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, SetupObject.Title),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rIsSearch", SqlDbType.Bit, IsSearch.ToString())
                   );
                #endregion
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            // dynObj is dynamic, so it is cast to IEnumerable<Discussion> before ToList. This sits
            // outside the try, so a failure here is not logged by this method.
            return ((IEnumerable<Discussion>)dynObj).ToList();
        }

        /// <summary>
        /// Lists members of one group, also filtered by class, organisation and department ids sent
        /// as Int parameters.
        /// </summary>
        public async Task<List<Discussion>> GetDiscussionGroupMemberList(Discussion setupObject)
        {
            List<Discussion> List = new List<Discussion>();
            // The bracketed schema and procedure name is an equivalent way of naming the procedure
            // for CommandType.StoredProcedure.
            string _SetupMasterGet = @"[sCommunication].[pDiscussionGroupMemberGet]";
            dynamic dynObj = null;
            try
            {
                dynObj = await clConnObj.ExecuteSQLAsync<Discussion>(_SetupMasterGet, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rDiscussionGroupId", SqlDbType.BigInt, setupObject.DiscussionGroupId.ToString()),
                        clConnObj.GetSqlParam("@rClassId", SqlDbType.Int, setupObject.ClassId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, setupObject.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, setupObject.DepartmentId.ToString())
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return ((IEnumerable<Discussion>)dynObj).ToList();
        }

        public async Task<Int64> CreateDiscussion(Discussion DiscussionData)
        {
            Int64 DiscussionId = 0;
            string _SetupMasterAdd = "sCommunication.pDiscussionAdd";

            try
            {

                #region collect parameters
                DiscussionId = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_SetupMasterAdd, CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, DiscussionData.DiscussionId.ToString()),
                            clConnObj.GetSqlParam("@rDiscussionGroupId", SqlDbType.BigInt, DiscussionData.DiscussionGroupId.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DiscussionData.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, DiscussionData.Title),
                             clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, DiscussionData.Remark),
                             clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, DiscussionData.CreatedUserId.ToString())
                    ));

                #endregion

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return DiscussionId;
        }


        /// <summary>
        /// Lists discussions filtered by id, group, source id, title and organisation, with
        /// IsSearch passed as a bit.
        /// </summary>
        public async Task<List<Discussion>> GetDiscussionList(Discussion SetupObject, Boolean IsSearch)
        {
            List<Discussion> List = new List<Discussion>();
            string _SetupMasterGet = "sCommunication.pDiscussionGet";
            dynamic dynObj = null;
            try
            {
                #region Mapper
                // Pairs Id with DiscussionId and Remark with DiscussionRemark for customMapper
                // before the query runs.
                var maps = new Dictionary<string, string>() {
                    { "Id", "DiscussionId"},
                     { "Remark", "DiscussionRemark"},

                    };
                clConnObj.customMapper<Discussion>(maps);
                #endregion
                #region get list

                dynObj = await clConnObj.ExecuteSQLAsync<Discussion>(_SetupMasterGet, CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, SetupObject.DiscussionId.ToString()),
                        clConnObj.GetSqlParam("@rDiscussionGroupId", SqlDbType.BigInt, SetupObject.DiscussionGroupId.ToString()),
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SetupObject.SourceId.ToString()),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, SetupObject.Title),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rIsSearch", SqlDbType.Bit, IsSearch.ToString())
                   );
                #endregion
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return ((IEnumerable<Discussion>)dynObj).ToList();
        }

        public async Task<Int64> CreateDiscussionComment(Discussion DiscussionData)
        {
            Int64 DiscussionCommentId = 0;
            string _SetupMasterAdd = "sCommunication.pDiscussionCommentAdd";

            try
            {

                #region collect parameters

                // The returned scalar becomes the comment id, and a null scalar becomes 0 through
                // Convert.ToInt64.
                DiscussionCommentId = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_SetupMasterAdd, CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rDiscussionId", SqlDbType.BigInt, DiscussionData.DiscussionId.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DiscussionData.OrgId.ToString()),
                             clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, DiscussionData.Remark),
                             clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, DiscussionData.CreatedUserId.ToString())
                    ));

                #endregion

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return DiscussionCommentId;
        }



        /// <summary>
        /// Fetches comments for a single discussion, filtered only by DiscussionId.
        /// </summary>
        public async Task<List<Discussion>> GetDiscussionCommentList(Discussion SetupObject)
        {
            List<Discussion> List = new List<Discussion>();
            string _SetupMasterGet = "sCommunication.pDiscussionCommentGet";
            dynamic dynObj = null;
            try
            {
                dynObj = await clConnObj.ExecuteSQLAsync<Discussion>(_SetupMasterGet, CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rDiscussionId", SqlDbType.BigInt, SetupObject.DiscussionId.ToString())
                   );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return ((IEnumerable<Discussion>)dynObj).ToList();
        }

        /// <summary>
        /// Lists groups by creating user and source type, both sent as BigInt parameters.
        /// </summary>
        public async Task<List<Discussion>> GetMyGroupList(Discussion setupObject)
        {
            List<Discussion> List = new List<Discussion>();
            string _SetupMasterGet = "[sCommunication].[pMyGroupGet]";
            dynamic dynObj = null;
            try
            {
                dynObj = await clConnObj.ExecuteSQLAsync<Discussion>(_SetupMasterGet, CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, setupObject.CreatedUserId.ToString()),
                       clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.BigInt, setupObject.SourceTypeId.ToString())
                   );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return ((IEnumerable<Discussion>)dynObj).ToList();
        }

        /// <summary>
        /// Lists members of one group through pGroupMemberGet, filtered only by group id, unlike
        /// GetDiscussionGroupMemberList, which also sends class, organisation and department.
        /// </summary>
        public async Task<List<Discussion>> GetGroupMemberList(Discussion setupObject)
        {
            List<Discussion> List = new List<Discussion>();
            string _SetupMasterGet = @"[sCommunication].[pGroupMemberGet]";
            dynamic dynObj = null;
            try
            {
                dynObj = await clConnObj.ExecuteSQLAsync<Discussion>(_SetupMasterGet, CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rDiscussionGroupId", SqlDbType.BigInt, setupObject.DiscussionGroupId.ToString())
                   );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return ((IEnumerable<Discussion>)dynObj).ToList();
        }
        /// <summary>
        /// Pairs Id with DiscussionId for customMapper, then runs the activities procedure with no
        /// parameters.
        /// </summary>
        public async Task<List<Discussion>> GetDiscussionActivitiesList(Discussion SetupObject)
        {
            List<Discussion> List = new List<Discussion>();
            string _SetupMasterGet = "sCommunication.pDiscussionActivitiesGet";
            dynamic dynObj = null;
            try
            {
                #region Mapper
                var maps = new Dictionary<string, string>() {
                    { "Id", "DiscussionId"},
                    };
                clConnObj.customMapper<Discussion>(maps);
                #endregion
                #region get list

                // The result is cast to IEnumerable<Discussion> after the try, so a failed cast
                // here is not logged by this method.
                dynObj = await clConnObj.ExecuteSQLAsync<Discussion>(_SetupMasterGet, CommandType.StoredProcedure
                   );
                #endregion
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return ((IEnumerable<Discussion>)dynObj).ToList();
        }
    }
}
