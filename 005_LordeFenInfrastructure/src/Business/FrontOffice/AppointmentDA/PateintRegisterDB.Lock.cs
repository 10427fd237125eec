using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.SessionHelper;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA
{
    public partial class PateintRegisterDB
    {
        /// <summary>
        /// Locks the registration for the signed-in user unless another user holds it; the row answered
        /// tells which (StatusCode, StatusMessage, Data as the procedure gives them), null when none.
        /// </summary>
        public async Task<Core.Business.ClinicalInformationBE.CommonDataOut> CheckAndUpdatePatientRegisterLock(PatientRegister patientRegister)
        {
            var result = await clConnObj.ExecuteSQLAsync<Core.Business.ClinicalInformationBE.CommonDataOut>("[sExamination].[pRegistrationLockCheckAndUpdate]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, (object)patientRegister.Id),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, (object)SecuritySession.UserProfile.OrgId),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, (object)SecuritySession.UserProfile.UserId));
            return result.FirstOrDefault();
        }
    }
}
