/*
 * Data access for wellness consultations: most calls build stored-procedure parameters and send
 * them through a fresh clConn, returning data sets, typed lists or parsed scalars. Saving takes
 * two calls in order: first the consultation row, whose returned id is written back into the
 * details, then the screen's key-value sections as JSON against that id. Several calls take the
 * organisation, store location or user from the signed-in profile in SecuritySession, using 0 when
 * there is no profile. The employee-code look-up is handed to a separate OPDQuickDB built from the
 * same settings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    /// <summary>
    /// The wellness consultation: the wellness sibling of the (mobile) OPD quick entry, whose vitals
    /// look-ups, drop-downs, test and prescription lists, session assignment and history it shares;
    /// the consultation itself, its documents and its lists go through the [sWellness] procedures.
    /// </summary>
    public class WellnessConsultationDB : MobOPDQuickDB
    {
        /// <summary>
        /// Copies of the injected settings, kept so this class can build its own clConn and the
        /// OPDQuickDB that it hands employee look-ups to.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> options;
        private readonly IConfiguration configuration;

        /// <summary>
        /// The same three settings also go to the MobOPDQuickDB base.
        /// </summary>
        public WellnessConsultationDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _options, IConfiguration _configuration)
            : base(_strConnectionString, _options, _configuration)
        {
            strConnectionString = _strConnectionString;
            options = _options;
            configuration = _configuration;
        }

        /// <summary>
        /// Builds a new clConn on each access; nothing is cached between calls.
        /// </summary>
        private clConn Conn => new clConn(strConnectionString);

        /// <summary>
        /// Wraps Conn.GetSqlParam so callers can pass typed values instead of strings. Each call
        /// reads Conn, so each parameter builds its own clConn.
        /// </summary>
        private SqlParameter P(string name, SqlDbType type, object value) => Conn.GetSqlParam(name, type, value);

        /// <summary>
        /// The organisation of the signed-in profile, or 0 when no profile is set; several calls
        /// below use it as a fallback or as their fixed organisation.
        /// </summary>
        private static int SessionOrgId => SecuritySession.UserProfile?.OrgId ?? 0;

        /// <summary>
        /// The employee's dependents and details for the code typed, as the OPD quick entry loads them.
        /// </summary>
        public Task<List<Tuple<string, object>>> EmployeeCodeChanged(OPDQuick oPDQuick)
        {
            // Nothing is shared with this instance: a new OPDQuickDB gets the same three settings
            // and does the whole look-up.
            return new OPDQuickDB(strConnectionString, options, configuration).EmployeeCodeChanged(oPDQuick);
        }

        /// <summary>
        /// The consultation screen's drop-downs (wellness doctors, systems, clinics ...), one table each.
        /// </summary>
        public Task<DataSet> LoadDropDownLists(OPDQuick oPDQuick)
        {
            // A positive OrgId or StoreLocationId on the entry wins; otherwise the profile's value
            // is used, then 0. For example, with OrgId 0 and a profile org of 3, @rOrgId is 3. The
            // location always comes from the profile.
            return Conn.getDataSetAsync("[sWellness].[pWellnessConsultationDropDownGet]", CommandType.StoredProcedure,
                P("@rOrgId", SqlDbType.Int, oPDQuick.OrgId > 0 ? oPDQuick.OrgId : SessionOrgId),
                P("@rStoreLocationId", SqlDbType.Int, oPDQuick.StoreLocationId > 0 ? oPDQuick.StoreLocationId : SecuritySession.UserProfile?.StoreLocationId ?? 0),
                P("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile?.LocationId ?? 0));
        }

        /// <summary>
        /// A synchronous read of the template's data set; the organisation falls back to the
        /// profile's when the template's is not positive.
        /// </summary>
        public DataSet BindDataEntryTemplateFromConsultation(DataEntryTemplate template)
        {
            return Conn.getDataSet("[sWellness].[pDataEntryTemplateFromConsultationGet]",
                P("@rId", SqlDbType.Int, template.Id), P("@rMainTypeId", SqlDbType.Int, template.MainTypeId),
                P("@rExaminationTypeId", SqlDbType.Int, template.ExaminationTypeId), P("@rOrgId", SqlDbType.Int, template.OrgId > 0 ? template.OrgId : SessionOrgId));
        }

        public Task<DataSet> SaveRemarkConsultation(long id, string remark, short typeId)
        {
            // The user recorded with the remark is the signed-in one, or 0 when there is no
            // profile.
            return Conn.getDataSetAsync("[sWellness].[pWellnessConsultationRemarkSave]", CommandType.StoredProcedure,
                P("@rId", SqlDbType.BigInt, id), P("@rRemark", SqlDbType.NVarChar, remark), P("@rTypeId", SqlDbType.SmallInt, typeId),
                P("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile?.UserId ?? 0));
        }

        public Task<DataSet> GetAdditionalFieldConsultation(int sourceTypeId, int examinationTypeId, long sourceId, int visitPurposeId)
        {
            // Unlike the drop-downs, the organisation here is always the profile's and cannot be
            // passed in.
            return Conn.getDataSetAsync("[sWellness].[pAdditionalFieldConsultationGet]", CommandType.StoredProcedure,
                P("@rSourceTypeId", SqlDbType.Int, sourceTypeId), P("@rExaminationTypeId", SqlDbType.Int, examinationTypeId),
                P("@rSourceId", SqlDbType.BigInt, sourceId), P("@rVisitPurposeId", SqlDbType.Int, visitPurposeId), P("@rOrgId", SqlDbType.Int, SessionOrgId));
        }

        /// <summary>
        /// Saves the consultation, then its sections (the key-value pairs of the screen, as JSON). Answers
        /// status 1 and the saved consultation; 0 when the consultation is not saved; -1 (with the new id)
        /// when its sections are not, so that the caller drops the half-made consultation.
        /// </summary>
        public async Task<Tuple<CommonDataOut, ConsultationDetails>> SaveBtnClicked(Dictionary<string, object> keyValuePairs, ConsultationDetails details)
        {
            // An existing consultation (Id above 0) is saved under its UpdatedUserId and a new one
            // under its CreatedUserId; both procedures below receive this user.
            long userId = details.Id > 0 ? details.UpdatedUserId : details.CreatedUserId;
            // An unset ConsultationDate (the DateTime default) is replaced by the server's local
            // now. The scalar reply is the consultation id as text.
            string id = await Conn.ExecuteSQLScalarAsync("[sWellness].[pWellnessConsultationAddOrUpdate]", CommandType.StoredProcedure,
                P("@rId", SqlDbType.BigInt, details.Id), P("@rOrgId", SqlDbType.SmallInt, details.OrgId),
                P("@rParticipantSourceTypeId", SqlDbType.Int, details.ParticipantSourceTypeId), P("@rParticipantSourceId", SqlDbType.BigInt, details.ParticipantSourceId),
                P("@rSetupId", SqlDbType.Int, details.SetupId), P("@rMainTypeId", SqlDbType.Int, details.MainTypeId),
                P("@rConsultationDate", SqlDbType.DateTime, details.ConsultationDate == default ? DateTime.Now : details.ConsultationDate),
                P("@rDoctorFlag", SqlDbType.Int, details.DoctorFlag), P("@rDoctorEmployeeId", SqlDbType.BigInt, details.DoctorEmployeeId),
                P("@rStatusId", SqlDbType.Int, details.StatusId), P("@rStoreLocationId", SqlDbType.Int, details.StoreLocationId),
                P("@rSourceTypeId", SqlDbType.Int, details.SourceTypeId), P("@rCauseId", SqlDbType.Int, details.CauseId),
                P("@rWellnessAppointmentId", SqlDbType.BigInt, details.WellnessAppointmentId), P("@rReferredToOHCDoctorId", SqlDbType.BigInt, details.ReferredToOHCDoctorId),
                P("@rOPDId", SqlDbType.BigInt, details.OPDId), P("@rConsultationNotes", SqlDbType.NVarChar, details.ConsultationNotes),
                P("@rConsultationRemarks", SqlDbType.NVarChar, details.ConsultationRemarks), P("@rConsultationTime", SqlDbType.VarChar, details.ConsultationTime),
                P("@rConsultationOutTime", SqlDbType.VarChar, details.ConsultationOutTime), P("@rOtherName", SqlDbType.NVarChar, details.OtherName),
                P("@rOtherAge", SqlDbType.Int, details.OtherAge), P("@rOtherMonth", SqlDbType.Int, details.OtherMonth),
                P("@rOtherGenderId", SqlDbType.Int, details.OtherGenderId), P("@rEmailAddress", SqlDbType.NVarChar, details.EmailAddress),
                P("@rMobileNumber", SqlDbType.NVarChar, details.MobileNumber),
                P("@rUserId", SqlDbType.BigInt, userId));
            // A null or non-numeric reply, or an id of 0 or less, stops here with status 0.
            // details.Id stays as it came in and the sections are not saved.
            if (!long.TryParse(id, out long consultationId) || consultationId <= 0)
                return Tuple.Create(new CommonDataOut { StatusCode = 0, StatusMessage = "Couldn't save the consultation" }, details);
            // The new id is written back before the sections are saved, so even the -1 reply
            // carries it. For example, a new entry with Id 0 and a reply of "57" leaves both Id
            // and CurrentId at 57.
            details.Id = consultationId;
            details.CurrentId = consultationId;
            // The whole dictionary goes as one JSON object; a null dictionary is sent as "{}".
            string saved = await Conn.ExecuteSQLScalarAsync("[sWellness].[pWellnessConsultationDetailSave]", CommandType.StoredProcedure,
                P("@rConsultationId", SqlDbType.BigInt, consultationId), P("@rJson", SqlDbType.NVarChar, JsonConvert.SerializeObject(keyValuePairs ?? new Dictionary<string, object>())),
                P("@rOrgId", SqlDbType.SmallInt, details.OrgId), P("@rUserId", SqlDbType.BigInt, userId));
            // Any count of 0 or more counts as saved, so "0" succeeds; a negative or unparseable
            // reply gives status -1.
            if (!long.TryParse(saved, out long savedCount) || savedCount < 0)
                return Tuple.Create(new CommonDataOut { StatusCode = -1, StatusMessage = "Couldn't save the consultation details" }, details);
            // Data holds the details, including the new id, as JSON passed through
            // Common.EncryptAPIData_unicode; the same object also comes back plain as the second
            // item.
            return Tuple.Create(new CommonDataOut { StatusCode = 1, StatusMessage = "Saved successfully", Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(details)) }, details);
        }

        public async Task<long> WellnessConsultationRemove(long consultationId)
        {
            // The removal runs under the signed-in user, or 0 when there is no profile.
            string result = await Conn.ExecuteSQLScalarAsync("[sWellness].[pWellnessConsultationRemove]", CommandType.StoredProcedure,
                P("@rId", SqlDbType.BigInt, consultationId), P("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile?.UserId ?? 0));
            // The parsed reply is returned as is; an empty or non-numeric reply becomes 0.
            return long.TryParse(result, out long removed) ? removed : 0;
        }

        /// <summary>
        /// Drops one document of a consultation; answers (1, message) when dropped.
        /// </summary>
        public async Task<Tuple<int, string>> WellnessConsultationDocumentDelete(int id, long consultationId)
        {
            string result = await Conn.ExecuteSQLScalarAsync("[sWellness].[pWellnessConsultationDocumentDelete]", CommandType.StoredProcedure,
                P("@rId", SqlDbType.Int, id), P("@rConsultationId", SqlDbType.BigInt, consultationId));
            // Any positive reply means the document was dropped; 0, a negative number or a
            // non-numeric reply gives (0, message).
            return int.TryParse(result, out int deleted) && deleted > 0 ? Tuple.Create(1, "Document deleted successfully") : Tuple.Create(0, "Couldn't delete the document");
        }

        public Task<int> WellnessConsultationDocumentAllDelete(long consultationId)
        {
            // Returns the int from ExecuteDMLSQLAsync unchanged; unlike the consultation removal,
            // no user is passed.
            return Conn.ExecuteDMLSQLAsync("[sWellness].[pWellnessConsultationDocumentAllDelete]", CommandType.StoredProcedure, P("@rConsultationId", SqlDbType.BigInt, consultationId));
        }

        public Task<DataSet> GetWellnessConsultationDocuments(long consultationId, int orgId)
        {
            // The organisation is taken from the caller here, with no fallback to the profile.
            return Conn.getDataSetAsync("[sWellness].[pWellnessConsultationDocumentGet]", CommandType.StoredProcedure,
                P("@rConsultationId", SqlDbType.BigInt, consultationId), P("@rOrgId", SqlDbType.Int, orgId));
        }

        /// <summary>
        /// The consultation of the entry (its Id) with its sections, as ("GetConsultationDetail", DataSet).
        /// </summary>
        public async Task<List<Tuple<string, object>>> GetConsultationDetail(OPDQuick oPDQuick)
        {
            // Only the entry's Id is used. The data set is wrapped under the key
            // "GetConsultationDetail", in the same list shape that EmployeeCodeChanged returns.
            DataSet ds = await GetConsultationDetailsById(oPDQuick.Id);
            return new List<Tuple<string, object>> { new Tuple<string, object>("GetConsultationDetail", ds) };
        }

        public Task<DataSet> GetConsultationDetailsById(long consultationId)
        {
            // The organisation sent is always the profile's, or 0 when there is no profile.
            return Conn.getDataSetAsync("[sWellness].[pWellnessConsultationGetById]", CommandType.StoredProcedure,
                P("@rId", SqlDbType.BigInt, consultationId), P("@rOrgId", SqlDbType.Int, SessionOrgId));
        }

        /// <summary>
        /// The consultation with the ids of the one before and after it (type "Next" or "Previous") in the setup and store location.
        /// </summary>
        public async Task<ConsultationDetails> GetConsultationWiseNextPrevious(int orgId, long consultationId, string type, int setupId, int storeLocationId)
        {
            // type is passed through as given; when the procedure returns no row, the result is
            // null.
            return (await Conn.ExecuteSQLAsync<ConsultationDetails>("[sWellness].[pWellnessConsultationNextPreviousGet]", CommandType.StoredProcedure,
                P("@rOrgId", SqlDbType.Int, orgId), P("@rId", SqlDbType.BigInt, consultationId), P("@rType", SqlDbType.VarChar, type),
                P("@rSetupId", SqlDbType.Int, setupId), P("@rStoreLocationId", SqlDbType.Int, storeLocationId))).FirstOrDefault();
        }

        public async Task<List<ViewWellnessConsultation>> WellnessConsultationList(WellnessConsultationSearch search)
        {
            // A FromDate or ToDate left at its default is sent as null instead of the minimum
            // date. Paging, sort column and sort order go through untouched.
            return (await Conn.ExecuteSQLAsync<ViewWellnessConsultation>("[sWellness].[pWellnessConsultationListGet]", CommandType.StoredProcedure,
                P("@rOrgId", SqlDbType.Int, search.OrgId), P("@rSetupId", SqlDbType.Int, search.SetupId),
                P("@rParticipantSourceTypeId", SqlDbType.Int, search.ParticipantSourceTypeId), P("@rParticipantCode", SqlDbType.NVarChar, search.ParticipantCode),
                P("@rParticipantName", SqlDbType.NVarChar, search.ParticipantName), P("@rDoctorId", SqlDbType.BigInt, search.DoctorId),
                P("@rStatusId", SqlDbType.Int, search.StatusId), P("@rStoreLocationId", SqlDbType.Int, search.StoreLocationId),
                P("@rFromDate", SqlDbType.Date, search.FromDate == default ? null : search.FromDate),
                P("@rToDate", SqlDbType.Date, search.ToDate == default ? null : search.ToDate),
                P("@rCauseId", SqlDbType.Int, search.CauseId), P("@rEmployeeTypeId", SqlDbType.Int, search.EmployeeTypeId),
                P("@rConsultationNumber", SqlDbType.NVarChar, search.ConsultationNumber), P("@rEmployeeId", SqlDbType.BigInt, search.EmployeeId),
                P("@rProgramId", SqlDbType.Int, search.ProgramId), P("@rPageNumber", SqlDbType.Int, search.PageNumber),
                P("@rPageSize", SqlDbType.Int, search.PageSize), P("@rSortColumnName", SqlDbType.VarChar, search.SortColumnName),
                P("@rIsAscendingOrder", SqlDbType.Bit, search.IsAscendingOrder), P("@rGlobalSearch", SqlDbType.NVarChar, search.GlobalSearch))).ToList();
        }

        /// <summary>
        /// The consultations referred to the participant's OHC doctor.
        /// </summary>
        public Task<DataSet> ReferredConsultationSearch(Examination examination) => ReferredSearch("[sWellness].[pReferredConsultationSearch]", examination);

        /// <summary>
        /// The OPD visits referred to wellness for the participant.
        /// </summary>
        public Task<DataSet> ReferredOpdSearch(Examination examination) => ReferredSearch("[sWellness].[pReferredOpdSearch]", examination);

        /// <summary>
        /// Both referral searches share these five parameters and differ only in the procedure. The
        /// organisation falls back to the profile's when it is not positive; the store location has
        /// no fallback.
        /// </summary>
        private Task<DataSet> ReferredSearch(string procedure, Examination examination)
        {
            return Conn.getDataSetAsync(procedure, CommandType.StoredProcedure,
                P("@rId", SqlDbType.BigInt, examination.Id), P("@rParticipantSourceId", SqlDbType.BigInt, examination.ParticipantSourceId),
                P("@rDoctorEmployeeId", SqlDbType.BigInt, examination.DoctorEmployeeId),
                P("@rOrgId", SqlDbType.Int, examination.OrgId > 0 ? examination.OrgId : SessionOrgId),
                P("@rStoreLocationId", SqlDbType.Int, examination.StoreLocationId));
        }
    }
}
