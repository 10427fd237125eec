/*
 * Loads OPD dashboard data by passing the filter fields of a MISOPDDashboard to the
 * [CommanMisOpdDashboard] stored procedure and returning every result set it produces as one
 * DataSet. Numeric filters are sent as their ToString text under declared SQL types, and dates go
 * as yyyy-MM-dd text. Any exception is logged and an empty DataSet comes back.
 */
using LordeFen.Core;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using System.Data;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.FrontOfficeBE.ExaminationBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using Serilog;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class MISOPDDashboardDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public MISOPDDashboardDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// A new clConn is built per access, so nothing is shared between calls.
        /// </summary>
        public clConn clConnObj => new clConn(strConnectionString);
        
        public async Task<System.Data.DataSet> getCommanMisOpdDashboard(MISOPDDashboard mISOPDDashboard)
        {
            DataSet? dScomman = new DataSet();
            try
            {
                 dScomman =await clConnObj.getDataSetAsync("[CommanMisOpdDashboard]", CommandType.StoredProcedure,
                       new SqlParameter[]{
                           clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,mISOPDDashboard.SubLocationId.ToString()),
                           clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt,mISOPDDashboard.UserId.ToString()),
                           clConnObj.GetSqlParam("@rSectorId",SqlDbType.BigInt,mISOPDDashboard.BusinessId.ToString()),
                           clConnObj.GetSqlParam("@rVerticalId",SqlDbType.BigInt,mISOPDDashboard.VerticalId.ToString()),
                           clConnObj.GetSqlParam("@rCompnayGroupId",SqlDbType.BigInt,mISOPDDashboard.CompanyGroupId.ToString()),
                           clConnObj.GetSqlParam("@rParticipantTypeId",SqlDbType.Int,mISOPDDashboard.ParticipantTypeId.ToString()),
                           clConnObj.GetSqlParam("@rCaseCauseId",SqlDbType.Int,mISOPDDashboard.VisitPurposeId.ToString()),
                           clConnObj.GetSqlParam("@rVisitTypeId",SqlDbType.Int,mISOPDDashboard.VisitTypeId.ToString()),
                           clConnObj.GetSqlParam("@rShiftId",SqlDbType.Int,mISOPDDashboard.ShiftId.ToString()),
                           clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,mISOPDDashboard.LocationId.ToString()),
                           clConnObj.GetSqlParam("@rFunctionId",SqlDbType.Int,mISOPDDashboard.FunctionId.ToString()),
                           clConnObj.GetSqlParam("@rDepartmentGroupId",SqlDbType.Int,mISOPDDashboard.DepartmentGroupId.ToString()),
                           clConnObj.GetSqlParam("@rDepartmentId",SqlDbType.Int,mISOPDDashboard.DepartmentId.ToString()),
                           clConnObj.GetSqlParam("@rGradeId",SqlDbType.Int,mISOPDDashboard.GradeId.ToString()),
                           clConnObj.GetSqlParam("@rDesignationId",SqlDbType.Int,mISOPDDashboard.DesignationId.ToString()),
                           clConnObj.GetSqlParam("@rJobTitleId",SqlDbType.Int,mISOPDDashboard.JobTitleId.ToString()),
                           clConnObj.GetSqlParam("@rEmployeeTypeId",SqlDbType.Int,mISOPDDashboard.EmployeeTypeId.ToString()),
                           clConnObj.GetSqlParam("@rCompanyId",SqlDbType.Int,mISOPDDashboard.CompanyId.ToString()),
                           clConnObj.GetSqlParam("@rContractorId",SqlDbType.Int,mISOPDDashboard.ContractorId.ToString()),
                           clConnObj.GetSqlParam("@rGenderId",SqlDbType.Int,mISOPDDashboard.GenderId.ToString()),
                           clConnObj.GetSqlParam("@rStatusId",SqlDbType.Int,mISOPDDashboard.FurtherActionId.ToString()),
                           clConnObj.GetSqlParam("@rAgeFrom",SqlDbType.Int,mISOPDDashboard.AgeFrom.ToString()),
                           clConnObj.GetSqlParam("@rAgeTo",SqlDbType.Int,mISOPDDashboard.AgeTo.ToString()),
                           clConnObj.GetSqlParam("@rTargetGroupIds",SqlDbType.NVarChar,mISOPDDashboard.TargetGroupIds),
                           clConnObj.GetSqlParam("@rFromDate",SqlDbType.NVarChar,mISOPDDashboard.FromDate==null? DateTime.MinValue.ToString("yyyy-MM-dd") :Convert.ToDateTime(mISOPDDashboard.FromDate).ToString("yyyy-MM-dd")),
                           clConnObj.GetSqlParam("@rToDate",SqlDbType.NVarChar,mISOPDDashboard.ToDate==null? DateTime.MaxValue.ToString("yyyy-MM-dd") :Convert.ToDateTime(mISOPDDashboard.ToDate).ToString("yyyy-MM-dd")),
                           clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, String.IsNullOrEmpty(mISOPDDashboard.EmployeeCode)? String.Empty : mISOPDDashboard.EmployeeCode),
                           clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, mISOPDDashboard.OrgId.ToString())
                       });
            }
            catch (Exception ex){ Log.Error(ex, ex.Message);}
            // After an exception this is still the DataSet created at the start, so callers get an
            // empty DataSet rather than an exception.
            return dScomman;
        }

    }


}
