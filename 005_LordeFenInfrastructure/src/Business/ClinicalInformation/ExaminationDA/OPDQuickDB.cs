/*
 * Reads outpatient examination data from SQL Server through clConn: lookup lists, stock
 * quantities, cause flags, employee details and saved examination details, mostly scoped to the
 * signed-in user's organisation and locations from SecuritySession.UserProfile. The constructor
 * stores three injected values, and every helper property builds a new collaborator or connection
 * object from them on each access, so calls share no other state. Eight methods log and swallow
 * failures, returning an empty DataSet, an empty list or zero, while EmployeeCodeChanged,
 * BindPrescriptionGride, GetEmployee and BindEmployeeViewLists log and rethrow. Employee and
 * prescription results go back as lists of string-keyed tuples, and callers must match those keys
 * exactly.
 */
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Communication.CommunicationDA;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Business.MaterialManagement.PharmacyDA;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using LordeFen.Infrastructure.Component.Alert.AlertProcessor;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class OPDQuickDB
    {

        #region Variable/property declaration

        public string UploadConfiguration { get; set; }

        #endregion


        #region Constructor

        /// <summary>
        /// Connection-string options handed to clConn and to every collaborator built by the
        /// properties below; it is set only in the constructor.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly Microsoft.Extensions.Configuration.IConfiguration configuration;

        private const string _ListOPDLog = "[sExamination].[pListOPDLog]";
        private const string _GetAllDetailsForOPDLog = "[sExamination].[pGetAllDetailsForOPDLog]";
        private const string _AddOPDLog = "[sExamination].[pAddOPDLog]";

        /// <summary>
        /// Returns a new clConn on every read, so the GetSqlParam calls and the execute call in one
        /// method each work on their own instance.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj
        {
            get
            {
                return new LordeFen.Core.Common.clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Application settings from the constructor, passed on to the collaborators that take
        /// options as well as connection strings.
        /// </summary>
        public Microsoft.Extensions.Options.IOptions<LordeFen.Core.AppSettings> Options
        {
            get;
        }

        /// <summary>
        /// This property and the ones after it build a new instance on each access, so nothing
        /// cached in one instance survives to the next use.
        /// </summary>
        public LordeFen.Infrastructure.Business.Hrm.EmployeeDA.EmployeeDetailsDB _employeeDetailsDB
        {
            get
            {
                return new LordeFen.Infrastructure.Business.Hrm.EmployeeDA.EmployeeDetailsDB(strConnectionString);
            }
        }

        public LordeFen.Infrastructure.Business.Communication.CommunicationDA.CircularDB _CircularDB
        {
            get
            {
                return new LordeFen.Infrastructure.Business.Communication.CommunicationDA.CircularDB(strConnectionString);
            }
        }

        /// <summary>
        /// Takes Options along with the connection strings, so it depends on the constructor having
        /// set both.
        /// </summary>
        public LordeFen.Infrastructure.Component.Alert.AlertProcessor.SendAlertRecipient _sendAlertRecipient
        {
            get
            {
                return new LordeFen.Infrastructure.Component.Alert.AlertProcessor.SendAlertRecipient(strConnectionString, Options);
            }
        }

        public LordeFen.Infrastructure.Application.SearchDA.EmployeeSearchDB _EmployeeSearchDB
        {
            get
            {
                return new Infrastructure.Application.SearchDA.EmployeeSearchDB(strConnectionString);
            }
        }

        public PrescriptionExaminationDB _PrescriptionExaminationDB
        {
            get
            {
                return new PrescriptionExaminationDB(strConnectionString, Options);
            }
        }

        public LordeFen.Infrastructure.Business.MaterialManagement.PharmacyDA.DrugDispenseAllDB _DrugDispenseAllDB
        {
            get
            {
                return new DrugDispenseAllDB(strConnectionString);
            }
        }

        public ExaminationCommonDB _ExaminationCommonDB
        {
            get
            {
                return new ExaminationCommonDB(strConnectionString);
            }
        }

        public LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA.PateintRegisterDB _PateintRegisterDB
        {
            get
            {
                return new PateintRegisterDB(strConnectionString);
            }
        }

        public ExaminationDB _ExaminationDB
        {
            get
            {
                return new ExaminationDB(strConnectionString, Options);
            }
        }

        public TestRequetDB _TestRequestDB
        {
            get
            {
                return new TestRequetDB(strConnectionString);
            }
        }
        /// <summary>
        /// Also needs the injected configuration, the only use of that field in this class part.
        /// </summary>
        private LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification AlertNotificationClient
        {
            get
            {
                return new LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification(strConnectionString, configuration, Options);
            }
        }

        /// <summary>
        /// Keeps the three injected dependencies; clConnObj and every collaborator property read
        /// them, so they must be set before any query runs.
        /// </summary>
        public OPDQuickDB(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.Extensions.Options.IOptions<LordeFen.Core.AppSettings> options, Microsoft.Extensions.Configuration.IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            Options = options;
            this.configuration = configuration;
        }


        #endregion


        /// <summary>
        /// Loads id/title pairs for the fitness-status dropdown from a stored procedure filtered by
        /// the user's organisation; on any error it logs it and returns the empty list created at
        /// the start.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> FitnessStatusDropdownGet()
        {
            List<CommonIDTitle<int, string>> commonIDTitle = new List<CommonIDTitle<int, string>>();
            try
            {
                // Parameter values are passed as strings along with their SqlDbType, the pattern
                // every query in this class follows.
                IEnumerable<CommonIDTitle<int, string>> task = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>("[sExamination].[pOPDFitnessStatusDropdownGet]",
                       CommandType.StoredProcedure, new SqlParameter[] { 
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())});
                commonIDTitle = task.ToList();
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return commonIDTitle;
        }

        /// <summary>
        /// Returns the flag rows for one cause in a DataSet; on failure the DataSet comes back
        /// empty, with no tables.
        /// </summary>
        public async Task<DataSet> CauseFlagsGet(int CauseId)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pGetCauseFlags]",
                      CommandType.StoredProcedure, new SqlParameter[] { 
                       clConnObj.GetSqlParam("@rCauseId",System.Data.SqlDbType.Int,CauseId.ToString())});
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return ds;
        }

        /// <summary>
        /// Gets the available quantity of one stock item at the user's store location as an
        /// integer.
        /// </summary>
        public async Task<int> CheckQuantityAvailableInStock(long StockItemId)
        {
            int resultvalue=0;
            try
            {
                string cellValue = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pCheckQuantityAvailable]",
                   CommandType.StoredProcedure, new SqlParameter[] {
                       clConnObj.GetSqlParam("@rStockItemId",System.Data.SqlDbType.BigInt,StockItemId.ToString()),
                       clConnObj.GetSqlParam("@rLocationId",System.Data.SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString()),
                });
                // Convert.ToInt32 turns a null string into 0 and throws on text that is not a
                // number; that exception is caught, so 0 means either no stock or a failed lookup.
                resultvalue = Convert.ToInt32(cellValue);
            }
            catch(Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return resultvalue;
        }

		/// <summary>
		/// Fetches the frequency schedule rows for a stock item; the int argument is sent as a
		/// BigInt parameter.
		/// </summary>
		public async Task<DataSet> GetFrequencyScheduleInStock(int StockItemId)
		{
			DataSet ds = new DataSet();
			try
			{
				ds = await clConnObj.getDataSetAsync("[sExamination].[pGetFrequencySchedule]",
					 CommandType.StoredProcedure, new SqlParameter[] {
						clConnObj.GetSqlParam("@rStockItemId",System.Data.SqlDbType.BigInt,StockItemId.ToString())
				});
			}
			catch (Exception e)
			{
				Serilog.Log.Error(e, e.Message);
			}
			return ds;
		}

		/// <summary>
		/// Returns one row holding the cause-type id and custom-log flag for a visit purpose, which
		/// is a cause in the user's organisation.
		/// </summary>
		public async Task<DataSet> ToBindPopupLabelDynamic(int VisitPurposeId)
        {
            DataSet Result = new DataSet();
            try
            {
                StringBuilder meSql = new StringBuilder();
                // ISNULL maps a cause with no matching type (left join) to VisitPurposeTypeId 0,
                // and a missing IsCustomLog to 0.
                meSql.Append(" SELECT Top 1 ISNULL(CT.Id,0) as VisitPurposeTypeId, ISNULL(CM.IsCustomLog, 0) as IsCustomLog FROM sExamination.tCauseMaster CM ");
                meSql.Append(" LEFT JOIN sExamination.tCauseTypeMaster CT ON CT.Id=CM.CauseTypeId ");
                meSql.Append(" WHERE (CM.OrgId = @rOrgId) ");
                // VisitPurposeId 0 turns this filter off, so every cause of the organisation
                // qualifies and TOP 1 keeps a single one of them.
                meSql.Append(" AND ((CM.Id = @rVisitPurposeId) OR (@rVisitPurposeId = 0)) ");
                Result =  await clConnObj.getDataSetAsync(Convert.ToString(meSql),
                   CommandType.Text, new SqlParameter[] {
                       clConnObj.GetSqlParam("@rVisitPurposeId",System.Data.SqlDbType.Int,Convert.ToString(VisitPurposeId)),
                       clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                });
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return Result;
        }

        /// <summary>
        /// Sends every dropdown query as one text batch, so the DataSet holds fifteen tables in
        /// append order: doctors, disease systems, clinics, causes, further actions, diseases, item
        /// subgroups, units, stock items, genders, visiting doctors, vaccine doses, incident setup,
        /// item categories and visit types; moving or removing a statement shifts the later table
        /// indexes.
        /// </summary>
        public async Task<DataSet> LoadDropDownLists()
        {
            DataSet ds = new DataSet();
            try
            {
                StringBuilder strSql = new StringBuilder();
                ///Doctor Dropdown
                strSql.AppendLine("select d.EmployeeId as Id,ISNULL(e.EmployeePrefix + ' ', '') + e.FirstName + ' ' + e.LastName AS Title from sCwb.tDoctorMaster d inner join sHrm.tEmployeeMaster e on d.EmployeeId = e.Id inner join sCwb.tDoctorStoreLocation S on d.EmployeeId = S.EmployeeId where S.SubLocationId = @rStoreLocationId and ISNULL(d.IsWellness, 0) = 0 and e.StatusId = 7");
                strSql.AppendLine("select Id,Title from sExamination.tDiseaseSystemMaster where Isnull(IsObsolete,0) = 0 and OrgId = @rOrgId order by Title");
                strSql.AppendLine("select Id,Title from sCommon.tClinicMaster where IsObsolete = 0 AND OrgId = @rOrgId AND LocationId = @rLocationId");
                // Causes come sorted with the default ones first, so a caller can preselect the
                // first row.
                strSql.AppendLine("select CM.Id,CM.Title,isnull(CM.IsDefault,0) as IsDefault, CTM.Id as CauseTypeId, isnull(CM.IsCustomLog, 0) as IsCustomLog from sExamination.tCauseMaster CM Left join sExamination.tCauseTypeMaster CTM on CM.CauseTypeId = CTM.Id where CM.IsObsolete = 0 and OrgId = @rOrgId order by isnull(IsDefault,0) desc");
                strSql.AppendLine("select Id,Code,Title,IsHospitalDoctor from sSafety.tFurtherActionMaster where IsObsolete = 0 and OrgId = @rOrgId order by Id,Title desc");
                strSql.AppendLine("select Id,Title,DiseaseSystemId from sExamination.tDiseaseMaster where IsObsolete = 0 AND OrgId = @rOrgId Order by Title");
                // The item-subgroup list has three forms chosen by a user configuration value:
                // when it is missing, a plain list sorted by title; when it is true or false, only
                // subgroups with active drug items at the user's location, sorted by OrderIndex or
                // by title.
                if (ConfigurationHelper.GetUserConfigurationValue("Examination.OPDSubTypeOrderIndex") != null)
                {
                    // bool.Parse throws on any text other than true or false in any letter case,
                    // and the catch then returns an empty DataSet before any query has run.
                    if (bool.Parse(ConfigurationHelper.GetUserConfigurationValue("Examination.OPDSubTypeOrderIndex")))
                    {
                        // DISTINCT ISGM.* collapses the one row per matching stock item into one
                        // row per subgroup; the same subgroup id is left out in all three forms.
                        strSql.AppendLine("select Distinct ISGM.* from sIp.tItemSubGroupMaster ISGM Inner Join sIp.tStockItemMaster SIM ON SIM.ItemSubGroupId = ISGM.Id where ISGM.IsObsolete = 0 AND ISGM.OrgId = @rOrgId and SIM.IsObsolete = 0 and SIM.IsDrug = 1 and ISGM.Id<>999900108 and SIM.LocationId = @rLocationId Order by ISGM.OrderIndex");
                    }
                    else
                    {
						strSql.AppendLine("select Distinct ISGM.* from sIp.tItemSubGroupMaster ISGM Inner Join sIp.tStockItemMaster SIM ON SIM.ItemSubGroupId = ISGM.Id where ISGM.IsObsolete = 0 AND ISGM.OrgId = @rOrgId and SIM.IsObsolete = 0 and SIM.IsDrug = 1 and ISGM.Id<>999900108 and SIM.LocationId = @rLocationId Order by ISGM.Title");
					}
				}
                else
                {
					strSql.AppendLine("select Id,Title from sIp.tItemSubGroupMaster where IsObsolete = 0 AND Id<>999900108 AND OrgId = @rOrgId Order by Title");
				}
                strSql.AppendLine("select Id,Title from sFinanceCommon.tStockUomMaster where IsObsolete = 0 AND OrgId = @rOrgId");
				// This statement runs on into the next appended line; each drug's title gets the
				// sum of its positive batch quantities at the user's store location, or at all
				// store locations when that id is 0, so batches of 10 and 5 on item X give "X -
				// (15)" and no stock gives "X - (0)".
				strSql.AppendLine(@"select Id,(Title + ' - (' + convert(varchar,Isnull((SELECT ISNULL(SUM(AvailableQuantity),0) FROM sProcurement.tStockBatch SB 
                                WHERE SB.StockItemId = SIM.Id AND ((SB.StorelocationId = @rStoreLocationId) OR (@rStoreLocationId = 0)) and AvailableQuantity > 0 ),'0'))+')') Title, 
                                SIM.Title as StockItemTitle, IsNULL(ItemSubGroupId,'') as ItemSubGroupId, IsNULL(StockItemCategoryId,'') as StockItemCategoryId, IsNULL(IsGroupItem, 0) as IsGroupItem");
                strSql.AppendLine("from sIp.tStockItemMaster SIM where IsObsolete = 0 AND IsDrug = 1 AND isnull(IsBlockedForIssue,0) = 0 AND OrgId = @rOrgId And LocationId = @rLocationId order by Title");
                strSql.AppendLine("select Id,Title from sCommon.tGenderMaster where IsObsolete = 0");
                strSql.AppendLine("select Id,Name as Title from sCwb.vVisitingDoctorMaster where IsObsolete = 0 AND StoreLocationId = @rStoreLocationId");
                strSql.AppendLine("Select VDM.Id,(VM.Title + '-' + VDM.Title) as Title From sSupport.tVaccineDoseMaster VDM inner join sSupport.tVaccineMaster VM on VM.Id=VDM.VaccineId where VM.IsObsolete=0 and VDM.IsObsolete=0 and VM.OrgId=@rOrgId");
                // Incident setup rows are read with no parameters and no filter, with a missing
                // CauseId or OnOpdSave given as 0.
                strSql.AppendLine("select Id, isnull(CauseId, 0) as CauseId, isnull(OnOpdSave, 0) as OnOpdSave from sSafety.tIncidentSetup");
                strSql.AppendLine("select Id,Title from sIp.tStockItemCategoryMaster where IsObsolete = 0 and OrgId = @rOrgId order by Title");
                // Visit types of organisation 1 are merged with the user's organisation; UNION
                // drops duplicate rows, so a user in organisation 1 sees each type once.
                strSql.AppendLine("select Id,Title from sExamination.tVisitTypeMaster where IsObsolete = 0 and OrgId = 1 union select Id,Title from sExamination.tVisitTypeMaster where IsObsolete = 0 and OrgId = @rOrgId order by Title");
                // All fifteen statements share these three parameters; StoreLocationId and
                // LocationId are separate profile values and feed different filters.
                ds = await clConnObj.getDataSetAsync(strSql.ToString(),
                    CommandType.Text,new SqlParameter[] { 
                       clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString()),
                       clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                       clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,SecuritySession.UserProfile.LocationId.ToString()),
                });
                
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return ds;
        }

        /// <summary>
        /// Builds the response for a changed employee code as a list of keyed results:
        /// "GetDependent" is always added first, and the employee lookup runs only when the trimmed
        /// code is not empty.
        /// </summary>
        public async Task<List<Tuple<string,object>>> EmployeeCodeChanged(LordeFen.Core.Business.ClinicalInformationBE.OPDQuick oPDQuick)
        {
			List<Tuple<string, object>> TupleList = new List<Tuple<string, object>>();
			try
            {
                List<CommonIDTitle<long, string>> DependentdataList = await GetDependent(oPDQuick);
                TupleList.Add(new Tuple<string, object>("GetDependent", DependentdataList));
                // A null EmployeeCode makes Trim throw; the catch logs the exception and rethrows
                // it, unlike the lookup methods that swallow errors.
                string EmployeeOldCode = oPDQuick.EmployeeCode.Trim();
                if (!String.IsNullOrEmpty(EmployeeOldCode))
                {
                    string EmployeeCode = EmployeeOldCode;                    

                    EmployeeSearch EmployeeSearchdata = new EmployeeSearch();
                    EmployeeSearchdata.EmployeeCode = EmployeeCode;
                    // A checked participant type searches with source type 1009 at the user's
                    // location; the location filter is also applied when deputation is unchecked,
                    // so only deputation checked with the participant box unchecked searches
                    // without it.
                    if (oPDQuick.isParticipantTypeChecked)
                    {
                        EmployeeSearchdata.ParticipantSourceTypeId = 1009;
                        EmployeeSearchdata.EmployeeLocationId = SecuritySession.UserProfile.LocationId;
                    }
                    if (!oPDQuick.isDeputationChecked)
                    {
                        EmployeeSearchdata.EmployeeLocationId = SecuritySession.UserProfile.LocationId;
                    }
                    EmployeeSearchdata.OrgId = SecuritySession.UserProfile.OrgId;

                    List<LordeFen.Core.Application.SearchBE.EmployeeSearch> EmployeedataList = await _EmployeeSearchDB.GetEmployeeDetails(EmployeeSearchdata);

                    // For ordinary employee searches it adds "SpanValues" holding an OPDQuick with
                    // the employee's status text, plus lifestyle diseases when a match exists;
                    // participant searches skip this step.
                    if (EmployeeSearchdata.ParticipantSourceTypeId != 1009)
                    {
                        LordeFen.Core.Business.ClinicalInformationBE.OPDQuick oPDQuickObj = new LordeFen.Core.Business.ClinicalInformationBE.OPDQuick();

                        oPDQuickObj.spnInActiveEmplyee = (await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pGetStatusOfEmployee]",
                              CommandType.StoredProcedure, new SqlParameter[] { 
                            clConnObj.GetSqlParam("@rCode",SqlDbType.VarChar,300,EmployeeSearchdata.EmployeeCode),
                            clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.BigInt,SecuritySession.UserProfile.StoreLocationId.ToString())
                            })).ToString();
                        if (EmployeedataList != null && EmployeedataList.Count > 0)
                        {
                            // The lifestyle-disease lookup uses the id and source type of the
                            // first matching employee only.
                            oPDQuickObj.spanLifestyleDiseases = (await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pGetLifeStyleDiseasesOfEmployee]",
                                  CommandType.StoredProcedure, new SqlParameter[] { 
                                    clConnObj.GetSqlParam("@rParticipantSourceId",SqlDbType.BigInt,EmployeedataList[0].Id.ToString()) ,
                                    clConnObj.GetSqlParam("@rParticipantSourceTypeId",SqlDbType.Int,EmployeedataList[0].ParticipantSourceTypeId.ToString())})).ToString();

                        }
                        TupleList.Add(new Tuple<string, object>("SpanValues", oPDQuickObj));
                    }

                    if (EmployeedataList != null && EmployeedataList.Count > 0)
                    {
                        TupleList.Add(new Tuple<string, object>("EmployeedataList", EmployeedataList));
                        // The first matching employee and the incoming request decide the
                        // examination session, whose own keyed list is nested under
                        // "tuples1_AssignExaminationSession".
                        List<Tuple<string, object>> ExaminationSessiondataListTemp = await AssignExaminationSession(EmployeedataList[0], oPDQuick);
                        TupleList.Add(new Tuple<string, object>("tuples1_AssignExaminationSession", ExaminationSessiondataListTemp));
                    }
                    else
                    {
                        // With no match, a message such as "Employee Code E12 is not proper" for
                        // input " E12 " is added under "SpanValues", so an ordinary search then
                        // has two "SpanValues" entries, an OPDQuick and then a string; the session
                        // lookup gets null and a blank OPDQuick.
                        LordeFen.Core.Business.ClinicalInformationBE.OPDQuick oPDQuickObj = new LordeFen.Core.Business.ClinicalInformationBE.OPDQuick();  // Empty for null Response
                        string spanValue = "Employee Code " + EmployeeOldCode + " is not proper";
                        TupleList.Add(new Tuple<string, object>("SpanValues", spanValue));
                        List<Tuple<string, object>> ExaminationSessiondataListTemp = await AssignExaminationSession(null, oPDQuickObj);
                        TupleList.Add(new Tuple<string, object>("tuples1_AssignExaminationSession", ExaminationSessiondataListTemp));
                    }
                }
                return TupleList;
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                throw;

            }
        }


        /// <summary>
        /// Checks each prescription line against stock with one procedure call per line, in list
        /// order; an empty list gives an empty result, and any failure discards earlier results and
        /// rethrows.
        /// </summary>
        public async Task<List<Tuple<string, string>>> BindPrescriptionGride(List<LordeFen.Core.Business.ClinicalInformationBE.Prescription> prescriptionlistTemp)
        {
            List<Tuple<string, string>> _tuple = new List<Tuple<string, string>>();
            try
            {
                for (int i = 0; i < prescriptionlistTemp.Count; i++)
                {

                    // The item id goes as a four-byte Int, the line's Total as a Float and the
                    // user's store location as the location.
                    string cellValue = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pCheckBothQty]", System.Data.CommandType.StoredProcedure, new SqlParameter[] {
                        clConnObj.GetSqlParam("@rStockItemId",System.Data.SqlDbType.Int,4,prescriptionlistTemp[i].StockitemId.ToString()),
                             clConnObj.GetSqlParam("@rQty",System.Data.SqlDbType.Float,prescriptionlistTemp[i].Total.ToString()),
                              clConnObj.GetSqlParam("@rLocationId",System.Data.SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString())
                        });

                    // Keys carry the zero-based position of the line, so the third prescription's
                    // result is stored under "prescriptionlistTemp_2".
                    _tuple.Add(new Tuple<string, string>("prescriptionlistTemp_" + i.ToString(), cellValue));
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return _tuple;
        }

		/// <summary>
		/// Builds the keyed values needed to reopen an examination for its participant: identity,
		/// status and lifestyle text for new examinations, a dependent list or single entry, and a
		/// blood-group id; a null Examination throws at the first property read and is rethrown.
		/// </summary>
		private async Task<List<Tuple<string, object>>> GetEmployee(LordeFen.Core.Business.ClinicalInformationBE.OPDQuick oPDQuickObj)
        {
            List<Tuple<string, object>> _tuple = new List<Tuple<string, object>>();
            try 
            { 
            LordeFen.Core.Business.ClinicalInformationBE.Examination initworkitem = oPDQuickObj.Examination;
            LordeFen.Core.Business.ClinicalInformationBE.OPDQuick Result = new LordeFen.Core.Business.ClinicalInformationBE.OPDQuick();
            Examination dataValue = new LordeFen.Core.Business.ClinicalInformationBE.Examination();
            // Only when a participant code exists does it add "ExaminationDetails" carrying that
            // code and the participant source id.
            if (initworkitem.ParticipantCode != null)
            {
                dataValue.EmployeeCode = initworkitem.ParticipantCode;
                dataValue.EmployeeId = initworkitem.ParticipantSourceId;
                _tuple.Add(new Tuple<string, object>("ExaminationDetails", dataValue));
                // Status and lifestyle text are fetched only for source types 95, 1001 and 1009,
                // and only while the examination Id is 0; they are added under
                // "oPDQuickExamDetails".
                if ((initworkitem.ParticipantSourceTypeId == 95) || (initworkitem.ParticipantSourceTypeId == 1001) || (initworkitem.ParticipantSourceTypeId == 1009))
                {
                    if (initworkitem.Id == 0)
                    {
                        Result.spnInActiveEmplyee = await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pGetStatusOfEmployee]",
                              CommandType.StoredProcedure, new SqlParameter[] {
                            clConnObj.GetSqlParam("@rCode",SqlDbType.VarChar,300,initworkitem.ParticipantCode),
                              clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.BigInt,SecuritySession.UserProfile.StoreLocationId.ToString())
                            });

                        Result.spanLifestyleDiseases = await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pGetLifeStyleDiseasesOfEmployee]",
                              CommandType.StoredProcedure, new SqlParameter[] { 
                                    clConnObj.GetSqlParam("@rParticipantSourceId",SqlDbType.BigInt,initworkitem.ParticipantSourceId.ToString()) ,
                                    clConnObj.GetSqlParam("@rParticipantSourceTypeId",SqlDbType.Int,initworkitem.ParticipantSourceTypeId.ToString())});

                        _tuple.Add(new Tuple<string, object>("oPDQuickExamDetails", Result));
                    }

                }
            }
            LordeFen.Core.Business.ClinicalInformationBE.OPDQuick oPDQuick = Result;
            List<CommonIDTitle<long, string>> DependentdataList = new List<CommonIDTitle<long, string>>();
            // With a non-empty code, types 95 and 1001 load the full dependent list and mark the
            // participant as selected; other types add a single id/title entry instead, so
            // "ExamGetDependent" holds either a list or one object depending on the type.
            if (!String.IsNullOrEmpty(initworkitem.ParticipantCode))
            {
                if ((initworkitem.ParticipantSourceTypeId == 95) || (initworkitem.ParticipantSourceTypeId == 1001))
                {
                    oPDQuick.EmployeeCode = initworkitem.ParticipantCode;
                    DependentdataList = await GetDependent(oPDQuick);
                    _tuple.Add(new Tuple<string, object>("ExamGetDependent", DependentdataList));
                    oPDQuick.DependentDropDownIdSelected = initworkitem.ParticipantSourceId;
                }
                else
                {
                    var DependentdataListdetails = new CommonIDTitle<long, string>();
                    DependentdataListdetails.Title = initworkitem.ParticipantName;
                    DependentdataListdetails.Id = initworkitem.ParticipantSourceId;
                    _tuple.Add(new Tuple<string, object>("ExamGetDependent", DependentdataListdetails));
                    oPDQuick.DependentDropDownId = initworkitem.ParticipantSourceId;
                    oPDQuick.DependentDropDownName = initworkitem.ParticipantName;
                }
                //linked to drop down from the dependents or others .
            }
            // In this method DependentDropDownIdSelected is set only in the 95/1001 branch, so the
            // blood-group step follows that branch when the participant source id is above 0.
            if (oPDQuick.DependentDropDownIdSelected > 0)
            {
                // The selected title is taken from the loaded dependent list only when the id is
                // present there; otherwise it stays as it was and the prefix below is empty.
                if (DependentdataList.Where(x => x.Id == oPDQuick.DependentDropDownIdSelected).ToList().Count>0)
                {
                    oPDQuick.DependentDropDownTextSelected = DependentdataList.Where(x => x.Id == oPDQuick.DependentDropDownIdSelected).FirstOrDefault().Title;
                }

                string value = "";
                object objBloodGroupId = 0;
                if (!string.IsNullOrEmpty(oPDQuick.DependentDropDownTextSelected))
                {
                    // Takes the text before the first hyphen: a title "SELF  - Name" gives "SELF
                    // " with its two trailing spaces, which must match exactly to pick the
                    // employee's blood group rather than a dependent's.
                    value = oPDQuick.DependentDropDownTextSelected.Split('-')[0];
                }
                if (value == "SELF  ")
                {
                    objBloodGroupId = await clConnObj.ExecuteSQLScalarAsync("prc_GetBloodGroupId", CommandType.StoredProcedure,
                           new SqlParameter[] { clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, oPDQuick.DependentDropDownIdSelected.ToString()) });
                }
                else
                {
                    objBloodGroupId = await clConnObj.ExecuteSQLScalarAsync("prc_GetDependentBloodGroupId", CommandType.StoredProcedure,
                            new SqlParameter[] { clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, oPDQuick.DependentDropDownIdSelected.ToString()) });
                }
                if (objBloodGroupId != null)
                {
                    // The blood-group id overwrites DependentDropDownIdSelected, with 0 mapped to
                    // -1; the tuple below still carries the raw value, so a 0 result shows as 0
                    // there and -1 on the property.
                    oPDQuick.DependentDropDownIdSelected = Convert.ToInt64(objBloodGroupId) == 0 ? -1 : Convert.ToInt64(objBloodGroupId);
                }
                _tuple.Add(new Tuple<string, object>("DependentDropDownIdSelected", objBloodGroupId));
            }
            } 
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return _tuple;
        }


        /// <summary>
        /// Loads the employee view tables for one examination from a stored procedure; unlike most
        /// lookups here, failures are logged and rethrown.
        /// </summary>
        public async Task<DataSet> BindEmployeeViewLists(long examinationId)
        {
            DataSet ds = new DataSet();
            try
            {
                       ds = await clConnObj.getDataSetAsync("[sExamination].[pGetEmployeeExaminationViewDatasNg_new]",
                           System.Data.CommandType.StoredProcedure,
                           new SqlParameter[] {
                       clConnObj.GetSqlParam("@rExaminationId",System.Data.SqlDbType.BigInt,examinationId.ToString()),
                            });

             
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                throw;
            }
            return ds;
        }

        /// <summary>
        /// Reads test-request rows for an examination: SourceId is sent as the examination id and
        /// TestAreaId as the test id, and age, gender and organisation come from the request
        /// object, not the session.
        /// </summary>
        public async Task<DataSet> BindTestDatasByExaminationId(LordeFen.Core.Business.ClinicalInformationBE.TestRequest objTest)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pGetTestRequestDatasByIdNg_new]",
                    System.Data.CommandType.StoredProcedure, new SqlParameter[] { 
                       clConnObj.GetSqlParam("@rExaminationId",System.Data.SqlDbType.BigInt,objTest.SourceId.ToString()),
                       clConnObj.GetSqlParam("@rTestId",System.Data.SqlDbType.Int,objTest.TestAreaId.ToString()),
                       clConnObj.GetSqlParam("@rSourceTypeId",SqlDbType.Int,objTest.SourceTypeId.ToString()),
                       clConnObj.GetSqlParam("@rAge",System.Data.SqlDbType.Int,objTest.Age.ToString()),
                       clConnObj.GetSqlParam("@rGenderId",System.Data.SqlDbType.Int,objTest.GenderId.ToString()),
                       clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,objTest.OrgId.ToString())
                    });
                               }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return ds;
        }

        /// <summary>
        /// Loads every detail table for one examination, filtered by the session's organisation and
        /// store location; on failure it returns an empty DataSet instead of throwing.
        /// </summary>
        public async Task<DataSet> GetExaminationDetail(long examinationId)
        {
                DataSet ds = new DataSet();
                try
                {
                    ds = await clConnObj.getDataSetAsync("[sExamination].[pGetAllExaminationDetails]",
                                   System.Data.CommandType.StoredProcedure,
                                   new SqlParameter[] {
                       clConnObj.GetSqlParam("@rExaminationId",System.Data.SqlDbType.BigInt,examinationId.ToString() ),
                       clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString() ),
                       clConnObj.GetSqlParam("@rStoreLocationId",System.Data.SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString() ),
                                   });
                }
                catch (Exception e)
                {
                    Serilog.Log.Error(e, e.Message);
                }
                return ds;
        }
    }
}
