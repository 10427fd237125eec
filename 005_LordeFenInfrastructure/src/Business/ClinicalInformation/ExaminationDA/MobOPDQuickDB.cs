/*
 * Backs a quick outpatient examination screen: it looks up an employee or deputation participant,
 * gathers dependents, vitals, prescriptions and alerts, and saves an examination. Most methods
 * build a SqlParameter array and run a stored procedure or text query through a fresh clConn,
 * returning DataSets, scalars or lists of (key, value) tuples labelled by key strings. Saving runs
 * ValidateQuantity, reads form values from a dictionary, creates the examination, puts its id into
 * each XML fragment, calls SaveOPDDetails and then raises fitness, incident, SMS and push alerts.
 * Many lookups and the save log and rethrow errors, while most dropdown and single-value reads log
 * them and return an empty, zero or null result.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.CommunicationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Infrastructure.Business.Communication.CommunicationBL;
using LordeFen.Infrastructure.Business.Communication.CommunicationDA;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Business.MaterialManagement.PharmacyDA;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using LordeFen.Infrastructure.Component.Alert.AlertProcessor;
using Serilog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using static LordeFen.Core.Common.Common;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA

{

    public class MobOPDQuickDB
    {
        /// <summary>
        /// Connection settings handed to every helper object this class builds; it is the only
        /// database configuration the SQL calls below receive.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Application configuration, passed on only to AlertNotification and NotificationService
        /// when a follow-up SMS or a push notification is sent.
        /// </summary>
        private readonly IConfiguration configuration;

        /// <summary>
        /// Settable upload mode text; GetDocuments does not read it, because its own parameter of
        /// the same name hides this property inside that method.
        /// </summary>
        public string UploadConfiguration { get; set; } = default!;
        /// <summary>
        /// Application settings forwarded to the alert, prescription, examination and notification
        /// helpers that take an options argument.
        /// </summary>
        public IOptions<AppSettings> Options { get; }

        /// <summary>
        /// Only stores the injected values; no connection is opened and no query runs until a
        /// method is called.
        /// </summary>
        public MobOPDQuickDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            Options = options;
            this.configuration = configuration;
        }

        /// <summary>
        /// Builds a new Helper on each read; GetUserConfigurationValueDirect on it supplies every
        /// per-organisation setting used below, such as sHrm.IsShowDependent and
        /// Examination.IsAutoDispense.
        /// </summary>
        private Core.Helper helperObj
        {
            get { return new Core.Helper(strConnectionString); }
        }

        /// <summary>
        /// This and each helper property that follows construct a fresh data-access object on every
        /// read, so no instance, and nothing set on one, is kept between two uses of the property.
        /// </summary>
        public EmployeeDetailsDB _employeeDetailsDB
        {
            get { return new EmployeeDetailsDB(strConnectionString); }
        }

        public CircularDB _CircularDB
        {
            get
            {
                return new CircularDB(strConnectionString);
            }
        }

        /// <summary>
        /// Used by FitnessAlert for the mail send and the mail log, each started on its own
        /// background task.
        /// </summary>
        public SendAlertRecipient _sendAlertRecipient
        {
            get
            {
                return new SendAlertRecipient(strConnectionString, Options);
            }
        }

        public EmployeeSearchDB _EmployeeSearchDB
        {
            get { return new EmployeeSearchDB(strConnectionString); }
        }

        public PrescriptionExaminationDB _PrescriptionExaminationDB
        {
            get { return new PrescriptionExaminationDB(strConnectionString, Options); }
        }

        public DrugDispenseAllDB _DrugDispenseAllDB
        {
            get
            {
                return new DrugDispenseAllDB(strConnectionString);
            }
        }

        public ExaminationCommonDB _ExaminationCommonDB
        {
            get { return new ExaminationCommonDB(strConnectionString); }
        }

        public PateintRegisterDB _PateintRegisterDB
        {
            get { return new PateintRegisterDB(strConnectionString); }
        }

        public ExaminationDB _ExaminationDB
        {
            get { return new ExaminationDB(strConnectionString, Options); }
        }
        public TestRequetDB _TestRequestDB
        {
            get { return new TestRequetDB(strConnectionString); }
        }

        /// <summary>
        /// Private because only SaveBtnClicked uses it, to raise the follow-up date alert for
        /// employee examinations.
        /// </summary>
        private AlertNotification AlertNotificationClient
        {
            get { return new AlertNotification(strConnectionString, configuration, Options); }
        }

        /// <summary>
        /// Every SQL call here goes through this property, and each read returns a new clConn; a
        /// parameter array built with one instance's GetSqlParam is therefore executed by another
        /// instance.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj
        {
            get { return new LordeFen.Core.Common.clConn(strConnectionString); }
        }

        public async Task<List<SubLocationDropdownDto>> LoadAllSubLocationDropDownLists(OPDQuick oPDQuick)
        {
            List<SubLocationDropdownDto> obj = new List<SubLocationDropdownDto>();

            try
            {
                SqlParameter[] arrParam = new SqlParameter[] {
                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),

                    clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, oPDQuick.UserId.ToString()),
                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, oPDQuick.OrgId.ToString())
           };

                string strSQLCommand = "sCommon.pLoadAllSubLocationDropDownLists";

                obj = (await clConnObj.ExecuteSQLAsync<SubLocationDropdownDto>(strSQLCommand, CommandType.StoredProcedure, arrParam)).ToList();

            }
            catch (Exception ec)
            {
                // Logged with the exception and rethrown unchanged, so callers still see the
                // original error; the other methods here that end their catch with throw follow
                // the same pattern.
                Log.Error(ec, ec.Message);
                throw;
            }

            return obj;

        }

        /// <summary>
        /// Handles a change of employee code on the screen and returns named parts for the client:
        /// dependents, the employee search result, status and lifestyle text, and the session data
        /// from AssignExaminationSession. With a code that is empty after trimming, only the
        /// GetDependent entry is returned.
        /// </summary>
        public async Task<List<Tuple<string, dynamic>>> EmployeeCodeChanged(OPDQuick oPDQuick)
        {
            // Each entry pairs a key string with a value of any type; the key is the only label
            // the client has for picking a part out of the list.
            List<Tuple<string, dynamic>> tuples = new();
            try
            {
                // Dependents are fetched before the code is checked, so this entry is present even
                // when the code is blank.
                List<CommonIDTitle<long, string>> tuples1 = await GetDependent(oPDQuick);
                tuples.Add(new Tuple<string, dynamic>("GetDependent", tuples1));
                // Trim raises NullReferenceException for a null code, though GetDependent above
                // already trims the same value and would fail first.
                string EmployeeCode = oPDQuick.EmployeeCode.Trim();
                if (!string.IsNullOrEmpty(EmployeeCode))
                {
                    string EmployeeOldCode = EmployeeCode;
                    EmployeeSearch EmployeeSearchdata = new EmployeeSearch();
                    EmployeeSearchdata.EmployeeCode = EmployeeCode;

                    // 1009 is sent as the participant source type and the location filter is
                    // applied. The same number is compared again further down to skip the status
                    // lookups for this kind of search.
                    if (oPDQuick.isParticipantTypeChecked)
                    {
                        EmployeeSearchdata.ParticipantSourceTypeId = 1009; //LordeFenDeputationId;
                        EmployeeSearchdata.EmployeeLocationId = oPDQuick.LocationId;
                    }

                    // The location filter is set when either box leads here: it is left out only
                    // when the participant type box is unchecked and the deputation box is
                    // checked.
                    if (!oPDQuick.isDeputationChecked)
                    {
                        EmployeeSearchdata.EmployeeLocationId = oPDQuick.LocationId;
                    }

                    EmployeeSearchdata.OrgId = oPDQuick.OrgId;
                    // The search can return several matches; only the first one is used by the
                    // lookups that follow.
                    List<EmployeeSearch> EmployeedataList = await _EmployeeSearchDB.GetEmployeeDetails(EmployeeSearchdata);

                    // The status and lifestyle queries run only for searches without the 1009
                    // source type, and the status query runs even when the search found nobody.
                    if (EmployeeSearchdata.ParticipantSourceTypeId != 1009)

                    {
                        // Fresh OPDQuick used only as a carrier for the two display texts; the
                        // caller's object is not touched by them.
                        OPDQuick oPDQuickObj = new();
                        //Active / Sent back to work / Absent
                        oPDQuickObj.spnInActiveEmplyee = (await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pGetStatusOfEmployee]",
                                CommandType.StoredProcedure,
                                new SqlParameter[]{
                                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, 300, EmployeeSearchdata.EmployeeCode),
                                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, oPDQuick.StoreLocationId.ToString()),
                                })).ToString();

                        //Life style deseases Employee
                        if (EmployeedataList != null && EmployeedataList.Count > 0)
                        {
                            // Lifestyle text needs the id and source type of the matched row, so
                            // it is skipped when the search is empty and spanLifestyleDiseases
                            // keeps its default.
                            oPDQuickObj.spanLifestyleDiseases = (await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pGetLifeStyleDiseasesOfEmployee]",
                                CommandType.StoredProcedure,
                                new SqlParameter[]{
                                    clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, EmployeedataList[0].Id.ToString()),
                                    clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, EmployeedataList[0].ParticipantSourceTypeId.ToString()),
                                })).ToString();

                        }

                        // Sent under the key SpanValues; in the not-found case a second SpanValues
                        // entry holding a message string follows, so the client receives two
                        // entries under one key.
                        tuples.Add(new Tuple<string, dynamic>("SpanValues", oPDQuickObj));
                    }

                    if (EmployeedataList != null && EmployeedataList.Count > 0)
                    {
                        tuples.Add(new Tuple<string, dynamic>("EmployeedataList", EmployeedataList));
                        // The first match drives the session data; its stored code, not the typed
                        // code, is what AssignExaminationSession passes on to GetDependent.
                        List<Tuple<string, dynamic>> tuples1_AssignExaminationSession = await AssignExaminationSession(EmployeedataList[0], oPDQuick);
                        tuples.Add(new Tuple<string, dynamic>("tuples1_AssignExaminationSession", tuples1_AssignExaminationSession));
                    }
                    else
                    {
                        // The request is replaced by a new OPDQuick, so AssignExaminationSession
                        // works with that object's default values rather than the caller's ids.
                        oPDQuick = new();

                        // Example: a typed code ABC12 gives the text Employee Code ABC12 is not
                        // proper; the code shown is the trimmed one.
                        String Code = "Employee Code " + EmployeeOldCode + " is not proper";
                        tuples.Add(new Tuple<string, dynamic>("SpanValues", Code));

                        // With a null employee only the popup alert, last-record and allergy parts
                        // are built, and the alert ids are sent as 0.
                        List<Tuple<string, dynamic>> tuples1_AssignExaminationSession = await AssignExaminationSession(null, oPDQuick);
                        tuples.Add(new Tuple<string, dynamic>("tuples1_AssignExaminationSession", tuples1_AssignExaminationSession));
                    }
                }
            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
                throw;
            }
            return tuples;
        }

        /// <summary>
        /// Builds the list of people who can be chosen as the patient for an employee code: the
        /// employee's family rows, filtered by a configuration switch. Each kept row becomes an
        /// entry whose Id is the family row's Id and whose Title is its Name.
        /// </summary>
        public async Task<List<CommonIDTitle<long, string>>> GetDependent(OPDQuick oPDQuick)
        {
            List<CommonIDTitle<long, string>> PayingPersonList = new();
            try
            {
                // The employee code is what is sent, despite the variable name; it is trimmed just
                // before the call.
                string LocationCode = oPDQuick.EmployeeCode;
                // Arguments are the organisation, the Employee family member type, 0, the trimmed
                // code and the location id.
                List<EmployeeFamilyDetails> EmployeeFamilyNameRelationList = (await _employeeDetailsDB.GetEmployeeFamilyNameRelation(oPDQuick.OrgId, (int)CommonID.LordeFenFamilyMemberType.Employee, 0, LocationCode.Trim(), oPDQuick.LocationId));

                CommonIDTitle<long, string>? PayingPerson = null;

                foreach (EmployeeFamilyDetails item in EmployeeFamilyNameRelationList)
                {

                    PayingPerson = new();
                    // The test reduces to: EmployeeId above 0, or sHrm.IsShowDependent true, or an
                    // examination with Id above 0 is loaded. Example: a family row with EmployeeId
                    // 0, switch false and no loaded examination is left out; the same row is kept
                    // while an existing examination is open. The setting is read up to twice per
                    // row.
                    if (item.EmployeeId > 0 || Convert.ToBoolean(helperObj.GetUserConfigurationValueDirect(oPDQuick.OrgId, 0, "sHrm.IsShowDependent", 0)) || oPDQuick.Examination != null && oPDQuick.Examination.Id > 0 && !Convert.ToBoolean(helperObj.GetUserConfigurationValueDirect(oPDQuick.OrgId, 0, "sHrm.IsShowDependent", 0)))
                    {
                        PayingPerson.Title = item.Name;
                        // Id comes from item.Id, the family row, not from item.EmployeeId.
                        PayingPerson.Id = item.Id;
                        PayingPersonList.Add(PayingPerson);
                    }
                }
            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
                throw;
            }
            return PayingPersonList;
        }
        /// <summary>
        /// Builds the data shown once a participant is chosen. For an employee (participant type
        /// box unchecked) it returns dependents, last height, blood group, prescriptions and status
        /// texts; for a participant type search it returns a single payer entry, age, empty
        /// lifestyle text and prescriptions. It then adds the prompt alert and, when the request
        /// carries an Examination, the last examination record and allergies.
        /// </summary>
        public async Task<List<Tuple<string, dynamic>>> AssignExaminationSession(EmployeeSearch EmployeeSearchData, OPDQuick oPDQuick)
        {
            List<Tuple<string, dynamic>> tuples = new();
            try
            {
                // Clears the accident id on the caller's object before anything else, so a value
                // set for an earlier participant is not carried into this one.
                oPDQuick.sAccidentId = null;

                if (EmployeeSearchData != null)
                {
                    if (!oPDQuick.isParticipantTypeChecked)
                    {
                        // Overwrites the request's code with the matched code so GetDependent
                        // below searches with the stored code rather than what was typed.
                        oPDQuick.EmployeeCode = EmployeeSearchData.EmployeeCode;
                        List<CommonIDTitle<long, string>> tuples1 = await GetDependent(oPDQuick);
                        tuples.Add(new Tuple<string, dynamic>("GetDependent", tuples1));
                        // Carrier for the status and lifestyle texts, sent to the client under the
                        // key oPDQuick1.
                        OPDQuick oPDQuick1 = new OPDQuick();
                        // Last recorded positive height for this participant, or an empty string
                        // when none exists.
                        string OpdQuickHeightTuple = await OPDHeight(EmployeeSearchData.Id);
                        tuples.Add(new Tuple<string, dynamic>("OPDHeight", OpdQuickHeightTuple));

                        dynamic BloodGroupDropDownId = 0;
                        // Blood group id as returned by prc_GetBloodGroupId for the employee id;
                        // the raw scalar, possibly null, goes into the result without conversion.
                        BloodGroupDropDownId = await clConnObj.ExecuteSQLScalarAsync("prc_GetBloodGroupId", CommandType.StoredProcedure, new SqlParameter[]{clConnObj.GetSqlParam ("@rId",SqlDbType.BigInt,EmployeeSearchData.Id.ToString ()  )});
                        tuples.Add(new Tuple<string, dynamic>("BloodGroupDropDownId", BloodGroupDropDownId));

                        // Prescription history is looked up with the Employee HR type and the
                        // employee id, and checked for stock at the request's store location.
                        List<Tuple<string, dynamic>> tupleGetEmployeePrescriptionDetail = await GetEmployeePrescriptionDetail((short)CommonID.LordeFenHRType.Employee, EmployeeSearchData.Id, oPDQuick.StoreLocationId);
                        tuples.Add(new Tuple<string, dynamic>("tupleGetEmployeePrescriptionDetail", tupleGetEmployeePrescriptionDetail));

                        // Same status query as in EmployeeCodeChanged, here keyed by the code
                        // assigned just above.
                        oPDQuick1.spnInActiveEmplyee = (await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pGetStatusOfEmployee]",
                                CommandType.StoredProcedure,
                                new SqlParameter[]{
                                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, 300, oPDQuick.EmployeeCode),
                                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, oPDQuick.StoreLocationId.ToString()),
                                 })).ToString();

                        oPDQuick1.spanLifestyleDiseases = (await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pGetLifeStyleDiseasesOfEmployee]",
                                CommandType.StoredProcedure,
                                new SqlParameter[]{
                                        clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, EmployeeSearchData.Id.ToString()),
                                        clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, EmployeeSearchData.ParticipantSourceTypeId.ToString()),
                                 })).ToString();

                        tuples.Add(new Tuple<string, dynamic>("oPDQuick1", oPDQuick1));
                    }
                    else
                    {
                        // A participant-type search has no family list, so the matched row itself
                        // is the only payer choice, with its Id and EmployeeName.
                        List<CommonIDTitle<long, string>> PayingPersonList = new();
                        CommonIDTitle<long, string>? PayingPerson = new()
                        {
                            Id = EmployeeSearchData.Id,
                            Title = EmployeeSearchData.EmployeeName
                        };
                        PayingPersonList.Add(PayingPerson);
                        tuples.Add(new Tuple<string, dynamic>("GetDependent", PayingPersonList));

                        // Age is looked up with the Deputation type for the matched id and is
                        // returned as text, empty when the query gives nothing.
                        string Age = await GetAge(EmployeeSearchData.Id, (int)CommonID.LordeFenDeputation.Deputation);
                        tuples.Add(new Tuple<string, dynamic>("getAge", Age));

                        // Lifestyle text is not queried in this branch; an empty string is sent
                        // under spanLifestyleDiseases instead.
                        tuples.Add(new Tuple<string, dynamic>("spanLifestyleDiseases", ""));

                        List<Tuple<string, dynamic>> tupleGetEmployeePrescriptionDetail = await GetEmployeePrescriptionDetail((short)CommonID.LordeFenDeputation.Deputation, EmployeeSearchData.Id, oPDQuick.StoreLocationId);
                        tuples.Add(new Tuple<string, dynamic>("tupleGetEmployeePrescriptionDetail", tupleGetEmployeePrescriptionDetail));

                    }

                }

                // A new PopupAlert replaces any alert on the request, then receives the
                // participant's id and source type, or 0 and 0 when no employee was found.
                oPDQuick.PopupAlert = new PopupAlert();
                if (EmployeeSearchData != null)
                {
                    oPDQuick.PopupAlert.ParticipantSourceId = EmployeeSearchData.Id;
                    oPDQuick.PopupAlert.ParticipantSourceTypeId = EmployeeSearchData.ParticipantSourceTypeId;
                }
                else
                {
                    oPDQuick.PopupAlert.ParticipantSourceId = 0;
                    oPDQuick.PopupAlert.ParticipantSourceTypeId = 0;
                }
                // GetPromptAlert copies only the two ids from this alert, so nothing else on the
                // request reaches the prompt query.
                PopupAlert PromptData = await GetPromptAlert(oPDQuick);
                tuples.Add(new Tuple<string, dynamic>("PromptData", PromptData));

                Examination? examinations = null;
                // The last-record and allergy parts need an Examination on the request; without
                // one, null is stored under both keys.
                if (oPDQuick != null && oPDQuick.Examination != null)
                {
                    // OrgId is copied onto the Examination because GetLastRecord and
                    // GetAlertRemark read the organisation only from there.
                    oPDQuick.Examination.OrgId = oPDQuick.OrgId;
                    examinations = await GetLastRecord(oPDQuick.Examination);
                }
                tuples.Add(new Tuple<string, dynamic>("examinations", examinations));

                List<Allergies>? AllergiesList = null;
                if (oPDQuick != null && oPDQuick.Examination != null)
                {
                    oPDQuick.Examination.OrgId = oPDQuick.OrgId;
                    AllergiesList = await GetAlertRemark(oPDQuick.Examination);
                }
                tuples.Add(new Tuple<string, dynamic>("AllergiesList", AllergiesList));
            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
                throw;
            }
            return tuples;
        }

        /// <summary>
        /// Loads the participant's earlier prescriptions and prepares them for the grid: one alert
        /// text holder per row, a list with repeated active items removed, and the stock flags from
        /// BindPrescriptionGrid. With no earlier prescriptions the returned list is empty.
        /// </summary>
        private async Task<List<Tuple<string, dynamic>>> GetEmployeePrescriptionDetail(short PatientSourceTypeId, Int64 PatientId, int storeLocationId)
        {
            List<Tuple<string, dynamic>> tuples = new();
            try
            {
                List<OPDQuick> oPDQuicks = new List<OPDQuick>();
                // The source type and the participant id together select which history is loaded.
                List<Prescription> DiseasePrescriptionList = await _ExaminationCommonDB.GetEmployeePrescriptionList(PatientSourceTypeId, PatientId);
                List<Prescription> Prescription_Prescriptionlist = new List<Prescription>();
                if (DiseasePrescriptionList != null && DiseasePrescriptionList.Count > 0)
                {
                    for (int i = 0; i < DiseasePrescriptionList.Count; i++)
                    {
                        OPDQuick oPDQuick = new OPDQuick();
                        // Each holder gets two spaces plus the row's DrugReminder appended to
                        // whatever a new OPDQuick holds; a null reminder adds only the spaces.
                        oPDQuick.spnAlertText += "  " + DiseasePrescriptionList[i].DrugReminder;
                        // Resets the dispensed quantity on the loaded row itself, so the same
                        // object placed in the grid list also shows 0.
                        DiseasePrescriptionList[i].DispensedQuantity = 0;

                        // A row is skipped only if an already kept row has the same StockitemId
                        // with Flag true and IsDelete false. Example: two rows for stock item 7,
                        // the first with Flag true and not deleted, keep only the first; if the
                        // first has Flag false, both are kept.
                        if (Prescription_Prescriptionlist.Find(item => item.StockitemId == DiseasePrescriptionList[i].StockitemId && item.Flag == true && item.IsDelete == false) == null)

                        {
                            Prescription_Prescriptionlist.Add(DiseasePrescriptionList[i]);
                        }
                        // One holder is added per loaded row, including rows skipped above, so
                        // oPDQuicks keeps the same count and order as the loaded list.
                        oPDQuicks.Add(oPDQuick);
                    }
                    tuples.Add(new Tuple<string, dynamic>("Prescription_Prescriptionlist", Prescription_Prescriptionlist));

                    tuples.Add(new Tuple<string, dynamic>("oPDQuicks", oPDQuicks));

                    // Stock flags are computed for the de-duplicated list only, at the given store
                    // location.
                    List<Tuple<string, dynamic>> tupleBindPrescriptionGride = await BindPrescriptionGrid(Prescription_Prescriptionlist, storeLocationId);
                    tuples.Add(new Tuple<string, dynamic>("tupleBindPrescriptionGride", tupleBindPrescriptionGride));
                }
            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
                throw;
            }
            return tuples;
        }

        /// <summary>
        /// Keeps rows not marked deleted for the grid and asks pCheckBothQty, once per kept row,
        /// about its Total at the store location. There is no try/catch here, so a query error
        /// reaches the caller without being logged by this method.
        /// </summary>
        public async Task<List<Tuple<string, dynamic>>> BindPrescriptionGrid(List<Prescription> Prescription_Prescriptionlist, int storeLocationId)
        {
            List<Tuple<string, dynamic>> tuples = new List<Tuple<string, dynamic>>();
            List<Prescription> Prescriptionlist = Prescription_Prescriptionlist;
            List<Prescription> PrescriptionlistTemp = new List<Prescription>();
            // A null input skips the PrescriptionGridView entry; flag_List is still added, holding
            // an empty list.
            if (Prescriptionlist != null)
            {
                for (int i = 0; i < Prescriptionlist.Count; i++)
                {
                    if (Prescriptionlist[i].IsDelete == false)
                    {
                        PrescriptionlistTemp.Add(Prescriptionlist[i]);
                    }
                }
                tuples.Add(new Tuple<string, dynamic>("PrescriptionGridView", PrescriptionlistTemp));
            }

            List<Tuple<string, dynamic>> tuples1 = new List<Tuple<string, dynamic>>();
            // One database round trip per kept row; the flags follow the order of the filtered
            // list, not of the input.
            for (int i = 0; i < PrescriptionlistTemp.Count; i++)
            {
                dynamic flag = 0;
                flag = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pCheckBothQty]", CommandType.StoredProcedure,
                new SqlParameter[]{
                    clConnObj.GetSqlParam ("@rStockItemId",SqlDbType.Int,4,PrescriptionlistTemp [i].StockitemId.ToString () ),
                     clConnObj.GetSqlParam ("@rQty",SqlDbType.Float,PrescriptionlistTemp [i].Total.ToString ()  ),
                      clConnObj.GetSqlParam ("@rLocationId",SqlDbType.Int,storeLocationId.ToString () ),
                });
                // Keys are flag_ plus the position in the filtered list: with kept rows A and B
                // the keys are flag_0 and flag_1, even if a deleted row sat between them in the
                // input.
                tuples1.Add(new Tuple<string, dynamic>("flag_" + i.ToString(), flag));
            }
            tuples.Add(new Tuple<string, dynamic>("flag_List", tuples1));
            return tuples;
        }
        /// <summary>
        /// Returns the height from the newest examination (highest examination id) of the
        /// participant that has a vital with a height above zero, as text; an empty string means
        /// none was found.
        /// </summary>
        private async Task<string> OPDHeight(long ParticipantSourceId)
        {
            string Hight = "";
            try
            {
                // Rows without a vital, or with no height, fail the ISNULL(Height,0) > 0 filter,
                // so the LEFT JOIN keeps only examinations with a recorded height. The participant
                // source type is fixed at 95 in the query text.
                string StrQuery = "select ISNULL(V.Height,0) AS Height FROM sExamination.tExamination E " +
                                "LEFT JOIN sExamination.tVital V ON V.SourceId = E.Id " +
                                "where ParticipantSourceId = @rParticipantSourceId " +
                                "and ParticipantSourceTypeId = 95 " +
                                "and Isnull(Height,0) > 0 " +
                                "order by E.id desc";
                DataSet HeightDs = await clConnObj.getDataSetAsync(StrQuery, CommandType.Text,
                    new SqlParameter[]{
                        clConnObj.GetSqlParam("@rParticipantSourceId",SqlDbType.BigInt,ParticipantSourceId.ToString())
                    });

                // Only the first row is read; ordering by E.id descending makes it the most recent
                // examination.
                if (HeightDs.Tables.Count > 0)
                {
                    if (HeightDs.Tables[0].Rows.Count > 0)
                    {
                        Hight = HeightDs.Tables[0].Rows[0]["Height"].ToString();
                    }
                }
            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
                throw;
            }
            return Hight;
        }
        /// <summary>
        /// Runs pGetAgeByTypeAndId for an id and participant type, both sent as BigInt; errors are
        /// logged and rethrown.
        /// </summary>
        public async Task<string> GetAge(long EmpId, int Type)
        {
            string? spnEmployeeAge = null;
            try
            {

                spnEmployeeAge = await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pGetAgeByTypeAndId]", CommandType.StoredProcedure,
                new SqlParameter[]{
                        clConnObj.GetSqlParam ("@rId",SqlDbType.BigInt,EmpId.ToString ()  ),
                       clConnObj.GetSqlParam ("@rType",SqlDbType.BigInt,Type.ToString()  ),
                });

            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
                throw;
            }
            // A null or empty scalar is returned as an empty string, never as null.
            return string.IsNullOrEmpty(spnEmployeeAge) ? "" : spnEmployeeAge.ToString();
        }

        /// <summary>
        /// Asks ExaminationCommonDB for the prompt alert of the participant named by
        /// oPDQuick.PopupAlert; only ParticipantSourceId and ParticipantSourceTypeId are passed on.
        /// </summary>
        public async Task<PopupAlert> GetPromptAlert(OPDQuick oPDQuick)
        {
            try
            {
                PopupAlert PopupAlertdata = new PopupAlert();
                // A missing alert is replaced on the caller's object, so after this call
                // oPDQuick.PopupAlert is set and the ids sent are those of a new PopupAlert.
                if (oPDQuick.PopupAlert == null)
                {
                    oPDQuick.PopupAlert = new PopupAlert();
                }
                PopupAlertdata.ParticipantSourceId = oPDQuick.PopupAlert.ParticipantSourceId;
                PopupAlertdata.ParticipantSourceTypeId = oPDQuick.PopupAlert.ParticipantSourceTypeId;
                // The object returned by ExaminationCommonDB replaces the local one and is
                // returned as is.
                PopupAlertdata = await _ExaminationCommonDB.GetPromptAlert(PopupAlertdata);
                return PopupAlertdata;

            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
                throw;
            }
        }
        /// <summary>
        /// Fetches the examination in the Last position for the participant, setup and source type,
        /// starting from CurrentId. Errors are logged and rethrown.
        /// </summary>
        private async Task<Examination> GetLastRecord(Examination examination)
        {
            Examination objExamination = new Examination();
            try
            {
                objExamination = await _ExaminationCommonDB.GetOPDExaminationNextPrevious(examination.OrgId, examination.ParticipantSourceId, examination.CurrentId, "Last", examination.SetupId, examination.ParticipantSourceTypeId);
            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
                throw;
            }
            return objExamination;
        }
        /// <summary>
        /// Looks up allergies for the examination's participant and organisation. A null
        /// examination is replaced by a new one, so the query then runs with its default ids.
        /// </summary>
        private async Task<List<Allergies>> GetAlertRemark(Examination examination)
        {
            var observations = new List<Allergies>();
            try
            {
                if (examination == null)
                {
                    examination = new Examination();
                }
                Allergies? AllergiesObj = new Allergies();
                AllergiesObj.ParticipantId = examination.ParticipantSourceId;
                // The source type is widened to long because the Allergies object carries it as
                // long.
                AllergiesObj.ParticipantSourceTypeId = (long)examination.ParticipantSourceTypeId;
                AllergiesObj.OrgId = examination.OrgId;
                observations = await _ExaminationCommonDB.GetAllergiesDetails(AllergiesObj);

            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
                throw;
            }
            return observations;
        }
        /// <summary>
        /// Loads the screen's dropdown tables for a store location, organisation and location. A
        /// failure is only logged, and the caller receives the empty DataSet created above, so code
        /// reading Tables[0] from it must check Tables.Count first.
        /// </summary>
        public async Task<DataSet> LoadDropDownLists(OPDQuick oPDQuick)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pOPDLoadAllDropDownLists]", CommandType.StoredProcedure,
                new SqlParameter[]{
                    clConnObj.GetSqlParam ("@rStoreLocationId",SqlDbType.Int,oPDQuick.StoreLocationId.ToString () ),
                    clConnObj.GetSqlParam ("@rOrgId",SqlDbType.Int,oPDQuick.OrgId.ToString () ),
                clConnObj.GetSqlParam ("@rLocationId",SqlDbType.Int,oPDQuick.LocationId.ToString () )  });
            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
            }
            return ds;


        }

        /// <summary>
        /// Loads the blood group choices, excluding obsolete rows. Like the other loaders here, an
        /// error gives an empty DataSet instead of an exception.
        /// </summary>
        public async Task<DataSet> LoadBloodGroupDropDown()
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pLoadBloodGroupDropDown]", CommandType.StoredProcedure, new SqlParameter[]{
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
            });
            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
            }


            return ds;


        }
        /// <summary>
        /// Reads the configured ranges with no parameters; an empty DataSet is returned on error.
        /// </summary>
        public async Task<DataSet> getConfigurationRanges()
        {

            DataSet Ds = new DataSet();
            try
            {
                Ds = await clConnObj.getDataSetAsync("[sExamination].[pGetConfigurationRanges]", CommandType.StoredProcedure);
            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
            }
            return Ds;



        }

        /// <summary>
        /// Sends systolic and diastolic values, as their ToString text, with the organisation id to
        /// pBloodPressureConfigWiseResultGet and returns its tables; an error gives an empty
        /// DataSet.
        /// </summary>
        public async Task<DataSet> BloodPressureConfigWiseResultGet(OPDQuick oPDQuick)
        {

            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pBloodPressureConfigWiseResultGet]", CommandType.StoredProcedure,
                    new SqlParameter[]
                  {
                clConnObj.GetSqlParam ("@rBPS",SqlDbType.NVarChar,oPDQuick.BloodPressureSystolic.ToString () ),
                  clConnObj.GetSqlParam ("@rBPD",SqlDbType.NVarChar,oPDQuick.BloodPressureDiastolic.ToString ()  ),
                  clConnObj.GetSqlParam ("@rOrgId",SqlDbType.Int,oPDQuick.OrgId.ToString () )

                  });

            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
            }
            return ds;
        }

        /// <summary>
        /// Sends height and weight as ToString text to pBMIConfigWiseResultGet; no organisation id
        /// is passed here, unlike the blood pressure call, and an error gives an empty DataSet.
        /// </summary>
        public async Task<DataSet> BMIConfigWiseResultGet(OPDQuick oPDQuick)
        {

            DataSet ds = new DataSet();
            try
            {

                ds = await clConnObj.getDataSetAsync("[sExamination].[pBMIConfigWiseResultGet]", CommandType.StoredProcedure,
                    new SqlParameter[]
                  {
                clConnObj.GetSqlParam ("@rHeight",SqlDbType.NVarChar,oPDQuick.Height.ToString () ),
                  clConnObj.GetSqlParam ("@rWeight",SqlDbType.NVarChar,oPDQuick.Weight.ToString () )

                  });

            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
            }
            return ds;


        }

        /// <summary>
        /// Pulse value goes in as text; the result tables come back unchanged, or an empty DataSet
        /// on error.
        /// </summary>
        public async Task<DataSet> PulseWiseResultGet(OPDQuick oPDQuick)
        {

            DataSet ds = new DataSet();
            try
            {

                ds = await clConnObj.getDataSetAsync("[sExamination].[pPulseWiseResultGet]", CommandType.StoredProcedure, new SqlParameter[]
                  {
                clConnObj.GetSqlParam ("@rPulse",SqlDbType.NVarChar,oPDQuick.Pulse.ToString () )


                  }
                  );
            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
            }
            return ds;


        }

        /// <summary>
        /// Same pattern for SPO2: the value is sent as text, and an error gives an empty DataSet.
        /// </summary>
        public async Task<DataSet> SPO2WiseResultGet(OPDQuick oPDQuick)
        {

            DataSet ds = new DataSet();
            try
            {

                ds = await clConnObj.getDataSetAsync("[sExamination].[pSPO2WiseResultGet]", CommandType.StoredProcedure, new SqlParameter[]
                  {
                clConnObj.GetSqlParam ("@rSPO2",SqlDbType.NVarChar,oPDQuick.SPO2.ToString () )


                  }
                  );
            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
            }
            return ds;


        }

        /// <summary>
        /// Returns the prescription dropdown tables with no filter; an error gives an empty
        /// DataSet.
        /// </summary>
        public async Task<DataSet> BindPrescriptionDropDown()
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pBindPrescriptionDropDown]", CommandType.StoredProcedure);

            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
            }
            return ds;
        }

        /// <summary>
        /// Lists test masters for an organisation, filtered by CurrentAlphabet; the id, main group
        /// and subgroup filters are always sent as 0. Errors are logged and an empty list is
        /// returned.
        /// </summary>
        public async Task<List<TestRequest>> GetTestRequestMasterList(TestRequest TestRequestObject, string CurrentAlphabet)
        {

            List<TestRequest> TestRequestList = new List<TestRequest>();

            string str = "[sOrderEntry].[pTestMasterForRequestGet]";

            try
            {

                IEnumerable<TestRequest> ir = await clConnObj.ExecuteSQLAsync<TestRequest>(str, CommandType.StoredProcedure,

                             new SqlParameter[]{

                             clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, 0.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, TestRequestObject.OrgId.ToString()),
                             clConnObj.GetSqlParam("@rCurrentAlphabet", SqlDbType.NVarChar, CurrentAlphabet),
                             clConnObj.GetSqlParam("@rServiceMainGroupId", SqlDbType.Int, 0.ToString()),
                             clConnObj.GetSqlParam("@rSubgroupId", SqlDbType.Int, 0.ToString())




                             }
                             );
                TestRequestList = ir.ToList();
            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
            }
            return TestRequestList;
        }

        /// <summary>
        /// Returns the parameter tables of one test for an organisation; an error gives an empty
        /// DataSet.
        /// </summary>
        public async Task<DataSet> GetTestParameterByTestId(int TestId, int OrgId)
        {
            DataSet dataSet = new DataSet();

            string str = "[sExamination].[pGetTestParameterByTestId]";

            try
            {
                dataSet = await clConnObj.getDataSetAsync(str, CommandType.StoredProcedure,

                             new SqlParameter[]{

                             clConnObj.GetSqlParam("@rTestId", SqlDbType.Int, TestId.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString())

                             }
                             );


            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
            }
            return dataSet;


        }
        /// <summary>
        /// Runs synchronously, unlike the rest of the class. Id is sent as 0 and Title as empty
        /// text, so the rows depend on ParameterId, OrgId and flag; errors are rethrown.
        /// </summary>
        public List<TestMaster> GetTestParameterMasterByName(int ParameterId, int OrgId, int flag)
        {
            List<TestMaster> PUL_TestParameterListData = new List<TestMaster>();
            try
            {

                PUL_TestParameterListData = clConnObj.ExecuteSQL<TestMaster>("[sOrderEntry].[pTestParameterMasterGetById]", new SqlParameter[]
                  {
                clConnObj.GetSqlParam ("@rId",SqlDbType.Int,"0" ),
                 clConnObj.GetSqlParam ("@rParameterId",SqlDbType.Int,ParameterId .ToString()),
                 clConnObj.GetSqlParam ("@rOrgId",SqlDbType.Int,OrgId .ToString() ),
                clConnObj.GetSqlParam ("@rFlag",SqlDbType.Int,flag .ToString()),
                clConnObj.GetSqlParam ("@rTitle",SqlDbType.VarChar,"")
                  });

            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
                throw;
            }
            return PUL_TestParameterListData;


        }


        /// <summary>
        /// Searches stock items that can be prescribed. Null text filters are sent as empty
        /// strings, MedicineType is sent as the subgroup id, and any error yields an empty list.
        /// </summary>
        public async Task<List<DrugStockItem>> GetStockitemPrescriptions(DrugStockItem stockItemobject)
        {
            List<DrugStockItem> StockItemDataList = new List<DrugStockItem>();



            string str = "sIp.pStockItemForPrescriptionGet";

            try
            {
                // Pairs linking DrugStockItem member names with result column names that differ,
                // such as StockItemName with Title, handed to customMapper before the query runs.
                Dictionary<string, string> strMap1 = new Dictionary<string, string>
                {
                    { "Id", "id" },
                    { "StockItemName","Title" },
                    { "DrugInstruction","Drugistruction" },
                    { "DrugInstructionId","DruginstructionId" },
                    { "Remark","DrugRemark" },
                    { "ItemSubGroupId","SubgroupId" }

                };

                clConnObj.customMapper<DrugStockItem>(strMap1);


                // LocationId and StoreLocationId are tested for null before ToString, and are sent
                // as NVarChar text, empty when unset.
                IEnumerable<DrugStockItem> ir = await clConnObj.ExecuteSQLAsync<DrugStockItem>(str, CommandType.StoredProcedure,

                             new SqlParameter[]{
                              clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,stockItemobject.OrgId .ToString ()),
                              clConnObj.GetSqlParam("@rStockitemName",SqlDbType.NVarChar, stockItemobject.Alphabet ==null?"":stockItemobject.Alphabet.ToString () ),
                              clConnObj.GetSqlParam("@rSubgroupCode",SqlDbType.NVarChar, stockItemobject.SubgroupCode ==null?"":stockItemobject.SubgroupCode.ToString () ),
                               clConnObj.GetSqlParam("@rLocationId",SqlDbType.NVarChar,stockItemobject .LocationId ==null? "":stockItemobject .LocationId .ToString ()),
                              clConnObj.GetSqlParam("@rSubGroupId",SqlDbType.Int, (stockItemobject.MedicineType).ToString()),
                              clConnObj.GetSqlParam("@rStockItemCategoryId", SqlDbType.Int, stockItemobject.StockItemCategoryId.ToString()),
                              clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, stockItemobject.UserId.ToString()),
                            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.NVarChar, stockItemobject.StoreLocationId == null ? "" : stockItemobject.StoreLocationId.ToString())

                             }
                             );

                StockItemDataList = ir.ToList();

            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
            }


            return StockItemDataList;
        }

        /// <summary>
        /// Returns the scalar from pCheckQuantityAvailable as an int; the long stock item id is
        /// sent as Int. Convert.ToInt32 gives 0 for a null scalar, and an error is logged and also
        /// gives 0, so a 0 result cannot be told apart from a failure.
        /// </summary>
        public async Task<int> CheckQuantityAvailableInStock(long StockItemId, int storeLocationId)
        {

            int StockItemDataList = 0;

            try
            {

                StockItemDataList = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pCheckQuantityAvailable]", CommandType.StoredProcedure,

                             new SqlParameter[]{
                              clConnObj.GetSqlParam("@rStockItemId",SqlDbType.Int,StockItemId.ToString ()),
                              clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int, storeLocationId.ToString ())

                             }
                             ));

            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
            }
            return StockItemDataList;
        }

        /// <summary>
        /// Returns the frequency schedule tables for one stock item, or an empty DataSet after an
        /// error.
        /// </summary>
        public async Task<DataSet> GetFrequencyScheduleInStock(int StockItemId)
        {

            DataSet dataSet = new DataSet();

            try
            {
                dataSet = await clConnObj.getDataSetAsync("[sExamination].[pGetFrequencySchedule]", CommandType.StoredProcedure,

                             new SqlParameter[]{
                              clConnObj.GetSqlParam("@rStockItemId",SqlDbType.Int,StockItemId.ToString ())
                             }
                             );

            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
            }
            return dataSet;
        }

        /// <summary>
        /// Fetches the instruction row for a stock item and returns the first match, or null when
        /// nothing matches or the query fails.
        /// </summary>
        public async Task<Prescription?> GetIstructionForPrescriptions(Prescription Prescriptionobject)
        {
            Prescription? PrescriptionInstructionData = null;

            string str = "sExamination.pInstructionForPrescriptionGet";

            try
            {
                // Pairs linking Prescription member names with column names, for example NoOfDays
                // with Duration and Reminder with DrugReminder.
                Dictionary<string, string> strMap1 = new Dictionary<string, string>
                {
                    { "DrugInstructionId", "DruginstructionId" },
                    { "StockItemId", "StockitemId" },
                     { "StokItem", "StockitemName" },
                    { "NoOfDays", "Duration" },
                    { "Remark", "StockItemremark" },
                     { "ItemSubGroupId", "SubGroupId" },
                     { "Reminder", "DrugReminder" }

                };

                clConnObj.customMapper<Prescription>(strMap1);

                IEnumerable<Prescription> ir = await clConnObj.ExecuteSQLAsync<Prescription>(str, CommandType.StoredProcedure,

                                 new SqlParameter[]{
                              clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,Prescriptionobject.OrgId .ToString ()),
                              clConnObj.GetSqlParam("@rStockItemId",SqlDbType.BigInt,Prescriptionobject.StockitemId .ToString ()),
                              clConnObj.GetSqlParam("@rNoOfdays",SqlDbType.Int, Prescriptionobject.Duration.ToString ()),
                              clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,Prescriptionobject.Title),
                              clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,Prescriptionobject.LocationId .ToString ())


                                 }
                                 );

                // Only the first row is kept; any further rows are dropped.
                PrescriptionInstructionData = ir.FirstOrDefault();

            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
            }


            return PrescriptionInstructionData;
        }

        /// <summary>
        /// Returns the quantity for a frequency id as an int, 0 when the scalar is null or the
        /// query fails.
        /// </summary>
        public async Task<int> GetFrequencyQty(int drpFrequency)
        {
            int Result = 0;
            try
            {

                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetFrequencyQty]", CommandType.StoredProcedure,

                             new SqlParameter[]{
                              clConnObj.GetSqlParam("@rFreqId",SqlDbType.Int, drpFrequency.ToString ())
                             }
                             ));

            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
            }

            return Result;



        }

        /// <summary>
        /// Sends the stock item, location and a float total to pGetFrequencyQtyTot; the float goes
        /// in as its ToString text, and the int result is 0 on null or error.
        /// </summary>
        public async Task<int> GetFrequencyQtyTot(int StockItemId, float Total, int LocationId)
        {
            int Tot = 0;
            try
            {

                Tot = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetFrequencyQtyTot]", CommandType.StoredProcedure,

                             new SqlParameter[]{
                              clConnObj.GetSqlParam("@rStockItemId",SqlDbType.Int, StockItemId.ToString ()),
                              clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int, LocationId.ToString ()),
                               clConnObj.GetSqlParam("@rTotal",SqlDbType.Float, Total.ToString ())
                             }
                             ));

            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
            }

            return Tot;



        }

        /// <summary>
        /// Returns pGetFlagForStockItem's value as an int. SaveBtnClicked runs the same procedure
        /// inline and treats 1 as the signal to write a single whole unit.
        /// </summary>
        public async Task<int> GetFlagForStockItem(int StockItemId)
        {
            int result = 0;
            try
            {

                result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetFlagForStockItem]", CommandType.StoredProcedure,

                             new SqlParameter[]{
                              clConnObj.GetSqlParam("@rStockItemId",SqlDbType.Int, StockItemId.ToString ())
                             }
                             ));

            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
            }
            return result;
        }
        /// <summary>
        /// Subgroup counterpart of GetFlagForStockItem, scoped to a store location;
        /// SaveBtnClicked's inline copy of this query also treats 1 as whole-unit issue.
        /// </summary>
        public async Task<int> GetFlagForStockItemSubGroup(int SubGroupId, int StoreLocationId)
        {
            int result = 0;
            try
            {

                result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetFlagForStockItemSubGroup]", CommandType.StoredProcedure,

                             new SqlParameter[]{
                              clConnObj.GetSqlParam("@rSubGroupId",SqlDbType.Int, SubGroupId.ToString ()),
                              clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int, StoreLocationId.ToString ())
                             }
                             ));

            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
            }
            return result;
        }
        /// <summary>
        /// Stand-alone form of the pCheckBothQty call also used in ValidateQuantity and
        /// BindPrescriptionGrid; an error is logged and gives 0, the same value ValidateQuantity
        /// reports as a quantity mismatch.
        /// </summary>
        public async Task<int> CheckBothQty(int StockItemId, float Total, int StoreLocationId)
        {
            int result = 0;
            try
            {

                result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pCheckBothQty]", CommandType.StoredProcedure, new SqlParameter[]{
                    clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, 4, StockItemId.ToString()),
                    clConnObj.GetSqlParam("@rQty",SqlDbType.Float,Total.ToString ()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,StoreLocationId .ToString ())
                }));

            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
            }
            return result;

        }

        /// <summary>
        /// Checks every prescription row before the save and stops at the first problem, returning
        /// its message with false; with no problem, or an empty list, it returns an empty message
        /// with true. The settings Examination.IsAutoDispense and
        /// OPD.IsEnableDispenseInPrescription are read once before the loop.
        /// </summary>
        private async Task<Tuple<object, bool>> ValidateQuantity(List<Prescription> Prescriptions, Examination Examination)
        {
            try
            {
                // bool.Parse accepts only True or False text, in any case; any other setting value
                // throws, which is logged and rethrown.
                bool IsAutoDispense = bool.Parse(helperObj.GetUserConfigurationValueDirect(Examination.OrgId, 0, "Examination.IsAutoDispense", 0));

                bool IsEnableDispenseInPrescription = bool.Parse(helperObj.GetUserConfigurationValueDirect(Examination.OrgId, 0, "OPD.IsEnableDispenseInPrescription", 0));

                foreach (Prescription item in Prescriptions)
                {
                    // Checks run in a fixed order per row: Total, dispensed quantity,
                    // pCheckBothQty, Duration, then the two auto-dispense checks. A row with Total
                    // 0 and Duration 0 is reported only as missing quantity.
                    if (item.Total <= 0)
                    {
                        return new Tuple<object, bool>("Add Quantity in Prescription", false);
                    }
                    else if (item.DispensedQuantity == 0 && IsAutoDispense && IsEnableDispenseInPrescription && !item.IsBatchWiseTracking && !item.IsNotInStore)
                    {
                        // Applies only when both settings are on and the row is neither batch
                        // tracked nor marked not in store; then a dispensed quantity of exactly 0
                        // blocks the save.
                        return new Tuple<object, bool>("Dispense Quantity Cannot be Zero For " + item.StockitemName, false);
                    }
                    else if (int.Parse((await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pCheckBothQty]", CommandType.StoredProcedure,

                                 new SqlParameter[]{
                               clConnObj.GetSqlParam("@rStockItemId",SqlDbType.Int,4, item.StockitemId.ToString () ),
                              clConnObj.GetSqlParam("@rQty",SqlDbType.Float,item.Total.ToString () ),
                              clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,Examination.StoreLocationId.ToString ()  )

                                 }
                                 )).ToString()) == 0)
                    {
                        // pCheckBothQty returning 0 for the row's Total at the examination's store
                        // location blocks the save; the scalar is parsed from its text, so a null
                        // result throws.
                        return new Tuple<object, bool>("Prescribed quantity is not equal to available quantity.",false);
                    }
                    else if (item.Duration <= 0)
                    {
                        return new Tuple<object, bool>("Add days in Prescription", false);
                    }
                    // Available quantity is read for every row that passed the checks above, even
                    // when neither check that uses it applies.
                    decimal QuantityInHand = await _DrugDispenseAllDB.GetAvailableQuantity(item.StockitemId, Examination.StoreLocationId, Examination.OrgId, 0);

                    // Only new rows (PrescriptionID 0 or less) kept in store are checked here.
                    // With auto-dispense on, a batch-tracked item is refused outright.
                    if (item.PrescriptionID <= 0 && !item.IsNotInStore && IsAutoDispense && item.IsBatchWiseTracking)
                    {
                        return new Tuple<object, bool>(item.StockitemName + " : Batch wise item cannot be auto dispense", false);
                    }
                    else if (item.PrescriptionID <= 0 && !item.IsNotInStore && QuantityInHand < item.Total && IsAutoDispense && !item.IsBatchWiseTracking)
                    {
                        // Example: a new, non-batch, in-store row with Total 10 and 6 in hand
                        // under auto-dispense fails here; with 10 in hand it passes.
                        return new Tuple<object, bool>("No quantity available to dispense For " + item.StockitemName, false);
                    }
                }
            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
                throw;
            }
            return new Tuple<object, bool>("", true);
        }
        /// <summary>
        /// Returns the flags of a cause; SaveBtnClicked reads CauseTypeId, IsTrackForFitness,
        /// IsTrackIncidentLog and IsCustomLog from row 0 of the first table. On error an empty
        /// DataSet comes back.
        /// </summary>
        public async Task<DataSet> CauseFlagsGet(int CauseId)
        {
            DataSet dataSet = new DataSet();


            try
            {
                dataSet = await clConnObj.getDataSetAsync("[sExamination].[pGetCauseFlags]", CommandType.StoredProcedure,

                               new SqlParameter[]{
                              clConnObj.GetSqlParam("@rCauseId",SqlDbType.Int, CauseId.ToString ())
                               }
                               );

            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
            }
            return dataSet;
        }

        /// <summary>
        /// Pads day and month to two digits for the dd/MM/yyyy parse in SaveBtnClicked. Example:
        /// 5/3/ followed by a four-digit year becomes 05/03/ followed by the same year. Text of ten
        /// or more characters, and empty text, is returned unchanged.
        /// </summary>
        private string GetDateN(string dateValue)
        {
            if (dateValue != "")
            {

                int len = dateValue.Length;
                String dateValueN = "";

                // Text shorter than ten characters must have three parts separated by '/'; fewer
                // parts throw IndexOutOfRangeException when dateValueArray[1] or [2] is read.
                if (len < 10)
                {
                    string[] dateValueArray = dateValue.Split('/');
                    if (dateValueArray[0].Length < 2)
                    {
                        dateValueN = "0" + dateValueArray[0];
                    }
                    else
                    {
                        dateValueN = dateValueArray[0];
                    }
                    if (dateValueArray[1].Length < 2)
                    {
                        dateValueN = dateValueN + "/" + "0" + dateValueArray[1];
                    }
                    else
                    {
                        dateValueN = dateValueN + "/" + dateValueArray[1];
                    }
                    dateValueN = dateValueN + "/" + dateValueArray[2];
                }

                // dateValueN stays empty when the text is ten characters or longer, and then the
                // input is kept as given.
                if (dateValueN != "")
                {
                    dateValue = dateValueN;
                }
            }


            return dateValue;
        }

        /// <summary>
        /// Saves the chosen blood group for the employee when the dropdown is enabled, and
        /// otherwise does nothing. Validate never changes, so the method returns true unless the
        /// update throws; it has no try/catch of its own.
        /// </summary>
        public async Task<bool> GeneralMethod(long EmployeeId, bool IsBloodGroupDrpEnabled, int BloodGroupId, Examination Examination)
        {

            bool Validate = true;



            if (IsBloodGroupDrpEnabled)
            {
                await clConnObj.ExecuteDMLSQLAsync("[sExamination].[pUpdateBloodGroup]", CommandType.StoredProcedure,

                                 new SqlParameter[]{
                              clConnObj.GetSqlParam("@rBloodGroup",SqlDbType.Int, BloodGroupId.ToString ()),
                              clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, Examination.OrgId.ToString () ),
                              clConnObj.GetSqlParam("@rEmployeeId",SqlDbType.BigInt, EmployeeId.ToString () )


                                 }
                                 );
            }
            return Validate;


        }
        /// <summary>
        /// Turns XML-sensitive characters into #-prefixed entity names: a&lt;b becomes a#lt;b and
        /// it's becomes it#39;s. A null input throws NullReferenceException.
        /// </summary>
        private string ReplaceSpecialChar(string str)
        {
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("'", "#39;");
            return str;
        }

        /// <summary>
        /// Example: 1,250.75 keeps every character, so the comma reaches Convert.ToDecimal in
        /// SaveBtnClicked, which reads it under the current culture.
        /// </summary>
        private string RemoveAllSpecialCharacters(string str)
        {
            // Keeps only ASCII letters, digits and the decimal separator. A minus sign is removed.
            str = Regex.Replace(str, "[^0-9a-zA-Z.,]+", string.Empty);
            return str;
        }

        /// <summary>
        /// Stores the general template text for an examination through
        /// pCreateGeneralTemplateExaminationN. Nothing is awaited, so it runs synchronously despite
        /// the async signature; an error is logged and not rethrown, so SaveBtnClicked carries on
        /// either way.
        /// </summary>
        public async Task CreateGeneralTemplateExamination(Int64 ExaminationId, int SourceTypeId, int OrgId, string str)
        {
            string strSQL = "[sExamination].[pCreateGeneralTemplateExaminationN]";
            try
            {
                clConnObj.ExecuteNonQuerySQL(strSQL, new SqlParameter[]
                {
                clConnObj.GetSqlParam ("@rExaminationId",SqlDbType.BigInt,ExaminationId .ToString() ),
                 clConnObj.GetSqlParam ("@rOrgId",SqlDbType.Int,OrgId .ToString()),
                clConnObj.GetSqlParam ("@rXML",SqlDbType.NVarChar,str ),
                clConnObj.GetSqlParam ("@rSourceTypeId",SqlDbType.Int,SourceTypeId .ToString () ),


                }
                   );
            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);

            }
        }

        /// <summary>
        /// Reads the IsSendAlert flag of the further action chosen on the OPD row of an
        /// examination. A missing action gives 0 through ISNULL, a missing OPD row gives a null
        /// scalar that Convert.ToBoolean turns into false, and an error also gives false.
        /// </summary>
        public async Task<bool> GetIsSendAlertAsync(long examinationId)
        {
            //sql command to get sendalert col
            bool isSendAlert = false;
            try
            {
                string strSQLCommand = "SELECT ISNULL(FAM.IsSendAlert,0) as result FROM sExamination.tOPD OPD LEFT JOIN sSafety.tFurtherActionMaster FAM ON OPD.FurtherActionId = FAM.Id WHERE OPD.ExaminationId = @rExaminationId";

                isSendAlert = Convert.ToBoolean(await clConnObj.ExecuteSQLScalarAsync(strSQLCommand, CommandType.Text,

                         new SqlParameter[]{
                              clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, examinationId.ToString())

                         }
                         ));
            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
            }
            return isSendAlert;

        }

        /// <summary>
        /// Validates and saves a full quick examination, then runs the follow-up steps. Form values
        /// arrive as a dictionary, and every early stop returns StatusCode -1 with a message and a
        /// null Examination. On success the labelled results are serialized to JSON, passed through
        /// EncryptAPIData_unicode into Data, and returned with StatusCode 1 and the updated
        /// Examination.
        /// </summary>
        public async Task<Tuple<CommonDataOut, Examination?>> SaveBtnClicked(List<Prescription> Prescriptions, Dictionary<string, dynamic> keyValuePairs, Examination Examination)
        {
            CommonDataOut commonDataOut = new();
            List<Tuple<string, dynamic>> tuples = new();
            // Null lists and dictionaries are replaced by empty ones, so the checks below can
            // count and index them.
            if (Prescriptions == null)
            {
                Prescriptions = new List<Prescription>();
            }
            if (keyValuePairs == null)
            {
                keyValuePairs = new Dictionary<string, dynamic>();
            }
                try
                {
                    // Prescription checks run first; nothing is written to the database until they
                    // pass.
                    Tuple<object, bool> tuple = await ValidateQuantity(Prescriptions, Examination);

                    if (tuple.Item2)
                    {

                        // Every key read with the indexer must be present; a missing one throws
                        // KeyNotFoundException, which is logged and rethrown. Only
                        // GroupItemPrescription is tested with ContainsKey.
                        int drpFitUnFit = Convert.ToInt32(keyValuePairs["drpFitUnFit"]);
                        string drpFitUnFitText = Convert.ToString(keyValuePairs["drpFitUnFitText"]);
                        int CauseId = Convert.ToInt32(keyValuePairs["CauseId"]);
                        long AppointmentId = Convert.ToInt64(keyValuePairs["AppointmentId"]);
                        long VisitingAppointmentId = Convert.ToInt64(keyValuePairs["VisitingAppointmentId"]);
                        long RegistrationId = Convert.ToInt64(keyValuePairs["RegistrationId"]);
                        long EmployeeId = Convert.ToInt64(keyValuePairs["EmployeeId"]);
                        long AccidentId = Convert.ToInt64(keyValuePairs["AccidentId"]);
                        string hdnFitnessDate = keyValuePairs["hdnFitnessDate"].ToString();
                        string hdnSpecificationRemark = keyValuePairs["hdnSpecificationRemark"].ToString();

                        string lblUnit = keyValuePairs["lblUnit"].ToString();
                        string Vitals = keyValuePairs["Vitals"].ToString();
                        string Appointments = keyValuePairs["Appointments"].ToString();
                        string Disese = keyValuePairs["Disese"].ToString();
                        string DiseaseDetails = keyValuePairs["DiseaseDetails"].ToString();
                        string Prescription = keyValuePairs["Prescription"].ToString();
                        string Complaint = keyValuePairs["Complaint"].ToString();
                        string Tests = keyValuePairs["Tests"].ToString();
                        string Referrals = keyValuePairs["Referrals"].ToString();
                        string Others = keyValuePairs["Others"].ToString();
                        string Personal = keyValuePairs["Personal"].ToString();
                        string History = keyValuePairs["History"].ToString();
                        string GroupItemPrescription = "";

                        if (keyValuePairs.ContainsKey("GroupItemPrescription"))
                        {
                            // The null-conditional leaves GroupItemPrescription null when the
                            // stored value is null.
                            GroupItemPrescription = keyValuePairs["GroupItemPrescription"]?.ToString();
                        }

                        // Empty habit text falls back to an empty Habits element, so
                        // SaveOPDDetails gets an element either way; the Tests text below does the
                        // same.
                        string Habitstr = "<Habits></Habits>";
                        string Habitstrtxt = keyValuePairs["Habitstr"].ToString();

                        if (Habitstrtxt != "" && Habitstrtxt != null)
                        {
                            Habitstr = Habitstrtxt;
                        }

                        string Teststr = "<Tests></Tests>";
                        string Teststrtxt = keyValuePairs["Teststr"].ToString();
                        if (Teststrtxt != "" && Teststrtxt != null)
                        {
                            Teststr = Teststrtxt;
                        }


                        // These flags must be True or False text; bool.Parse throws on anything
                        // else.
                        bool IsonSugarMedication = bool.Parse(keyValuePairs["hdnIsonSugarMedication"].ToString());
                        bool IsonBPMedication = bool.Parse(keyValuePairs["hdnIsonBPMedication"].ToString());
                        bool IsCustomLog = bool.Parse(keyValuePairs["IsCustomLog"].ToString());
                        bool isDataEntryTemplateModal = bool.Parse(keyValuePairs["isDataEntryTemplateModal"].ToString());
                        bool IsNewLSD = bool.Parse(keyValuePairs["hdnIsNewLSD"].ToString());
                        string employeeStatusText = Convert.ToString(keyValuePairs["EmployeeStatusText"]);


                        string datePickerFollowupText = Convert.ToString(keyValuePairs["datePickerFollowupText"]);
                        string txtFollowupafterdaysText = Convert.ToString(keyValuePairs["txtFollowupafterdaysText"]);
                        int vaccineDropDownListValue = Convert.ToInt32(keyValuePairs["vaccineDropDownListValue"]);
                        bool trTrackForFitnessVisible = bool.Parse(keyValuePairs["trTrackForFitnessVisible"].ToString());

                        // An Id of 0 marks a new examination; CreateExamination below replaces the
                        // Id, so IsFirstTime is the only record of this afterwards.
                        bool IsFirstTime = false;
                        if (Examination.Id == 0)
                        {
                            IsFirstTime = true;
                        }

                        bool IsBloodGroupDrpEnabled = Convert.ToBoolean(keyValuePairs["IsBloodGroupDrpEnabled"]);
                        // Flags of the chosen cause. If the lookup failed, cds has no tables and
                        // reading Tables[0] below throws, which is logged and rethrown.
                        DataSet cds = await CauseFlagsGet(CauseId);


                        Int64 ExecutiveStatusCode = 0;

                        int CauseTypeIfForFlag = int.Parse(cds.Tables[0].Rows[0]["CauseTypeId"].ToString());
                        bool isFolllowupvisible = bool.Parse(cds.Tables[0].Rows[0]["IsTrackForFitness"].ToString());
                        bool FunctionalityValidation = true;

                        // Each failed check overwrites validationResult, so only the last
                        // failure's message is returned. Example: a missing further action plus a
                        // missing vaccine returns Please select Vaccine.
                        string validationResult = string.Empty;

                        //Validate FutureActionMaster
                        if (Convert.ToBoolean(helperObj.GetUserConfigurationValueDirect(Examination.OrgId, 0,
                            "Examination.IsOPDFurtherActionMandatory", 0))
                            && employeeStatusText == "")
                        {
                            // Applies when the organisation requires a further action and the
                            // status text is empty.
                            validationResult = "Select Further Action";
                            FunctionalityValidation = false;
                        }

                        // Validation For OccuAssess
                        if (isFolllowupvisible || AccidentId > 0)
                        {
                            // A status is required when the cause tracks fitness or the
                            // examination is tied to an accident.
                            if (drpFitUnFit <= 0)
                            {
                                validationResult = "Select Status";
                                FunctionalityValidation = false;
                            }
                            // The branch is taken only when the text is exactly UnFit; other
                            // casings fail the first comparison.
                            if (drpFitUnFitText == "UnFit" && drpFitUnFitText.ToUpper() == "UNFIT")
                            {
                                if (datePickerFollowupText == "" || datePickerFollowupText == null)
                                {
                                    // A follow-up needs either a date or a number of days; this
                                    // fails only when both are empty.
                                    if (txtFollowupafterdaysText == "")
                                    {
                                        validationResult = "Enter Followup date or days";
                                        FunctionalityValidation = false;
                                    }
                                }

                                // checking If employee status = Sent back to work
                                if (employeeStatusText == "SENT BACK TO WORK")
                                {
                                    // An unfit result cannot keep the status SENT BACK TO WORK,
                                    // matched exactly in upper case.
                                    validationResult = "Please select another employee status";
                                    FunctionalityValidation = false;
                                }
                            }
                        }


                        //Validation For TimeBase Alert
                        if (datePickerFollowupText != string.Empty && Examination.DoctorFlag == 1)
                        {
                            // A follow-up date together with DoctorFlag 1 on the examination fails
                            // with this message.
                            validationResult = "Please select Doctor";
                            FunctionalityValidation = false;
                        }
                        CultureInfo customCulture = CultureInfo.InvariantCulture;
                        // The non-short-circuit & evaluates both sides; the check applies only to
                        // new examinations with a follow-up date.
                        if (datePickerFollowupText != string.Empty & IsFirstTime == true)
                        {
                            // d is yesterday, so a follow-up date of today passes and yesterday or
                            // earlier fails. GetDateN pads the text first; text that still does
                            // not match dd/MM/yyyy makes ParseExact throw FormatException.
                            DateTime d = DateTime.Today.AddDays(-1);
                            DateTime datePickerFollowupTextDate = DateTime.ParseExact(GetDateN(datePickerFollowupText.ToString()), "dd/MM/yyyy", customCulture);
                            if (datePickerFollowupTextDate <= d)
                            {
                                validationResult = "Followup date should be grater than or equal to todays date";
                                FunctionalityValidation = false;
                            }
                        }

                        // Validation For VaccineCertificate
                        if (CauseTypeIfForFlag == (int)CommonID.CauseType.VaccineCertification && vaccineDropDownListValue <= 0)
                        {
                            // Vaccine certification causes need a vaccine chosen; a dropdown value
                            // of 0 or less fails.
                            validationResult = "Please select Vaccine";
                            FunctionalityValidation = false;
                        }

                        if (FunctionalityValidation)
                        {

                            // GeneralMethod saves the blood group when enabled and returns true,
                            // so the examination is created next; DefaultBloodGroup must be
                            // present in the dictionary.
                            if (await GeneralMethod(EmployeeId, IsBloodGroupDrpEnabled, Convert.ToInt32(keyValuePairs["DefaultBloodGroup"]), Examination))
                            {
                                // The returned number is written into Examination.Id before it is
                                // checked: -101, -102 and -103 map to fixed messages, a positive
                                // value continues the save, and anything else ends with Error
                                // while Saving.
                                Int64 jaj = await _ExaminationCommonDB.CreateExamination(Examination);

                                ExecutiveStatusCode = jaj;


                                Examination.Id = ExecutiveStatusCode;

                                if (ExecutiveStatusCode == -101)
                                {

                                    commonDataOut.StatusMessage = "User not found on save";
                                    commonDataOut.StatusCode = -1;
                                    return new Tuple<CommonDataOut, Examination?>(commonDataOut, null);
                                }
                                else if (ExecutiveStatusCode == -102 || ExecutiveStatusCode == -103)
                                {
                                    commonDataOut.StatusMessage = "Employee not found on save";
                                    commonDataOut.StatusCode = -1;
                                    return new Tuple<CommonDataOut, Examination?>(commonDataOut, null);
                                }

                                else if (ExecutiveStatusCode > 0)
                                {
                                    long? AddallAreaStatusCode;
                                    long AreaStatusCode = 0;






                                    // Reloads the saved examination; row 0 of the first table
                                    // supplies the Id and AccidentId used from here on, and the
                                    // whole DataSet goes back to the client as Employeeds.
                                    DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pExaminationGet]", CommandType.StoredProcedure,

                                new SqlParameter[]{
                              clConnObj.GetSqlParam("@rId",SqlDbType.BigInt,ExecutiveStatusCode .ToString ())

                                }
                                );
                                    // AccidentId from the saved row, 0 when the row holds 0; it
                                    // later decides between the two incident log branches for an
                                    // existing examination.
                                    long hdnAccidentLogId = (long.Parse(ds.Tables[0].Rows[0]["AccidentId"].ToString()) == 0) ? 0
                                       : long.Parse(ds.Tables[0].Rows[0]["AccidentId"].ToString());



                                    tuples.Add(new Tuple<string, dynamic>("ExecutiveStatusCode", ExecutiveStatusCode));
                                    tuples.Add(new Tuple<string, dynamic>("Employeeds", ds));

                                    // AreaStatusCode is set to 1 here and sent to the client under
                                    // the AreaStatusCode key.
                                    AddallAreaStatusCode = 1;



                                    AreaStatusCode = (long)AddallAreaStatusCode;

                                    //opd Prescription         
                                    StringBuilder PrescriptionDetailString = new StringBuilder();
                                    // Prescription rows are written as one XML string: an
                                    // ExaminPrescriptionDetail element with one Prescription
                                    // element per row and attribute values in single quotes.
                                    PrescriptionDetailString.Append("<ExaminPrescriptionDetail>");

                                    // IsFirst is not changed after this, so every row is written
                                    // with Isobsolete = 'True'.
                                    bool IsFirst = true;

                                    if (Prescriptions.Count > 0)
                                    {
                                        // Read once for the whole list. A null value means no
                                        // Total or DispensedQty attribute is written for rows with
                                        // a positive Total.
                                        string OPDIssueInWholeUnitItemwise = helperObj.GetUserConfigurationValueDirect(Examination.OrgId, 0, "Examination.OPDIssueInWholeUnitItemwise", 0);

                                        bool IsAutoDispense = bool.Parse(helperObj.GetUserConfigurationValueDirect(Examination.OrgId, 0, "Examination.IsAutoDispense", 0));

                                        foreach (var PrescriptionDrRow in Prescriptions)
                                        {

                                            // Numeric values go in through ToString; text values
                                            // are escaped below so a quote in them cannot end the
                                            // single-quoted attribute.
                                            PrescriptionDetailString.Append("<Prescription PrescriptionId = '" + PrescriptionDrRow.PrescriptionID.ToString() + "'");
                                            PrescriptionDetailString.Append(" OrgId = '" + Examination.OrgId.ToString() + "'");
                                            PrescriptionDetailString.Append(" PrescriptionDetailId = '" + PrescriptionDrRow.PrescriptiondetailId.ToString() + "'");
                                            PrescriptionDetailString.Append(" StockItemId = '" + PrescriptionDrRow.StockitemId.ToString() + "'");
                                            PrescriptionDetailString.Append(" DrugFrequencyId = '" + PrescriptionDrRow.DrugFreqId.ToString() + "'");
                                            PrescriptionDetailString.Append(" DrugQuantity = '" + PrescriptionDrRow.DrugQty.ToString() + "'");
                                            // Dosage repeats DrugQty, the same value as
                                            // DrugQuantity.
                                            PrescriptionDetailString.Append(" Dosage = '" + PrescriptionDrRow.DrugQty.ToString() + "'");
                                            // SecurityElement.Escape turns <, >, &, double and
                                            // single quotes into XML entities; a null input gives
                                            // null, which concatenates as empty text.
                                            PrescriptionDetailString.Append(" DrugFrequencyText = '" + SecurityElement.Escape(PrescriptionDrRow.DrugFrequencyText) + "'");
                                            PrescriptionDetailString.Append(" DrugInstruction = '" + SecurityElement.Escape(PrescriptionDrRow.DrugInstruction) + "'");
                                            PrescriptionDetailString.Append(" DrugScheduleId = '" + PrescriptionDrRow.DrugScheduleId.ToString() + "'");
                                            // The id is taken from the reloaded row rather than
                                            // from ExecutiveStatusCode.
                                            PrescriptionDetailString.Append(" ExaminationId = '" + ds.Tables[0].Rows[0]["Id"].ToString() + "'");
                                            // The remark uses ReplaceSpecialChar's #-prefixed
                                            // names instead of XML entities, so an & is stored as
                                            // #amp;.
                                            PrescriptionDetailString.Append(" StockRemark = '" + ReplaceSpecialChar(PrescriptionDrRow.Remark) + "'");
                                            // This check runs after CreateExamination, so stopping
                                            // here returns -1 while the examination row already
                                            // exists, and none of the prescription XML is saved.
                                            if (PrescriptionDrRow.Duration <= 0)
                                            {
                                                commonDataOut.StatusCode = -1;
                                                commonDataOut.StatusMessage = "Add Prescription days";
                                                return new Tuple<CommonDataOut, Examination?>(commonDataOut, null);
                                            }
                                            PrescriptionDetailString.Append(" Duration = '" + PrescriptionDrRow.Duration.ToString() + "'");
                                            if (PrescriptionDrRow.Total <= 0)
                                            {
                                                commonDataOut.StatusCode = -1;
                                                commonDataOut.StatusMessage = "Add Prescription quantity";
                                                return new Tuple<CommonDataOut, Examination?>(commonDataOut, null);
                                            }
                                            // Characters other than letters, digits and the decimal
                                            // separator are stripped from Total, so 2.5 stays 2.5.
                                            // After the <=0 check above the value stays
                                            // positive, so the "Total <= 0" branch that follows
                                            // cannot be reached.
                                            PrescriptionDrRow.Total = Convert.ToDecimal(RemoveAllSpecialCharacters(PrescriptionDrRow.Total.ToString()));
                                            // A dispensed quantity of 0 or less is written as 0.
                                            string DispenseQty = (PrescriptionDrRow.DispensedQuantity <= 0 ? "0" : (PrescriptionDrRow.DispensedQuantity).ToString());



                                            if (PrescriptionDrRow.Total <= 0)
                                            {
                                                PrescriptionDetailString.Append(" Total = '" + PrescriptionDrRow.Total.ToString() + "'");
                                                PrescriptionDetailString.Append(" DispensedQty = '" + DispenseQty + "'");
                                            }
                                            else if (OPDIssueInWholeUnitItemwise != null)
                                            {
                                                // The setting decides between an item-level check
                                                // and a subgroup-level check; either returning 1
                                                // makes the row issue one whole unit. Example: Total
                                                // 2.5 with flag 1 is written as Total '1', with
                                                // DispensedQty '1' under auto-dispense and '0'
                                                // otherwise.
                                                if (bool.Parse(OPDIssueInWholeUnitItemwise))
                                                {
                                                    // The scalar is parsed from its text, so a null
                                                    // result throws.
                                                    if (int.Parse((await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetFlagForStockItem]", CommandType.StoredProcedure,

                                                                 new SqlParameter[]{
                                                              clConnObj.GetSqlParam("@rStockItemId",SqlDbType.Int,PrescriptionDrRow.StockitemId .ToString ()),
                                                                 }
                                                                 )).ToString()) == 1)
                                                    {
                                                        PrescriptionDetailString.Append(" Total = '" + (1).ToString() + "'");
                                                        PrescriptionDetailString.Append(" DispensedQty = '" + ((IsAutoDispense) ? (1).ToString() : (0).ToString()) + "'");
                                                    }
                                                    else
                                                    {
                                                        PrescriptionDetailString.Append(" Total = '" + PrescriptionDrRow.Total.ToString() + "'");
                                                        PrescriptionDetailString.Append(" DispensedQty = '" + DispenseQty + "'");
                                                    }
                                                }
                                                else
                                                {
                                                    // Subgroup check, keyed by the row's SubGroupId and
                                                    // the examination's store location.
                                                    if (int.Parse((await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetFlagForStockItemSubGroup]", CommandType.StoredProcedure,

                                                          new SqlParameter[]{
                                                                  clConnObj.GetSqlParam("@rSubGroupId",SqlDbType.Int,PrescriptionDrRow.SubGroupId .ToString ()),
                                                                    clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,Examination.StoreLocationId .ToString ())
                                                          }
                                                          )).ToString()) == 1)
                                                    {
                                                        PrescriptionDetailString.Append(" Total = '" + (1).ToString() + "'");
                                                        PrescriptionDetailString.Append(" DispensedQty = '" + ((IsAutoDispense) ? (1).ToString() : (0).ToString()) + "'");
                                                    }
                                                    else
                                                    {
                                                        PrescriptionDetailString.Append(" Total = '" + PrescriptionDrRow.Total.ToString() + "'");
                                                        PrescriptionDetailString.Append(" DispensedQty = '" + DispenseQty + "'");
                                                    }
                                                }
                                            }
                                            // The remaining attributes copy flags from the row and
                                            // ids from the Examination; SourceTypeId and
                                            // QueueTypeId are fixed to the OPD and doctors' queue
                                            // values.
                                            PrescriptionDetailString.Append(" IsAllowDirectIssue = '" + PrescriptionDrRow.IsAllowDirectIssue.ToString() + "'");
                                            PrescriptionDetailString.Append(" IsNotInStore = '" + PrescriptionDrRow.IsNotInStore.ToString() + "'");
                                            PrescriptionDetailString.Append(" IsDispensed = '" + PrescriptionDrRow.IsDispensed.ToString() + "'");
                                            PrescriptionDetailString.Append(" CreatedUserId = '" + Examination.UserId.ToString() + "'");
                                            PrescriptionDetailString.Append(" StoreLocationId = '" + Examination.StoreLocationId.ToString() + "'");
                                            PrescriptionDetailString.Append(" SourceTypeId = '" + ((int)CommonID.CommonType.OPD).ToString() + "'");
                                            PrescriptionDetailString.Append(" QueueTypeId = '" + ((int)CommonID.LordeFenQueueTypes.DoctorsQueue).ToString() + "'");
                                            PrescriptionDetailString.Append(" LocationId = '" + Examination.LocationId.ToString() + "'");
                                            PrescriptionDetailString.Append(" Isobsolete = '" + IsFirst.ToString() + "'");
                                            // The same unit text from the form is written on every
                                            // row.
                                            PrescriptionDetailString.Append(" ConsumeUOM = '" + SecurityElement.Escape(lblUnit) + "'");
                                            PrescriptionDetailString.Append(" />");
                                        }
                                    }

                                    string PrescriptionToString = String.Empty;
                                    // With no prescriptions the string is just the empty root
                                    // element, which SaveOPDDetails still receives.
                                    PrescriptionDetailString.Append("</ExaminPrescriptionDetail>");
                                    PrescriptionToString = PrescriptionDetailString.ToString();

                                    // Each XML fragment from the client carries $EXAMINATIONID$
                                    // where the new id belongs; every occurrence is replaced with
                                    // the saved row's Id, so with Id 42 the token becomes 42
                                    // throughout. Habitstr, Teststr and GroupItemPrescription are
                                    // passed without this replacement.
                                    Vitals = Vitals.Replace("$EXAMINATIONID$", ds.Tables[0].Rows[0]["Id"].ToString());
                                    Appointments = Appointments.Replace("$EXAMINATIONID$", ds.Tables[0].Rows[0]["Id"].ToString());
                                    Disese = Disese.Replace("$EXAMINATIONID$", ds.Tables[0].Rows[0]["Id"].ToString());
                                    DiseaseDetails = DiseaseDetails.Replace("$EXAMINATIONID$", ds.Tables[0].Rows[0]["Id"].ToString());

                                    Prescription = Prescription.Replace("$EXAMINATIONID$", ds.Tables[0].Rows[0]["Id"].ToString());
                                    PrescriptionToString = PrescriptionToString.Replace("$EXAMINATIONID$", ds.Tables[0].Rows[0]["Id"].ToString());

                                    Tests = Tests.Replace("$EXAMINATIONID$", ds.Tables[0].Rows[0]["Id"].ToString());
                                    Referrals = Referrals.Replace("$EXAMINATIONID$", ds.Tables[0].Rows[0]["Id"].ToString());
                                    Complaint = Complaint.Replace("$EXAMINATIONID$", ds.Tables[0].Rows[0]["Id"].ToString());
                                    Others = Others.Replace("$EXAMINATIONID$", ds.Tables[0].Rows[0]["Id"].ToString());
                                    Personal = Personal.Replace("$EXAMINATIONID$", ds.Tables[0].Rows[0]["Id"].ToString());
                                    History = History.Replace("$EXAMINATIONID$", ds.Tables[0].Rows[0]["Id"].ToString());

                                    // SaveOPDDetails returns the procedure's scalar; only a value
                                    // whose text parses to 1 counts as success, and any other
                                    // number leads to the failure branch.
                                    if (
                                       int.Parse((await SaveOPDDetails(Vitals, Appointments, Disese, DiseaseDetails, Prescription, PrescriptionToString, Complaint, Tests, Referrals, Others, Habitstr, Teststr, GroupItemPrescription, IsonSugarMedication, IsonBPMedication, IsNewLSD, isDataEntryTemplateModal)).ToString()) == 1)
                                    {


                                        // The data-entry template path also stores the Personal
                                        // text through CreateGeneralTemplateExamination and the
                                        // History text through ExaminationDB.SaveHistory.
                                        if (isDataEntryTemplateModal == true)
                                        {
                                            await CreateGeneralTemplateExamination(ExecutiveStatusCode, (int)CommonType.OPD, Examination.OrgId, Personal);
                                            _ExaminationDB.SaveHistory(Examination, History, 0, "", "", "");
                                        }


                                        // When the save carried no prescriptions,
                                        // pUpdatePrescriptionDetail is run for the examination id.
                                        if (Prescriptions.Count == 0)
                                        {
                                            await clConnObj.ExecuteDMLSQLAsync("[sExamination].[pUpdatePrescriptionDetail]", CommandType.StoredProcedure,

                                                                 new SqlParameter[]{
                                              clConnObj.GetSqlParam ("@rSourceId",SqlDbType.BigInt,ds.Tables[0].Rows[0]["Id"].ToString () )


                                                                 }
                                                                 );
                                        }
                                        // The specification remark arrives with #gt; and #lt; in
                                        // place of angle brackets; they are restored before saving
                                        // as VarChar with size -1, which SqlClient treats as
                                        // maximum length.
                                        if (!String.IsNullOrEmpty(hdnSpecificationRemark))
                                        {
                                            await clConnObj.ExecuteDMLSQLAsync("[sExamination].[pSaveSpecification]", CommandType.StoredProcedure,

                                         new SqlParameter[]{
                                              clConnObj.GetSqlParam ("@rSourceId",SqlDbType.BigInt,ds.Tables[0].Rows[0]["Id"].ToString () ),
                                              clConnObj.GetSqlParam("@rRemark",SqlDbType.VarChar,-1,hdnSpecificationRemark.Replace("#gt;", ">").Replace("#lt;", "<"))

                                         }
                                          );
                                        }

                                        // Registration, visiting appointment and appointment links
                                        // are each updated only when their id is above 0.
                                        if (RegistrationId > 0)
                                        {
                                            await clConnObj.ExecuteDMLSQLAsync("[sExamination].[pUpdateRegistration]", CommandType.StoredProcedure,

                                         new SqlParameter[]{
                                              clConnObj.GetSqlParam ("@rRegistrationId",SqlDbType.BigInt,RegistrationId .ToString () ),
                                              clConnObj.GetSqlParam ("@rSourceId",SqlDbType.BigInt,ds.Tables[0].Rows[0]["Id"].ToString () )


                                         }
                                          );


                                        }

                                        if (VisitingAppointmentId > 0)
                                        {
                                            // The visiting appointment id is sent in the parameter
                                            // named @rRegistrationId.
                                            await clConnObj.ExecuteDMLSQLAsync("[sExamination].[pUpdateVisitingAppointment]", CommandType.StoredProcedure,

                                         new SqlParameter[]{
                                              clConnObj.GetSqlParam ("@rRegistrationId",SqlDbType.BigInt,VisitingAppointmentId .ToString () ),
                                              clConnObj.GetSqlParam ("@rSourceId",SqlDbType.BigInt,ds.Tables[0].Rows[0]["Id"].ToString () )


                                         }
                                          );

                                        }

                                        if (AppointmentId > 0)
                                        {
                                            // The appointment id is likewise sent as
                                            // @rRegistrationId, with the examination id as
                                            // @rSourceId.
                                            await clConnObj.ExecuteDMLSQLAsync("[sExamination].[pUpdateAppointmentRegistration]", CommandType.StoredProcedure,

                                         new SqlParameter[]{
                                              clConnObj.GetSqlParam ("@rRegistrationId",SqlDbType.BigInt,AppointmentId .ToString () ),
                                              clConnObj.GetSqlParam ("@rSourceId",SqlDbType.BigInt,ds.Tables[0].Rows[0]["Id"].ToString () )


                                         }
                                          );


                                        }

                                        long examinationId = Convert.ToInt64(ds.Tables[0].Rows[0]["Id"].ToString());
                                        // The flag is read back from the database and stored on
                                        // the Examination returned to the caller.
                                        Examination.IsSendAlert = await GetIsSendAlertAsync(examinationId);

                                        // Only a new employee examination whose further action
                                        // sends alerts asks the client to open the medical
                                        // certificate.
                                        if (IsFirstTime && Examination.ParticipantSourceTypeId == (int)CommonID.LordeFenHRType.Employee
                                               && Examination.IsSendAlert)
                                        {
                                            tuples.Add(new Tuple<string, dynamic>("OpenMedicalCertificate", true));
                                        }


                                        // A follow-up date on an employee examination raises the
                                        // Examination_OccuAssessFollowUpDate alert, with the
                                        // examination, user and organisation carried in an
                                        // SMSPredefine.
                                        if (!string.IsNullOrEmpty(datePickerFollowupText)
                                              && Examination.ParticipantSourceTypeId == (int)CommonID.LordeFenHRType.Employee)
                                        {
                                            //SMS
                                            SMSPredefine smsPredefine = new();
                                            smsPredefine.ExaminationId = examinationId;
                                            smsPredefine.ScriptType = "StoredProcedure";
                                            smsPredefine.UserId = Examination.UserId;
                                            smsPredefine.OrgId = Examination.OrgId;
                                            smsPredefine.SourceEvent = "Custom";
                                            await AlertNotificationClient.SendAlert((short)CommonID.AlertEvent.Examination_OccuAssessFollowUpDate, smsPredefine, smsPredefine.OrgId, smsPredefine.UserId);
                                        }


                                        // From here the cause flags decide between three endings:
                                        // incident log handling for an existing examination,
                                        // incident log handling for a first save, or SaveIncidentN
                                        // followed by a redirect.
                                        tuples.Add(new Tuple<string, dynamic>("AreaStatusCode", AreaStatusCode));
                                        if (AreaStatusCode > 0)
                                        {
                                            bool IsIncidentLogHandled = false;
                                            if (long.Parse(ds.Tables[0].Rows[0]["Id"].ToString()) > 0)//Only Update case
                                            {

                                                //Track incident log
                                                if (bool.Parse(cds.Tables[0].Rows[0]["IsTrackIncidentLog"].ToString()) || bool.Parse(cds.Tables[0].Rows[0]["IsCustomLog"].ToString()))
                                                {
                                                    // Existing employee or deputation examinations whose
                                                    // cause tracks incidents or uses a custom log are
                                                    // handled here; IsIncidentLogHandled then keeps the
                                                    // redirect branch below from running.
                                                    if (!IsFirstTime)
                                                    {
                                                        if (Examination.ParticipantSourceTypeId == (int)CommonID.LordeFenHRType.Employee || Examination.ParticipantSourceTypeId == (int)CommonID.LordeFenHRType.Deputation)
                                                        {
                                                            // No accident on the saved row: the client is told
                                                            // to open the incident log. The details are fetched
                                                            // here but not returned, unlike the branch with an
                                                            // accident.
                                                            if (hdnAccidentLogId == 0)
                                                            {

                                                                if (drpFitUnFit > 0)
                                                                {
                                                                    // FitnessAlert runs only when a fit status was
                                                                    // chosen.
                                                                    await FitnessAlert(long.Parse(ds.Tables[0].Rows[0]["Id"].ToString()), Examination);
                                                                }

                                                                tuples.Add(new Tuple<string, dynamic>("SavedSuccessfully", true));
                                                                tuples.Add(new Tuple<string, dynamic>("OpenIncidentLog", true));
                                                                await GetExaminationDetailAll(long.Parse(ds.Tables[0].Rows[0]["Id"].ToString()), Examination);
                                                                tuples.Add(new Tuple<string, dynamic>("CallAfterSave", true));

                                                            }
                                                            else
                                                            {
                                                                if (drpFitUnFit > 0)
                                                                {
                                                                    await FitnessAlert(long.Parse(ds.Tables[0].Rows[0]["Id"].ToString()), Examination);
                                                                }
                                                                tuples.Add(new Tuple<string, dynamic>("SavedSuccessfully", true));
                                                                DataSet Sds = await GetExaminationDetailAll(long.Parse(ds.Tables[0].Rows[0]["Id"].ToString()), Examination);
                                                                tuples.Add(new Tuple<string, dynamic>("Sds", Sds));
                                                                tuples.Add(new Tuple<string, dynamic>("CallAfterSave", true));
                                                            }
                                                            IsIncidentLogHandled = true;
                                                        }
                                                    }

                                                }
                                            }


                                            // First save of an employee or deputation examination
                                            // with incident tracking: the same steps as above plus
                                            // OpenIncidentLog and the detail DataSet under Sds.
                                            if ((bool.Parse(cds.Tables[0].Rows[0]["IsTrackIncidentLog"].ToString()) || bool.Parse(cds.Tables[0].Rows[0]["IsCustomLog"].ToString())) && IsFirstTime
                                                && (Examination.ParticipantSourceTypeId == (int)CommonID.LordeFenHRType.Employee || Examination.ParticipantSourceTypeId == (int)CommonID.LordeFenHRType.Deputation))
                                            {//First save

                                                if (drpFitUnFit > 0)
                                                {
                                                    await FitnessAlert(long.Parse(ds.Tables[0].Rows[0]["Id"].ToString()), Examination);
                                                }
                                                tuples.Add(new Tuple<string, dynamic>("SavedSuccessfully", true));
                                                tuples.Add(new Tuple<string, dynamic>("OpenIncidentLog", true));
                                                DataSet Sds = await GetExaminationDetailAll(long.Parse(ds.Tables[0].Rows[0]["Id"].ToString()), Examination);
                                                tuples.Add(new Tuple<string, dynamic>("Sds", Sds));
                                                tuples.Add(new Tuple<string, dynamic>("CallAfterSave", true));

                                            }
                                            else if (!IsIncidentLogHandled)
                                            {
                                                // Any other case updates the incident data, sets
                                                // IsRedirect and returns at once, with StatusMessage
                                                // empty rather than Success.
                                                await SaveIncidentN(trTrackForFitnessVisible, AccidentId, hdnFitnessDate, drpFitUnFit, IsCustomLog);
                                                tuples.Add(new Tuple<string, dynamic>("IsRedirect", true));
                                                commonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(tuples));
                                                commonDataOut.StatusCode = 1;
                                                commonDataOut.StatusMessage = "";
                                                return new Tuple<CommonDataOut, Examination?>(commonDataOut, Examination);
                                            }



                                        }
                                        else
                                        {
                                            commonDataOut.StatusCode = -1;
                                            commonDataOut.StatusMessage = "Error while Saving";
                                            return new Tuple<CommonDataOut, Examination?>(commonDataOut, null);
                                        }





                                    }
                                    else
                                    {//Save All datas got excp
                                        // SaveOPDDetails did not return 1: for a new examination
                                        // the created id is passed to DeleteOPDById; an existing
                                        // examination is not touched here.
                                        if (IsFirstTime)
                                        {
                                            _ExaminationCommonDB.DeleteOPDById(ExecutiveStatusCode);
                                        }
                                        commonDataOut.StatusCode = -1;
                                        commonDataOut.StatusMessage = "Error while Saving";
                                        return new Tuple<CommonDataOut, Examination?>(commonDataOut, null);
                                    }//End Save All Datas


                                }//End of Executive Visit
                                else
                                {
                                    commonDataOut.StatusCode = -1;
                                    commonDataOut.StatusMessage = "Error while Saving";
                                    return new Tuple<CommonDataOut, Examination?>(commonDataOut, null);
                                }

                            }//End of General Method Validation

                        }//End of Functionality FitnessAction Furtheraction Validation
                        else
                        {
                            commonDataOut.StatusCode = -1;
                            commonDataOut.StatusMessage = validationResult;
                            return new Tuple<CommonDataOut, Examination?>(commonDataOut, null);
                        }


                    }
                    else
                    {
                        commonDataOut.StatusCode = -1;
                        commonDataOut.StatusMessage = tuple.Item1.ToString();
                        return new Tuple<CommonDataOut, Examination?>(commonDataOut, null);
                    }//End of Prescription Validation

                }
                catch (Exception ec)
                {
                    // Every error in the save, including dictionary, parse and database errors, is
                    // logged and rethrown to the caller.
                    Log.Error(ec, ec.Message);
                    throw;
                }
            

            

            // Reached after an incident log branch ran; the tuples collected so far are serialized
            // and returned with Success.
            commonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(tuples));
            commonDataOut.StatusCode = 1;
            commonDataOut.StatusMessage = "Success";
            return new Tuple<CommonDataOut, Examination?>(commonDataOut, Examination);
        }

        /// <summary>
        /// Sends all XML fragments and flags to pSaveAllExaminationDatas in one call and returns
        /// its scalar unchanged; SaveBtnClicked treats 1 as success. Errors are logged and
        /// rethrown.
        /// </summary>
        public async Task<dynamic> SaveOPDDetails(string Vitals, string Appointments, string Disese, string DiseaseDetails, string Prescription, string PrescriptionDetail, string Complaint, string Tests, string Referrals, string Others, string Habitstr, string Teststr, string GroupItemPrescription, bool IsonSugarMedication, bool IsonBPMedication, bool IsNewLSD, bool isDataEntryTemplateModal)
        {
            dynamic PrescriptionValidation;
            try
            {
                string strHabits = "<Habits></Habits>";
                string strTests = "<Tests></Tests>";
                // Empty habit or test text is sent as an empty root element; otherwise #gt; and
                // #lt; are turned back into angle brackets.
                if (!string.IsNullOrEmpty(Habitstr))
                {
                    strHabits = Habitstr.Replace("#gt;", ">").Replace("#lt;", "<");
                }
                // Teststr must not be null, since ToString is called on it before the emptiness
                // test.
                if (!string.IsNullOrEmpty(Teststr.ToString()))
                {
                    strTests = Teststr.Replace("#gt;", ">").Replace("#lt;", "<");
                }


                // Each text parameter is VarChar with size -1, so fragments of any length are sent
                // whole.
                PrescriptionValidation = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pSaveAllExaminationDatas]", CommandType.StoredProcedure,
                new SqlParameter[]{
                    clConnObj.GetSqlParam ("@rVital",SqlDbType.VarChar,-1,Vitals),
                     clConnObj.GetSqlParam ("@rAppointments",SqlDbType.VarChar,-1,Appointments),
                    clConnObj.GetSqlParam ("@rDisese",SqlDbType.VarChar,-1,Disese),
                     clConnObj.GetSqlParam ("@rDiseaseDetails",SqlDbType.VarChar,-1,DiseaseDetails),
                     clConnObj.GetSqlParam ("@rPrescription",SqlDbType.VarChar,-1,Prescription),
                      clConnObj.GetSqlParam ("@rPrescriptionDetail",SqlDbType.VarChar,-1,PrescriptionDetail),
                    clConnObj.GetSqlParam ("@rComplaint",SqlDbType.VarChar,-1,Complaint),
                     clConnObj.GetSqlParam ("@rTests",SqlDbType.VarChar,-1,Tests),
                     clConnObj.GetSqlParam ("@rReferrals",SqlDbType.VarChar,-1,Referrals),
                     clConnObj.GetSqlParam ("@rOthers",SqlDbType.VarChar,-1,Others ),
                     clConnObj.GetSqlParam ("@rHabits",SqlDbType.VarChar,-1,strHabits ),
                     clConnObj.GetSqlParam ("@rLSDTests",SqlDbType.VarChar,-1,strTests ),
                     clConnObj.GetSqlParam ("@rGroupItemPrescription",SqlDbType.VarChar,-1,GroupItemPrescription ),
                     clConnObj.GetSqlParam ("@rIsonSugarMedication",SqlDbType.Bit,IsonSugarMedication.ToString () ),
                      clConnObj.GetSqlParam ("@rIsonBPMedication",SqlDbType.Bit,IsonBPMedication.ToString () ),
                      clConnObj.GetSqlParam ("@rIsNewLSD",SqlDbType.Bit,IsNewLSD.ToString () ),
                        clConnObj.GetSqlParam ("@rIsDataEntryTemplateModal",SqlDbType.Bit,isDataEntryTemplateModal.ToString () )


                });

            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
                throw;
            }
            return PrescriptionValidation;
        }



        //Fitness Alert
        private async Task<Tuple<string, dynamic>> FitnessAlert(Int64 ExaminationId, Examination Examination)
        {
            // Emails a fitness alert for an examination when the event template is set to auto
            // send and recipients exist, logs the mail, and pushes a mobile notification. The
            // mail, the log and the notification run on background tasks; only the recipient
            // update at the end is awaited.
            DataTable dtfromemail, dtautosend;
            int Id;

            string body, bodyforNotification;

            short EventIdforMobNotification;
            // Common built with the connection strings supplies the mail provider check and the
            // mail configuration.
            Common _Commonobj = new Common(strConnectionString, null);
            DataSet dsMobileNotification = new DataSet();
            int OrgId = Examination.OrgId;
            long UserId = Examination.UserId;


            DataSet ds = new DataSet();

            Tuple<string, dynamic>? tpl = null;

            try
            {
                // pFitnessAlertEmployeeDetail must return the template row, the recipient row, the
                // result row and the notification recipients as tables 0 to 3; only Tables.Count >
                // 0 is tested before tables 1 and 2 are read.
                ds = await clConnObj.getDataSetAsync("[sExamination].[pFitnessAlertEmployeeDetail]", CommandType.StoredProcedure,
                    new SqlParameter[]{
                    clConnObj.GetSqlParam ("@rExaminationId",SqlDbType.BigInt,ExaminationId.ToString ())
                  }
                  );

                if (ds != null && ds.Tables.Count > 0)
                {
                    string EmailProvider = helperObj.GetUserConfigurationValueDirect(Examination.OrgId, 0, "Alert.EMailProvider", 0).ToString();
                    dtautosend = ds.Tables[0];
                    dtfromemail = ds.Tables[1];
                    DataTable dtResult = ds.Tables[2];



                    // Mail goes out only when each of the first three tables has a row, IsAutoSend
                    // reads True and the EmailIds text is not empty; otherwise nothing is sent.
                    if (dtautosend != null && dtfromemail != null && dtResult != null && dtautosend.Rows.Count > 0
                        && dtfromemail.Rows.Count > 0 && dtResult.Rows.Count > 0 && dtautosend.Rows[0]["IsAutoSend"].ToString() == "True"
                        && dtfromemail.Rows[0]["EmailIds"].ToString() != "")
                    {
                        // The mail body is the template, three line breaks, then the result text;
                        // the push message uses the result text alone.
                        body = dtautosend.Rows[0]["Template"].ToString() + "  <br/><br/><br/>";
                        body += dtResult.Rows[0]["Result"].ToString();


                        bodyforNotification = dtResult.Rows[0]["Result"].ToString();
                        EventIdforMobNotification = Convert.ToInt16(dtautosend.Rows[0]["EventId"]);

                        Id = 0;

                        int mailType = 0;

                        DataSet ds1 = new DataSet();
                        IDictionary<string, int> idDictionary = null;
                        // The provider setting selects a mail type and id, which then pick the
                        // organisation's mail configuration.
                        if (EmailProvider != null)
                        {
                            idDictionary = _Commonobj.CheckMailConfiguration(EmailProvider);
                            mailType = int.Parse(idDictionary["MailTypeId"].ToString());
                            Id = int.Parse(idDictionary["Id"].ToString());

                            ds1 = await _Commonobj.GetMailConfiguration(Examination.OrgId.ToString(), mailType, Id);
                        }

                        // The mail fields below are read from row 0 of the configuration table
                        // once Common.CheckDsIsNull accepts ds1.
                        if (Common.CheckDsIsNull(ds1))
                        {
                            int SMTPPort = int.Parse(ds1.Tables[0].Rows[0]["SMTPPort"].ToString());
                            string FromMail = ds1.Tables[0].Rows[0]["FromMail"].ToString();
                            string SendPassword = ds1.Tables[0].Rows[0]["SendPassword"].ToString();
                            string SendUserName = ds1.Tables[0].Rows[0]["SendUserName"].ToString();
                            string SMTPServer = ds1.Tables[0].Rows[0]["SMTPServer"].ToString();
                            string APIKey = ds1.Tables[0].Rows[0]["APIKey"].ToString();
                            string SecretKey = ds1.Tables[0].Rows[0]["SecretKey"].ToString();

                            bool IsEnable = Boolean.Parse(ds1.Tables[0].Rows[0]["EnableSSL"].ToString());



                            // StartNew is not awaited, so the method goes on at once and an
                            // exception inside these tasks never reaches this method's catch.
                            Task.Factory.StartNew(() => _sendAlertRecipient.SendExternalEmail(Id, dtfromemail.Rows[0]["EmailIds"].ToString(), FromMail, dtautosend.Rows[0]["MailSubject"].ToString(), body, "", "", "", APIKey, SecretKey, SMTPPort, SMTPServer, SendPassword, false, IsEnable, SendUserName));

                            // CreateEmailLogs receives the trimmed address list and body, the mail
                            // subject, the fixed event number 29 and source ids of 0.
                            Task.Factory.StartNew(() => _sendAlertRecipient.CreateEmailLogs(dtfromemail.Rows[0]["EmailIds"].ToString().Trim(), body.ToString().Trim(), dtautosend.Rows[0]["MailSubject"].ToString(), "Transaction", 29, OrgId, UserId, 0, 0));
                            // A DataTable can belong to only one DataSet, so table 3 is copied
                            // before being added; adding it directly would throw because it
                            // already belongs to ds.
                            dsMobileNotification.Tables.Add(ds.Tables[3].Copy());
                            Task.Factory.StartNew(() => SendDetails(dsMobileNotification, bodyforNotification, EventIdforMobNotification, OrgId, UserId));

                            // Sets the examination id on the associate recipients for the Fitness
                            // event at this store location.
                            string strQuery1 = "update sAlert.tAssociateRecipient set ExaminationId=@rid where Eventid=@rEventId and StoreLocationId=@rStorelocationid";

                            await clConnObj.ExecuteDMLSQLAsync(strQuery1, CommandType.Text, new SqlParameter[]{

                              clConnObj.GetSqlParam("@rId",SqlDbType.BigInt, ExaminationId.ToString()),
                              clConnObj.GetSqlParam("@rEventId", SqlDbType.Int, ((int)AlertEvent.Fitness).ToString()),
                               clConnObj.GetSqlParam("@rStorelocationid", SqlDbType.Int, Examination.StoreLocationId.ToString())
                            });
                        }

                    }
                }

                // The second item is tpl, which this method does not assign, so it is null.
                return new Tuple<string, dynamic>("FitnessAlert_Result", tpl);

            }

            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
                throw;
            }
        }

        /// <summary>
        /// Returns all detail tables of one examination for an organisation and store location; an
        /// error gives an empty DataSet, and callers that read Tables[0] depend on at least one
        /// table coming back.
        /// </summary>
        public async Task<DataSet> GetExaminationDetailAll(Int64 examinationId, Examination Examination)
        {
            DataSet ds = new DataSet();

            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pGetAllExaminationDetails]", CommandType.StoredProcedure,

                           new SqlParameter[]{
                              clConnObj.GetSqlParam ("@rExaminationId",SqlDbType.BigInt,examinationId.ToString ()),
                              clConnObj.GetSqlParam ("@rOrgId",SqlDbType.Int,Examination.OrgId.ToString ()),
                              clConnObj.GetSqlParam ("@rStoreLocationId",SqlDbType.Int,Examination.StoreLocationId.ToString())

                           }
                           );


            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
            }
            return ds;


        }

        //track incident log
        private async Task SaveIncidentN(bool IsTrackForFitness, long AccidentId, string hdnFitnessDate, int drpFitUnFit, bool IsCustomLog = false)
        {
            try
            {

                // Incident data is updated only for a fitness-tracked cause tied to an accident;
                // otherwise the method does nothing. The fitness date text is sent as VarChar of
                // at most 200 characters.
                if (IsTrackForFitness && AccidentId > 0)
                {
                    string strDate = hdnFitnessDate;
                    await clConnObj.ExecuteDMLSQLAsync("[sExamination].[pUpdateIncidentDatas]", CommandType.StoredProcedure,

                       new SqlParameter[]{
                              clConnObj.GetSqlParam ("@rId",SqlDbType.BigInt,AccidentId .ToString () ),
                              clConnObj.GetSqlParam ("@rDate",SqlDbType.VarChar,200,strDate),
                              clConnObj.GetSqlParam ("@rFitStatus",SqlDbType.Int,drpFitUnFit .ToString () ),
                              clConnObj.GetSqlParam ("@rIsCustomLog",SqlDbType.Bit,IsCustomLog .ToString ())
                       }
                       );
                }

            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
                throw;
            }
        }
        /// <summary>
        /// Creates a circular addressed to every employee listed in table 0 and then sends it as a
        /// mobile notification. EventId 29 gives the title Fitness Alert and any other value gives
        /// Injury Alert. Errors are logged as text and rethrown.
        /// </summary>
        public async Task SendDetails(DataSet DS, string NotificationBody, short EventId, int OrgId, Int64 UserId)
        {
            try
            {
                if (Common.CheckDsIsNull(DS))
                {

                    long CircularId = 0;




                    Circular circular = new Circular();
                    Examination ExaminationObject = new Examination();
                    ExaminationObject.OrgId = OrgId;
                    ExaminationObject.UserId = UserId;

                    List<Circular> SourceList = new List<Circular>();

                    circular.CircularId = 0;

                    if (EventId == 29)
                    {
                        circular.Title = "Fitness Alert";
                    }
                    else
                    {
                        circular.Title = "Injury Alert";

                    }
                    circular.Remark = NotificationBody.ToString();
                    circular.StartDate = System.DateTime.Now;
                    circular.CreatedUserId = UserId;
                    circular.OrgId = OrgId;

                    // Each recipient row needs an EmployeeId that parses as Int64; every source is
                    // marked as an employee and not deleted.
                    for (int i = 0; i < DS.Tables[0].Rows.Count; i++)
                    {
                        Circular source = new Circular();
                        // CircularId is still 0 when the sources are built; the real id comes back
                        // from CreateCircular and is used only for the notification.
                        source.CircularId = CircularId;
                        source.SourceId = Int64.Parse(DS.Tables[0].Rows[i]["EmployeeId"].ToString());
                        source.SourceTypeId = (Int16)CommonID.LordeFenHRType.Employee;
                        source.IsDeleted = false;

                        SourceList.Add(source);
                    }

                    // Id of the new circular, passed to SendMobileNotification.
                    CircularId = await _CircularDB.CreateCircular(circular, SourceList);

                    if (EventId == 29)
                        await SendMobileNotification(SourceList, "Fitness Alert", NotificationBody.ToString(), CircularId, string.Empty, EventId, ExaminationObject);
                    else
                        await SendMobileNotification(SourceList, "Injury Alert", NotificationBody.ToString(), CircularId, string.Empty, EventId, ExaminationObject);
                }

            }
            catch (Exception ec)
            {
                Log.Error(ec.ToString());
                throw;
            }



        }

        /// <summary>
        /// Sends a push notification to each circular recipient when the organisation has push
        /// notifications on and the list is not empty. The message is prefixed with the auto-send
        /// mobile template for the event; without that template, or with push off, it returns
        /// StatusId -1 and a message without sending.
        /// </summary>
        private async Task<StatusInfo> SendMobileNotification(List<Circular> CircularList, string MessageTitle, string Message,
           Int64 CircularId, string NotificationTemplate, Int16 EventId, Examination Examination)
        {
            try
            {

                StatusInfo StatusInfoData = new StatusInfo();

                if (Convert.ToBoolean(helperObj.GetUserConfigurationValueDirect(Examination.OrgId, 0, "Alert.IsActivatePushNotification", 0)) &&
                        CircularList != null && CircularList.Count > 0)
                {
                    //AutoSend Message
                    string strQuery = "SELECT * FROM sAlert.tEventTemplate WHERE IsAutoSend = @rIsAutoSend AND OrgId =@rOrgId AND EventId = @rEventId AND AlertModeId = @rAlertModeId";

                    // The template query filters on auto send, organisation, event and the mobile
                    // notification alert mode; only the first row's Template is used.
                    DataSet dsTemplate = await clConnObj.getDataSetAsync(strQuery, CommandType.Text,
                        new SqlParameter[]{
                        clConnObj.GetSqlParam ("@rIsAutoSend",SqlDbType.Bit,true.ToString () ),
                        clConnObj.GetSqlParam ("@rEventId",SqlDbType.Int,EventId .ToString () ),
                        clConnObj.GetSqlParam ("@rAlertModeId",SqlDbType.Int,((Int32)LordeFen.Core.CommonID.AlertMode.MobileNotification).ToString () ),
                        clConnObj.GetSqlParam ("@rOrgId",SqlDbType.Int,Examination.OrgId.ToString() )
                        }
                        );

                    // Tables[0] is read before its null test, so a result with no tables throws
                    // here.
                    if (dsTemplate == null || dsTemplate.Tables[0] == null || dsTemplate.Tables[0].Rows.Count <= 0)
                    {
                        StatusInfoData.StatusId = -1;
                        StatusInfoData.StatusText = "Auto alert for Send Mobile Notification Not Found";
                        return StatusInfoData;
                    }
                    // Example: template T and message M become T, two spaces, three br tags, then
                    // M.
                    var templateNotification = dsTemplate.Tables[0].Rows[0]["Template"].ToString() + "  <br/><br/><br/>";
                    Message = templateNotification + Message;
                    /* Push Notification Start
                     * A list will be created with all the users to whom the notification is to be sent.
                     * The fields to be considered are
                     *  1. SourceId        - Identification Number of the recipient whom the notification is to be sent
                     *  2. SourceTypeId    - Identification Number of the type to which the recipient type belongs
                     *  3. UserId          - Identification Number of the user belonging to the application from which the notification is sent
                     *  4. UserSourceTypeId - Identification Number of the type to which the user belongs
                     */

                    List<Notification> NotificationList = new List<Notification>();

                    // NotificationDetail is passed empty. The last argument of SendNotificationFCM
                    // is the text of OrgId followed by 00011, parsed as int: OrgId 7 gives 700011,
                    // and an OrgId of 21475 or more exceeds int.MaxValue, making int.Parse throw
                    // OverflowException.
                    NotificationDetail NotificationDetail = new NotificationDetail();

                    // Each recipient becomes one Notification carrying the recipient's source id
                    // and type, the sending user marked as an employee, and the organisation.
                    for (int index = 0; index < CircularList.Count; index++)
                    {
                        //To add the single user to whose token id the message is to be sent
                        Notification Notification = new Notification();

                        Notification.SourceId = CircularList[index].SourceId;
                        Notification.SourceTypeId = CircularList[index].SourceTypeId;

                        //To add the user to whose token id the message has been sent

                        Notification.UserId = Examination.UserId;
                        Notification.UserSourceTypeId = (short)CommonID.LordeFenHRType.Employee;
                        Notification.OrgId = Examination.OrgId;

                        NotificationList.Add(Notification);
                    }

                    //Instantiates the Notification Service Layer
                    NotificationService NotificationService = new NotificationService(strConnectionString, configuration, Options);

                    // call the notification service layer method to push the notification to the mobile application
                    StatusInfoData = await NotificationService.SendNotificationFCM(EventId, 1, MessageTitle,Message, NotificationList, NotificationDetail, CircularId, NotificationTemplate,
                        int.Parse(Examination.OrgId.ToString() + "00011"));
                    //End Push Notfication
                }
                else
                {
                    StatusInfoData.StatusId = -1;
                    StatusInfoData.StatusText = "Not Activate Push Notification for Mobile..!";
                    return StatusInfoData;
                }
                return StatusInfoData;
            }
            catch (Exception ec)
            {
                Log.Error(ec.ToString());
                throw;
            }
        }


        /// <summary>
        /// Loads a saved examination for display: its detail tables, the participant data from
        /// GetEmployee and, for an existing id, the test count. ExaminationData and
        /// OPDQuickObj.Examination are the same object, so values written through one are seen
        /// through the other.
        /// </summary>
        public async Task<List<Tuple<string, dynamic>>> GetExaminationDetail(OPDQuick OPDQuickObj)
        {

            Examination ExaminationData = OPDQuickObj.Examination;

            // Organisation and store location are copied onto the Examination because
            // GetExaminationDetailAll reads them from there.
            ExaminationData.OrgId = OPDQuickObj.OrgId;
            ExaminationData.StoreLocationId = OPDQuickObj.StoreLocationId;

            List<Tuple<string, dynamic>> tuples = new List<Tuple<string, dynamic>>();
            try
            {

                DataSet dsResult = await GetExaminationDetailAll(ExaminationData.Id, ExaminationData);

                // After an error GetExaminationDetailAll returns an empty DataSet, and reading
                // Tables[0] from it below throws, which is logged and rethrown.
                if (dsResult != null)
                {
                    tuples.Add(new Tuple<string, dynamic>("examinationDetail", dsResult));

                    // Row 0 supplies participant code, name, id, type and examination id, written
                    // back onto the request's Examination for GetEmployee to read.
                    OPDQuickObj.Examination.ParticipantCode = dsResult.Tables[0].Rows[0]["ParticipantCode"].ToString();
                    OPDQuickObj.Examination.ParticipantName = dsResult.Tables[0].Rows[0]["ParticipantName"].ToString();
                    OPDQuickObj.Examination.ParticipantSourceId = Convert.ToInt64(dsResult.Tables[0].Rows[0]["ParticipantSourceId"].ToString());
                    OPDQuickObj.Examination.ParticipantSourceTypeId= Convert.ToInt32(dsResult.Tables[0].Rows[0]["ParticipantSourceTypeId"].ToString());
                    OPDQuickObj.Examination.Id = Convert.ToInt64(dsResult.Tables[0].Rows[0]["ExaminationId"].ToString());

                    List<Tuple<string, dynamic>> tuplesGetEmployee = await GetEmployee(OPDQuickObj);
                    tuples.Add(new Tuple<string, dynamic>("tuplesGetEmployee", tuplesGetEmployee));

                    // The Id read from row 0 above decides this test, because ExaminationData is
                    // the same object.
                    if (ExaminationData.Id > 0)
                    {
                        int result1 = 0;
                        result1 = await _TestRequestDB.GetTestCount(ExaminationData.Id);


                        tuples.Add(new Tuple<string, dynamic>("GetTestCount", result1));
                    }


                }

            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
                throw;
            }
            return tuples;
        }

        /// <summary>
        /// Builds participant parts for a loaded examination: code and id, status and lifestyle
        /// text for an examination with Id 0, the payer list, and a blood group id for the chosen
        /// payer. opdQuick is a scratch object whose fields carry values between the steps.
        /// </summary>
        private async Task<List<Tuple<string, dynamic>>> GetEmployee(OPDQuick oPDQuickObj)
        {
            List<Tuple<string, dynamic>> tuples = new List<Tuple<string, dynamic>>();
            try
            {
                Examination Examination = oPDQuickObj.Examination;
                OPDQuick opdQuick = new OPDQuick();
                var objExamination = new Examination();
                // A null ParticipantCode skips the first block; an empty code still enters it but
                // is skipped by the IsNullOrEmpty test below.
                if (Examination.ParticipantCode != null)
                {
                    objExamination.EmployeeCode = Examination.ParticipantCode;
                    objExamination.EmployeeId = Examination.ParticipantSourceId;
                    tuples.Add(new Tuple<string, dynamic>("ExaminationDetails", objExamination));

                    if (Examination.ParticipantSourceTypeId == (int)CommonID.LordeFenHRType.Employee || Examination.ParticipantSourceTypeId == (int)CommonID.LordeFenPhysician.Employee || Examination.ParticipantSourceTypeId == (int)CommonID.LordeFenDeputation.Deputation)
                    {
                        // Status and lifestyle text are added only for an examination whose Id is
                        // 0.
                        if (Examination.Id == 0)
                        {
                            //Active / Sent back to work / Absent
                            opdQuick.spnInActiveEmplyee = (await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pGetStatusOfEmployee]",
                                    CommandType.StoredProcedure,
                                    new SqlParameter[]{
                                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, 300, Examination.ParticipantCode),
                                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, oPDQuickObj.StoreLocationId.ToString()),
                                }));



                            //Life style deseases Employee
                            opdQuick.spanLifestyleDiseases = (await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pGetLifeStyleDiseasesOfEmployee]",
                                CommandType.StoredProcedure,
                                new SqlParameter[]{
                                    clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, Examination.ParticipantSourceId.ToString()),
                                    clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, Examination.ParticipantSourceTypeId.ToString()),
                                }));

                            tuples.Add(new Tuple<string, dynamic>("oPDQuickExamDetails", opdQuick));
                        }
                    }
                }
         

                List<CommonIDTitle<long, string>> PayingPersonList = new();

                if (!string.IsNullOrEmpty(Examination.ParticipantCode))
                {
                    // Employee-type participants get the full dependent list from GetDependent,
                    // and the participant id is marked as selected; other types get a single entry
                    // built from the name and id.
                    if (Examination.ParticipantSourceTypeId == (int)CommonID.LordeFenHRType.Employee || Examination.ParticipantSourceTypeId == (int)CommonID.LordeFenPhysician.Employee)
                    {
                        opdQuick.EmployeeCode= Examination.ParticipantCode;
                        opdQuick.LocationId = oPDQuickObj.LocationId;
                        opdQuick.OrgId = oPDQuickObj.OrgId;
                        PayingPersonList = await GetDependent(opdQuick);
                        tuples.Add(new Tuple<string, dynamic>("ExamGetDependent", PayingPersonList));
                        opdQuick.DependentDropDownIdSelected = Examination.ParticipantSourceId;
                    }
                    else
                    {
                        CommonIDTitle<long, string>? PayingPerson = new()
                        {
                            Title = Examination.ParticipantName,
                            Id = Examination.ParticipantSourceId
                        };
                        // For other types the value under ExamGetDependent is one object, not a
                        // list, so the client receives different shapes under the same key.
                        tuples.Add(new Tuple<string, dynamic>("ExamGetDependent", PayingPerson));
                        opdQuick.DependentDropDownId = Examination.ParticipantSourceId;
                        opdQuick.DependentDropDownName = Examination.ParticipantName;
                    }
                }

                // The blood group step runs only when a dependent was selected, which only the
                // employee branch sets.
                if (opdQuick.DependentDropDownIdSelected > 0)
                {
                    if (PayingPersonList.Where(x => x.Id == opdQuick.DependentDropDownIdSelected).ToList().Count > 0)
                    {
                        // The title of the matching dependent is kept; with no match
                        // DependentDropDownTextSelected stays as it was.
                        opdQuick.DependentDropDownTextSelected = PayingPersonList.FirstOrDefault(x => x.Id == opdQuick.DependentDropDownIdSelected).Title;
                    }

                    string selectedText = "";
                    dynamic BgId = 0;
                    if (!string.IsNullOrEmpty(opdQuick.DependentDropDownTextSelected))
                    {
                        // Titles are split at the first '-'. Example: a title starting SELF, two
                        // spaces and '-' gives SELF with two spaces, which picks the employee's
                        // own blood group procedure; any other prefix uses the dependent
                        // procedure.
                        selectedText = opdQuick.DependentDropDownTextSelected.Split('-')[0];
                    }
                    if (selectedText == "SELF  ")
                    {
                        BgId = await clConnObj.ExecuteSQLScalarAsync("prc_GetBloodGroupId", CommandType.StoredProcedure,
                    new SqlParameter[]{
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, opdQuick.DependentDropDownIdSelected.ToString())
                    });
                    }
                    else
                    {
                        BgId = await clConnObj.ExecuteSQLScalarAsync("prc_GetDependentBloodGroupId", CommandType.StoredProcedure,
             new SqlParameter[]{
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, opdQuick.DependentDropDownIdSelected.ToString())
            });
                    }
                    if (BgId != null)
                    {
                        // The blood group id is written into DependentDropDownIdSelected, with 0
                        // turned into -1. The raw scalar, not this converted value, is what is
                        // added under DependentDropDownIdSelected.
                        opdQuick.DependentDropDownIdSelected = Convert.ToInt64(BgId) == 0 ? -1 : Convert.ToInt64(BgId);

                    }

                    tuples.Add(new Tuple<string, dynamic>("DependentDropDownIdSelected", BgId));

                }

            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
                throw;
            }
            return tuples;
        }

        /// <summary>
        /// Removes the quick OPD entry for a source id and returns the procedure's scalar as long;
        /// a null scalar gives 0, and an error is logged and also gives 0.
        /// </summary>
        public async Task<Int64> RemoveOpdQuick(Int64 SourceId)
        {
            Int64 Result = 0;

            string strSQLCommand = "[sExamination].[pOpdQuickRemove]";

            try
            {

                Result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(strSQLCommand, CommandType.StoredProcedure,

                             new SqlParameter[]{
                              clConnObj.GetSqlParam("@rSourceId",SqlDbType.BigInt, SourceId.ToString ())


                             }
                             ));

            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
            }



            return Result;
        }

        /// <summary>
        /// Lists documents for a record, choosing the procedure from the UploadConfiguration
        /// argument: null and Local Drive use the same procedure, Different Drive uses the outside
        /// one, and any other text uses the Azure one. Read and delete permission are always sent
        /// as true. There is no try/catch, so errors reach the caller unlogged.
        /// </summary>
        public async Task<DataSet> GetDocuments(int etyp, int setup, string code, string sourcetype, int cOrgId, string UploadConfiguration, Int64 Id = 0, short ShowAllDocumentType = 1, int LocationId = 0)
        {
            DataSet ds;
            bool readpermission = true;
            bool deletepermission = true;

            if (UploadConfiguration == null)
            {
                ds = await clConnObj.getDataSetAsync("[dbo].[prc_getDocuments_newopdNg_new]",
                    CommandType.StoredProcedure,
                    new SqlParameter[]{
                      clConnObj.GetSqlParam("@id", SqlDbType.BigInt, Id.ToString()),
                      clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, 4, etyp.ToString()),
                      clConnObj.GetSqlParam("@setupid", SqlDbType.Int, 4, setup.ToString()),
                       clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code),
                       clConnObj.GetSqlParam("@ShowAllDocumentType", SqlDbType.Int, (int)ShowAllDocumentType),
                       clConnObj.GetSqlParam("@sourcetypeid", SqlDbType.VarChar, sourcetype),
                       clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readpermission.ToString()),
                       clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deletepermission.ToString()),
                       clConnObj.GetSqlParam("@LocationId", SqlDbType.Int, 4, LocationId.ToString()),
                       clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, cOrgId.ToString())
                    }
                    );
            }
            else if (UploadConfiguration == "Local Drive")
            {
                ds = await clConnObj.getDataSetAsync("[dbo].[prc_getDocuments_newopdNg_new]",
                         CommandType.StoredProcedure,
                         new SqlParameter[]{
                      clConnObj.GetSqlParam("@id", SqlDbType.BigInt, Id.ToString()),
                      clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, etyp.ToString()),
                      clConnObj.GetSqlParam("@setupid", SqlDbType.Int, setup.ToString()),
                       clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code),
                       clConnObj.GetSqlParam("@ShowAllDocumentType", SqlDbType.Int, (int)ShowAllDocumentType),
                       clConnObj.GetSqlParam("@sourcetypeid", SqlDbType.VarChar, sourcetype ),
                       clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readpermission.ToString()),
                       clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deletepermission.ToString()),
                       clConnObj.GetSqlParam("@LocationId", SqlDbType.Int, 4, LocationId.ToString()),
                       clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, cOrgId.ToString())
                         }
                         );

            }
            else if (UploadConfiguration == "Different Drive")
            {
                ds = await clConnObj.getDataSetAsync("[dbo].[prc_getDocumentsoutside_newopdNg_new]",
                             CommandType.StoredProcedure,
                             new SqlParameter[]{
                      clConnObj.GetSqlParam("@id", SqlDbType.BigInt, Id.ToString()),
                      clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, 4, etyp.ToString()),
                      clConnObj.GetSqlParam("@setupid", SqlDbType.Int, 4, setup.ToString()),
                      clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code),
                       clConnObj.GetSqlParam("@ShowAllDocumentType", SqlDbType.Int, (int)ShowAllDocumentType),
                       clConnObj.GetSqlParam("@sourcetypeid", SqlDbType.VarChar, sourcetype),
                       clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readpermission.ToString()),
                       clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deletepermission.ToString()),
                       clConnObj.GetSqlParam("@LocationId", SqlDbType.Int, 4, LocationId.ToString()),
                       clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, cOrgId.ToString())
                             }
                             );

            }

            else
            {
                ds = await clConnObj.getDataSetAsync("[dbo].[prc_getDocumentAzure_newopdNg_new]",
                    CommandType.StoredProcedure,
                    new SqlParameter[]{
                      clConnObj.GetSqlParam("@id", SqlDbType.BigInt, Id.ToString()),
                      clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, 4, etyp.ToString()),
                      clConnObj.GetSqlParam("@setupid", SqlDbType.Int, 4, setup.ToString()),
                       clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code),
                       clConnObj.GetSqlParam("@ShowAllDocumentType", SqlDbType.Int, (int)ShowAllDocumentType),
                       clConnObj.GetSqlParam("@sourcetypeid", SqlDbType.VarChar, sourcetype),
                       clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readpermission.ToString()),
                       clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deletepermission.ToString()),
                       clConnObj.GetSqlParam("@LocationId", SqlDbType.Int, 4, LocationId.ToString()),
                       clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, cOrgId.ToString())
                       }
                    );


            }


            return ds;
        }

        /// <summary>
        /// Deletes one document by id with the procedure matching the organisation's
        /// Utility.UploadConfiguration setting: no setting and Local Drive share
        /// prc_deleteDocsById, Different Drive uses the outside procedure, and anything else the
        /// Azure one.
        /// </summary>
        public async Task<DataSet?> deleteDocs(int id, string SourceTypeId, int orgId)
        {

            DataSet ds = new DataSet();
            try
            {
                // The three values come from the same setting. Reading it three times costs three
                // lookups.
                if (helperObj.GetUserConfigurationValueDirect(orgId, 0, "Utility.UploadConfiguration", 0)?.ToString() == null)
                {
                    ds = await clConnObj.getDataSetAsync("prc_deleteDocsById", CommandType.StoredProcedure,
                                 new SqlParameter[]{
                              clConnObj.GetSqlParam("@sourcetypeid",SqlDbType.VarChar,SourceTypeId),
                     clConnObj.GetSqlParam("@id",SqlDbType.Int,4,id.ToString ())
                                 }
                                 );

                }
                else
                {
                    if (helperObj.GetUserConfigurationValueDirect(orgId, 0, "Utility.UploadConfiguration", 0).ToString() == "Local Drive")
                    {
                        ds = await clConnObj.getDataSetAsync("prc_deleteDocsById", CommandType.StoredProcedure,
                                     new SqlParameter[]{
                               clConnObj.GetSqlParam("@sourcetypeid",SqlDbType.VarChar,SourceTypeId),
                      clConnObj.GetSqlParam("@id",SqlDbType.Int,4,id.ToString ())
                                     }
                                     );
                    }

                    else if (helperObj.GetUserConfigurationValueDirect(orgId, 0, "Utility.UploadConfiguration", 0).ToString() == "Different Drive")
                    {
                        ds = await clConnObj.getDataSetAsync("prc_deleteoutsideDocsById", CommandType.StoredProcedure,
                     new SqlParameter[]{
                          clConnObj.GetSqlParam("@sourcetypeid",SqlDbType.VarChar,SourceTypeId),
                 clConnObj.GetSqlParam("@id",SqlDbType.Int,4,id.ToString ())
                     }
                     );
                    }

                    else
                    {
                        ds = await clConnObj.getDataSetAsync("prc_deleteDocsAzureById", CommandType.StoredProcedure,

                            new SqlParameter[]{
                           clConnObj.GetSqlParam("@sourcetypeid",SqlDbType.VarChar,SourceTypeId),
                  clConnObj.GetSqlParam("@id",SqlDbType.Int,4,id.ToString ()       )
                            }
                            );
                    }


                }


            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
                // ds is cleared before the rethrow, so a caller never receives a partial result;
                // the method returns a DataSet only on success.
                ds = null;
                throw;
            }

            return ds;
        }

        /// <summary>
        /// Returns the fitness status choices for an organisation as id and title pairs; an error
        /// gives an empty list.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> FitnessStatusDropdownGet(int orgId)
        {
            List<CommonIDTitle<int, string>> FitnessDropdownGet = new();
            try
            {
                FitnessDropdownGet = (await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>("[sExamination].[pOPDFitnessStatusDropdownGet]", CommandType.StoredProcedure,
                new SqlParameter[]{
              clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,orgId.ToString ())
                    })).ToList();
            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
            }
            return FitnessDropdownGet;
        }
        /// <summary>
        /// Runs the paged OPD history search with every filter on the search object. Returns null,
        /// not an empty list, when the query finds nothing or fails, so callers must test for null.
        /// </summary>
        public async Task<List<Examination>> MobGetOPDSearchHistoryListWithPagination(Examination examinationSearchObject)
        {
            List<Examination> ExaminationListObject = new List<Examination>();
            string str = "sExamination.pMobOPDHistoryListGetWithPagination";
            try
            {
                // FromDate and ToDate are sent as yyyy/MM/dd text for DateTime parameters, so the
                // time of day is dropped, and the / in that format is the current culture's date
                // separator. IsAscendingOrder is sent as 1 when it equals true and 0 otherwise.
                IEnumerable<Examination> ir = await clConnObj.ExecuteSQLAsync<Examination>(str, CommandType.StoredProcedure,
                             new SqlParameter[]
                             {
                              clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,examinationSearchObject.OrgId.ToString ()),
                             clConnObj.GetSqlParam("@rDepartmentId",SqlDbType.Int,examinationSearchObject.DepartmentId.ToString ()),
                              clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int,examinationSearchObject.SetupId.ToString ()),
                              clConnObj.GetSqlParam("@rMainTypeId",SqlDbType.Int,examinationSearchObject.MainTypeId.ToString ()),
                              clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
                              clConnObj.GetSqlParam("@rName",SqlDbType.NVarChar,examinationSearchObject.ParticipantName),
                              clConnObj.GetSqlParam("@rDoctor",SqlDbType.NVarChar,examinationSearchObject.DoctorName),
                              clConnObj.GetSqlParam("@rDesignationId",SqlDbType.Int,examinationSearchObject.DesignationId.ToString ()),
                              clConnObj.GetSqlParam("@rStatusId",SqlDbType.Int,examinationSearchObject.StatusId.ToString () ),
                              clConnObj.GetSqlParam("@rParticipantSourceTypeId",SqlDbType.Int,examinationSearchObject.ParticipantSourceTypeId.ToString ()),
                              clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,examinationSearchObject.StoreLocationId .ToString ()),
                              clConnObj.GetSqlParam("@rFromDate",SqlDbType.DateTime,examinationSearchObject.FromDate.ToString( "yyyy/MM/dd")  ),
                              clConnObj.GetSqlParam("@rToDate",SqlDbType.DateTime,examinationSearchObject.ToDate.ToString("yyyy/MM/dd") ),
                              clConnObj.GetSqlParam("@rEmployeeStoreLocationId",SqlDbType.Int,examinationSearchObject.EmployeeStoreLocationId.ToString () ),
             clConnObj.GetSqlParam("@rCaseCauseId",SqlDbType.Int,examinationSearchObject.CauseId.ToString () ), clConnObj.GetSqlParam("@rFunctionId",SqlDbType.Int,examinationSearchObject.FunctionId.ToString () ),
                              clConnObj.GetSqlParam("@rDepartmentGroupId",SqlDbType.Int,examinationSearchObject.DepartmentGroupId.ToString () ),
                              clConnObj.GetSqlParam("@rGradeId",SqlDbType.Int,examinationSearchObject.GradeId.ToString () ),
                              clConnObj.GetSqlParam("@rJobTitleId",SqlDbType.Int,examinationSearchObject.JobTitleId.ToString () ),
                              clConnObj.GetSqlParam("@rEmployeeTypeId",SqlDbType.Int,examinationSearchObject.EmployeeTypeId.ToString () ),
                              clConnObj.GetSqlParam("@rCompanyId",SqlDbType.Int,examinationSearchObject.CompanyId.ToString () ),
                              clConnObj.GetSqlParam("@rContractorId",SqlDbType.Int,examinationSearchObject.ContractorId.ToString () ),
                              clConnObj.GetSqlParam("@rGenderId",SqlDbType.Int,examinationSearchObject.GenderId.ToString () ),
                              clConnObj.GetSqlParam("@rEmployeeId",SqlDbType.BigInt,examinationSearchObject.EmployeeId.ToString () ),
                              clConnObj.GetSqlParam("@rOPDNo",SqlDbType.NVarChar,examinationSearchObject.ExaminationNumber ),
                              clConnObj.GetSqlParam("@rVertigoParticipantSourceTypeId",SqlDbType.Int,examinationSearchObject.VertigoParticipantSourceTypeId.ToString () ),
                              clConnObj.GetSqlParam("@rVertigoEmployeeId",SqlDbType.BigInt,examinationSearchObject.VertigoEmployeeId.ToString () ),
                              clConnObj.GetSqlParam ("@SortColumnName",SqlDbType.NVarChar,examinationSearchObject.SortColumnName),
                              clConnObj.GetSqlParam ("@IsAscendingOrder",SqlDbType.Bit,examinationSearchObject.IsAscendingOrder==true?"1":"0"),
                               clConnObj.GetSqlParam ("@PageNumber",SqlDbType.Int,examinationSearchObject.PageNumber  .ToString ()),
                                clConnObj.GetSqlParam ("@PageSize",SqlDbType.Int,examinationSearchObject.PageSize.ToString () ),
                                 clConnObj.GetSqlParam ("@GlobalSearch",SqlDbType.NVarChar,examinationSearchObject.GlobalSearch  )
                             }
                             );
                ExaminationListObject = ir.ToList();

            }
            catch (Exception ec)
            {
                Log.Error(ec, ec.Message);
            }

            if (ExaminationListObject.Count > 0)
            {
                return ExaminationListObject;
            }
            else
            {
                return null;
            }

        }


    }
}
