internal sealed partial class StaticAssetPaths {
    internal sealed class AhccFestingData {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/AHCC/festing_data.png";
    }
    internal sealed class AhccGrantesFunding {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/AHCC/grantes_funding.png";
    }
    internal sealed class DoscoScreening {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/DOSCO/screening.png";
    }
    internal sealed class FtccDemographicData {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/FTCC/demographic_data.png";
    }
    internal sealed class FtccDispensingTracking {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/FTCC/dispensing_tracking.png";
    }
    internal sealed class FtccLabManagement {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/FTCC/lab_management.png";
    }
    internal sealed class FtccMedicalConsultations {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/FTCC/medical_consultations.png";
    }
    internal sealed class FtccMedicationTracking {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/FTCC/medication_tracking.png";
    }
    internal sealed class FtccPublicHealthIntegration {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/FTCC/public_health_integration.png";
    }
    internal sealed class FtccQuarantineTracking {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/FTCC/quarantine_tracking.png";
    }
    internal sealed class FtccReportingAnalytics {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/FTCC/reporting_analytics.png";
    }
    internal sealed class FtccReturnToWorkTracking {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/FTCC/return_to_work_tracking.png";
    }
    internal sealed class FtccScreening {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/FTCC/screening.png";
    }
    internal sealed class IvsAppointmentScheduling {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/IVS/appointment_scheduling.png";
    }
    internal sealed class IvsEquipmentMaintenance {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/IVS/equipment_maintenance.png";
    }
    internal sealed class IvsFinancialManagement {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/IVS/financial_management.png";
    }
    internal sealed class IvsHealthReporting {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/IVS/health_reporting.png";
    }
    internal sealed class IvsImmunizationManagement {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/IVS/immunization_management.png";
    }
    internal sealed class IvsInventoryManagement {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/IVS/inventory_management.png";
    }
    internal sealed class IvsMedicalRecord {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/IVS/medical_record.png";
    }
    internal sealed class IvsVaccinationProgram {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/IVS/vaccination_program.png";
    }
    internal sealed class IvsVaccinationRegistration {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/IVS/vaccination_registration.png";
    }
    internal sealed class OcdPermits {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OCD/permits.png";
    }
    internal sealed class OscoAttendancePercentageReport {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSCO/attendance_percentage_report.png";
    }
    internal sealed class OscoIncidentsPercentageReport {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSCO/incidents_percentage_report.png";
    }
    internal sealed class OscoDiseaseCountByCategory {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSCO/disease_count_by_category.png";
    }
    internal sealed class OscoMedicationPrescriptionByCategory {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSCO/medication_prescription_based_on_category.png";
    }
    internal sealed class OscoMedicationPrescribedByMedicalOfficer {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSCO/medication_prescribed_by_medical_officer.png";
    }
    internal sealed class OscoMedicationsDispensed {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSCO/medications_dispensed.png";
    }
    internal sealed class OscoDispensing {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSCO/dispensing.png";
    }
    internal sealed class OscoMedicationMasterfile {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSCO/medication_masterfile.png";
    }
    internal sealed class OscoEquipment {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSCO/equipment.png";
    }
    internal sealed class OscoEmployeeWiseDetail {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSCO/employee_wise_detail.png";
    }
    internal sealed class OscoJempolExportCenter {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSCO/jempol_export_center.png";
    }
    internal sealed class OscoAccidentDetails {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSCO/accident_details.png";
    }
    internal sealed class OscoInjuryDetails {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSCO/injury_details.png";
    }
    internal sealed class OscoOccupationalDiseaseDetails {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSCO/occupational_disease_details.png";
    }
    internal sealed class OscoAccidents {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSCO/accidents.png";
    }
    internal sealed class OscoAnnualMedicalCheckup {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSCO/annual_medical_checkup.png";
    }
    internal sealed class OscoDengue {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSCO/dengue.png";
    }
    internal sealed class OscoEmployee {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSCO/employee.png";
    }
    internal sealed class OscoFitnessToWorkCheck {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSCO/fitness_to_work_check.png";
    }
    internal sealed class OscoHealthScreening {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSCO/health_screening.png";
    }
    internal sealed class OscoInjuries {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSCO/injuries.png";
    }
    internal sealed class OscoMedicalMasterfile {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSCO/medical_masterfile.png";
    }
    internal sealed class OscoOccupationalDisease {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSCO/occupational_disease.png";
    }
    internal sealed class Osco2Report {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSCO/osco-2-report.png";
    }
    internal sealed class Osco2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSCO/osco-2.png";
    }
    internal sealed class OscoSickLeave {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSCO/sick_leave.png";
    }
    internal sealed class SiteContractorMaster {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/Site/CONTRACTORMASTER.png";
    }
    internal sealed class SiteDrugMaster {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/Site/DRUGMASTER.png";
    }
    internal sealed class SiteDrugPum {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/Site/DRUGPUM.png";
    }
    internal sealed class SiteEmployeeMaster {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/Site/EMPLOYEEMASTER.png";
    }
    internal sealed class SiteHour {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/Site/HOUR.png";
    }
    internal sealed class SiteLine {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/Site/LINE.png";
    }
    internal sealed class SitePhysicalHazard {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/Site/PHYSICALHAZARD.png";
    }
    internal sealed class SitePlant {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/Site/PLANT.png";
    }
    internal sealed class SitePpeMaster {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/Site/PPEMASTER.png";
    }
    internal sealed class SiteProcess {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/Site/PROCESS.png";
    }
    internal sealed class SitePum {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/Site/PUM.png";
    }
    internal sealed class SiteReportHazard {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/Site/REPORTHAZARD.png";
    }
    internal sealed class SiteSickEmployee {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/Site/SICKEMPLOYEE.png";
    }
    internal sealed class SiteSickList {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/Site/SICKLIST.png";
    }
    internal sealed class SiteSop {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/Site/SOP.png";
    }
    internal sealed class SiteWorkstation {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/Site/WORKSTATION.png";
    }
    internal sealed class TvmCallRecording {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/call_recording.png";
    }
    internal sealed class TvmReporting {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/reporting.png";
    }
    internal sealed class TvmTaskList {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/task_list.png";
    }
    internal sealed class TvmVisitPlan {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/visit_plan.png";
    }
    internal sealed class TvmWorkingPlan {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/working_plan.png";
    }
    internal sealed class EditIcon {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/edit.png";
    }
    internal sealed class ExitIcon {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/exit.png";
    }
    internal sealed class HistoryIcon {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/history.png";
    }
    internal sealed class HomeIcon {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/home.png";
    }
    internal sealed class TvmOs10Frame1 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/os10_1.gif";
    }
    internal sealed class TvmOs10Frame10 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/os10_10.gif";
    }
    internal sealed class TvmOs10Frame11 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/os10_11.gif";
    }
    internal sealed class TvmOs10Frame12 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/os10_12.gif";
    }
    internal sealed class TvmOs10Frame13 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/os10_13.gif";
    }
    internal sealed class TvmOs10Frame14 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/os10_14.gif";
    }
    internal sealed class TvmOs10Frame15 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/os10_15.gif";
    }
    internal sealed class TvmOs10Frame16 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/os10_16.gif";
    }
    internal sealed class TvmOs10Frame17 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/os10_17.gif";
    }
    internal sealed class TvmOs10Frame18 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/os10_18.gif";
    }
    internal sealed class TvmOs10Frame19 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/os10_19.gif";
    }
    internal sealed class TvmOs10Frame2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/os10_2.gif";
    }
    internal sealed class TvmOs10Frame20 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/os10_20.gif";
    }
    internal sealed class TvmOs10Frame21 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/os10_21.gif";
    }
    internal sealed class TvmOs10Frame22 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/os10_22.gif";
    }
    internal sealed class TvmOs10Frame23 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/os10_23.gif";
    }
    internal sealed class TvmOs10Frame24 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/os10_24.gif";
    }
    internal sealed class TvmOs10Frame3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/os10_3.gif";
    }
    internal sealed class TvmOs10Frame4 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/os10_4.gif";
    }
    internal sealed class TvmOs10Frame5 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/os10_5.gif";
    }
    internal sealed class TvmOs10Frame6 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/os10_6.gif";
    }
    internal sealed class TvmOs10Frame7 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/os10_7.gif";
    }
    internal sealed class TvmOs10Frame8 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/os10_8.gif";
    }
    internal sealed class TvmOs10Frame9 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/TVM/os10_9.gif";
    }
    internal sealed class Ocav2AnnualMedicalSurveillance {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OCAv2/4_Annual_Medical_Surveillance.png";
    }
    internal sealed class Ocav2DoctorNotes {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OCAv2/doctor_notes.png";
    }
    internal sealed class Ocav2Employee {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OCAv2/employee.png";
    }
    internal sealed class Ocav2EmployeeProfileForm {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OCAv2/EMPLOYEE_PROFILE_FORM.png";
    }
    internal sealed class Ocav2EmployeeSickLeave {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OCAv2/EMPLOYEE_SICK_LEAVE.png";
    }
    internal sealed class Ocav2FitnessForWork {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OCAv2/fitness_for_work.png";
    }
    internal sealed class Ocav2EmployeeLeaveRecord {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OCAv2/EmployeeLeaveRecord.png";
    }
    internal sealed class Ocav2GeneralProfiling {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OCAv2/general_profiling.png";
    }
    internal sealed class Ocav2HealthScreeningFormVaccination {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OCAv2/Health_Screening_Form_(Vaccination).png";
    }
    internal sealed class Ocav2HealthScreeningForm {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OCAv2/Health_Screening_Form.png";
    }
    internal sealed class Ocav2IncidentAccidentOccupationalDisease {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OCAv2/incident_accident_occupational_disease.png";
    }
    internal sealed class Ocav2LeaveManagement {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OCAv2/leave_management.png";
    }
    internal sealed class Ocav2MedicalSurveillance {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OCAv2/Medical_Surveillance.png";
    }
    internal sealed class Ocav2MedicalMasterfile {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OCAv2/medical_masterfile.png";
    }
    internal sealed class Ocav2MedicationMasterfile {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OCAv2/medication_masterfile.png";
    }
    internal sealed class Ocav2Referral {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OCAv2/refferal.png";
    }
    internal sealed class SeparatorIcon {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/sep2.png";
    }
    internal sealed class UserIconOne {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/user_1.png";
    }
    internal sealed class UserIconTwo {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/user_2.png";
    }
    internal sealed class LocalOcav2HealthScreeningForm {
        internal static readonly string Value = "images/occupational_health/Content/OCAv2/Health_Screening_Form.png";
    }
    internal sealed class LocalOcav2MedicationMasterfile {
        internal static readonly string Value = "images/occupational_health/Content/OCAv2/medication_masterfile.png";
    }
    internal sealed class LocalOcav2MedicalMasterfile {
        internal static readonly string Value = "images/occupational_health/Content/OCAv2/medical_masterfile.png";
    }
    internal sealed class LocalOcav2HealthScreeningFormVaccination {
        internal static readonly string Value = "images/occupational_health/Content/OCAv2/Health_Screening_Form_(Vaccination).png";
    }
    internal sealed class LocalOcav2AnnualMedicalSurveillance {
        internal static readonly string Value = "images/occupational_health/Content/OCAv2/4_Annual_Medical_Surveillance.png";
    }
    internal sealed class LocalOcav2EmployeeProfileForm {
        internal static readonly string Value = "images/occupational_health/Content/OCAv2/EMPLOYEE_PROFILE_FORM.png";
    }
    internal sealed class LocalOcav2EmployeeLeaveRecord {
        internal static readonly string Value = "images/occupational_health/Content/OCAv2/EmployeeLeaveRecord.png";
    }
    internal sealed class LocalOcav2EmployeeSickLeave {
        internal static readonly string Value = "images/occupational_health/Content/OCAv2/EMPLOYEE_SICK_LEAVE.png";
    }
    internal sealed class LocalOcav2Employee {
        internal static readonly string Value = "images/occupational_health/Content/OCAv2/employee.png";
    }
    internal sealed class LocalOcav2GeneralProfiling {
        internal static readonly string Value = "images/occupational_health/Content/OCAv2/general_profiling.png";
    }
    internal sealed class LocalOcav2Referral {
        internal static readonly string Value = "images/occupational_health/Content/OCAv2/refferal.png";
    }
    internal sealed class LocalOcav2LeaveManagement {
        internal static readonly string Value = "images/occupational_health/Content/OCAv2/leave_management.png";
    }
    internal sealed class LocalOcav2DoctorNotes {
        internal static readonly string Value = "images/occupational_health/Content/OCAv2/doctor_notes.png";
    }
    internal sealed class LocalOcav2FitnessForWork {
        internal static readonly string Value = "images/occupational_health/Content/OCAv2/fitness_for_work.png";
    }
    internal sealed class LocalOcav2IncidentAccidentOccupationalDisease {
        internal static readonly string Value = "images/occupational_health/Content/OCAv2/incident_accident_occupational_disease.png";
    }
    internal sealed class LoginResourcesCss {
        internal static readonly string Value = "_content/LordeFen.Portal/css/login/Login_resources.css";
    }
    internal sealed class LoginMinCss {
        internal static readonly string Value = "_content/LordeFen.Portal/css/login/Login.min.css";
    }
    internal sealed class LoginAppScript {
        internal static readonly string Value = "dist/login/js/app.min.js";
    }
    internal sealed class SharedLoginFormScript {
        internal static readonly string Value = "_content/LordeFen.Portal/js/shared/login/Form.js";
    }
    internal sealed class SharedLoginSessionScript {
        internal static readonly string Value = "_content/LordeFen.Portal/js/shared/login/session.js";
    }
    internal sealed class SideBackground {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/assets-new/images/side_bg.jpg";
    }
    internal sealed class StormImage {
        internal static readonly string Value = "_content/LordeFen.Portal/images/storm.jpg";
    }
    internal sealed class PortalInfoIconOne {
        internal static readonly string Value = "_content/LordeFen.Portal/images/portal/Info/PortalIcon1.png";
    }
    internal sealed class PortalInfoIconTwo {
        internal static readonly string Value = "_content/LordeFen.Portal/images/portal/Info/PortalIcon2.png";
    }
    internal sealed class SsuPortalImage {
        internal static readonly string Value = "_content/LordeFen.Portal/images/portal/SSU_Portal.png";
    }
    internal sealed class IconBackground {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/bg.jpg";
    }
    internal sealed class DashIcon {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/Dash.png";
    }
    internal sealed class Favicon {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/Favicon.png";
    }
    internal sealed class LogoCapital {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/logo-capital.png";
    }
    internal sealed class LogoNarrow {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/logo-narrow.png";
    }
    internal sealed class NtscLogo {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/ntsc-logo.png";
    }
    internal sealed class SsuIcon {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/ssu_icon.png";
    }
    internal sealed class EducationServiceCommissionLogo {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/suruhanjaya-perkhidmatan-pendidikan.png";
    }
    internal sealed class PortalCreate {
        internal static readonly string Value = "_content/LordeFen.Portal/images/portal/create.png";
    }
    internal sealed class PortalImage {
        internal static readonly string Value = "_content/LordeFen.Portal/images/portal/portal.png";
    }
    internal sealed class SpeechLargeArrow {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/120X120_Arrow.png";
    }
    internal sealed class SpeechTwoInOne {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/2in1.png";
    }
    internal sealed class SpeechSmallArrow {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/60X60_Arrow.png";
    }
    internal sealed class SpeechDefaultAndroid {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/default_android_ics.png";
    }
    internal sealed class SpeechIconEmail {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/icon-email.png";
    }
    internal sealed class SpeechIconFacebook {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/icon-fb.png";
    }
    internal sealed class SpeechIconTweet {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/icon-tweet.png";
    }
    internal sealed class SpeechIconsCss {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/icons-css.png";
    }
    internal sealed class SpeechOssThani {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/OSSTHANI.PNG";
    }
    internal sealed class SpeechSttNegeri {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/STTNegeri.PNG";
    }
    internal sealed class SpeechUserEleven {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/USER 11.PNG";
    }
    internal sealed class SpeechAddText {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/add-text.png";
    }
    internal sealed class SpeechBackground {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/background.png";
    }
    internal sealed class VideoLine {
        internal static readonly string Value = "_content/LordeFen.Portal/img/Garis_Video.png";
    }
    internal sealed class AdminFooter {
        internal static readonly string Value = "images/admin/footer/footer.png";
    }
    internal sealed class AdminFooterLogo {
        internal static readonly string Value = "images/admin/footer/logo-jpnn.png";
    }
    internal sealed class DeputyDirectorGeneral {
        internal static readonly string Value = "images/TimbalanKetuaPengarah.png";
    }
    internal sealed class ArrowImage {
        internal static readonly string Value = "_content/LordeFen.Portal/img/arrow.png";
    }
    internal sealed class SectionTwoBackground {
        internal static readonly string Value = "_content/LordeFen.Portal/img/bg_section2.jpg";
    }
    internal sealed class SectionThreeBackground {
        internal static readonly string Value = "_content/LordeFen.Portal/img/bg_section3.jpg";
    }
    internal sealed class PortalDeputyDirectorGeneral {
        internal static readonly string Value = "_content/LordeFen.Portal/img/TimbalanKetuaPengarah.png";
    }
    internal sealed class PortalDeputyDirectorGeneral2 {
        internal static readonly string Value = "_content/LordeFen.Portal/img/TimbalanKetuaPengarah2.png";
    }
    internal sealed class LoginFormScript {
        internal static readonly string Value = "_content/LordeFen.Portal/js/login/Form.js";
    }
    internal sealed class LoginSessionScript {
        internal static readonly string Value = "_content/LordeFen.Portal/js/login/session.js";
    }
    internal sealed class DoscoBridge {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/DOSCO/bridge.png";
    }
    internal sealed class DoscoEmergency {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/DOSCO/emergency.png";
    }
    internal sealed class DoscoHealthCentre {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/DOSCO/health_centre.png";
    }
    internal sealed class DoscoMedicalRep {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/DOSCO/medical_rep.png";
    }
    internal sealed class OcdAdditionals {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OCD/additionals.png";
    }
    internal sealed class OcdContractors {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OCD/contractors.png";
    }
    internal sealed class OcdDocumentations {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OCD/documentations.png";
    }
    internal sealed class OcdPpe {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OCD/ppe.png";
    }
    internal sealed class OcdReports {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OCD/reports.png";
    }
    internal sealed class OcdVolumes {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OCD/volumes.png";
    }
    internal sealed class OcdWorkings {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OCD/workings.png";
    }
    internal sealed class OshcAddPersonnel {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSHC/add_personnel.png";
    }
    internal sealed class OshcAddressBook {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSHC/addressbook.png";
    }
    internal sealed class OshcAgenda {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSHC/agenda.png";
    }
    internal sealed class OshcAttendance {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSHC/attendance.png";
    }
    internal sealed class OshcAudit {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSHC/audit.png";
    }
    internal sealed class OshcCommitteeFile {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSHC/committee_file.png";
    }
    internal sealed class OshcFinance {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSHC/finance.png";
    }
    internal sealed class OshcFiles {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSHC/files.png";
    }
    internal sealed class OshcMeetings {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSHC/meetings.png";
    }
    internal sealed class OshcMinutes {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSHC/minutes.png";
    }
    internal sealed class OshcPeople {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSHC/people.png";
    }
    internal sealed class OshcPlanning {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSHC/planning.png";
    }
    internal sealed class OshcReports {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSHC/reports.png";
    }
    internal sealed class OshcRule {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSHC/rule.png";
    }
    internal sealed class OshcSearch {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSHC/search.png";
    }
    internal sealed class OshcSectionFile {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Content/OSHC/section_file.png";
    }
    internal sealed class AssetsUtilCss {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/assets-new/css/util.css";
    }
    internal sealed class AssetsMainCss {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/assets-new/css/main.css";
    }
    internal sealed class AosCss {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/assets-new/libs/aos/aos.css";
    }
    internal sealed class AosScript {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/assets-new/libs/aos/aos.js";
    }
    internal sealed class AnimateCss {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/assets-new/libs/animate/animate.css";
    }
    internal sealed class LightboxCss {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/assets-new/libs/lightbox2/css/lightbox.min.css";
    }
    internal sealed class LightboxScript {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/assets-new/libs/lightbox2/js/lightbox-plus-jquery.min.js";
    }
    internal sealed class BootstrapCss {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/assets-new/libs/bootstrap/css/bootstrap.min.css";
    }
    internal sealed class BootstrapScript {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/assets-new/libs/bootstrap/js/bootstrap.bundle.min.js";
    }
    internal sealed class JQueryScript {
        internal static readonly string Value = "_content/LordeFen.Portal/js/vendor/jquery-3.3.1.min.js";
    }
    internal sealed class LoginResourcesCss2 {
        internal static readonly string Value = "_content/LordeFen.Portal/css/login/Login_resources.css";
    }
    internal sealed class LoginMinCss2 {
        internal static readonly string Value = "_content/LordeFen.Portal/css/login/Login.min.css";
    }
    internal sealed class LoginAppScript2 {
        internal static readonly string Value = "dist/login/js/app.min.js";
    }
    internal sealed class SharedLoginFormScript2 {
        internal static readonly string Value = "_content/LordeFen.Portal/js/shared/login/Form.js";
    }
    internal sealed class SharedLoginSessionScript2 {
        internal static readonly string Value = "_content/LordeFen.Portal/js/shared/login/session.js";
    }
    internal sealed class SideBackground2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/assets-new/images/side_bg.jpg";
    }
    internal sealed class StormImage2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/storm.jpg";
    }
    internal sealed class PortalInfoIconOne2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/portal/Info/PortalIcon1.png";
    }
    internal sealed class PortalInfoIconTwo2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/portal/Info/PortalIcon2.png";
    }
    internal sealed class SsuPortalImage2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/portal/SSU_Portal.png";
    }
    internal sealed class IconBackground2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/bg.jpg";
    }
    internal sealed class DashIcon2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/Dash.png";
    }
    internal sealed class Favicon2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/Favicon.png";
    }
    internal sealed class LogoCapital2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/logo-capital.png";
    }
    internal sealed class LogoNarrow2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/logo-narrow.png";
    }
    internal sealed class NtscLogo2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/ntsc-logo.png";
    }
    internal sealed class SsuIcon2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/ssu_icon.png";
    }
    internal sealed class EducationServiceCommissionLogo2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/suruhanjaya-perkhidmatan-pendidikan.png";
    }
    internal sealed class PortalCreate2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/portal/create.png";
    }
    internal sealed class PortalImage2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/portal/portal.png";
    }
    internal sealed class SpeechLargeArrow2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/120X120_Arrow.png";
    }
    internal sealed class SpeechTwoInOne2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/2in1.png";
    }
    internal sealed class SpeechSmallArrow2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/60X60_Arrow.png";
    }
    internal sealed class SpeechDefaultAndroid2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/default_android_ics.png";
    }
    internal sealed class SpeechIconEmail2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/icon-email.png";
    }
    internal sealed class SpeechIconFacebook2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/icon-fb.png";
    }
    internal sealed class SpeechIconTweet2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/icon-tweet.png";
    }
    internal sealed class SpeechIconsCss2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/icons-css.png";
    }
    internal sealed class SpeechOssThani2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/OSSTHANI.PNG";
    }
    internal sealed class SpeechSttNegeri2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/STTNegeri.PNG";
    }
    internal sealed class SpeechUserEleven2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/USER 11.PNG";
    }
    internal sealed class SpeechAddText2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/add-text.png";
    }
    internal sealed class SpeechBackground2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/background.png";
    }
    internal sealed class SiteCss {
        internal static readonly string Value = "_content/LordeFen.Portal/css/Site.css";
    }
    internal sealed class PagesCommonCss {
        internal static readonly string Value = "_content/LordeFen.Portal/css/PagesCommon.css";
    }
    internal sealed class JQueryUiCss {
        internal static readonly string Value = "_content/LordeFen.Portal/css/redmond/jquery-ui.min.css";
    }
    internal sealed class SlimScrollScript {
        internal static readonly string Value = "_content/LordeFen.Portal/js/inspinia/plugins/slimscroll/jquery.slimscroll.min.js";
    }
    internal sealed class PortalInfoIconOne3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/portal/Info/PortalIcon1.png";
    }
    internal sealed class PortalInfoIconTwo3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/portal/Info/PortalIcon2.png";
    }
    internal sealed class SsuPortalImage3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/portal/SSU_Portal.png";
    }
    internal sealed class AdminImage {
        internal static readonly string Value = "images/admin/OC_Admin.png";
    }
    internal sealed class TwentyImage {
        internal static readonly string Value = "_content/LordeFen.Portal/img/20.png";
    }
    internal sealed class CheckedIcon {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/checked.png";
    }
    internal sealed class EditIcon2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/edit.png";
    }
    internal sealed class HistoryIcon2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/history.png";
    }
    internal sealed class HomeIcon2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/home.png";
    }
    internal sealed class SsshIcon {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/ssssh.png";
    }
    internal sealed class UserIconOne2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/user_1.png";
    }
    internal sealed class UserIconTwo2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/user_2.png";
    }
    internal sealed class Asset001 {
        internal static readonly string Value;
    }
    internal sealed class Asset002 {
        internal static readonly string Value;
    }
    internal sealed class Asset003 {
        internal static readonly string Value;
    }
    internal sealed class Asset004 {
        internal static readonly string Value;
    }
    internal sealed class Asset005 {
        internal static readonly string Value;
    }
    internal sealed class Asset006 {
        internal static readonly string Value;
    }
    internal sealed class Asset007 {
        internal static readonly string Value;
    }
    internal sealed class Asset008 {
        internal static readonly string Value;
    }
    internal sealed class Asset009 {
        internal static readonly string Value;
    }
    internal sealed class Asset010 {
        internal static readonly string Value;
    }
    internal sealed class Asset011 {
        internal static readonly string Value;
    }
    internal sealed class Asset012 {
        internal static readonly string Value;
    }
    internal sealed class Asset013 {
        internal static readonly string Value;
    }
    internal sealed class Asset014 {
        internal static readonly string Value;
    }
    internal sealed class Asset015 {
        internal static readonly string Value;
    }
    internal sealed class Asset016 {
        internal static readonly string Value;
    }
    internal sealed class Asset017 {
        internal static readonly string Value;
    }
    internal sealed class Asset018 {
        internal static readonly string Value;
    }
    internal sealed class Asset019 {
        internal static readonly string Value;
    }
    internal sealed class Asset020 {
        internal static readonly string Value;
    }
    internal sealed class Asset021 {
        internal static readonly string Value;
    }
    internal sealed class Asset022 {
        internal static readonly string Value;
    }
    internal sealed class Asset023 {
        internal static readonly string Value;
    }
    internal sealed class Asset024 {
        internal static readonly string Value;
    }
    internal sealed class Asset025 {
        internal static readonly string Value;
    }
    internal sealed class Asset026 {
        internal static readonly string Value;
    }
    internal sealed class Asset027 {
        internal static readonly string Value;
    }
    internal sealed class Asset028 {
        internal static readonly string Value;
    }
    internal sealed class Asset029 {
        internal static readonly string Value;
    }
    internal sealed class Asset030 {
        internal static readonly string Value;
    }
    internal sealed class Asset031 {
        internal static readonly string Value;
    }
    internal sealed class Asset032 {
        internal static readonly string Value;
    }
    internal sealed class Asset033 {
        internal static readonly string Value;
    }
    internal sealed class Asset034 {
        internal static readonly string Value;
    }
    internal sealed class Asset035 {
        internal static readonly string Value;
    }
    internal sealed class Asset036 {
        internal static readonly string Value;
    }
    internal sealed class Asset037 {
        internal static readonly string Value;
    }
    internal sealed class Asset038 {
        internal static readonly string Value;
    }
    internal sealed class Asset039 {
        internal static readonly string Value;
    }
    internal sealed class Asset040 {
        internal static readonly string Value;
    }
    internal sealed class Asset041 {
        internal static readonly string Value;
    }
    internal sealed class Asset042 {
        internal static readonly string Value;
    }
    internal sealed class Asset043 {
        internal static readonly string Value;
    }
    internal sealed class Asset044 {
        internal static readonly string Value;
    }
    internal sealed class Asset045 {
        internal static readonly string Value;
    }
    internal sealed class Asset046 {
        internal static readonly string Value;
    }
    internal sealed class Asset047 {
        internal static readonly string Value;
    }
    internal sealed class Asset048 {
        internal static readonly string Value;
    }
    internal sealed class Asset049 {
        internal static readonly string Value;
    }
    internal sealed class Asset050 {
        internal static readonly string Value;
    }
    internal sealed class Asset051 {
        internal static readonly string Value;
    }
    internal sealed class Asset052 {
        internal static readonly string Value;
    }
    internal sealed class Asset053 {
        internal static readonly string Value;
    }
    internal sealed class Asset054 {
        internal static readonly string Value;
    }
    internal sealed class Asset055 {
        internal static readonly string Value;
    }
    internal sealed class Asset056 {
        internal static readonly string Value;
    }
    internal sealed class Asset057 {
        internal static readonly string Value;
    }
    internal sealed class Asset058 {
        internal static readonly string Value;
    }
    internal sealed class Asset059 {
        internal static readonly string Value;
    }
    internal sealed class Asset060 {
        internal static readonly string Value;
    }
    internal sealed class Asset061 {
        internal static readonly string Value;
    }
    internal sealed class Asset062 {
        internal static readonly string Value;
    }
    internal sealed class Asset063 {
        internal static readonly string Value;
    }
    internal sealed class Asset064 {
        internal static readonly string Value;
    }
    internal sealed class Asset065 {
        internal static readonly string Value;
    }
    internal sealed class Asset066 {
        internal static readonly string Value;
    }
    internal sealed class Asset067 {
        internal static readonly string Value;
    }
    internal sealed class Asset068 {
        internal static readonly string Value;
    }
    internal sealed class Asset069 {
        internal static readonly string Value;
    }
    internal sealed class Asset070 {
        internal static readonly string Value;
    }
    internal sealed class Asset071 {
        internal static readonly string Value;
    }
    internal sealed class Asset072 {
        internal static readonly string Value;
    }
    internal sealed class Asset073 {
        internal static readonly string Value;
    }
    internal sealed class Asset074 {
        internal static readonly string Value;
    }
    internal sealed class Asset075 {
        internal static readonly string Value;
    }
    internal sealed class Asset076 {
        internal static readonly string Value;
    }
    internal sealed class Asset077 {
        internal static readonly string Value;
    }
    internal sealed class Asset078 {
        internal static readonly string Value;
    }
    internal sealed class Asset079 {
        internal static readonly string Value;
    }
    internal sealed class Asset080 {
        internal static readonly string Value;
    }
    internal sealed class Asset081 {
        internal static readonly string Value;
    }
    internal sealed class Asset082 {
        internal static readonly string Value;
    }
    internal sealed class Asset083 {
        internal static readonly string Value;
    }
    internal sealed class Asset084 {
        internal static readonly string Value;
    }
    internal sealed class Asset085 {
        internal static readonly string Value;
    }
    internal sealed class Asset086 {
        internal static readonly string Value;
    }
    internal sealed class Asset087 {
        internal static readonly string Value;
    }
    internal sealed class Asset088 {
        internal static readonly string Value;
    }
    internal sealed class Asset089 {
        internal static readonly string Value;
    }
    internal sealed class Asset090 {
        internal static readonly string Value;
    }
    internal sealed class Asset091 {
        internal static readonly string Value;
    }
    internal sealed class Asset092 {
        internal static readonly string Value;
    }
    internal sealed class Asset093 {
        internal static readonly string Value;
    }
    internal sealed class Asset094 {
        internal static readonly string Value;
    }
    internal sealed class Asset095 {
        internal static readonly string Value;
    }
    internal sealed class Asset096 {
        internal static readonly string Value;
    }
    internal sealed class Asset097 {
        internal static readonly string Value;
    }
    internal sealed class Asset098 {
        internal static readonly string Value;
    }
    internal sealed class Asset099 {
        internal static readonly string Value;
    }
    internal sealed class Asset100 {
        internal static readonly string Value;
    }
    internal sealed class Asset101 {
        internal static readonly string Value;
    }
    internal sealed class Asset102 {
        internal static readonly string Value;
    }
    internal sealed class Asset103 {
        internal static readonly string Value;
    }
    internal sealed class Asset104 {
        internal static readonly string Value;
    }
    internal sealed class Asset105 {
        internal static readonly string Value;
    }
    internal sealed class Asset106 {
        internal static readonly string Value;
    }
    internal sealed class Asset107 {
        internal static readonly string Value;
    }
    internal sealed class Asset108 {
        internal static readonly string Value;
    }
    internal sealed class Asset109 {
        internal static readonly string Value;
    }
    internal sealed class Asset110 {
        internal static readonly string Value;
    }
    internal sealed class Asset111 {
        internal static readonly string Value;
    }
    internal sealed class LocalBootstrapCss {
        internal static readonly string Value = "images/occupational_health/assets-new/libs/bootstrap/css/bootstrap.min.css";
    }
    internal sealed class LocalAssetsUtilCss {
        internal static readonly string Value = "images/occupational_health/assets-new/css/util.css";
    }
    internal sealed class LocalAssetsMainCss {
        internal static readonly string Value = "images/occupational_health/assets-new/css/main.css";
    }
    internal sealed class LocalAosCss {
        internal static readonly string Value = "images/occupational_health/assets-new/libs/aos/aos.css";
    }
    internal sealed class LocalLightboxCss {
        internal static readonly string Value = "images/occupational_health/assets-new/libs/lightbox2/css/lightbox.min.css";
    }
    internal sealed class LocalJQueryScript {
        internal static readonly string Value = "js/vendor/jquery-3.3.1.min.js";
    }
    internal sealed class AdminFooter2 {
        internal static readonly string Value = "images/admin/footer/footer.png";
    }
    internal sealed class AdminFooterLogo2 {
        internal static readonly string Value = "images/admin/footer/logo-jpnn.png";
    }
    internal sealed class OcmPbtCss {
        internal static readonly string Value = "_content/LordeFen.Portal/css/OCM/OCM_PBT.css";
    }
    internal sealed class SlimScrollScript2 {
        internal static readonly string Value = "_content/LordeFen.Portal/js/inspinia/plugins/slimscroll/jquery.slimscroll.min.js";
    }
    internal sealed class OcmHome {
        internal static readonly string Value = "_content/LordeFen.Portal/images/OCM/home.png";
    }
    internal sealed class OcmApplication {
        internal static readonly string Value = "_content/LordeFen.Portal/images/OCM/OC_Application.png";
    }
    internal sealed class PortalInfoIconOne4 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/portal/Info/PortalIcon1.png";
    }
    internal sealed class PortalInfoIconTwo4 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/portal/Info/PortalIcon2.png";
    }
    internal sealed class SsuPortalImage4 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/portal/SSU_Portal.png";
    }
    internal sealed class IconBackground3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/bg.jpg";
    }
    internal sealed class DashIcon3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/Dash.png";
    }
    internal sealed class Favicon3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/Favicon.png";
    }
    internal sealed class LogoCapital3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/logo-capital.png";
    }
    internal sealed class LogoNarrow3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/logo-narrow.png";
    }
    internal sealed class NtscLogo3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/ntsc-logo.png";
    }
    internal sealed class SsuIcon3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/ssu_icon.png";
    }
    internal sealed class EducationServiceCommissionLogo3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/suruhanjaya-perkhidmatan-pendidikan.png";
    }
    internal sealed class PortalCreate3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/portal/create.png";
    }
    internal sealed class PortalImage3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/portal/portal.png";
    }
    internal sealed class SpeechLargeArrow3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/120X120_Arrow.png";
    }
    internal sealed class SpeechTwoInOne3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/2in1.png";
    }
    internal sealed class SpeechSmallArrow3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/60X60_Arrow.png";
    }
    internal sealed class SpeechDefaultAndroid3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/default_android_ics.png";
    }
    internal sealed class SpeechIconEmail3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/icon-email.png";
    }
    internal sealed class SpeechIconFacebook3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/icon-fb.png";
    }
    internal sealed class SpeechIconTweet3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/icon-tweet.png";
    }
    internal sealed class SpeechIconsCss3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/icons-css.png";
    }
    internal sealed class SpeechOssThani3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/OSSTHANI.PNG";
    }
    internal sealed class SpeechSttNegeri3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/STTNegeri.PNG";
    }
    internal sealed class SpeechUserEleven3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/USER 11.PNG";
    }
    internal sealed class SpeechAddText3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/add-text.png";
    }
    internal sealed class SpeechBackground3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/background.png";
    }
    internal sealed class LoginScript {
        internal static readonly string Value = "_content/LordeFen.Portal/js/login/Login.js";
    }
    internal sealed class HeightAdjustCss {
        internal static readonly string Value = "_content/LordeFen.Portal/css/HeightAdjust.css";
    }
    internal sealed class OcmReportCss {
        internal static readonly string Value = "_content/LordeFen.Portal/css/OCM/Report.css";
    }
    internal sealed class IconSideBackground {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/side_bg.jpg";
    }
    internal sealed class OcmIcon {
        internal static readonly string Value = "_content/LordeFen.Portal/images/OCM/1817837.png";
    }
    internal sealed class OcmEducationLogo {
        internal static readonly string Value = "_content/LordeFen.Portal/images/OCM/180221-Logo-Ministry-of-Education-JPN.png";
    }
    internal sealed class OcmPhoto {
        internal static readonly string Value = "_content/LordeFen.Portal/images/OCM/1059.jpg";
    }
    internal sealed class OcmHigherEducationImage {
        internal static readonly string Value = "_content/LordeFen.Portal/images/OCM/Ministry-of-Higher-Education.jpg";
    }
    internal sealed class OcmPulih {
        internal static readonly string Value = "_content/LordeFen.Portal/images/OCM/PULIH.png";
    }
    internal sealed class OcmArrow {
        internal static readonly string Value = "_content/LordeFen.Portal/images/OCM/arrow.png";
    }
    internal sealed class ChrysanthemumImage {
        internal static readonly string Value = "_content/LordeFen.Portal/img/Chrysanthemum.jpg";
    }
    internal sealed class DesertImage {
        internal static readonly string Value = "_content/LordeFen.Portal/img/Desert.jpg";
    }
    internal sealed class VideoLine2 {
        internal static readonly string Value = "_content/LordeFen.Portal/img/Garis_Video.png";
    }
    internal sealed class SpeechUserEleven4 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/USER 11.PNG";
    }
    internal sealed class AdminImage2 {
        internal static readonly string Value = "images/admin/OC_Admin.png";
    }
    internal sealed class TwentyImage2 {
        internal static readonly string Value = "_content/LordeFen.Portal/img/20.png";
    }
    internal sealed class CheckedIcon2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/checked.png";
    }
    internal sealed class EditIcon3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/edit.png";
    }
    internal sealed class HealthImage {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Health.jpg";
    }
    internal sealed class HistoryIcon3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/history.png";
    }
    internal sealed class HomeIcon3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/home.png";
    }
    internal sealed class SsshIcon2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/ssssh.png";
    }
    internal sealed class UserIconOne3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/user_1.png";
    }
    internal sealed class UserIconTwo3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/user_2.png";
    }
    internal sealed class WelfareImage {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/welfare.jpg";
    }
    internal sealed class LoginCss {
        internal static readonly string Value = "_content/LordeFen.Portal/css/Login/Login.css";
    }
    internal sealed class SlimScrollScript3 {
        internal static readonly string Value = "_content/LordeFen.Portal/js/inspinia/plugins/slimscroll/jquery.slimscroll.min.js";
    }
    internal sealed class JQueryUiCss2 {
        internal static readonly string Value = "_content/LordeFen.Portal/css/redmond/jquery-ui.min.css";
    }
    internal sealed class LoginFormScript2 {
        internal static readonly string Value = "_content/LordeFen.Portal/js/login/Form.js";
    }
    internal sealed class Base32Script {
        internal static readonly string Value = "_content/LordeFen.Portal/js/login/base32.js";
    }
    internal sealed class Base64Script {
        internal static readonly string Value = "_content/LordeFen.Portal/js/login/base64.js";
    }
    internal sealed class LoginSessionScript2 {
        internal static readonly string Value = "_content/LordeFen.Portal/js/login/session.js";
    }
    internal sealed class LoginBackground {
        internal static readonly string Value = "images/Login/bg_login.jpg";
    }
    internal sealed class LoginImage {
        internal static readonly string Value = "images/Login/Login.png";
    }
    internal sealed class LoginLogo {
        internal static readonly string Value = "images/Login/logo_etosha.jpg";
    }
    internal sealed class PortalInfoIconOne5 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/portal/Info/PortalIcon1.png";
    }
    internal sealed class PortalInfoIconTwo5 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/portal/Info/PortalIcon2.png";
    }
    internal sealed class SsuPortalImage5 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/portal/SSU_Portal.png";
    }
    internal sealed class LocalIconBackground {
        internal static readonly string Value = "images/icon/bg.jpg";
    }
    internal sealed class LocalLogoCapital {
        internal static readonly string Value = "images/icon/logo-capital.png";
    }
    internal sealed class LocalSsuIcon {
        internal static readonly string Value = "images/icon/ssu_icon.png";
    }
    internal sealed class LocalEducationServiceCommissionLogo {
        internal static readonly string Value = "images/icon/suruhanjaya-perkhidmatan-pendidikan.png";
    }
    internal sealed class PortalCreate4 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/portal/create.png";
    }
    internal sealed class PortalImage4 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/portal/portal.png";
    }
    internal sealed class SpeechLargeArrow4 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/120X120_Arrow.png";
    }
    internal sealed class SpeechTwoInOne4 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/2in1.png";
    }
    internal sealed class SpeechSmallArrow4 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/60X60_Arrow.png";
    }
    internal sealed class SpeechDefaultAndroid4 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/default_android_ics.png";
    }
    internal sealed class SpeechIconEmail4 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/icon-email.png";
    }
    internal sealed class SpeechIconFacebook4 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/icon-fb.png";
    }
    internal sealed class SpeechIconTweet4 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/icon-tweet.png";
    }
    internal sealed class SpeechIconsCss4 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/icons-css.png";
    }
    internal sealed class SpeechOssThani4 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/OSSTHANI.PNG";
    }
    internal sealed class SpeechSttNegeri4 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/STTNegeri.PNG";
    }
    internal sealed class SpeechUserEleven5 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/USER 11.PNG";
    }
    internal sealed class SpeechAddText4 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/add-text.png";
    }
    internal sealed class SpeechBackground4 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/SpeechService/background.png";
    }
    internal sealed class TwentyImage3 {
        internal static readonly string Value = "_content/LordeFen.Portal/img/20.png";
    }
    internal sealed class CheckedIcon3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/checked.png";
    }
    internal sealed class EditIcon4 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/edit.png";
    }
    internal sealed class HealthImage2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/Health.jpg";
    }
    internal sealed class HistoryIcon4 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/history.png";
    }
    internal sealed class HomeIcon4 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/home.png";
    }
    internal sealed class SsshIcon3 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/ssssh.png";
    }
    internal sealed class UserIconOne4 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/user_1.png";
    }
    internal sealed class UserIconTwo4 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/user_2.png";
    }
    internal sealed class WelfareImage2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/welfare.jpg";
    }
    internal sealed class LoginFormScript3 {
        internal static readonly string Value = "_content/LordeFen.Portal/js/Login/Form.js";
    }
    internal sealed class Base32Script2 {
        internal static readonly string Value = "_content/LordeFen.Portal/js/Login/base32.js";
    }
    internal sealed class Base64Script2 {
        internal static readonly string Value = "_content/LordeFen.Portal/js/Login/base64.js";
    }
    internal sealed class LoginSessionScript3 {
        internal static readonly string Value = "_content/LordeFen.Portal/js/Login/session.js";
    }
    internal sealed class BannerImage {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/banner2.jpg";
    }
    internal sealed class HeaderImage {
        internal static readonly string Value = "_content/LordeFen.Portal/images/occupational_health/header.jpg";
    }
    internal sealed class IconSideBackground2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/icon/side_bg.jpg";
    }
    internal sealed class OcmIcon2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/OCM/1817837.png";
    }
    internal sealed class OcmEducationLogo2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/OCM/180221-Logo-Ministry-of-Education-JPN.png";
    }
    internal sealed class OcmPhoto2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/OCM/1059.jpg";
    }
    internal sealed class OcmHigherEducationImage2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/OCM/Ministry-of-Higher-Education.jpg";
    }
    internal sealed class OcmPulih2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/OCM/PULIH.png";
    }
    internal sealed class OcmArrow2 {
        internal static readonly string Value = "_content/LordeFen.Portal/images/OCM/arrow.png";
    }
    internal sealed class LoginFormScript4 {
        internal static readonly string Value = "_content/LordeFen.Portal/js/login/Form.js";
    }
    internal sealed class Base32Script3 {
        internal static readonly string Value = "_content/LordeFen.Portal/js/login/base32.js";
    }
    internal sealed class Base64Script3 {
        internal static readonly string Value = "_content/LordeFen.Portal/js/login/base64.js";
    }
    internal sealed class LoginSessionScript4 {
        internal static readonly string Value = "_content/LordeFen.Portal/js/login/session.js";
    }
    internal sealed class HeightAdjustCss2 {
        internal static readonly string Value = "_content/LordeFen.Portal/css/HeightAdjust.css";
    }
    internal sealed class Asset112 {
        internal static readonly string Value;
    }
    internal sealed class Asset113 {
        internal static readonly string Value;
    }
    internal sealed class Asset114 {
        internal static readonly string Value;
    }
    internal sealed class Asset115 {
        internal static readonly string Value;
    }
    internal sealed class Asset116 {
        internal static readonly string Value;
    }
    internal sealed class Asset117 {
        internal static readonly string Value;
    }
    internal sealed class Asset118 {
        internal static readonly string Value;
    }
    internal sealed class Asset119 {
        internal static readonly string Value;
    }
    internal sealed class Asset120 {
        internal static readonly string Value;
    }
    internal sealed class Asset121 {
        internal static readonly string Value;
    }
    internal sealed class Asset122 {
        internal static readonly string Value;
    }
    internal sealed class Asset123 {
        internal static readonly string Value;
    }
    internal sealed class Asset124 {
        internal static readonly string Value;
    }
    internal sealed class Asset125 {
        internal static readonly string Value;
    }
    internal sealed class Asset126 {
        internal static readonly string Value;
    }
    internal sealed class Asset127 {
        internal static readonly string Value;
    }
}
