/*
 * Reads the wellness program lists for the signed-in user's organisation and registers that user
 * for a program, each method calling one stored procedure in the sWellness schema and mapping its
 * rows to typed items. The coach screens can walk a chain: GetCoachProgramTypeList gives program
 * types, a chosen ProgramType feeds GetCoachProgramSubTypeList, a chosen ProgramSubTypeMaster
 * feeds GetCoachProgramsList, and a chosen ProgramMaster feeds the participant list or
 * registration. Organisation and user ids come from SecuritySession.UserProfile at call time, so
 * every method other than GetProgramMasterEmployeeList needs a current profile.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Wellness
{
    public class ProgramListDA
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IWebHostEnvironment _webHostEnvironment;
        private readonly IConfiguration _configuration;

        public ProgramListDA(IOptions<ConnectionStrings> strConnectionString, IWebHostEnvironment webHostEnvironment, IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            _webHostEnvironment = webHostEnvironment;
            _configuration = configuration;
        }

        /// <summary>
        /// Builds a new clConn from the connection settings on every read, so one method call
        /// creates several instances: one for the query and one per parameter it builds.
        /// </summary>
        private clConn clConnObj => new(_strConnectionString);

        /// <summary>
        /// Organisation id of the current session profile as text, the form every parameter value
        /// in this class takes; it is read anew on each access.
        /// </summary>
        private string OrgId => SecuritySession.UserProfile.OrgId.ToString();

        public async Task<List<ProgramList>> GetProgramsList()
        {
            return (await clConnObj.ExecuteSQLAsync<ProgramList>("[sWellness].[pProgramListGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId))).ToList();
        }

        /// <summary>
        /// Filtered by both organisation and user id, whereas GetProgramsList sends only the
        /// organisation.
        /// </summary>
        public async Task<List<ProgramType>> GetCoachProgramTypeList()
        {
            return (await clConnObj.ExecuteSQLAsync<ProgramType>("[sWellness].[pCoachProgramTypeListGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()))).ToList();
        }

        /// <summary>
        /// The chosen type's Id filters the subtypes, alongside the session organisation and user.
        /// </summary>
        public async Task<List<ProgramSubTypeMaster>> GetCoachProgramSubTypeList(ProgramType programType)
        {
            return (await clConnObj.ExecuteSQLAsync<ProgramSubTypeMaster>("[sWellness].[pCoachProgramSubTypeListGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rProgramTypeId", SqlDbType.Int, programType.Id.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()))).ToList();
        }

        /// <summary>
        /// Both ids come from the chosen subtype, ProgramTypeMasterId as the type and Id as the
        /// subtype, so the subtype object alone fixes the type and subtype filter.
        /// </summary>
        public async Task<List<ProgramMaster>> GetCoachProgramsList(ProgramSubTypeMaster programSubType)
        {
            return (await clConnObj.ExecuteSQLAsync<ProgramMaster>("[sWellness].[pCoachProgramListGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rProgramTypeId", SqlDbType.Int, programSubType.ProgramTypeMasterId.ToString()),
                clConnObj.GetSqlParam("@rProgramSubTypeId", SqlDbType.Int, programSubType.Id.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()))).ToList();
        }

        /// <summary>
        /// Needs only the program's Id; no organisation or user id is sent with this call.
        /// </summary>
        public async Task<List<ProgramParticipantList>> GetProgramMasterEmployeeList(ProgramMaster program)
        {
            return (await clConnObj.ExecuteSQLAsync<ProgramParticipantList>("[sWellness].[pGetProgramParticipantList]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rProgramId", SqlDbType.BigInt, program.Id.ToString()))).ToList();
        }

        public async Task<int> RegisterEmployeeProgram(ProgramMaster program)
        {
            string value = await clConnObj.ExecuteSQLScalarAsync("[sWellness].[pProgramEmployeeRegister]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rProgramId", SqlDbType.Int, program.Id.ToString()),
                clConnObj.GetSqlParam("@rRegistrationStatus", SqlDbType.SmallInt, program.RegistrationStatus.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
            // The procedure's scalar comes back as text; anything that is not an integer,
            // including no value at all, becomes 0, so callers cannot tell an unreadable reply
            // from a procedure that returned 0.
            return int.TryParse(value, out int id) ? id : 0;
        }

        /// <summary>
        /// Title, type and subtype come from the given program while organisation and user come
        /// from the session; the title is sent as NVarChar exactly as given.
        /// </summary>
        public async Task<List<ProgramMaster>> GetProgramSearchByCoachList(ProgramMaster program)
        {
            return (await clConnObj.ExecuteSQLAsync<ProgramMaster>("[sWellness].[pProgramSearchByCoachGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, program.Title),
                clConnObj.GetSqlParam("@rProgramTypeId", SqlDbType.Int, program.ProgramTypeId.ToString()),
                clConnObj.GetSqlParam("@rProgramSubTypeId", SqlDbType.Int, program.ProgramSubTypeId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()))).ToList();
        }
    }
}
