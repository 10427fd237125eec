 /*
  * Calls health-checkup appointment stored procedures through clConn and returns either typed rows
  * or raw DataSets. The two provider list readers send the same organisation, round-group and
  * organisational filters; one of them adds a code and runs a different procedure. Those two
  * readers take the organisation from the signed-in session. The two DataSet methods take it from
  * their argument. Read failures are logged and return the empty result built at the start of the
  * method, while a bulk-add failure is logged and rethrown.
  */
 using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.HealthCheckupDA
{
    public class ManageAppointmentProviderDB
    {
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;

        public ManageAppointmentProviderDB(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// A new clConn is built on every read of this property, so the execute call and each
        /// GetSqlParam call in one statement all use separate instances made from the same
        /// settings.
        /// </summary>
        public clConn clConnObj => new(strConnectionString);

        /// <summary>
        /// These procedure names are used by GetFreezeProviderList, AddBlukProviderAppointment and
        /// ManageAppointmentListGet in that order; GetFreezeProviderListByCode writes its name
        /// inline.
        /// </summary>
        private const string _getMedicalTeamReviewList = "[sSupport].[pGetFreezeproviderList]";
        private const string _ProviderAppointmentAddBulk = "[sSupport].[pProviderAppointmentAddBulk]";
        private const string _ManageAppointmentListGet = "[sSupport].[pManageAppointmentListGet]";
        
        /// <summary>
        /// Returns providers for one round group filtered by sector, vertical, company group,
        /// company, grade, function and store location. The organisation id comes from
        /// SecuritySession.UserProfile, so any OrgId on the argument is not used here.
        /// </summary>
        public async Task<List<ManageAppointmentProvider>> GetFreezeProviderList(ManageAppointmentProvider manageAppoinmentProvider)
        {
            List<ManageAppointmentProvider> AppointmentManageList = new();
            // Any exception raised while building parameters or running the query ends here. The
            // empty list created above is returned, so an error looks the same as no matches.
            try
            {
                var AppointmentRequestList = await clConnObj.ExecuteSQLAsync<LordeFen.Core.Business.Support.HealthCheckupBE.ManageAppointmentProvider>(_getMedicalTeamReviewList, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.BigInt, manageAppoinmentProvider.RoundGroup.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, manageAppoinmentProvider.SectorId),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, manageAppoinmentProvider.VerticalId),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, manageAppoinmentProvider.CompanyGroupId),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, manageAppoinmentProvider.CompanyId),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, manageAppoinmentProvider.GradeId),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, manageAppoinmentProvider.FunctionId),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, manageAppoinmentProvider.StoreLocationIds));

                AppointmentManageList = AppointmentRequestList.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return AppointmentManageList;
        }
        public async Task<List<ManageAppointmentProvider>> GetFreezeProviderListByCode(ManageAppointmentProvider manageAppoinmentProvider)
        {
            List<ManageAppointmentProvider> AppointmentManageList = new();
            try
            {
                var AppointmentRequestList = await clConnObj.ExecuteSQLAsync<LordeFen.Core.Business.Support.HealthCheckupBE.ManageAppointmentProvider>("[sSupport].[pConfirmByProviderListGetByCode]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.BigInt, manageAppoinmentProvider.RoundGroup.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, manageAppoinmentProvider.SectorId),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, manageAppoinmentProvider.VerticalId),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, manageAppoinmentProvider.CompanyGroupId),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, manageAppoinmentProvider.CompanyId),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, manageAppoinmentProvider.GradeId),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, manageAppoinmentProvider.FunctionId),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, manageAppoinmentProvider.StoreLocationIds),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, manageAppoinmentProvider.Code));

                AppointmentManageList = AppointmentRequestList.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return AppointmentManageList;
        }
        /// <summary>
        /// Sends one provider appointment and its strXML payload to the bulk-add procedure and
        /// returns the tables it produces. Unlike the other methods in this class it rethrows after
        /// logging, so the caller receives the exception instead of an empty DataSet.
        /// </summary>
        public async Task<DataSet> AddBlukProviderAppointment(ProviderAppointment providerAppointmentAddIn)
        {
            DataSet ds = new DataSet();

            try
            {
                // Convert.ToDateTime parses AppointmentDate under the current culture, and the
                // value is re-sent as yyyy-MM-dd text with no time part. Text that cannot be
                // parsed throws here and is rethrown below.
                ds = await clConnObj.getDataSetAsync(_ProviderAppointmentAddBulk, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, providerAppointmentAddIn.Id.ToString()),
                        clConnObj.GetSqlParam("@rPatientSourceTypeId", SqlDbType.Int, providerAppointmentAddIn.PatientSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rProviderId", SqlDbType.BigInt, providerAppointmentAddIn.ProviderId.ToString()),
                        clConnObj.GetSqlParam("@rAppointmentDate", SqlDbType.Date, Convert.ToDateTime(providerAppointmentAddIn.AppointmentDate).ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rPreferredTime", SqlDbType.NVarChar, providerAppointmentAddIn.PreferredTime.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, providerAppointmentAddIn.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, providerAppointmentAddIn.CreatedUserId.ToString()),
                        clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, providerAppointmentAddIn.StatusId.ToString()),
                        clConnObj.GetSqlParam("@rstrXML", SqlDbType.NVarChar, 200, providerAppointmentAddIn.strXML),
                         clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, providerAppointmentAddIn.Remark.ToString()
                        ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return ds;
        }

        /// <summary>
        /// Fetches managed appointments for the employee given by PatientSourceId within one round
        /// group. It can filter by employee code and name, provider, status and a date range, and
        /// returns the procedure's tables. On error the empty DataSet is returned.
        /// </summary>
        public async Task<DataSet> ManageAppointmentListGet(ProviderAppointment providerAppointmentListIn)
        {
            DataSet ds = new DataSet();

            try
            {
                // A date is converted only when its text form is not empty, because
                // Convert.ToDateTime rejects empty text. An empty FromDate or ToDate is therefore
                // sent as an empty string for the Date parameter.
                ds = await clConnObj.getDataSetAsync(_ManageAppointmentListGet, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, providerAppointmentListIn.PatientSourceId.ToString()),
                        clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.BigInt, providerAppointmentListIn.RoundGroupId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, providerAppointmentListIn.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, providerAppointmentListIn.CreatedUserId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, providerAppointmentListIn.EmployeeCode.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.NVarChar, providerAppointmentListIn.EmployeeName.ToString()),
                        clConnObj.GetSqlParam("@rProviderName", SqlDbType.Int, providerAppointmentListIn.ProviderName.ToString()),
                        clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, providerAppointmentListIn.StatusId.ToString()),
                        clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, providerAppointmentListIn.FromDate.ToString() != "" ? Convert.ToDateTime(providerAppointmentListIn.FromDate).ToString("yyyy-MM-dd"): ""),
                        clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, providerAppointmentListIn.ToDate.ToString() != "" ?Convert.ToDateTime(providerAppointmentListIn.ToDate).ToString("yyyy-MM-dd"):"")
                        

                        );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return ds;
        }
    }
}
