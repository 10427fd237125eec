/*
 * Supplies the data side of a quick outpatient examination screen. Each public method runs stored
 * procedures or inline SQL through the shared clConnObj helper and returns DataSets, scalars or
 * lists of name/object tuples that the caller unpacks by key. GetExaminationDetail and
 * AssignExaminationSession gather the most data: they call GetEmployee, GetPromptAlert,
 * GetLastRecord, GetEmployeePrescriptionDetail and others, which in turn use _ExaminationCommonDB,
 * _PateintRegisterDB and _TestRequestDB. Organisation and store location come from
 * SecuritySession.UserProfile, and some branches are switched by user configuration keys read
 * through ConfigurationHelper. Most methods log to Serilog and rethrow, but RemoveOpdQuick,
 * SetDetaultVal and getConfigurationRanges log and return a default value instead.
 */
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
	public partial class OPDQuickDB
	{
        /// <summary>
        /// Builds the reply for a cause selection as keyed tuples. "DiseaseDs" and "Remark" are
        /// added only when the disease query returns at least one row; "ds" from CauseFlagsGet and
        /// "setDetaultVal" from SetDetaultVal are always added. Callers must therefore not expect
        /// "Remark" for every cause. Any failure, including ones from the helper calls, is logged
        /// and rethrown.
        /// </summary>
        public async Task<List<Tuple<string, object>>> CauseDropDownChanged(int CauseId)
        {
            List<Tuple<string, object>> dataTuple = new List<Tuple<string, object>>();
            DataSet ds = new DataSet();
           
            try
            {
                // The cause id is sent as its text form, typed as SqlDbType.Int.
                ds = await clConnObj.getDataSetAsync("[sExamination].[pGetDisaeseByVisitPurpose]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rCauseId", System.Data.SqlDbType.Int, CauseId.ToString()));
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                     dataTuple.Add(new Tuple<string, object>("DiseaseDs", ds));
                     // The remark comes from the first row's DiseaseId only, so with three disease
                     // rows it describes row 0 alone. A DBNull DiseaseId turns into an empty
                     // string, which makes int.Parse throw; the catch below logs and rethrows
                     // that.
                     string remark = await GetDisease(int.Parse(ds.Tables[0].Rows[0]["DiseaseId"].ToString()));    
                     dataTuple.Add(new Tuple<string, object>("Remark", remark));
                }

                DataSet cause = await CauseFlagsGet(CauseId);
                dataTuple.Add(new Tuple<string, object>("ds", cause));

                // When the configuration switch is off, SetDetaultVal hands back an empty DataSet
                // with no tables, so readers of "setDetaultVal" must check the table count first.
                DataSet df=await SetDetaultVal(CauseId);
                dataTuple.Add(new Tuple<string, object>("setDetaultVal", df));



            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                throw;
            }
            
            return dataTuple;
        }


        public async Task<long> SaveEmployeePrescription(string StrPrescription)
        {
            long Result = 0;

            try
            {
                // The scalar is parsed from its text. Non-numeric output raises FormatException,
                // which is logged and rethrown by the catch.
                Result = long.Parse((await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pSaveEmployeePrescription]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rStrXML", System.Data.SqlDbType.VarChar, -1, StrPrescription)
                    )).ToString());
            }
            catch (Exception Ex)
            {
                Result = 0;
                Serilog.Log.Error(Ex, Ex.Message);
                throw;
            }

            return Result;
        }

        /// <summary>
        /// Removes the quick OPD record for SourceId and returns the procedure's scalar as a long.
        /// Convert.ToInt64 maps a null scalar to 0. Because the catch only logs, a database failure
        /// also yields 0. Callers therefore get the same value for an error and for a procedure
        /// that returned 0.
        /// </summary>
        public async Task<long> RemoveOpdQuick(long SourceId)
        {
            long Result = 0;
            string sqlCmd = "[sExamination].[pOpdQuickRemove]";

            try
            {
                Result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(sqlCmd, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rSourceId", System.Data.SqlDbType.BigInt, SourceId.ToString())
                    ));
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }

            return Result;
        }
        public async Task<int> DeleteEmployeeRX(Examination examination)
        {
            int result = 0;
            try
            {
                await clConnObj.ExecuteDMLSQLAsync("[sExamination].[pDeleteEmployeeRX]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, 8, examination.ParticipantSourceId.ToString()),
                     clConnObj.GetSqlParam("@rParticipantType", System.Data.SqlDbType.Int, 4, examination.ParticipantSourceTypeId.ToString())
                    );
                result = 1;
            }
            catch (Exception Ex)
            {
                result = 0;
                Serilog.Log.Error(Ex, Ex.Message);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Returns how many hours have passed since the examination was created, measured against
        /// the server's local DateTime.Now. For example, a CreatedDateTime of 09:00 and a current
        /// time of 14:30 give 5.5. The lookup is scoped to the user's organisation.
        /// </summary>
        public async Task<double> GetOpdCreatedDateTime(Examination examination)
        {
            DataSet ds = new DataSet();
            double result = 0;
            try
            {

                ds = await clConnObj.getDataSetAsync("[sExamination].[pGetOpdCreatedDateTime]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rExaminationId", System.Data.SqlDbType.BigInt, examination.Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    );
                // Row 0 is read only when Common.CheckDsIsNull returns true; otherwise the result
                // stays 0.
                if (Common.CheckDsIsNull(ds))
                {
                    // CreatedDateTime is round-tripped through its string form, so
                    // Convert.ToDateTime parses it with the current culture.
                    DateTime CreatedDateTime = Convert.ToDateTime(ds.Tables[0].Rows[0]["CreatedDateTime"].ToString());
                    result = (DateTime.Now - CreatedDateTime).TotalHours;
                }

                return result;
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                throw;
            }
        }        
        /// <summary>
        /// Loads default further-action and fitness values for a cause, but only when the user
        /// configuration key "Examination.IsOPDFurtherActionMandatory" exists and parses as true.
        /// Text other than true or false makes bool.Parse throw. That error is caught and logged
        /// here, and an empty DataSet is returned.
        /// </summary>
        public async Task<DataSet> SetDetaultVal(int causeId)
        {
            DataSet ds = new DataSet();
            try
            {
                // The value is read twice. The null check comes first so that bool.Parse never
                // receives null.
                if (ConfigurationHelper.GetUserConfigurationValue("Examination.IsOPDFurtherActionMandatory") != null && bool.Parse(ConfigurationHelper.GetUserConfigurationValue("Examination.IsOPDFurtherActionMandatory")))
                {
                    // IsFit 1 maps to 1, 0 maps to 0, and NULL maps to 3; a NULL FurtherActionId
                    // becomes 0. For example, a cause with both columns NULL yields
                    // FurtherActionId 0 and IsFit 3. If no cause matches @rId, the variables keep
                    // their declared NULLs, and the final select still returns one row of NULLs.
                    string sqlCmd = "declare @fit int,@further int " +
                        "select @further = isnull(FurtherActionId,0),@fit = case when IsFit = 1 then 1 when IsFit = 0 then 0 else 3 end " +
                        "from sExamination.tCauseMaster where Id = @rId " +
                        "select @further as FurtherActionId,@fit as IsFit";

                    ds = await clConnObj.getDataSetAsync(sqlCmd, CommandType.Text, clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, 4, causeId.ToString()));


                }

             
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Returns the remark text for a disease id as the procedure's scalar. There is no
        /// try/catch here, so database errors go straight to the caller; CauseDropDownChanged
        /// catches and logs them.
        /// </summary>
        public async Task<string> GetDisease(int DiseaseTypeId)
        {
            string sqlCmd = "[sExamination].[pGetDiseaseRemark]";
            return await clConnObj.ExecuteSQLScalarAsync(sqlCmd, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rDiseaseId", System.Data.SqlDbType.Int, 4, DiseaseTypeId.ToString()));

        }
        /// <summary>
        /// Loads the configuration ranges with no parameters. A failure is logged only, and the
        /// caller receives an empty DataSet.
        /// </summary>
        public async Task<DataSet> getConfigurationRanges()
        {
            DataSet Ds = new DataSet();

            try
            {
                Ds = await clConnObj.getDataSetAsync("[sExamination].[pGetConfigurationRanges]",
                    CommandType.StoredProcedure);

            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
            return Ds;
        }

        /// <summary>
        /// Fetches the patient registration record for RegistrationId, scoped to the user's
        /// organisation and store location. "PatientRegisterdataList" is added only when at least
        /// one record comes back; otherwise the returned tuple list is empty.
        /// </summary>
        private async Task<List<Tuple<string, object>>> GetVitalDetails(long RegistrationId) 
        {
            List<Tuple<string, object>> dataTuple = new List<Tuple<string, object>>();
            try
            {
                Core.Business.FrontOfficeBE.PatientRegister patientRegister = new Core.Business.FrontOfficeBE.PatientRegister();
                patientRegister.Id = RegistrationId;
                // OrgId is converted through its text with short.Parse, which throws
                // OverflowException for values above 32767.
                patientRegister.OrgId = short.Parse(SecuritySession.UserProfile.OrgId.ToString());
                patientRegister.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                List<PatientRegister> PatientRegisterdataList = await _PateintRegisterDB.GetPatientRegistrationList(patientRegister);
                if (PatientRegisterdataList.Count >= 1)
                {
                    dataTuple.Add(new Tuple<string, object>("PatientRegisterdataList", PatientRegisterdataList));
                }
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                throw;
            }
            return dataTuple;
        }

        /// <summary>
        /// Gathers everything the examination form needs, split on Examination.Id. Id 0 takes the
        /// new-examination path: employee data, redirect extras, cause flags and the default OPD
        /// date. Any other id reloads the stored examination, copies its participant fields back
        /// into OPDQuickObj.Examination and then fetches employee data and the test-request count.
        /// Results are keyed tuples, and a key is present only when its branch ran.
        /// </summary>
        public async Task<List<Tuple<string, object>>> GetExaminationDetail(OPDQuick OPDQuickObj)
        {
            Examination ExaminationData = OPDQuickObj.Examination;

            List<Tuple<string, object>> dataTuple = new List<Tuple<string, object>>();

            try
            {
                // New examination: nothing is stored yet, so data is assembled from the request
                // object.
                if (ExaminationData.Id == 0)
                {
                    List<Tuple<string, object>> tuples = await GetEmployee(OPDQuickObj);
                    dataTuple.Add(new Tuple<string, object>("tuplesGetEmployee", tuples));
                    // Redirected entries also carry the prompt alert and, depending on the ids
                    // present, the prescription history, vitals and last record.
                    if (OPDQuickObj.IsRedirect)
                    {
                       PopupAlert tPromptData = await GetPromptAlert(OPDQuickObj);
                        dataTuple.Add(new Tuple<string, object>("tPromptData", tPromptData));
                        if (OPDQuickObj.RegistrationId > 0)
                        {
                            // The participant type goes through its text into a short; values
                            // outside the short range throw.
                            short ParticipantSourceTypeId = short.Parse(ExaminationData.ParticipantSourceTypeId.ToString());
                            List<Tuple<string, object>> tuples1 = await GetEmployeePrescriptionDetail(ParticipantSourceTypeId, ExaminationData.ParticipantSourceId);
                            dataTuple.Add(new Tuple<string, object>("tuples1", tuples1));

                            //Vital Detail Get 
                            List<Tuple<string, object>> tuplesVital = await GetVitalDetails(OPDQuickObj.RegistrationId);
                            dataTuple.Add(new Tuple<string, object>("tuplesVital", tuplesVital));

                            Examination texaminationLRList = await GetLastRecord(OPDQuickObj.Examination);
                            dataTuple.Add(new Tuple<string, object>("texaminationLRList", texaminationLRList));

                        }

                        // An appointment takes precedence over an accident: with AppointmentId
                        // above 0, only an information log line is written. When both a
                        // registration and an accident apply, "texaminationLRList" is added twice
                        // under the same key.
                        if (OPDQuickObj.AppointmentId > 0)
                        {
                            
                            Serilog.Log.Information("Appointment Available");
                        }
                        else if (OPDQuickObj.sAccidentId != null) 
                        {
                            // The accident id is sent as text typed BigInt. int.Parse on the
                            // returned scalar throws on empty or non-numeric output, which ends
                            // the whole load through the catch below.
                            int s = int.Parse(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetFurtherAction]", CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rAccidentId", System.Data.SqlDbType.BigInt, 8, OPDQuickObj.sAccidentId.ToString()))
                   );


                            Examination texaminationLRList = await GetLastRecord(OPDQuickObj.Examination);
                            dataTuple.Add(new Tuple<string, object>("texaminationLRList", texaminationLRList));

                        }
                    }

                    // Runs whether or not the entry is a redirect. The flags go under "cds" here,
                    // while CauseDropDownChanged uses "ds".
                    if (OPDQuickObj.CauseId > 0) 
                    {
                        DataSet cause = await CauseFlagsGet(OPDQuickObj.CauseId);
                        dataTuple.Add(new Tuple<string, object>("cds", cause));
                    }

                    // Same switch pattern as SetDetaultVal: the key must exist and parse as true,
                    // or nothing is added.
                    if (ConfigurationHelper.GetUserConfigurationValue("Examination.IsDefaultDateOPD") != null && bool.Parse(ConfigurationHelper.GetUserConfigurationValue("Examination.IsDefaultDateOPD")))
                    {
                        string OPDLastDate = await AddPrescriptionClicked();
                        dataTuple.Add(new Tuple<string, object>("GetOPDLastDate", OPDLastDate));


                    }

                }
                else 
                {
                    // Calls the overload that takes the examination id.
                    DataSet ds = await GetExaminationDetail(ExaminationData.Id);
                    if (ds != null)
                    {
                        dataTuple.Add(new Tuple<string, object>("examinationDetail", ds));
                        // These writes also change ExaminationData, because it refers to the same
                        // object as OPDQuickObj.Examination. GetEmployee below therefore sees the
                        // reloaded participant.
                        OPDQuickObj.Examination.ParticipantCode = ds.Tables[0].Rows[0]["ParticipantCode"].ToString();
                        OPDQuickObj.Examination.ParticipantName = ds.Tables[0].Rows[0]["ParticipantName"].ToString();
                        
                        OPDQuickObj.Examination.ParticipantSourceId = Convert.ToInt64(ds.Tables[0].Rows[0]["ParticipantSourceId"].ToString());
                        OPDQuickObj.Examination.ParticipantSourceTypeId = Convert.ToInt32(ds.Tables[0].Rows[0]["ParticipantSourceTypeId"].ToString());

                        OPDQuickObj.Examination.Id = Convert.ToInt64(ds.Tables[0].Rows[0]["ExaminationId"].ToString());

                        List<Tuple<string, object>> tuples = await GetEmployee(OPDQuickObj);
                        dataTuple.Add(new Tuple<string, object>("tuplesGetEmployee", tuples));
                        //Test Request Count
                        if (ExaminationData.Id > 0)
                        {
                            int Count = 0;


                            Count = await _TestRequestDB.GetTestCount(ExaminationData.Id);
                            dataTuple.Add(new Tuple<string, object>("GetTestCount", Count));
                        }
                    }
                }

               
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                throw;
            }
            return dataTuple;
        }
        /// <summary>
        /// Asks the common examination layer for next/previous information around this examination
        /// in "Current" mode. The request is scoped to the user's organisation, store location and
        /// the examination's SetupId.
        /// </summary>
        public async Task<Examination> NextPreviousExaminationEnable(Examination examination)
        {

            Examination examinationnextprev = new Examination();

            try
            {
                examinationnextprev = await _ExaminationCommonDB.GetOPDExaminationWiseNextPrevious(SecuritySession.UserProfile.OrgId, examination.Id, "Current", examination.SetupId, SecuritySession.UserProfile.StoreLocationId);
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                throw;
            }

            return examinationnextprev;
        }

        /// <summary>
        /// Returns the participant's most recent recorded height as text. Only examinations with
        /// ParticipantSourceTypeId 95 and a height above 0 qualify, and they are ordered by
        /// examination id descending, so row 0 holds the latest. With no match, an empty string is
        /// returned.
        /// </summary>
        private async Task<string> OPDHeight(long ParticipantSourceId)
        {
            string Hight = "";
            try
            {
                // The LEFT JOIN keeps examinations without a vital row, but the Height > 0 filter
                // then drops them.
                string sqlCmd = "select ISNULL(V.Height,0) AS Height" +
                    " FROM sExamination.tExamination E" +
                    " LEFT JOIN sExamination.tVital V ON V.SourceId = E.Id" +
                    " where ParticipantSourceId = @rParticipantSourceId and ParticipantSourceTypeId = 95 and Isnull(Height,0) > 0 order by E.id desc";

                DataSet ds = await clConnObj.getDataSetAsync(sqlCmd, CommandType.Text,
                    clConnObj.GetSqlParam("@rParticipantSourceId", System.Data.SqlDbType.BigInt, ParticipantSourceId.ToString())
                    );

                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    Hight = ds.Tables[0].Rows[0]["Height"].ToString();
                }
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                throw;
            }

            return Hight;

        }

        /// <summary>
        /// Returns the age text from the HR procedure for an id and type, or an empty string when
        /// the scalar is null or empty. The type is sent typed as BigInt.
        /// </summary>
        public async Task<string> GetAge(long EmpId, int Type)
        {
            string age = null;

            try
            {
                age = await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pGetAgeByTypeAndId]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, EmpId.ToString()),
                    clConnObj.GetSqlParam("@rType", System.Data.SqlDbType.BigInt, Type.ToString())
                  );
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                throw;
            }

            return string.IsNullOrEmpty(age) ? "" : age.ToString();
        }

        /// <summary>
        /// Same pattern as GetAge: the gender name for an id and type, with null or empty mapped to
        /// an empty string.
        /// </summary>
        public async Task<string> GetGender(long EmpId, int Type)
        {
            string gender = null;

            try
            {
                gender = await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pGetGenderNameByTypeAndId]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, EmpId.ToString()),
                    clConnObj.GetSqlParam("@rType", System.Data.SqlDbType.BigInt, Type.ToString())
                  );
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                throw;
            }

            return string.IsNullOrEmpty(gender) ? "" : gender.ToString();
        }

        /// <summary>
        /// Loads the side data shown after a participant is chosen. The isParticipantTypeChecked
        /// flag selects between two branches with different keys. When unchecked, it loads
        /// dependents, height, blood group, prescriptions for type 95, and employee status and
        /// lifestyle text. When checked, the participant becomes its own single dependent, and age
        /// and prescriptions use type 1009. Both branches then add the prompt alert, last
        /// examination, allergies and fit/unfit alerts, some of them possibly null.
        /// </summary>
        public async Task<List<Tuple<string, object>>> AssignExaminationSession(EmployeeSearch EmployeeSearchData,OPDQuick oPDQuick)
        {
            List<Tuple<string, object>> dataTuple = new List<Tuple<string, object>>();
            try
            {
                // Clears any accident id on the passed object before the new participant is
                // loaded.
                oPDQuick.sAccidentId= null;

                    if (EmployeeSearchData != null)
                {

                    if (!oPDQuick.isParticipantTypeChecked) 
                    {
                        // EmployeeCode is set before GetDependent reads it, and it is reused as
                        // @rCode for the status lookup below.
                        oPDQuick.EmployeeCode = EmployeeSearchData.EmployeeCode;
                        List<CommonIDTitle<long, string>> dependentList = await GetDependent(oPDQuick);
                        dataTuple.Add(new Tuple<string, object>("GetDependent", dependentList));
                        // oPDQuick1 is a fresh object that only collects the status and lifestyle
                        // texts. The two later variables alias it, so both strings end up on the
                        // one object added as "oPDQuick1".
                        OPDQuick oPDQuick1 = new OPDQuick();
                        //To Get OPD height
                        string tOPDHeight = await OPDHeight(EmployeeSearchData.Id);
                        dataTuple.Add(new Tuple<string, object>("OPDHeight", tOPDHeight));
                        //Get Blood Group
                        object BloodGroupDropDownId = 0;
                        // The blood group id is stored exactly as the scalar returned, so it may
                        // be null.
                        BloodGroupDropDownId = await clConnObj.ExecuteSQLScalarAsync("prc_GetBloodGroupId",
                                          CommandType.StoredProcedure,
                                          clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, EmployeeSearchData.Id.ToString())
                                        );
                        dataTuple.Add(new Tuple<string, object>("BloodGroupDropDownId", BloodGroupDropDownId));

                        // In this branch, the prescription history is looked up with participant
                        // type 95; the other branch uses 1009.
                        List<Tuple<string, object>> tupleGetEmployeePrescriptionDetail = await GetEmployeePrescriptionDetail(95, EmployeeSearchData.Id);
                        dataTuple.Add(new Tuple<string, object>("tupleGetEmployeePrescriptionDetail", tupleGetEmployeePrescriptionDetail));

                        OPDQuick oPDQuick1spnInActiveEmplyee = oPDQuick1;
                        string tspnInactive = await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pGetStatusOfEmployee]", CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.VarChar, 300, oPDQuick.EmployeeCode),
                                clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString())
                              );
                        oPDQuick1spnInActiveEmplyee.spnInActiveEmplyee = tspnInactive.ToString();
                        OPDQuick oPDQuick1spnLifestyleDiseases = oPDQuick1;
                        string tspnLifestyle = await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pGetLifeStyleDiseasesOfEmployee]", CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@rParticipantSourceId", System.Data.SqlDbType.BigInt,EmployeeSearchData.Id.ToString()),
                                clConnObj.GetSqlParam("@rParticipantSourceTypeId", System.Data.SqlDbType.Int, EmployeeSearchData.ParticipantSourceTypeId.ToString())
                              );
                        oPDQuick1spnLifestyleDiseases.spanLifestyleDiseases = tspnLifestyle.ToString();
                        dataTuple.Add(new Tuple<string, object>("oPDQuick1", oPDQuick1));
                    }
                    else 
                    {
                        // With the participant type flag set, no dependent lookup happens: the
                        // searched participant becomes the only entry, and its lifestyle text is
                        // an empty string.
                        List<CommonIDTitle<long, string>> dependents = new List<CommonIDTitle<long, string>>();
                        CommonIDTitle<long, string> commonIDTitle = new CommonIDTitle<long, string>() { Id = EmployeeSearchData.Id, Title = EmployeeSearchData.EmployeeName };
                        dependents.Add(commonIDTitle);
                        dataTuple.Add(new Tuple<string, object>("GetDependent", dependents));

                        string age = await GetAge(EmployeeSearchData.Id, 1009);
                        dataTuple.Add(new Tuple<string, object>("getAge", age));

                        dataTuple.Add(new Tuple<string, object>("spanLifestyleDiseases", ""));


                        List<Tuple<string, object>> tupleGetEmployeePrescriptionDetail = await GetEmployeePrescriptionDetail(1009, EmployeeSearchData.Id);
                        dataTuple.Add(new Tuple<string, object>("tupleGetEmployeePrescriptionDetail", tupleGetEmployeePrescriptionDetail));

                    }
                   

                }

                // PopupAlert is replaced on every call. Without search data, both ids are 0, and
                // GetPromptAlert then runs with those zeros.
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


               PopupAlert PromptData = await GetPromptAlert(oPDQuick);
                dataTuple.Add(new Tuple<string, object>("PromptData", PromptData));


                // The keys "examinations", "AllergiesList" and "fitUnFitAlert" are always added,
                // with null values when their inputs are missing, so callers must handle nulls
                // rather than absent keys.
                Examination examinations = null;

                if (oPDQuick != null && oPDQuick.Examination != null) 
                {
                    examinations = await GetLastRecord(oPDQuick.Examination);
                }
                dataTuple.Add(new Tuple<string, object>("examinations", examinations));



                List<Allergies> AllergiesList = null;
                if (oPDQuick != null &&  oPDQuick.Examination != null) 
                {
                    AllergiesList = await GetAlertRemark(oPDQuick.Examination);
                }
                dataTuple.Add(new Tuple<string, object>("AllergiesList", AllergiesList));

                List<FitUnFitAlert> fitUnFitAlert = null;
                if (EmployeeSearchData != null)
                {
                    fitUnFitAlert = await GetFitUnFitAlert(EmployeeSearchData);
                }
                dataTuple.Add(new Tuple<string, object>("fitUnFitAlert", fitUnFitAlert));


            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                throw;
            }

            return dataTuple;
        }

        /// <summary>
        /// Loads allergy details for the examination's participant within the user's organisation.
        /// A null examination is replaced by a default Examination, so the query then runs with
        /// that object's default ids.
        /// </summary>
        private async Task<List<Allergies>> GetAlertRemark(Examination examination) 
        {
            List<Allergies>? AllergiesList = new List<Allergies>(); 
            try
            {
                if (examination == null) 
                {
                    examination = new Examination();
                }

                Allergies allergies = new Allergies();
                allergies.ParticipantId = examination.ParticipantSourceId;
                allergies.ParticipantSourceTypeId = Convert.ToInt64(examination.ParticipantSourceTypeId);
                allergies.OrgId = SecuritySession.UserProfile.OrgId;
                AllergiesList = await _ExaminationCommonDB.GetAllergiesDetails(allergies);
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                throw;
            }

            return AllergiesList;
        }
        /// <summary>
        /// Fetches the participant's last OPD examination in "Last" mode. It uses the participant
        /// id and type, CurrentId and SetupId from the given examination, scoped to the user's
        /// organisation.
        /// </summary>
        private async Task<Examination> GetLastRecord(Examination examination) 
        {
            Examination examinationsLastR = new Examination();
            try
            {
                examinationsLastR = await _ExaminationCommonDB.GetOPDExaminationNextPrevious(SecuritySession.UserProfile.OrgId, examination.ParticipantSourceId, examination.CurrentId, "Last", examination.SetupId, examination.ParticipantSourceTypeId);
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                throw;
            }
            return examinationsLastR;
        }
        /// <summary>
        /// Builds a fresh request holding only the two participant ids and returns whatever alert
        /// the common layer gives back. If oPDQuick.PopupAlert is null, one is created on the
        /// caller's object, so the ids then read as the defaults of a new PopupAlert.
        /// </summary>
        public async Task<PopupAlert> GetPromptAlert(OPDQuick oPDQuick) 
        {
            try
            {
                PopupAlert popupAlert = new PopupAlert();
                if (oPDQuick.PopupAlert == null) 
                {
                    oPDQuick.PopupAlert = new PopupAlert();
                }
                popupAlert.ParticipantSourceId = oPDQuick.PopupAlert.ParticipantSourceId;
                popupAlert.ParticipantSourceTypeId = oPDQuick.PopupAlert.ParticipantSourceTypeId;

                popupAlert = await _ExaminationCommonDB.GetPromptAlert(popupAlert);
                return popupAlert;
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                throw;
            }

        }

        /// <summary>
        /// Loads a participant's prescription history and prepares it for the grid. Each row's
        /// DispensedQuantity is reset to 0 on the returned objects, and one OPDQuick per row
        /// carries that row's DrugReminder in spnAlertText. Rows are then de-duplicated by stock
        /// item. When the history is null or empty, an empty tuple list is returned with no keys.
        /// </summary>
        private async Task<List<Tuple<string, object>>> GetEmployeePrescriptionDetail(short PatientSourceTypeId, long PatientId)
        {
            List<Tuple<string, object>> dataTupleInner = new List<Tuple<string, object>>();
            try
            {
                List<OPDQuick> oPDQuicks = new List<OPDQuick>();
                List<Prescription> DiseasePrescriptionList = await _ExaminationCommonDB.GetEmployeePrescriptionList(PatientSourceTypeId, PatientId);

                List<Prescription> DiseasePrescriptionLists = new List<Prescription>();
                if (DiseasePrescriptionList != null && DiseasePrescriptionList.Count > 0)
                {
                    
                    for (int index = 0; index < DiseasePrescriptionList.Count; index++)
                    {
                        OPDQuick oPDQuick = new OPDQuick();
                        oPDQuick.spnAlertText = oPDQuick.spnAlertText + "  " + DiseasePrescriptionList[index].DrugReminder;
                        DiseasePrescriptionList[index].DispensedQuantity = 0;
                        // A row is skipped only if an already kept row has the same StockitemId,
                        // Flag true and IsDelete false. Example: A(stock 5, Flag true) then
                        // B(stock 5) drops B; if A had Flag false, B is kept too.
                        if (DiseasePrescriptionLists.Find(item => item.StockitemId == DiseasePrescriptionList[index].StockitemId && item.Flag==true && item.IsDelete==false) == null)
                        {
                            DiseasePrescriptionLists.Add(DiseasePrescriptionList[index]);
                        }
                        oPDQuicks.Add(oPDQuick);
                    }
                    dataTupleInner.Add(new Tuple<string, object>("Prescription_Prescriptionlist", DiseasePrescriptionLists));
                    dataTupleInner.Add(new Tuple<string, object>("oPDQuicks", oPDQuicks));
                    // The de-duplicated list is passed on, so deleted rows are filtered and stock
                    // checks run only for the rows kept.
                    List<Tuple<string, object>>? tupleBindPrescriptionGride=await BindPrescriptionGrid(DiseasePrescriptionLists);
                    dataTupleInner.Add(new Tuple<string, object>("tupleBindPrescriptionGride", tupleBindPrescriptionGride));
                    
                }
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                throw;
            }

            return dataTupleInner;
        }

        /// <summary>
        /// Filters out rows marked IsDelete and adds them as "PrescriptionGridView", but only when
        /// the input is not null. It then asks pCheckBothQty, once per kept row and one call after
        /// another, about the row's stock item, Total and the user's store location. A null input
        /// yields only an empty "flag_List". There is no try/catch, so database errors reach the
        /// caller.
        /// </summary>
        public async Task<List<Tuple<string, object>>> BindPrescriptionGrid(List<Prescription> Prescription_Prescriptionlist)
        {

            List<Tuple<string, object>> dataTupleInner = new List<Tuple<string, object>>();

            List<Prescription> PrescriptionlistTemp = Prescription_Prescriptionlist;
            List<Prescription> PrescriptionList_Temp = new List<Prescription>();

            if (PrescriptionlistTemp != null)
            {
                for (int i = 0; i < PrescriptionlistTemp.Count; i++)
                {
                    if (!PrescriptionlistTemp[i].IsDelete)
                    {
                        PrescriptionList_Temp.Add(PrescriptionlistTemp[i]);
                    }
                }
                dataTupleInner.Add(new Tuple<string, object>("PrescriptionGridView", PrescriptionList_Temp));
            }


            List<Tuple<string, object>> flag_List = new List<Tuple<string, object>>();
            for (int i = 0; i < PrescriptionList_Temp.Count; i++)
            {
                object qty = 0;

                qty = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pCheckBothQty]",
                  CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rStockItemId", System.Data.SqlDbType.Int, 4, PrescriptionList_Temp[i].StockitemId.ToString()),
                   clConnObj.GetSqlParam("@rQty", System.Data.SqlDbType.Float, PrescriptionList_Temp[i].Total.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString())
                 );
                // Flags are numbered by position in the filtered list. For example, [X, Y deleted,
                // Z] gives flag_0 for X and flag_1 for Z, so the index does not match the input
                // positions.
                flag_List.Add(new Tuple<string, object>("flag_" + i, qty));

            }
            dataTupleInner.Add(new Tuple<string, object>("flag_List", flag_List));
            return dataTupleInner;

        }
    }
}
