/*
 * Manages wellness program records in ProgramMasterDA: the program itself, its locations, coaches,
 * parameters and documents, plus dropdown lists for indicators, doctors and assigned surveys. Each
 * call goes to a stored procedure named by a constant in this part, with organisation and user ids
 * mostly taken from SecuritySession.UserProfile. Writes go through Scalar, list lookups through
 * Items, and document reads through ProgramDocuments; all three catch any exception, log it with
 * Serilog and return a fallback (-101 for Scalar, an empty list for the others), so callers see
 * failures only through those values. Lists of locations, coaches and parameters are each sent as
 * one JSON string.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Wellness
{
    public partial class ProgramMasterDA
    {
        /// <summary>
        /// Stored procedure names for every database call in this part.
        /// </summary>
        private const string _pListProgramMaster = "[sWellness].[pListProgramMaster]";
        private const string _pAddOrUpdateProgramMaster = "[sWellness].[pAddOrUpdateProgramMaster]";
        private const string _pAddOrUpdateProgramLocation = "[sWellness].[pAddOrUpdateProgramLocation]";
        private const string _pAddOrUpdateProgramCoach = "[sWellness].[pAddOrUpdateProgramCoach]";
        private const string _pAddOrUpdateProgramParameter = "[sWellness].[pAddOrUpdateProgramParameter]";
        private const string _pDeleteProgramParameter = "[sWellness].[pDeleteProgramParameter]";
        private const string _pDeleteProgramMaster = "[sWellness].[pDeleteProgramMaster]";
        private const string _pIsProgramMasterUsed = "[sWellness].[pIsProgramMasterUsed]";
        private const string _pListMHICategoryIndicator = "[sWellness].[pListMHICategoryIndicator]";
        private const string _pListDoctorBasedOnLocation = "[sWellness].[pListDoctorBasedOnLocation]";
        private const string _pListAssignedSurveyForWellness = "[sWellness].[pListAssignedSurveyForWellness]";
        private const string _pAddOrUpdateProgramDocument = "[sWellness].[pAddOrUpdateProgramDocument]";
        private const string _pListProgramDocument = "[sWellness].[pListProgramDocument]";
        private const string _pDeleteProgramDocument = "[sWellness].[pDeleteProgramDocument]";

        /// <summary>
        /// Filters by the session organisation plus the title and date range of the given program;
        /// a failure is logged and gives an empty list rather than an exception.
        /// </summary>
        public async Task<List<ProgramMaster>> GetProgramMasterList(ProgramMaster programMaster)
        {
            List<ProgramMaster> programMasters = new List<ProgramMaster>();
            try
            {
                // Dates are sent as yyyy-MM-dd text, so any time of day is dropped, and a null
                // date passes null.
                programMasters = (await clConnObj.ExecuteSQLAsync<ProgramMaster>(_pListProgramMaster, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, programMaster.Title),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, programMaster.FromDate?.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, programMaster.ToDate?.ToString("yyyy-MM-dd")))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return programMasters;
        }

        /// <summary>
        /// Sends the whole program record with the session's organisation and user;
        /// RegisterUptoDatetime keeps hours and minutes while the other dates keep only the day.
        /// The reply is the procedure's scalar as an int, or -101 when the call or conversion
        /// throws.
        /// </summary>
        public async Task<int> AddOrUpdatePrograms(ProgramMaster programMaster)
        {
            return await Scalar(_pAddOrUpdateProgramMaster,
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, programMaster.Id.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, programMaster.Title),
                clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, programMaster.Description),
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, programMaster.FromDate?.ToString("yyyy-MM-dd")),
                clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, programMaster.ToDate?.ToString("yyyy-MM-dd")),
                clConnObj.GetSqlParam("@rFromTime", SqlDbType.Time, programMaster.FromTime.ToString()),
                clConnObj.GetSqlParam("@rToTime", SqlDbType.Time, programMaster.ToTime.ToString()),
                clConnObj.GetSqlParam("@rProgramCategoryId", SqlDbType.SmallInt, programMaster.ProgramCategoryId.ToString()),
                clConnObj.GetSqlParam("@rMHIIndicatorId", SqlDbType.Int, programMaster.MHIIndicatorId.ToString()),
                clConnObj.GetSqlParam("@rIsSurveyRequired", SqlDbType.Bit, programMaster.IsSurveyRequired.ToString()),
                clConnObj.GetSqlParam("@rAssignSurveyId", SqlDbType.Int, programMaster.AssignSurveyId.ToString()),
                clConnObj.GetSqlParam("@rProgramTypeId", SqlDbType.Int, programMaster.ProgramTypeId.ToString()),
                clConnObj.GetSqlParam("@rProgramSubTypeId", SqlDbType.Int, programMaster.ProgramSubTypeId.ToString()),
                clConnObj.GetSqlParam("@rIsRegistrationRequired", SqlDbType.Bit, programMaster.IsRegistrationRequired.ToString()),
                clConnObj.GetSqlParam("@rRegisterUptoDatetime", SqlDbType.DateTime, programMaster.RegisterUptoDatetime?.ToString("yyyy-MM-dd HH:mm")),
                clConnObj.GetSqlParam("@rModeId", SqlDbType.SmallInt, programMaster.ModeId.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, programMaster.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
        }

        /// <summary>
        /// All locations go in one call as a JSON array in an NVarChar parameter, serialised with
        /// Newtonsoft's default settings, so property names reach the procedure as declared on
        /// ProgramLocation.
        /// </summary>
        public async Task<int> AddOrUpdateProgramLocations(List<ProgramLocation> programLocations)
        {
            return await Scalar(_pAddOrUpdateProgramLocation,
                clConnObj.GetSqlParam("@rProgramLocations", SqlDbType.NVarChar, JsonConvert.SerializeObject(programLocations)),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
        }

        /// <summary>
        /// Same JSON pattern as AddOrUpdateProgramLocations, for coaches.
        /// </summary>
        public async Task<int> AddOrUpdateProgramCoach(List<ProgramCoach> programCoaches)
        {
            return await Scalar(_pAddOrUpdateProgramCoach,
                clConnObj.GetSqlParam("@rProgramCoaches", SqlDbType.NVarChar, JsonConvert.SerializeObject(programCoaches)),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
        }

        /// <summary>
        /// Ids are nullable here: a null ProgramId, OrgId or CreatedUserId passes null as the
        /// value, and the organisation and creator come from the entry rather than the session.
        /// </summary>
        public async Task<int> AddORUpdateProgramParameters(ProgramParameterEntry programParameterEntry)
        {
            return await Scalar(_pAddOrUpdateProgramParameter,
                clConnObj.GetSqlParam("@rProgramId", SqlDbType.Int, programParameterEntry.ProgramId?.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, programParameterEntry.OrgId?.ToString()),
                clConnObj.GetSqlParam("@rProgramParameters", SqlDbType.NVarChar, JsonConvert.SerializeObject(programParameterEntry.ProgramParameters)),
                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, programParameterEntry.CreatedUserId?.ToString()));
        }

        /// <summary>
        /// The id goes as BigInt text; the reply is Scalar's int, -101 on failure.
        /// </summary>
        public async Task<int> DeleteProgramParameter(int id)
        {
            return await Scalar(_pDeleteProgramParameter,
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, id.ToString()));
        }

        /// <summary>
        /// Any non-zero reply counts as used, so the -101 that Scalar returns on failure also reads
        /// as used.
        /// </summary>
        public async Task<bool> IsProgramMasterUsed(int programId, short orgId)
        {
            return await Scalar(_pIsProgramMasterUsed,
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, programId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, orgId.ToString())) != 0;
        }

        /// <summary>
        /// The organisation comes from the argument, not the session.
        /// </summary>
        public async Task<int> DeleteProgramMaster(int programId, short orgId)
        {
            return await Scalar(_pDeleteProgramMaster,
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, programId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, orgId.ToString()));
        }

        /// <summary>
        /// Lookup lists go through Items, which yields an empty list on any failure.
        /// </summary>
        public async Task<List<SelectListItem>> ListMHICategoryIndicator()
        {
            return await Items(_pListMHICategoryIndicator,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()));
        }

        /// <summary>
        /// locationIds is passed as one NVarChar string, left unparsed here.
        /// </summary>
        public async Task<List<SelectListItem>> GetDoctorBasedOnLocation(string locationIds)
        {
            return await Items(_pListDoctorBasedOnLocation,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rLocationIds", SqlDbType.NVarChar, locationIds));
        }

        public async Task<List<SelectListItem>> AssignedSurveryForWellnessList(string selectedLocation)
        {
            return await Items(_pListAssignedSurveyForWellness,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rLocationIds", SqlDbType.NVarChar, selectedLocation));
        }

        public async Task<int> AddOrUpdateProgramDocuments(ProgramDocument programDocument)
        {
            return await Scalar(_pAddOrUpdateProgramDocument,
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, programDocument.Id.ToString()),
                clConnObj.GetSqlParam("@rProgramId", SqlDbType.Int, programDocument.ProgramIdId.ToString()),
                clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, programDocument.TypeId.ToString()),
                clConnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, programDocument.FileName),
                clConnObj.GetSqlParam("@rFilePath", SqlDbType.NVarChar, programDocument.FilePath),
                clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.SmallInt, programDocument.ConfigurationTypeId.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, programDocument.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, programDocument.UserId.ToString()));
        }

        /// <summary>
        /// The program's documents as a JSON array (Id 0 lists all of them).
        /// </summary>
        public async Task<string> GetWellnessProgramDocuments(int programId, int documentId)
        {
            // Configuration type 0 is sent, and the returned list is turned into a JSON array
            // string; a failed read gives '[]'.
            return JsonConvert.SerializeObject(await ProgramDocuments(programId, documentId, 0));
        }

        public async Task<ProgramDocument> GetWellnessProgramDocument(int documentId, int configurationTypeId)
        {
            // Sends program id 0 with the document id and configuration type and keeps only the
            // first row; no row gives null.
            return (await ProgramDocuments(0, documentId, configurationTypeId)).FirstOrDefault();
        }

        public async Task<int> DeleteWellnessProgramDocument(int documentId, int isObsolete)
        {
            // isObsolete is turned into a Bit: any non-zero value sends True, and 0 sends False.
            return await Scalar(_pDeleteProgramDocument,
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, documentId.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, (isObsolete != 0).ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
        }

        /// <summary>
        /// Shared reader for both document queries; on any exception it logs and returns the empty
        /// list created up front.
        /// </summary>
        private async Task<List<ProgramDocument>> ProgramDocuments(int programId, int documentId, int configurationTypeId)
        {
            List<ProgramDocument> documents = new List<ProgramDocument>();
            try
            {
                documents = (await clConnObj.ExecuteSQLAsync<ProgramDocument>(_pListProgramDocument, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rProgramId", SqlDbType.Int, programId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, documentId.ToString()),
                    clConnObj.GetSqlParam("@rConfigurationTypeId", SqlDbType.SmallInt, configurationTypeId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return documents;
        }

        /// <summary>
        /// Converts the procedure's scalar with Convert.ToInt32: null becomes 0, a number becomes
        /// its value, and a non-numeric reply or a database error is logged and becomes -101, which
        /// callers can tell apart from 0.
        /// </summary>
        private async Task<int> Scalar(string procedure, params SqlParameter[] parameters)
        {
            int result = 0;
            try
            {
                result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(procedure, CommandType.StoredProcedure, parameters));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                result = -101;
            }
            return result;
        }

        /// <summary>
        /// Maps rows onto SelectListItem; any exception is logged and the empty list created first
        /// is returned.
        /// </summary>
        private async Task<List<SelectListItem>> Items(string procedure, params SqlParameter[] parameters)
        {
            List<SelectListItem> items = new List<SelectListItem>();
            try
            {
                items = (await clConnObj.ExecuteSQLAsync<SelectListItem>(procedure, CommandType.StoredProcedure, parameters)).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return items;
        }
    }
}
