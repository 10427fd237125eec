/*
 * Writes and reads polls through stored procedures in the sCommunication schema. CreatePoll
 * inserts the poll header first. If the header call returns a positive id, it passes that id to
 * CreatePollAnswer and CreatePollMember, which make one procedure call per list item, one after
 * another. CreatePollResult records a single vote, and each of the four Get methods runs one read
 * procedure and returns its rows as Poll objects. Every database call goes through a new clConn
 * built from the injected connection strings, and any failure is logged with Serilog and rethrown
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.CommunicationBE;
using Microsoft.Extensions.Options;
using Serilog;


namespace LordeFen.Infrastructure.Business.Communication.CommunicationDA
{
    /// <summary>
    /// A single Poll type carries header, answer, member, vote and filter values alike, so each
    /// method reads only the properties its procedure needs.
    /// </summary>
    public class PollDB
    {
        #region Constructor

        /// <summary>
        /// Kept as the options wrapper rather than a resolved string; it is read each time
        /// clConnObj builds a connection helper.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public PollDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Every access constructs a new clConn, so the parameter builders and the execute call in
        /// one statement run on separate instances and share no state.
        /// </summary>
        public clConn clConnObj { get => new clConn(strConnectionString); }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the scalar produced by pPollAdd as the new poll id. The answer and member lists
        /// are written only after the header call succeeds, and both get that id as their parent.
        /// </summary>
        public async Task<long> CreatePoll(Poll PollData, List<Poll> PollAnswerList, List<Poll> PollMemberList)
        {
            long lngResult = 0;
            long AnswerResult = 0;
            long MemberResult = 0;

            const string _ChangeMasterAdd = "sCommunication.pPollAdd";

            try
            {
                // Convert.ToInt64 turns a null scalar into 0. That makes lngResult non-positive,
                // so the answer and member inserts below are skipped.
                lngResult = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_ChangeMasterAdd, CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, PollData.PollId.ToString()),
                                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, PollData.CreatedUserId.ToString()),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, PollData.OrgId.ToString()),
                                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, PollData.PollTitle),
                                    clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, PollData.PollRemark),
                                    clConnObj.GetSqlParam("@rIsOwnAnswer", SqlDbType.Bit, PollData.IsOwnAnswer.ToString()),
                                    clConnObj.GetSqlParam("@rIsOpen", SqlDbType.Bit, PollData.IsOpen.ToString()
                                    )));

                // Example: if pPollAdd returns 42 and PollAnswerList has three items,
                // pPollAnswerAdd runs three times, each with @rPollId = 42. A null or empty list
                // falls to the else branch and makes no call.
                if (lngResult > 0 && PollAnswerList != null && PollAnswerList.Count > 0)
                {
                    AnswerResult = Convert.ToInt64(await CreatePollAnswer(PollAnswerList, lngResult));
                }
                else
                {
                    AnswerResult = lngResult;
                }

                // Members are gated the same way as answers. A poll with no answer items still
                // gets its members written.
                if (lngResult > 0 && PollMemberList != null && PollMemberList.Count > 0)
                {
                    MemberResult = Convert.ToInt64(await CreatePollMember(PollMemberList, lngResult));
                }
                else
                {
                    MemberResult = lngResult;
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The bare throw keeps the original stack trace after logging, so callers receive
                // the procedure's own exception.
                throw;
            }

            if (lngResult > 0 && AnswerResult > 0 )
            {
                return lngResult;
            }
            else
            {
                return lngResult;
            }
        }

        /// <summary>
        /// Sends each list item to pPollAnswerAdd in order, awaiting each call before starting the
        /// next. It returns PollId when at least one item was sent, and 0 for an empty list.
        /// </summary>
        public async Task<Int64> CreatePollAnswer(List<Poll> PollList, long PollId)
        {
            long lngResult = 0;

            const string _SetupMasterAdd = "sCommunication.pPollAnswerAdd";

            try
            {
                foreach (Poll PollData in PollList)
                {
                    // The scalar is still converted here, so a value Convert.ToInt64 cannot handle
                    // throws, even though the next line overwrites it.
                    lngResult = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_SetupMasterAdd, CommandType.StoredProcedure,
                                 clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, PollData.PollAnswerId.ToString()),
                                 clConnObj.GetSqlParam("@rPollId", SqlDbType.BigInt, PollId.ToString()),
                                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, PollData.OrgId.ToString()),
                                 clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, PollData.PollAnswer),
                                 clConnObj.GetSqlParam("@rIsDeleted", SqlDbType.Bit, PollData.IsDeleted.ToString()
                                 )));
                    // The per-row scalar is replaced with the parent id, so the caller gets the
                    // poll id back rather than any answer id.
                    lngResult = PollId;
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return lngResult;
        }

        /// <summary>
        /// Same loop as CreatePollAnswer, but for pPollMemberAdd. A member is identified by
        /// SourceId together with SourceTypeId, and no OrgId is sent. It returns PollId, or 0 for
        /// an empty list.
        /// </summary>
        public async Task<Int64> CreatePollMember(List<Poll> PollList, long PollId)
        {
            long lngResult = 0;

            const string _SetupMasterAdd = "sCommunication.pPollMemberAdd";

            try
            {
                foreach (Poll PollData in PollList)
                {
                    lngResult = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_SetupMasterAdd, CommandType.StoredProcedure,
                                 clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, PollData.SourceId.ToString()),
                                 clConnObj.GetSqlParam("@rPollId", SqlDbType.BigInt, PollId.ToString()),
                                 clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, PollData.SourceTypeId.ToString()),
                                 clConnObj.GetSqlParam("@rIsDeleted", SqlDbType.Bit, PollData.IsDeleted.ToString()
                                 )));
                    lngResult = PollId;
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return lngResult;
        }

        /// <summary>
        /// Records one vote on the answer given by PollAnswerId and returns the procedure's scalar
        /// as is. It reads Remark, not the PollRemark used for the poll header.
        /// </summary>
        public async Task<long> CreatePollResult(Poll PollData)
        {
            long lngResult = 0;

            const string _ChangeMasterAdd = "sCommunication.pPollResultAdd";
            try
            {

                lngResult = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_ChangeMasterAdd, CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, PollData.CreatedUserId.ToString()),
                                    clConnObj.GetSqlParam("@rPollId", SqlDbType.BigInt, PollData.PollId.ToString()),
                                    clConnObj.GetSqlParam("@rPollAnswerId", SqlDbType.BigInt, PollData.PollAnswerId.ToString()),
                                    clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, PollData.Remark),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, PollData.OrgId.ToString())                                                                    
                                    ));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return lngResult;

        }

        public async Task<List<Poll>> GetPollList(Poll SetupObject)
        {
            var Result = new List<Poll>();
            const string _WikiCategoryGet = "sCommunication.pPollGet";
            dynamic Poll = null;
            try
            {


                // The result is held as dynamic, so it is cast to IEnumerable<Poll> below before
                // ToList.
                Poll = await clConnObj.ExecuteSQLAsync<Poll>(_WikiCategoryGet, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, SetupObject.PollId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SetupObject.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgGroupBatchId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, SetupObject.SourceTypeId.ToString())
              );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            // The cast runs outside the try block. A result that is not an IEnumerable<Poll>
            // throws InvalidCastException here without being logged, and the initial empty Result
            // is always replaced.
            return Result = ((IEnumerable<Poll>)Poll).ToList();
        }


        /// <summary>
        /// Looks up answers by PollId alone. The other properties of SetupObject are ignored.
        /// </summary>
        public async Task<List<Poll>> GetPollAnswerList(Poll SetupObject)
        {
            var Result = new List<Poll>();
            const string _WikiCategoryGet = "sCommunication.pPollAnswerGet";
            dynamic Poll = null;
            try
            {

                Poll = await clConnObj.ExecuteSQLAsync<Poll>(_WikiCategoryGet, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rPollId", SqlDbType.BigInt, SetupObject.PollId.ToString())
                  );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            // Same unguarded cast as GetPollList, so a mismatched result type throws here without
            // being logged.
            return Result = ((IEnumerable<Poll>)Poll).ToList();
        }

        /// <summary>
        /// Filters members by both PollId and OrgId. A poll read with the wrong OrgId gets back
        /// whatever rows pPollMemberGet returns for that pair.
        /// </summary>
        public async Task<List<Poll>> GetPollMemberList(Poll SetupObject)
        {
            var Result = new List<Poll>();
            const string _WikiCategoryGet = "sCommunication.pPollMemberGet";
            dynamic Poll = null;
            try
            {

                Poll = await clConnObj.ExecuteSQLAsync<Poll>(_WikiCategoryGet, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rPollId", SqlDbType.BigInt, SetupObject.PollId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString())


                  );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return Result = ((IEnumerable<Poll>)Poll).ToList();
        }

        /// <summary>
        /// Passes PollId and CreatedUserId to pPollUserGet, the same pair of keys GetPollList uses,
        /// without the org or source type filters.
        /// </summary>
        public async Task<List<Poll>> GetPollUserList(Poll SetupObject)
        {
            var Result = new List<Poll>();
            const string _WikiCategoryGet = "sCommunication.pPollUserGet";
            dynamic Poll = null;
            try
            {

                Poll = await clConnObj.ExecuteSQLAsync<Poll>(_WikiCategoryGet, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rPollId", SqlDbType.BigInt, SetupObject.PollId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SetupObject.CreatedUserId.ToString())

                  );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            // The conversion to a list happens after the try block, so a failure here reaches the
            // caller without a log entry.
            return Result = ((IEnumerable<Poll>)Poll).ToList();
        }
        #endregion
    }
}
