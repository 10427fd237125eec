using System.Collections.Generic;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    /// <summary>
    /// Business entity for ClinicalInformation/OpdLog
    /// </summary>
    public class OPDLog
    {
        /// <summary>
        ///  Gets or sets OPDLogJson value
        /// </summary>
        public string OPDLogJson { get; set; }
        /// <summary>
        /// Gets or sets GeneratedOn value
        /// </summary>
        public string GeneratedOn { get; set; }
        /// <summary>
        /// Gets or sets EmployeeCode value
        /// </summary>
        public string EmployeeCode { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets ModifiedBy value
        /// </summary>
        public string ModifiedBy { get; set; }
        /// <summary>
        /// Gets or sets RowIndex value
        /// </summary>
        public int RowIndex { get; set; }
    }



    /// <summary>
    /// Root shape of the OPD change-log JSON. The lower-case property names must match the JSON
    /// keys when the log is serialized or read back, and renaming them would leave that section
    /// empty or null.
    /// </summary>
    public class RootOPDLog
    {
        /// <summary>
        /// Gets or sets ExaminationOpdLog value
        /// </summary>
        public List<ExaminationOpdLog> examinationopdlog { get; set; }
        /// <summary>
        /// Gets or sets VitalOpdLog value
        /// </summary>
        public List<VitalOpdLog> vitalopdlog { get; set; }
        /// <summary>
        /// Gets or sets DiseaseOpdLog value
        /// </summary>
        public List<DiseaseOpdLog> diseaseopdlog { get; set; }
        /// <summary>
        /// Gets or sets PrescriptionOpdLog value
        /// </summary>
        public List<PrescriptionOpdLog> prescriptionopdlog { get; set; }
        /// <summary>
        ///  Gets or sets TestDetailOpdLog value
        /// </summary>
        public List<TestDetailOpdLog> testdetailopdlog { get; set; }
        /// <summary>
        /// Gets or sets ReferOpdLog value
        /// </summary>
        public List<ReferOpdLog> referopdlog { get; set; }
        /// <summary>
        /// Gets or sets OpdOtherDetailLog value
        /// </summary>
        public List<OpdOtherDetailLog> opdotherdetaillog { get; set; }
    }

    /// <summary>
    /// One snapshot of examination header fields. Every value is a string defaulting to empty, so
    /// yes/no and date fields arrive already formatted as text.
    /// </summary>
    public class ExaminationOpdLog
    {
        /// <summary>
        ///  Gets or sets DataOf value
        /// </summary>
        public string DataOf { get; set; }
        /// <summary>
        /// Gets or sets DoctorName value
        /// </summary>
        public string DoctorName { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets PatientName value
        /// </summary>
        public string PatientName { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets ExaminationDate value
        /// </summary>
        public string ExaminationDate { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets VaccineDose value
        /// </summary>
        public string VaccineDose { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets IsonSugarMedication value
        /// </summary>
        public string IsonSugarMedication { get; set; } = string.Empty;
        /// <summary>
        ///  Gets or sets IsonBPMedication value
        /// </summary>
        public string IsonBPMedication { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets IsNewLSD value
        /// </summary>
        public string IsNewLSD { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets OPDOtherName value
        /// </summary>
        public string OPDOtherName { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets RiskCategory value
        /// </summary>
        public string RiskCategory { get; set; } = string.Empty;
    }

    /// <summary>
    /// Vital signs in a log snapshot. The fields are nullable but default to zero, so a new
    /// instance reports zero rather than null until it is overwritten.
    /// </summary>
    public class VitalOpdLog
    {
        /// <summary>
        /// Gets or sets DataOf value
        /// </summary>
        public string DataOf { get; set; }
        /// <summary>
        /// Gets or sets Height value
        /// </summary>
        public int? Height { get; set; } = 0;
        /// <summary>
        /// Gets or sets Weight value
        /// </summary>
        public double? Weight { get; set; } = 0;
        /// <summary>
        /// Gets or sets BMI value
        /// </summary>
        public double? BMI { get; set; } = 0;
        /// <summary>
        /// Gets or sets Temperature value
        /// </summary>
        public double? Temperature { get; set; } = 0;
        /// <summary>
        /// Gets or sets Pulse value
        /// </summary>
        public int? Pulse { get; set; } = 0;
        /// <summary>
        /// Gets or sets BloodPressureSystolic value
        /// </summary>
        public int? BloodPressureSystolic { get; set; } = 0;
        /// <summary>
        /// Gets or sets BloodPressureDiastolic value
        /// </summary>
        public int? BloodPressureDiastolic { get; set; } = 0;
        /// <summary>
        /// Gets or sets Respiration value
        /// </summary>
        public int? Respiration { get; set; } = 0;
        /// <summary>
        /// Gets or sets Complaint value
        /// </summary>
        public string Complaint { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets Remark value
        /// </summary>
        public string Remark { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets SPo2 value
        /// </summary>
        public double? SPo2 { get; set; } = 0;
    }

    /// <summary>
    /// One diagnosed disease in a log snapshot. DetailId links back to the saved detail row and
    /// starts at zero.
    /// </summary>
    public class DiseaseOpdLog
    {
        /// <summary>
        /// Gets or sets DataOf value
        /// </summary>
        public string DataOf { get; set; }
        /// <summary>
        /// Gets or sets DetailId value
        /// </summary>
        public long? DetailId { get; set; } = 0;
        /// <summary>
        /// Gets or sets Name value
        /// </summary>
        public string Name { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets Remark value
        /// </summary>
        public string Remark { get; set; } = string.Empty;
    }

    /// <summary>
    /// One prescription line in a log snapshot. Prescribed and dispensed quantities are stored side
    /// by side so that changes to either one can be traced.
    /// </summary>
    public class PrescriptionOpdLog
    {
        /// <summary>
        /// Gets or sets DataOf value
        /// </summary>
        public string DataOf { get; set; }
        /// <summary>
        /// Gets or sets DetailId value
        /// </summary>
        public long? DetailId { get; set; } = 0;
        /// <summary>
        /// Gets or sets Name value
        /// </summary>
        public string Name { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets Dose value
        /// </summary>
        public double? Dose { get; set; } = 0;
        /// <summary>
        /// Gets or sets DosageFrequency value
        /// </summary>
        public string DosageFrequency { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets DosageSchedule value
        /// </summary>
        public string DosageSchedule { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets Days value
        /// </summary>
        public double? Days { get; set; } = 0;
        /// <summary>
        /// Gets or sets PrescribedQuantity value
        /// </summary>
        public double? PrescribedQuantity { get; set; } = 0;
        /// <summary>
        /// Gets or sets DispensedQuantity value
        /// </summary>
        public double? DispensedQuantity { get; set; } = 0;
    }

    /// <summary>
    /// One test result in a log snapshot. The result is kept as text so that non-numeric results
    /// fit.
    /// </summary>
    public class TestDetailOpdLog
    {
        /// <summary>
        /// Gets or sets DataOf value
        /// </summary>
        public string DataOf { get; set; }
        /// <summary>
        /// Gets or sets DetailId value
        /// </summary>
        public long? DetailId { get; set; } = 0;
        /// <summary>
        /// Gets or sets Name value
        /// </summary>
        public string Name { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets Value value
        /// </summary>
        public string Value { get; set; } = string.Empty;
    }

    /// <summary>
    /// Referral details in a log snapshot.
    /// </summary>
    public class ReferOpdLog
    {
        /// <summary>
        /// Gets or sets DataOf value
        /// </summary>
        public string DataOf { get; set; }
        /// <summary>
        /// Gets or sets Hospital value
        /// </summary>
        public string Hospital { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets DoctorName value
        /// </summary>
        public string DoctorName { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets Remark value
        /// </summary>
        public string Remark { get; set; } = string.Empty;
    }

    /// <summary>
    /// Remaining visit fields in a log snapshot, including follow-up, patient identity and in and
    /// out times. Everything except the source ids and OtherAge is text.
    /// </summary>
    public class OpdOtherDetailLog
    {
        /// <summary>
        /// Gets or sets DataOf value
        /// </summary>
        public string DataOf { get; set; }
        /// <summary>
        /// Gets or sets FurtherAction value
        /// </summary>
        public string FurtherAction { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets FurtherActionRemark value
        /// </summary>
        public string FurtherActionRemark { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets AppointmentDate value
        /// </summary>
        public string AppointmentDate { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets FollowupRemark value
        /// </summary>
        public string FollowupRemark { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets Status value
        /// </summary>
        public string Status { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets Gender value
        /// </summary>
        public string Gender { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets OtherGender value
        /// </summary>
        public string OtherGender { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets OutsideMedicine value
        /// </summary>
        public string OutsideMedicine { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets OutsideTest value
        /// </summary>
        public string OutsideTest { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets RecordSourceTypeId value
        /// </summary>
        public int? RecordSourceTypeId { get; set; } = 0;
        /// <summary>
        /// Gets or sets RecordSourceId value
        /// </summary>
        public long? RecordSourceId { get; set; } = 0;
        /// <summary>
        /// Gets or sets NursingRemark value
        /// </summary>
        public string NursingRemark { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets OtherAge value
        /// </summary>
        public int? OtherAge { get; set; } = 0;
        /// <summary>
        /// Gets or sets IsPediatric value
        /// </summary>
        public string IsPediatric { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets OPDInTime value
        /// </summary>
        public string OPDInTime { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets OPDOutTime value
        /// </summary>
        public string OPDOutTime { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets IsFit value
        /// </summary>
        public string IsFit { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets SubGroup value
        /// </summary>
        public string SubGroup { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets UniqueId value
        /// </summary>
        public string UniqueId { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets UniqueIdType value
        /// </summary>
        public string UniqueIdType { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets UniqueIdTypeOther value
        /// </summary>
        public string UniqueIdTypeOther { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets OtherEmail value
        /// </summary>
        public string OtherEmail { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets VendorCompanyName value
        /// </summary>
        public string VendorCompanyName { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets SiteDoctorName value
        /// </summary>
        public string SiteDoctorName { get; set; } = string.Empty;
    }
}
