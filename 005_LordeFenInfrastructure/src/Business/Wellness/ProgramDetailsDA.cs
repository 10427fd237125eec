/*
 * Wraps the wellness program detail procedures: program details, participant lists and search, the
 * program's parameters, saving tracked parameter values, and adding, listing and deleting session
 * attendance. None of these methods catch exceptions, so database errors reach the caller. Org and
 * user ids mostly come from the request, but the participant search and the attendance delete take
 * them from the session profile.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Wellness
{
    public class ProgramDetailsDA
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;

        public ProgramDetailsDA(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Each access builds a new clConn from the stored connection options.
        /// </summary>
        private clConn clConnObj => new(_strConnectionString);

        public async Task<List<ProgramDetails>> GetProgramDetails(ProgramDetailsRequest request)
        {
            return (await clConnObj.ExecuteSQLAsync<ProgramDetails>("[sWellness].[pProgramDetailsGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, request.OrgId.ToString()),
                clConnObj.GetSqlParam("@rProgramId", SqlDbType.Int, request.ProgramId.ToString()))).ToList();
        }

        public async Task<List<ProgramParticipantList>> GetProgramParticipantList(ProgramDetailsRequest request)
        {
            // Only the program id is sent; this call carries no org filter.
            return (await clConnObj.ExecuteSQLAsync<ProgramParticipantList>("[sWellness].[pGetProgramParticipantList]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rProgramId", SqlDbType.BigInt, request.ProgramId.ToString()))).ToList();
        }

        public async Task<List<ProgramParameterList>> GetProgramParameterDropdownList(ProgramDetailsRequest request)
        {
            return (await clConnObj.ExecuteSQLAsync<ProgramParameterList>("[sWellness].[pGetProgramParameters]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rProgramId", SqlDbType.BigInt, request.ProgramId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, request.OrgId.ToString()))).ToList();
        }

        public async Task<bool> SaveProgramParameterTrack(SaveProgramParameterTrackRequest request)
        {
            // Json.NET serializes the whole tracked-value list into one NVarChar parameter, so the
            // procedure receives every entry in a single call.
            int rows = await clConnObj.ExecuteDMLSQLAsync("[sWellness].[pProgramParameterTrackSave]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, request.UserId.ToString()),
                clConnObj.GetSqlParam("@rParameterTrackJson", SqlDbType.NVarChar, JsonConvert.SerializeObject(request.ParameterTrackList)));
            // Any nonzero count, including a negative one, counts as saved; only 0 gives false.
            return rows != 0;
        }

        public async Task<List<SearchProgramParticipantList>> SearchProgramParticipant(SearchProgramParticipantRequest request)
        {
            // The org comes from the session, not the request, so the org sent is always the
            // signed-in user's.
            return (await clConnObj.ExecuteSQLAsync<SearchProgramParticipantList>("[sWellness].[pProgramParticipantSearch]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rProgramId", SqlDbType.Int, request.ProgramId.ToString()),
                clConnObj.GetSqlParam("@rSearchText", SqlDbType.NVarChar, request.SearchText),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()))).ToList();
        }

        public async Task<int> AddOrUpdatetProgramSessionAttendance(ProgramSessionAttendance attendance)
        {
            // AttendedDate and Remark are passed as given, while the numeric ids are first turned
            // into text.
            string value = await clConnObj.ExecuteSQLScalarAsync("[sWellness].[pProgramSessionAttendanceAddUpdate]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rAutoId", SqlDbType.Int, attendance.AutoId.ToString()),
                clConnObj.GetSqlParam("@rProgramId", SqlDbType.Int, attendance.ProgramId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, attendance.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rAttendedEmployee", SqlDbType.Int, attendance.AttendedEmployee.ToString()),
                clConnObj.GetSqlParam("@rAttendedDate", SqlDbType.DateTime, attendance.AttendedDate),
                clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, attendance.Remark),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, attendance.UserId.ToString()));
            // The returned scalar is text, and TryParse turns it into the id. For example, "57"
            // gives 57, and a null or non-numeric value gives 0.
            return int.TryParse(value, out int id) ? id : 0;
        }

        public async Task<List<ProgramSessionAttendance>> ListProgramSessionAttendance(SearchProgramParticipantRequest request)
        {
            // Unlike the participant search, this list sends no org id, only the program and the
            // search text.
            return (await clConnObj.ExecuteSQLAsync<ProgramSessionAttendance>("[sWellness].[pProgramSessionAttendanceList]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rProgramId", SqlDbType.Int, request.ProgramId.ToString()),
                clConnObj.GetSqlParam("@rSearchText", SqlDbType.NVarChar, request.SearchText))).ToList();
        }

        public async Task<List<SelectListItem>> ListProgramSubLocationForUser(SessionAttendanceStoreLocationRequest request)
        {
            return (await clConnObj.ExecuteSQLAsync<SelectListItem>("[sWellness].[pProgramSubLocationForUserList]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rProgramId", SqlDbType.Int, request.ProgramId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, request.UserId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, request.OrgId.ToString()))).ToList();
        }

        public async Task<int> DeleteProgramSessionAttendance(DeleteProgramSessionAttendaceRequest request)
        {
            // Returns the procedure's affected-row count unchanged. The acting user is the
            // signed-in one from the session, not a field of the request.
            return await clConnObj.ExecuteDMLSQLAsync("[sWellness].[pProgramSessionAttendanceDelete]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, request.Id.ToString()),
                clConnObj.GetSqlParam("@rProgramId", SqlDbType.Int, request.ProgramId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
        }
    }
}
