/*
 * Supplies dropdown data and the employee examination list for medical record screens. The user
 * id, organisation and store location are read from SecuritySession.UserProfile rather than passed
 * in by the caller. Queries are either parameterised inline SQL text or stored procedures run
 * through clConn; setup lists are delegated to CommonMasterDDL.GetSetupMaster. Every method
 * catches and logs its exceptions with Serilog and returns the empty DataSet it started with. This
 * means a missing session profile or a failing query shows up as empty data, not as an error.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Web.PageController;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class EmployeeMedicalRecordDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public EmployeeMedicalRecordDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read builds a new clConn from the stored options, so no connection object is shared
        /// between calls.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Each read builds a new CommonMasterDDL from the same injected options.
        /// </summary>
        private CommonMasterDDL commonObj
        {
            get { return new CommonMasterDDL(strConnectionString); }
        }

        /// <summary>
        /// Lists the doctors linked to the session user's store location. If UserProfile is null,
        /// reading StoreLocationId throws inside the try block and the method returns an empty
        /// DataSet.
        /// </summary>
        public async Task<DataSet> LoadDocterDropDownLists()
        {
            DataSet dropDownLists = new DataSet();
            try
            {
                // Under SQL Server's default null handling, Name is NULL when either name part is
                // NULL. A doctor appears once per matching tDoctorStoreLocation row, so two rows
                // with the same SubLocationId give two entries.
                string sSQLcommand = "select d.EmployeeId,e.FirstName + ' ' + e.LastName as Name from sCwb.tDoctorMaster d inner join sHrm.tEmployeeMaster e on d.EmployeeId = e.Id inner join sCwb.tDoctorStoreLocation S on d.EmployeeId = S.EmployeeId where S.SubLocationId = @rStoreLocationId";

                dropDownLists = await clConnObj.getDataSetAsync(sSQLcommand, CommandType.Text, clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return dropDownLists;

        }

        /// <summary>
        /// Lists the store locations the session user has in the session organisation, sorted by
        /// StoreName.
        /// </summary>
        public async Task<DataSet> LoadStorelcationDropDownLists()
        {
            DataSet dropDownLists = new DataSet();
            string sSQLcommand = "select StoreLocationId,StoreName from [sSecurity].[vExtUserLocation] where UserId = @rUserId and OrgId = @rOrgId order by StoreName";

            try
            {
                dropDownLists = await clConnObj.getDataSetAsync(sSQLcommand, CommandType.Text,
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return dropDownLists;

        }

        /// <summary>
        /// Builds a SetupMaster filter from the session OrgId and StoreLocationId plus MaintypeId,
        /// then hands it to GetSetupMaster.
        /// </summary>
        public async Task<DataSet> StoreLocationDropDownList_SelectedChange(long MaintypeId)
        {
            DataSet dropDownLists = new DataSet();
            SetupMaster setupmaster = new SetupMaster();

            try
            {
                setupmaster.OrgId = SecuritySession.UserProfile.OrgId;
                setupmaster.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                // Convert.ToInt32 throws OverflowException for a long beyond Int32 range, for
                // example 3000000000. That exception is caught, so the empty DataSet is returned.
                setupmaster.MainTypeId = Convert.ToInt32(MaintypeId);
                dropDownLists = await commonObj.GetSetupMaster(setupmaster);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return dropDownLists;

        }

        /// <summary>
        /// Does the same lookup as StoreLocationDropDownList_SelectedChange, with ExaminationId as
        /// the main type; converting an int cannot overflow.
        /// </summary>
        public async Task<DataSet> LoadSetupDropDownList(int ExaminationId)
        {
            DataSet dropDownLists = new DataSet();
            SetupMaster setupmaster = new SetupMaster();

            try
            {
                setupmaster.OrgId = SecuritySession.UserProfile.OrgId;
                setupmaster.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                setupmaster.MainTypeId = Convert.ToInt32(ExaminationId);
                dropDownLists = await commonObj.GetSetupMaster(setupmaster);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return dropDownLists;

        }
        /// <summary>
        /// Runs the examination list procedure with every search field of examinationSearchObject.
        /// OrgId is typed as BigInt here, whereas other methods type it as Int.
        /// </summary>
        public async Task<DataSet> GetEmployeeExaminationList(Examination examinationSearchObject)
        {
            DataSet ds = new DataSet();

            string sSQLCommand = "[sMro].[pEmployeeExaminationListGet]";

            try
            {
                // A missing Fromdate or Todate is sent as DBNull.Value.ToString(), which is an
                // empty string, not DBNull. A present date is sent as the DateTime's ToString text
                // in the current culture.
                ds = await clConnObj.getDataSetAsync(sSQLCommand, CommandType.StoredProcedure, new[] {

                        clConnObj.GetSqlParam("@rOrgId",  SqlDbType.BigInt,examinationSearchObject.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rDepartmentId",  SqlDbType.Int, examinationSearchObject.DepartmentId.ToString()),
                        clConnObj.GetSqlParam("@rSetupGroupId",  SqlDbType.Int, examinationSearchObject.SetupGroupId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.Int, examinationSearchObject.EmployeeCompanyId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int,examinationSearchObject.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, examinationSearchObject.DoctorEmployeeId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceId",  SqlDbType.BigInt, examinationSearchObject.ParticipantSourceId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceTypeId",  SqlDbType.BigInt, examinationSearchObject.ParticipantSourceTypeId.ToString()),

                        examinationSearchObject.Fromdate.HasValue ? clConnObj.GetSqlParam("@rFromdate", SqlDbType.Date, examinationSearchObject.Fromdate.ToString()) : clConnObj.GetSqlParam("@rFromdate", SqlDbType.Date, DBNull.Value.ToString()),
                        examinationSearchObject.Todate.HasValue ? clConnObj.GetSqlParam("@rTodate", SqlDbType.Date, examinationSearchObject.Todate.ToString()) : clConnObj.GetSqlParam("@rTodate", SqlDbType.Date, DBNull.Value.ToString()),
                        clConnObj.GetSqlParam("@rParticipantCode", SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
                        clConnObj.GetSqlParam("@rName",SqlDbType.NVarChar,examinationSearchObject.ParticipantName),
                        clConnObj.GetSqlParam("@rMainTypeId",  SqlDbType.Int, examinationSearchObject.MainTypeId.ToString()),
                        clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, examinationSearchObject.sourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rLocationId",  SqlDbType.Int, examinationSearchObject.LocationId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId",  SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, examinationSearchObject.StatusId.ToString()),
                });

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            if (ds == null)
            {
                return null;
            }

            return ds;
        }

        /// <summary>
        /// Queries only when sourceTypeId is 2, listing the letter setups whose IsObsolete is
        /// False, sorted by Title. Any other value, or a failure, returns the empty DataSet.
        /// </summary>
        public async Task<DataSet> SourceTypeDropDownList_SelectedIndexChanged(Examination examinationSearchObject)
        {

            DataSet dropDownLists = new DataSet();
            string sSQLCommand = "";

            try
            {
                if (examinationSearchObject.sourceTypeId == 2)
                {
                    sSQLCommand = "select Id,Title from sExamination.tLetterSetup where IsObsolete = @rIsObsolete order by Title";

                    // The flag is sent as the text "False" typed as Bit.
                    dropDownLists = await clConnObj.getDataSetAsync(sSQLCommand, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return dropDownLists;
        }
    }
}
