/*
 * Exposes the examination module's working data as static, typed properties, each reading and
 * writing one value in the session reached through the SessionWrapper base class. Every getter
 * calls GetFromSession_Obj<T> and every setter calls SetInSession<T>, both with the same literal
 * key and the same T. This lets one request store a list and a later request read it back through
 * the same property. No property adds logic of its own, so any default, conversion or failure for
 * an absent or unreadable key comes from those base methods. The key strings are the only link
 * between a writer and a reader, so each must stay unique and unchanged.
 */
using System.Collections.Generic;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using Microsoft.AspNetCore.Http;

namespace LordeFen.SessionHelper
{
    /// <summary>
    /// Inherits GetFromSession_Obj and SetInSession from SessionWrapper. Because every property is
    /// static, callers reach the stored values through the class name and never need an instance.
    /// </summary>
    public class ExaminationSession : SessionWrapper
    {
        /// <summary>
        /// Only forwards the accessor to SessionWrapper. The class declares no fields, so an
        /// instance holds nothing beyond what the base keeps.
        /// </summary>
        public ExaminationSession(IHttpContextAccessor httpContextAccessor)
           : base(httpContextAccessor)
        {
        }
        /// <summary>
        /// Four TestRequest lists share the Examination_ServicePatameter_ prefix, and each key
        /// equals its property name, spelling included. The string decides the session slot, so
        /// changing it in one place loses sight of values already written under the old one.
        /// </summary>
        public static List<TestRequest> Examination_ServicePatameter_TextServiceParameterDetailsDataList
        {
            // The type argument on the read has to match the one used when the key was written.
            // Both accessors here use List<TestRequest>, and every property below pairs its getter
            // and setter the same way.
            get { return GetFromSession_Obj<List<TestRequest>>("Examination_ServicePatameter_TextServiceParameterDetailsDataList"); }
            set { SetInSession<List<TestRequest>>("Examination_ServicePatameter_TextServiceParameterDetailsDataList", value); }
        }
        /// <summary>
        /// Same element type as the text variant above but a different key, so assigning this list
        /// leaves the text list in session unchanged.
        /// </summary>
        public static List<TestRequest> Examination_ServicePatameter_ListServiceParameterDetailsDataList
        {
            get { return GetFromSession_Obj<List<TestRequest>>("Examination_ServicePatameter_ListServiceParameterDetailsDataList"); }
            set { SetInSession<List<TestRequest>>("Examination_ServicePatameter_ListServiceParameterDetailsDataList", value); }
        }
        public static List<TestRequest> Examination_ServicePatameter_TemplateServiceParameterDetailsDataList
        {
            get { return GetFromSession_Obj<List<TestRequest>>("Examination_ServicePatameter_TemplateServiceParameterDetailsDataList"); }
            set { SetInSession<List<TestRequest>>("Examination_ServicePatameter_TemplateServiceParameterDetailsDataList", value); }
        }
        /// <summary>
        /// This is the fourth ServicePatameter list. Its key lacks the Text, List or Template word
        /// the other three carry, so it stays apart from them.
        /// </summary>
        public static List<TestRequest> Examination_ServicePatameter_ServiceParameterDetailsDataList
        {
            get { return GetFromSession_Obj<List<TestRequest>>("Examination_ServicePatameter_ServiceParameterDetailsDataList"); }
            set { SetInSession<List<TestRequest>>("Examination_ServicePatameter_ServiceParameterDetailsDataList", value); }
        }
        /// <summary>
        /// The property name differs from its key: ServiceList is stored under
        /// Examination_Service_ServiceList. Finding other readers or writers of this slot means
        /// searching for the key string.
        /// </summary>
        public static List<TestRequest> ServiceList
        {
            get { return GetFromSession_Obj<List<TestRequest>>("Examination_Service_ServiceList"); }
            set { SetInSession<List<TestRequest>>("Examination_Service_ServiceList", value); }
        }
        /// <summary>
        /// Holds another TestRequest list next to ServiceList and the ServicePatameter lists. Each
        /// has its own key, so writing one never replaces another.
        /// </summary>
        public static List<TestRequest> PatientService_ServiceDetailsDataList
        {
            get { return GetFromSession_Obj<List<TestRequest>>("Examination_PatientService_ServiceDetailsDataList"); }
            set { SetInSession<List<TestRequest>>("Examination_PatientService_ServiceDetailsDataList", value); }
        }
        /// <summary>
        /// Four ExaminationArea lists follow, under the OrganizationArea, DepartmentArea,
        /// PreEmployeeMentArea and EmployeeArea key segments. Because their keys differ, all four
        /// can be held in the same session at once.
        /// </summary>
        public static List<ExaminationArea> OrganizationExaminationAreaDataList
        {
            get { return GetFromSession_Obj<List<ExaminationArea>>("ExaminationSetup_OrganizationArea_OrganizationExaminationAreaDataList"); }
            set { SetInSession<List<ExaminationArea>>("ExaminationSetup_OrganizationArea_OrganizationExaminationAreaDataList", value); }
        }
        public static List<ExaminationArea> DepartmentExaminationAreaDataList
        {
            get { return GetFromSession_Obj<List<ExaminationArea>>("ExaminationSetup_DepartmentArea_DepartmentExaminationAreaDataList"); }
            set { SetInSession<List<ExaminationArea>>("ExaminationSetup_DepartmentArea_DepartmentExaminationAreaDataList", value); }
        }
        /// <summary>
        /// Key and property keep the PreEmployeeMent spelling. Code reading this slot by string
        /// must use exactly this text.
        /// </summary>
        public static List<ExaminationArea> PreEmployeeMentAreaDataList
        {
            get { return GetFromSession_Obj<List<ExaminationArea>>("ExaminationSetup_PreEmployeeMentArea_PreEmployeeMentAreaDataList"); }
            set { SetInSession<List<ExaminationArea>>("ExaminationSetup_PreEmployeeMentArea_PreEmployeeMentAreaDataList", value); }
        }
        public static List<ExaminationArea> EmployeeExaminationAreaDataList
        {
            get { return GetFromSession_Obj<List<ExaminationArea>>("ExaminationSetup_EmployeeArea_EmployeeExaminationAreaDataList"); }
            set { SetInSession<List<ExaminationArea>>("ExaminationSetup_EmployeeArea_EmployeeExaminationAreaDataList", value); }
        }
        /// <summary>
        /// Vital history is kept under an ExaminationSetup_ key even though it sits among
        /// examination data. Callers must use this property, or this exact string, to reach it.
        /// </summary>
        public static List<Vital> VitalHistoryList
        {
            get { return GetFromSession_Obj<List<Vital>>("ExaminationSetup_Vital_VitalHistoryList"); }
            set { SetInSession<List<Vital>>("ExaminationSetup_Vital_VitalHistoryList", value); }
        }
        /// <summary>
        /// Audiometry uses three lists of the same Auditory type: a frequency list and one list per
        /// ear. Nothing here checks which ear an entry belongs to, so storing one side's list
        /// through the other property would swap the ears.
        /// </summary>
        public static List<Auditory> AudiometryFrequencyList
        {
            get { return GetFromSession_Obj<List<Auditory>>("ExaminationSetup_Audiometry_AudiometryFrequencyList"); }
            set { SetInSession<List<Auditory>>("ExaminationSetup_Audiometry_AudiometryFrequencyList", value); }
        }
        public static List<Auditory> LeftAuditoryList
        {
            get { return GetFromSession_Obj<List<Auditory>>("ExaminationSetup_Audiometry_LeftAuditoryList"); }
            set { SetInSession<List<Auditory>>("ExaminationSetup_Audiometry_LeftAuditoryList", value); }
        }
        public static List<Auditory> RightAuditoryList
        {
            get { return GetFromSession_Obj<List<Auditory>>("ExaminationSetup_Audiometry_RightAuditoryList"); }
            set { SetInSession<List<Auditory>>("ExaminationSetup_Audiometry_RightAuditoryList", value); }
        }
        /// <summary>
        /// The name ends in Data but the key ends in PulmonaryHistoryList.
        /// CardiovascularHistoryData below follows the same pattern, so searches for the key must
        /// go by the string.
        /// </summary>
        public static List<Pulmonary> PulmonaryHistoryData
        {
            get { return GetFromSession_Obj<List<Pulmonary>>("ExaminationSetup_Pulmonary_PulmonaryHistoryList"); }
            set { SetInSession<List<Pulmonary>>("ExaminationSetup_Pulmonary_PulmonaryHistoryList", value); }
        }
        /// <summary>
        /// Here the key ends in HabitHistoryData, matching the property. HabitHygineList and
        /// HabitTypeList further down use separate keys and element types.
        /// </summary>
        public static List<Habit> HabitHistoryData
        {
            get { return GetFromSession_Obj<List<Habit>>("ExaminationSetup_Habit_HabitHistoryData"); }
            set { SetInSession<List<Habit>>("ExaminationSetup_Habit_HabitHistoryData", value); }
        }
        public static List<Cardiovascular> CardiovascularHistoryData
        {
            get { return GetFromSession_Obj<List<Cardiovascular>>("ExaminationSetup_Cardiovascular_CardiovascularHistoryList"); }
            set { SetInSession<List<Cardiovascular>>("ExaminationSetup_Cardiovascular_CardiovascularHistoryList", value); }
        }
        /// <summary>
        /// Holds RespiratorySymptom entries, with a key ending in RespiratoryHistoryData, not
        /// RespiratorySymptom.
        /// </summary>
        public static List<RespiratorySymptom> RespiratoryHistoryData
        {
            get { return GetFromSession_Obj<List<RespiratorySymptom>>("ExaminationSetup_Respiratory_RespiratoryHistoryData"); }
            set { SetInSession<List<RespiratorySymptom>>("ExaminationSetup_Respiratory_RespiratoryHistoryData", value); }
        }
        /// <summary>
        /// SetupList and FreezeDataList both hold List&lt;Setup&gt; but sit under the SetupMaster
        /// and SetupEmployee segments. Writing one leaves the other as it was.
        /// </summary>
        public static List<Setup> SetupList
        {
            get { return GetFromSession_Obj<List<Setup>>("ExaminationSetup_SetupMaster_SetupList"); }
            set { SetInSession<List<Setup>>("ExaminationSetup_SetupMaster_SetupList", value); }
        }
        public static List<Setup> FreezeDataList
        {
            get { return GetFromSession_Obj<List<Setup>>("ExaminationSetup_SetupEmployee_FreezeDataList"); }
            set { SetInSession<List<Setup>>("ExaminationSetup_SetupEmployee_FreezeDataList", value); }
        }
        /// <summary>
        /// PPE and exposure master lists use Examination_ keys. ExposureOrganizationMasterList
        /// further down has a key and type of its own, separate from ExposureList.
        /// </summary>
        public static List<PPEAvailable> PPEList
        {
            get { return GetFromSession_Obj<List<PPEAvailable>>("Examination_PPEMaster_PPEList"); }
            set { SetInSession<List<PPEAvailable>>("Examination_PPEMaster_PPEList", value); }
        }
        public static List<Exposure> ExposureList
        {
            get { return GetFromSession_Obj<List<Exposure>>("Examination_ExposureMaster_ExposureList"); }
            set { SetInSession<List<Exposure>>("Examination_ExposureMaster_ExposureList", value); }
        }
        /// <summary>
        /// PastHistoryList and ExistingDiseaseList both hold List&lt;Disease&gt; under separate
        /// keys. DiseaseMasterList further down uses the different DiseaseMaster type.
        /// </summary>
        public static List<Disease> PastHistoryList
        {
            get { return GetFromSession_Obj<List<Disease>>("Examination_PastHistory_PastHistoryList"); }
            set { SetInSession<List<Disease>>("Examination_PastHistory_PastHistoryList", value); }
        }
        public static List<Disease> ExistingDiseaseList
        {
            get { return GetFromSession_Obj<List<Disease>>("Examination_ExistingDisease_ExistingDiseaseList"); }
            set { SetInSession<List<Disease>>("Examination_ExistingDisease_ExistingDiseaseList", value); }
        }
        public static List<HabitHygine> HabitHygineList
        {
            get { return GetFromSession_Obj<List<HabitHygine>>("Examination_HabitHygine_HabitHygineList"); }
            set { SetInSession<List<HabitHygine>>("Examination_HabitHygine_HabitHygineList", value); }
        }
        /// <summary>
        /// Key and property name share the XRayILO spelling, as both are written here.
        /// </summary>
        public static List<XRayILO> XRayILOList
        {
            get { return GetFromSession_Obj<List<XRayILO>>("Examination_XRayILO_XRayILOList"); }
            set { SetInSession<List<XRayILO>>("Examination_XRayILO_XRayILOList", value); }
        }
        public static List<HabitType> HabitTypeList
        {
            get { return GetFromSession_Obj<List<HabitType>>("Examination_HabitType_HabitTypeList"); }
            set { SetInSession<List<HabitType>>("Examination_HabitType_HabitTypeList", value); }
        }
        public static List<DiseaseMaster> DiseaseMasterList
        {
            get { return GetFromSession_Obj<List<DiseaseMaster>>("Examination_DiseaseMaster_DiseaseMasterList"); }
            set { SetInSession<List<DiseaseMaster>>("Examination_DiseaseMaster_DiseaseMasterList", value); }
        }
        /// <summary>
        /// Holds DurationUnitExamination entries under a key that repeats the type name twice.
        /// </summary>
        public static List<DurationUnitExamination> DurationUnitExaminationList
        {
            get { return GetFromSession_Obj<List<DurationUnitExamination>>("Examination_DurationUnitExamination_DurationUnitExaminationList"); }
            set { SetInSession<List<DurationUnitExamination>>("Examination_DurationUnitExamination_DurationUnitExaminationList", value); }
        }
        /// <summary>
        /// VisitsExaminationList and ExaminationDetailDataList both hold List&lt;Examination&gt;
        /// under different keys. Two screens can therefore keep separate Examination lists at once.
        /// </summary>
        public static List<Examination> VisitsExaminationList
        {
            get { return GetFromSession_Obj<List<Examination>>("Examination_Visits_VisitsExaminationList"); }
            set { SetInSession<List<Examination>>("Examination_Visits_VisitsExaminationList", value); }
        }
        public static List<ExposureOrganizationMaster> ExposureOrganizationMasterList
        {
            get { return GetFromSession_Obj<List<ExposureOrganizationMaster>>("Examination_ExposureOrganizationMaster_ExposureOrganizationMasterList"); }
            set { SetInSession<List<ExposureOrganizationMaster>>("Examination_ExposureOrganizationMaster_ExposureOrganizationMasterList", value); }
        }
        /// <summary>
        /// ExaminationDetail, ExaminationBackDetail and PopupviewExaminationDetail each hold one
        /// Examination, not a list, under three separate keys. The current record, a record under
        /// the Back key and a popup record can all exist in session together.
        /// </summary>
        public static Examination ExaminationDetail
        {
            get { return GetFromSession_Obj<Examination>("Examination_Common_ExaminationDetail"); }
            set { SetInSession<Examination>("Examination_Common_ExaminationDetail", value); }
        }
        public static List<Examination> ExaminationDetailDataList
        {
            get { return GetFromSession_Obj<List<Examination>>("Examination_Common_ExaminationDetailDataList"); }
            set { SetInSession<List<Examination>>("Examination_Common_ExaminationDetailDataList", value); }
        }
        /// <summary>
        /// Four ServiceListing lists mirror the four ServicePatameter lists: same element type and
        /// same Text, List and Template pattern, but a different key segment. Values written to one
        /// group are not visible through the other.
        /// </summary>
        public static List<TestRequest> Examination_ServiceListing_TextServiceListingDetailsDataList
        {
            get { return GetFromSession_Obj<List<TestRequest>>("Examination_ServiceListing_TextServiceListingDetailsDataList"); }
            set { SetInSession<List<TestRequest>>("Examination_ServiceListing_TextServiceListingDetailsDataList", value); }
        }
        public static List<TestRequest> Examination_ServiceListing_ListServiceListingDetailsDataList
        {
            get { return GetFromSession_Obj<List<TestRequest>>("Examination_ServiceListing_ListServiceListingDetailsDataList"); }
            set { SetInSession<List<TestRequest>>("Examination_ServiceListing_ListServiceListingDetailsDataList", value); }
        }
        public static List<TestRequest> Examination_ServiceListing_TemplateServiceListingDetailsDataList
        {
            get { return GetFromSession_Obj<List<TestRequest>>("Examination_ServiceListing_TemplateServiceListingDetailsDataList"); }
            set { SetInSession<List<TestRequest>>("Examination_ServiceListing_TemplateServiceListingDetailsDataList", value); }
        }
        public static List<TestRequest> Examination_ServiceListing_ServiceListingDetailsDataList
        {
            get { return GetFromSession_Obj<List<TestRequest>>("Examination_ServiceListing_ServiceListingDetailsDataList"); }
            set { SetInSession<List<TestRequest>>("Examination_ServiceListing_ServiceListingDetailsDataList", value); }
        }
        public static Examination ExaminationBackDetail
        {
            get { return GetFromSession_Obj<Examination>("Examination_Common_ExaminationBackDetail"); }
            set { SetInSession<Examination>("Examination_Common_ExaminationBackDetail", value); }
        }
        /// <summary>
        /// The name is FullViewDetail but the key ends in FullView. It holds a list even though the
        /// name is singular.
        /// </summary>
        public static List<FullView> FullViewDetail
        {
            get { return GetFromSession_Obj<List<FullView>>("Examination_Common_FullView"); }
            set { SetInSession<List<FullView>>("Examination_Common_FullView", value); }
        }
        /// <summary>
        /// From here several keys drop the module prefix and are bare names such as
        /// HealthIndexParameterDataList. Any other code writing the same bare string into this
        /// session would share the slot.
        /// </summary>
        public static List<HealthIndexParameter> HealthIndexParameterDataList
        {
            get { return GetFromSession_Obj<List<HealthIndexParameter>>("HealthIndexParameterDataList"); }
            set { SetInSession<List<HealthIndexParameter>>("HealthIndexParameterDataList", value); }
        }
        /// <summary>
        /// The key is IshiharaChartDataList, not the property name. IshiharaChartResult uses the
        /// same element type under its own key, so a chart list and a result list are held apart.
        /// </summary>
        public static List<IshiharaChartMaster> IshiharaChartList
        {
            get { return GetFromSession_Obj<List<IshiharaChartMaster>>("IshiharaChartDataList"); }
            set { SetInSession<List<IshiharaChartMaster>>("IshiharaChartDataList", value); }
        }
        public static List<IshiharaChartMaster> IshiharaChartResult
        {
            get { return GetFromSession_Obj<List<IshiharaChartMaster>>("IshiharaChartResult"); }
            set { SetInSession<List<IshiharaChartMaster>>("IshiharaChartResult", value); }
        }
        /// <summary>
        /// The key is just the type name GeneralTemplateMaster, while the value is a list of that
        /// type.
        /// </summary>
        public static List<GeneralTemplateMaster> GeneralTemplateMasterList
        {
            get { return GetFromSession_Obj<List<GeneralTemplateMaster>>("GeneralTemplateMaster"); }
            set { SetInSession<List<GeneralTemplateMaster>>("GeneralTemplateMaster", value); }
        }
        /// <summary>
        /// Name trap: GeneralTemplateParameterList is stored under the key
        /// GeneralTemplateParameter. The key GeneralTemplateParameterList belongs to
        /// GeneralTemplateParameterItemList below, so matching a property to its slot must go by
        /// the string.
        /// </summary>
        public static List<GeneralTemplateParameter> GeneralTemplateParameterList
        {
            get { return GetFromSession_Obj<List<GeneralTemplateParameter>>("GeneralTemplateParameter"); }
            set { SetInSession<List<GeneralTemplateParameter>>("GeneralTemplateParameter", value); }
        }
        /// <summary>
        /// The element type is GeneralTemplateParameterRange, nested inside
        /// GeneralTemplateParameter, not GeneralTemplateParameter itself. The key is the bare
        /// nested type name.
        /// </summary>
        public static List<GeneralTemplateParameter.GeneralTemplateParameterRange> GeneralTemplateParameterRangeList
        {
            get { return GetFromSession_Obj<List<GeneralTemplateParameter.GeneralTemplateParameterRange>>("GeneralTemplateParameterRange"); }
            set { SetInSession<List<GeneralTemplateParameter.GeneralTemplateParameterRange>>("GeneralTemplateParameterRange", value); }
        }
        /// <summary>
        /// The element type is the nested GeneralTemplateParameterList, and the key is that same
        /// bare name. That key is what makes the trap noted above.
        /// </summary>
        public static List<GeneralTemplateParameter.GeneralTemplateParameterList> GeneralTemplateParameterItemList
        {
            get { return GetFromSession_Obj<List<GeneralTemplateParameter.GeneralTemplateParameterList>>("GeneralTemplateParameterList"); }
            set { SetInSession<List<GeneralTemplateParameter.GeneralTemplateParameterList>>("GeneralTemplateParameterList", value); }
        }
        /// <summary>
        /// Keeps the Examination_ prefix, unlike the other GeneralTemplate keys, and holds
        /// GeneralTemplateExamination entries, not parameters.
        /// </summary>
        public static List<GeneralTemplateExamination> GeneralTemplateExaminationDetailDataList
        {
            get { return GetFromSession_Obj<List<GeneralTemplateExamination>>("Examination_GeneralTemplateExaminationDetailDataList"); }
            set { SetInSession<List<GeneralTemplateExamination>>("Examination_GeneralTemplateExaminationDetailDataList", value); }
        }
        /// <summary>
        /// Holds a single GeneralTemplateParameter under a _Back key, apart from the list stored
        /// under GeneralTemplateParameter.
        /// </summary>
        public static GeneralTemplateParameter GeneralTemplateData_Back
        {
            get { return GetFromSession_Obj<GeneralTemplateParameter>("Examination_GeneralTemplateExaminationData_Back"); }
            set { SetInSession<GeneralTemplateParameter>("Examination_GeneralTemplateExaminationData_Back", value); }
        }

        /// <summary>
        /// A single Examination for the popup view, kept apart from ExaminationDetail so both can
        /// be set at the same time.
        /// </summary>
        public static Examination PopupviewExaminationDetail
        {
            get { return GetFromSession_Obj<Examination>("Examination_PopupviewExamination"); }
            set { SetInSession<Examination>("Examination_PopupviewExamination", value); }
        }
        /// <summary>
        /// Holds one EmployeeDetail. EmployeeDetailList below holds the differently named type
        /// EmployeeDetails, and EmployeeList holds List&lt;EmployeeDetail&gt;. The three are not
        /// interchangeable in their type arguments.
        /// </summary>
        public static EmployeeDetail EmployeeDetailData
        {
            get { return GetFromSession_Obj<EmployeeDetail>("ExaminationSetup_EmployeeArea_EmployeeDetail"); }
            set { SetInSession<EmployeeDetail>("ExaminationSetup_EmployeeArea_EmployeeDetail", value); }
        }
        public static List<EmployeeDetails> EmployeeDetailList
        {
            get { return GetFromSession_Obj<List<EmployeeDetails>>("ExaminationSetup_EmployeeArea_EmployeeDetailList"); }
            set { SetInSession<List<EmployeeDetails>>("ExaminationSetup_EmployeeArea_EmployeeDetailList", value); }
        }
        /// <summary>
        /// The key puts Examination_ before ExaminationSetup_EmployeeArea, so it differs from the
        /// EmployeeArea keys above, which start with ExaminationSetup_.
        /// </summary>
        public static List<EmployeeDetail> EmployeeList
        {
            get { return GetFromSession_Obj<List<EmployeeDetail>>("Examination_ExaminationSetup_EmployeeArea"); }
            set { SetInSession<List<EmployeeDetail>>("Examination_ExaminationSetup_EmployeeArea", value); }
        }
        /// <summary>
        /// Property name and key are the same string here and for Examination_DiseaseTest below.
        /// Renaming either one still changes only the property unless the literal is edited too.
        /// </summary>
        public static List<DiseasePrescription> Examination_DiseasePrescription
        {
            get { return GetFromSession_Obj<List<DiseasePrescription>>("Examination_DiseasePrescription"); }
            set { SetInSession<List<DiseasePrescription>>("Examination_DiseasePrescription", value); }
        }
        public static List<DiseaseTest> Examination_DiseaseTest
        {
            get { return GetFromSession_Obj<List<DiseaseTest>>("Examination_DiseaseTest"); }
            set { SetInSession<List<DiseaseTest>>("Examination_DiseaseTest", value); }
        }
        /// <summary>
        /// Holds CriteriaGroup entries under the ExaminationSetup_CriteriaGroup_ segment. As with
        /// every property above, a read only returns what a write under this same key and type
        /// stored earlier in the session.
        /// </summary>
        public static List<CriteriaGroup> CriteriaGroupList
        {
            get { return GetFromSession_Obj<List<CriteriaGroup>>("ExaminationSetup_CriteriaGroup_CriteriaGroupList"); }
            set { SetInSession<List<CriteriaGroup>>("ExaminationSetup_CriteriaGroup_CriteriaGroupList", value); }
        }
    }
}
