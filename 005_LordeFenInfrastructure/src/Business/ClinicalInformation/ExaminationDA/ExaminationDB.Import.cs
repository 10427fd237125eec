using System.Data;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class ExaminationDB
    {
        /// <summary>
        /// The examination parameter list the import sheet is checked against (GetExaminationParameterList).
        /// </summary>
        public Task<DataSet> GetProgramDS() => GetExaminationParameterList();
    }
}
