using System.Collections.Generic;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Business entity for ClinicalInformation/OPDQuick
    /// </summary>
    public class OPDQuick
    {
        /// <summary>
        /// Getter, Setter for EmployeeCode value
        /// </summary>
        public string EmployeeCode { get; set; }
        /// <summary>
        /// Getter, Setter for EmployeeName value
        /// </summary>
        public string EmployeeName { get; set; }
        /// <summary>
        /// Getter, Setter for spnInActiveEmplyee value
        /// </summary>
        public string spnInActiveEmplyee { get; set; }
        /// <summary>
        /// Getter, Setter for spnAlertText value
        /// </summary>
        public string spnAlertText { get; set; }
        /// <summary>
        /// Getter, Setter for spanLifestyleDiseases value
        /// </summary>
        public string spanLifestyleDiseases { get; set; }
        /// <summary>
        /// Getter, Setter for sAccidentId value
        /// </summary>
        public string sAccidentId { get; set; }
        /// <summary>
        /// Getter, Setter for sVisAppID value
        /// </summary>
        public int sVisAppID { get; set; }
        /// <summary>
        /// Getter, Setter for DoctorDropdownId value
        /// </summary>
        public long DoctorDropDownID { get; set; }
        /// <summary>
        /// Getter, Setter for CauseId value
        /// </summary>
        public int CauseId { get; set; }
        /// <summary>
        /// Getter, Setter for Id value
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// Getter, Setter for ParticipantSourceTypeId value
        /// </summary>
        public int ParticipantSourceTypeId { get; set; }
        /// <summary>
        /// Getter, Setter for DependentDropDownId value
        /// </summary>
        public long DependentDropDownId { get; set; }
        /// <summary>
        /// Getter, Setter for DependentDropDownIdSelected value
        /// </summary>
        public long DependentDropDownIdSelected { get; set; }
        /// <summary>
        /// Getter, Setter for DependentDropDownTextSelected value
        /// </summary>
        public string DependentDropDownTextSelected { get; set; }
        /// <summary>
        /// Getter, Setter for DependentDropDownName value
        /// </summary>
        public string DependentDropDownName { get; set; }
        /// <summary>
        /// Getter, Setter for StockitemName value
        /// </summary>
        public string StockitemName { get; set; }
        /// <summary>
        /// Getter, Setter for PrescriptionRemark value
        /// </summary>
        public string PrescriptionRemark { get; set; }
        /// <summary>
        /// Getter, Setter for TotalQntTextBox value
        /// </summary>
        public decimal TotalQntTextBox { get; set; }
        /// <summary>
        /// Getter, Setter for DurationTextBox value
        /// </summary>
        public decimal DurationTextBox { get; set; }
        /// <summary>
        /// Getter, Setter for IsNotInStore value
        /// </summary>
        public bool IsNotInStore { get; set; }
        /// <summary>
        /// Getter, Setter for StockitemId value
        /// </summary>
        public int StockitemId { get; set; }
        /// <summary>
        /// Getter, Setter for Total value
        /// </summary>
        public float Total { get; set; }
        /// <summary>
        /// Getter, Setter for sVisitingAppointmentId value
        /// </summary>
        public int sVisitingAppointmentId { get; set; }
        /// <summary>
        /// Getter, Setter for sVisitingDoctor value
        /// </summary>
        public int sVisitingDoctor { get; set; }
        /// <summary>
        /// Getter, Setter for RegistrationId value
        /// </summary>
        public long RegistrationId { get; set; }
        /// <summary>
        /// Getter, Setter for IsRedirect value
        /// </summary>
        public bool IsRedirect { get; set; }
        /// <summary>
        /// Getter, Setter for isParticipantTypeChecked value
        /// </summary>
        public bool isParticipantTypeChecked { get; set; }
        /// <summary>
        /// Getter, Setter for isDeputationChecked value
        /// </summary>
        public bool isDeputationChecked { get; set; }
        /// <summary>
        /// Getter, Setter for PopupAlert value
        /// </summary>
        public PopupAlert PopupAlert { get; set; }
        /// <summary>
        /// Getter, Setter for Examination value
        /// </summary>
        public Examination Examination { get; set; }
        /// <summary>
        /// Getter, Setter for employeeSearch value
        /// </summary>
        public Application.SearchBE.EmployeeSearch? employeeSearch { get; set; }
        /// <summary>
        /// Getter, Setter for AppointmentId value
        /// </summary>
        public long? AppointmentId { get; set; }
        /// <summary>
        /// Getter, Setter for OrgId value
        /// </summary>
        public int OrgId { get; set; }
        /// <summary>
        /// Getter, Setter for LocationId value
        /// </summary>
        public int LocationId { get; set; }
        /// <summary>
        /// Getter, Setter for StoreLocationId value
        /// </summary>
        public int StoreLocationId { get; set; }
        /// <summary>
        /// Getter, Setter for UserId value
        /// </summary>
        public long UserId { get; set; }
        /// <summary>
        /// Getter, Setter for BloodPressureSystolic value
        /// </summary>
        public string BloodPressureSystolic { get; set; }
        /// <summary>
        /// Getter, Setter for BloodPressureDiastolic value
        /// </summary>
        public string BloodPressureDiastolic { get; set; }
        /// <summary>
        /// Getter, Setter for Height value
        /// </summary>
        public string Height { get; set; }
        /// <summary>
        /// Getter, Setter for Weight value
        /// </summary>
        public string Weight { get; set; }
        /// <summary>
        /// Getter, Setter for Pulse value
        /// </summary>
        public string Pulse { get; set; }
        /// <summary>
        /// Getter, Setter for SPO2 value
        /// </summary>
        public string SPO2 { get; set; }
        /// <summary>
        /// Getter, Setter for EmailAddress value
        /// </summary>
        public string EmailAddress { get; set; }
        /// <summary>
        /// Getter, Setter for Gender value
        /// </summary>
        public string Gender { get; set; }
        /// <summary>
        /// Getter, Setter for OtherName value
        /// </summary>
        public string OtherName { get; set; }
        /// <summary>
        /// Getter, Setter for MobileNumber value
        /// </summary>
        public string MobileNumber { get; set; }
        /// <summary>
        /// Getter, Setter for OtherAge value
        /// </summary>
        public int OtherAge { get; set; }
        /// <summary>
        /// Getter, Setter for OtherMonth value
        /// </summary>
        public int OtherMonth { get; set; }
        /// <summary>
        /// Getter, Setter for OtherGenderId value
        /// </summary>
        public int OtherGenderId { get; set; }
    }

    /// <summary>
    /// Wraps the free-text prescription string that is sent for parsing.
    /// </summary>
    public class PrescriptionTextProcess
    {

        public string str { get; set; }
    }

    /// <summary>
    /// Parsed result of a prescription text, holding a status string and the list of lines found.
    /// </summary>
    public class PrescriptionTextProcessResult
    {

        public List<PrescriptionTextProcessList> data { get; set; }
        public string status { get; set; }
    }

    /// <summary>
    /// One parsed prescription line. All fields, including days and dose, come back as strings and
    /// need conversion before numeric use, and the underscored Item_Name must match the incoming
    /// key.
    /// </summary>
    public class PrescriptionTextProcessList
    {
        public string Days { get; set; }
        public string Dose { get; set; }
        public string Frequency { get; set; }
        public string Item_Name { get; set; }
        public string Schedule { get; set; }
    }
}
