/*
 * Wraps the [sPrivacy] stored procedures behind privacy requests, notices and consents. Write
 * methods send a record's fields and return the procedure's scalar as an int, and read methods
 * return the DataSet as the call produces it. No method rethrows: every exception is logged
 * through Serilog, and the caller gets 0 or the empty DataSet created before the call, so a
 * failure looks like a zero or empty result. A null write argument skips the database and also
 * returns 0. The session profile supplies the filters for one list method.
 */
using Microsoft.Extensions.Options;
using System.Data;
using LordeFen.Core;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Common;
using System;
using System.Threading.Tasks;
using SessionHelper = LordeFen.SessionHelper;
using Microsoft.Data.SqlClient;
using Serilog;

namespace LordeFen.Infrastructure.Business.Administration.PrivacyCenter
{
    public class PrivacyRequestManagementDA
    {
        #region Common
        /// <summary>
        /// Set once by the constructor; no other member assigns it.
        /// </summary>
        IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Returns a new clConn on every read, so each GetSqlParam call and the execution call
        /// below each create their own instance.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(_strConnectionString);
            }
        }
        public PrivacyRequestManagementDA(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;

        }
        #endregion
        #region Stored Procedure
        /// <summary>
        /// These constants are schema-qualified procedure names, passed as command text with
        /// CommandType.StoredProcedure.
        /// </summary>
        private const string _pAddOrUpdatePrivacyRequestManagement = "[sPrivacy].[pAddOrUpdatePrivacyRequestManagement]";
        private const string _pAddPrivacyRequestManagementLog = "[sPrivacy].[pAddPrivacyRequestManagementLog]";
        private const string _pListPrivacyRequest = "[sPrivacy].[pListPrivacyRequest]";
        private const string _pAddOrUpdatePrivacyConsent = "[sPrivacy].[pAddOrUpdatePrivacyConsent]";
        private const string _pAddOrUpdatePrivacyNotice = "[sPrivacy].[pAddOrUpdatePrivacyNotice]";
        private const string _pListPrivacyNotice = "[sPrivacy].[pListPrivacyNotice]";
        private const string _pListPrivacyConsent = "[sPrivacy].[pListPrivacyConsent]";
        private const string _pGetPrivacyNotice = "[sPrivacy].[pGetPrivacyNotice]";
        private const string _pGetPrivacyConsent = "[sPrivacy].[pGetPrivacyConsent]";
        private const string _pGetPrivacyRequestDetail = "[sPrivacy].[pGetPrivacyRequestDetail]";
        private const string _pAddUserPrivacyConsent = "[sPrivacy].[pAddUserPrivacyConsent]";
        private const string _pAddUserPrivacyConsentLog = "[sPrivacy].[pAddUserPrivacyConsentLog]";
        private const string _pListUserPrivacyConsentConfirmation = "[sPrivacy].[pListUserPrivacyConsentConfirmation]";
        /// <summary>
        /// Holds the same procedure name as the constant above it.
        /// </summary>
        private const string _pGetConsentFormLogDetail = "[sPrivacy].[pListUserPrivacyConsentConfirmation]";
        #endregion

        #region Method
        /// <summary>
        /// Returns the procedure's scalar as an int. A result of 0 can mean a null argument, a
        /// failure or a scalar of 0, and this method cannot tell these cases apart.
        /// </summary>
        public async Task<int> AddOrUpdatePrivacyRequestManagement(PrivacyRequestManagement pRM)
        {
            int Result = 0;
            string strResult = "";

            try
            {
                if (pRM != null)
                {
                    // Every value goes as its ToString text with the SqlDbType shown; the
                    // RequestStatus property is sent under the name @rRequestStatusId.
                    strResult = await clConnObj.ExecuteSQLScalarAsync(_pAddOrUpdatePrivacyRequestManagement, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, pRM.Id.ToString()),
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, pRM.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rRequestType", SqlDbType.TinyInt, pRM.RequestType.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, pRM.ParticipantSourceId.ToString()),
                         clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.SmallInt, pRM.ParticipantSourceTypeId.ToString()),
                         clConnObj.GetSqlParam("@rRequestDescription", SqlDbType.NVarChar, pRM.RequestDescription),
                         clConnObj.GetSqlParam("@rResponseRemark", SqlDbType.NVarChar, pRM.ResponseRemark),
                         clConnObj.GetSqlParam("@rRequestStatusId", SqlDbType.TinyInt, pRM.RequestStatus.ToString()),
                         clConnObj.GetSqlParam("@rDataRequestTypeId", SqlDbType.TinyInt, pRM.DataRequestTypeId.ToString()),
                         clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, pRM.UserId.ToString()));
                    // A null scalar converts to 0. Text that is not a valid Int32 throws
                    // FormatException or OverflowException, which is caught below and leaves
                    // Result at 0.
                    Result = Convert.ToInt32(strResult);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Appends a log entry for a privacy request and returns the scalar as an int, with the
        /// same rule of 0 on null input or failure.
        /// </summary>
        public async Task<int> AddPrivacyRequestManagementLog(PrivacyRequestManagementLog pRM)
        {
            int Result = 0;
            string strResult = "";

            try
            {
                if (pRM != null)
                {
                    strResult = await clConnObj.ExecuteSQLScalarAsync(_pAddPrivacyRequestManagementLog, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, pRM.Id.ToString()),
                         clConnObj.GetSqlParam("@rPrivacyRequestId", SqlDbType.SmallInt, pRM.PrivacyRequestId.ToString()),
                        clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, pRM.Remark.ToString()),
                        clConnObj.GetSqlParam("@rRequestStatusId", SqlDbType.BigInt, pRM.RequestStatusId.ToString()),
                         clConnObj.GetSqlParam("@rUserTypeId", SqlDbType.SmallInt, pRM.UserTypeId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, pRM.UserId.ToString()));
                    Result = Convert.ToInt32(strResult);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Passes each search field as text to the list procedure and returns its DataSet. A null
        /// search object throws at the first property read and yields the empty DataSet.
        /// </summary>
        public async Task<DataSet> ListPrivacyRequest(PrivacyRequestSearch privacyRequestSearch)
        {
            DataSet dataset = new DataSet();

            try
            {
                dataset = await clConnObj.getDataSetAsync(_pListPrivacyRequest, CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rRequestId", SqlDbType.NVarChar, privacyRequestSearch.RequestId.ToString()),
                        clConnObj.GetSqlParam("@rUserTypeId", SqlDbType.BigInt, privacyRequestSearch.UserTypeId.ToString()),
                        clConnObj.GetSqlParam("@rPrivacyRequestType", SqlDbType.SmallInt, privacyRequestSearch.PrivacyRequestType.ToString()),
                        clConnObj.GetSqlParam("@rRequestStatusId", SqlDbType.BigInt, privacyRequestSearch.RequestStatusId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, privacyRequestSearch.ParticipantSourceId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.BigInt, privacyRequestSearch.ParticipantSourceTypeId.ToString()));
            }
            catch (Exception ex)
            {
                // Logged only; the DataSet returned is the empty one created at the start.
                Log.Error(ex, ex.Message);
            }
            return dataset;
        }
        /// <summary>
        /// Follows the same pattern as the request save: send the consent fields, convert the
        /// scalar, and return 0 on null input or an exception. ConsentDetail and ConsentVersion are
        /// read with ToString, so a null in either is caught and returns 0.
        /// </summary>
        public async Task<int> AddOrUpdatePrivacyConsent(PrivacyConsent privacyConsent)
        {
            int Result = 0;
            string strResult = "";

            try
            {
                if (privacyConsent != null)
                {
                    strResult = await clConnObj.ExecuteSQLScalarAsync(_pAddOrUpdatePrivacyConsent, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, privacyConsent.Id.ToString()),
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, privacyConsent.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rConsentTypeId", SqlDbType.TinyInt, privacyConsent.ConsentTypeId.ToString()),
                        clConnObj.GetSqlParam("@rConsentDetail", SqlDbType.NVarChar, privacyConsent.ConsentDetail.ToString()),
                         clConnObj.GetSqlParam("@rConsentVersion", SqlDbType.NVarChar, privacyConsent.ConsentVersion.ToString()),
                         clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, privacyConsent.IsObsolete.ToString()),
                         clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, privacyConsent.UserId.ToString()));
                    Result = Convert.ToInt32(strResult);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        /// <summary>
        /// Saves a notice. Title and Detail are read with ToString, so a null in either ends in the
        /// catch with 0.
        /// </summary>
        public async Task<int> AddOrUpdatePrivacyNotice(PrivacyNotice privacyNotice)
        {
            int Result = 0;
            string strResult = "";

            try
            {
                if (privacyNotice != null)
                {
                    strResult = await clConnObj.ExecuteSQLScalarAsync(_pAddOrUpdatePrivacyNotice, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, privacyNotice.Id.ToString()),
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, privacyNotice.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, privacyNotice.Title.ToString()),
                        clConnObj.GetSqlParam("@rVersion", SqlDbType.Decimal, privacyNotice.Version.ToString()),
                         clConnObj.GetSqlParam("@rDetail", SqlDbType.NVarChar, privacyNotice.Detail.ToString()),
                         clConnObj.GetSqlParam("@rEffectiveDate", SqlDbType.Date, privacyNotice.EffectiveDate.HasValue && privacyNotice.EffectiveDate.Value.ToString("yyyy/MM/dd") != "1900/01/01" ? privacyNotice.EffectiveDate.Value.ToString("yyyy/MM/dd"): System.DBNull.Value.ToString()),
                         clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, privacyNotice.UserId.ToString()));
                    Result = Convert.ToInt32(strResult);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Returns the procedure's DataSet for the given user type and organisation, or the empty
        /// DataSet on failure.
        /// </summary>
        public async Task<DataSet> ListPrivacyNotice(short UserTypeId, short OrgId)
        {
            DataSet dataset = new DataSet();

            try
            {
                dataset = await clConnObj.getDataSetAsync(_pListPrivacyNotice, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rUserTypeId", SqlDbType.TinyInt, UserTypeId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return dataset;
        }
        /// <summary>
        /// Consent counterpart of ListPrivacyNotice, with the same parameters and the same failure
        /// behaviour.
        /// </summary>
        public async Task<DataSet> ListPrivacyConsent(short UserTypeId, short OrgId)
        {
            DataSet dataset = new DataSet();

            try
            {
                dataset = await clConnObj.getDataSetAsync(_pListPrivacyConsent, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rUserTypeId", SqlDbType.TinyInt, UserTypeId.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return dataset;
        }
        /// <summary>
        /// Fetches one notice by Id within OrgId. Callers get the DataSet as returned and must
        /// check its tables and rows themselves; on failure it is the empty DataSet.
        /// </summary>
        public async Task<DataSet> GetPrivacyNotice(int Id, short OrgId)
        {
            DataSet dataset = new DataSet();

            try
            {
                dataset = await clConnObj.getDataSetAsync(_pGetPrivacyNotice, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return dataset;
        }

        /// <summary>
        /// Same shape as GetPrivacyNotice, for one consent record.
        /// </summary>
        public async Task<DataSet> GetPrivacyConsent(int Id, short OrgId)
        {
            DataSet dataset = new DataSet();

            try
            {
                dataset = await clConnObj.getDataSetAsync(_pGetPrivacyConsent, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return dataset;
        }

        /// <summary>
        /// Same shape as GetPrivacyNotice, returning the detail DataSet of one privacy request.
        /// </summary>
        public async Task<DataSet> GetPrivacyRequestDetail(int Id, short OrgId)
        {
            DataSet dataset = new DataSet();

            try
            {
                dataset = await clConnObj.getDataSetAsync(_pGetPrivacyRequestDetail, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return dataset;
        }

        /// <summary>
        /// Calls the user-consent-confirmation list procedure with the caller's organisation and
        /// participant rather than the session's. SourceTypeId and OrgId are ints sent as SmallInt
        /// text.
        /// </summary>
        public async Task<DataSet> GetConsentFormLogDetail(int OrgId,int SourceTypeId,long SourceId)
        {
            DataSet dataset = new DataSet();

            try
            {
                dataset = await clConnObj.getDataSetAsync(_pListUserPrivacyConsentConfirmation, CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, SourceId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.SmallInt, SourceTypeId.ToString())
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return dataset;
        }

        /// <summary>
        /// Records a user's consent for a participant within an organisation. Only the four
        /// identifiers are sent, and the result follows the rule of 0 on null input or failure.
        /// </summary>
        public async Task<int> AddUserPrivacyConsent(UserPrivacyConsent userPrivacyConsent)
        {
            int Result = 0;
            string strResult = "";

            try
            {
                if (userPrivacyConsent != null)
                {
                    strResult = await clConnObj.ExecuteSQLScalarAsync(_pAddUserPrivacyConsent, CommandType.StoredProcedure,
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, userPrivacyConsent.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.SmallInt, userPrivacyConsent.ParticipantSourceTypeId.ToString()),
                         clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, userPrivacyConsent.ParticipantSourceId.ToString()),
                         clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userPrivacyConsent.UserId.ToString()));
                    Result = Convert.ToInt32(strResult);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        /// <summary>
        /// Takes the same four fields as AddUserPrivacyConsent and sends them to the log procedure,
        /// with the same result rule.
        /// </summary>
        public async Task<int> AddUserPrivacyConsentLog(UserPrivacyConsentLog userPrivacyConsentLog)
        {
            int Result = 0;
            string strResult = "";

            try
            {
                if (userPrivacyConsentLog != null)
                {
                    strResult = await clConnObj.ExecuteSQLScalarAsync(_pAddUserPrivacyConsentLog, CommandType.StoredProcedure,
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, userPrivacyConsentLog.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.SmallInt, userPrivacyConsentLog.ParticipantSourceTypeId.ToString()),
                         clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, userPrivacyConsentLog.ParticipantSourceId.ToString()),
                         clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userPrivacyConsentLog.UserId.ToString()));
                    Result = Convert.ToInt32(strResult);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Takes no arguments: the participant type, participant id and organisation all come from
        /// SessionHelper's current user profile, so it needs a live session. A missing profile
        /// throws inside the try and yields the empty DataSet.
        /// </summary>
        public async Task<DataSet> ListUserPrivacyConsentConfirmation()
        {
            DataSet dataset = new DataSet();

            try
            {
                dataset = await clConnObj.getDataSetAsync(_pListUserPrivacyConsentConfirmation, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.TinyInt, SessionHelper.SecuritySession.UserProfile.UserSourceTypeId.ToString()),
                     clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dataset;
        }

        #endregion
    }
}
