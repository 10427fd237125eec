using LordeFen.Core.Business.Support.ClaimIntimationBE;

namespace LordeFen.Infrastructure.Business.Support.ClaimIntimationDA
{
    public partial class HospitalzationSearchDB
    {
        /// <summary>
        /// Saves the records of the search screen with their doctor assigned; returns how many were saved.
        /// </summary>
        public async Task<int> InsertHospitalRecordDetailFromSearchScreen(List<HospitalRecordRaw> hospitalRecords)
        {
            return (await InsertHospitalRecordDetailFromSearchScreenNew(hospitalRecords)).SuccessCount;
        }

        /// <summary>
        /// Saves the records read from an intimation sheet the same way; the organisation and user are the session's.
        /// </summary>
        public Task<int> InsertHospitalRecordDetail(List<HospitalRecordRaw> hospitalRecords, int OrgId, long UserId)
        {
            return InsertHospitalRecordDetailFromSearchScreen(hospitalRecords);
        }
    }
}
