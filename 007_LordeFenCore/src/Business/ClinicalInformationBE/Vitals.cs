/*
 * Three data holders for vital signs. Vital is the wide form: it has nullable pulse, temperature,
 * blood pressure, respiration, height and weight, plus BMI values, body girth measures and
 * examination metadata. VitalData groups Vital records under one parameter name. Vitals is a
 * narrower form in which the same core readings are non-nullable. Core readings use explicit
 * backing fields and later members are auto-properties, but both kinds only store and return the
 * value, with no checks or derived computation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
namespace LordeFen.Core.Business.ClinicalInformationBE
{

    public class Vital
    {
        /// <summary>
        /// Each backing field is used only by its matching property, which adds no validation, so
        /// values such as a negative pulse or zero height pass through unchanged.
        /// </summary>
        private long _VitalsId;
        public long VitalsId
        {
            get { return _VitalsId; }
            set { _VitalsId = value; }
        }
        private long _SourceId;
        public long SourceId
        {
            get { return _SourceId; }
            set { _SourceId = value; }
        }
        /// <summary>
        /// Nullable readings let an unmeasured vital stay null instead of zero, which the Vitals
        /// class below cannot express.
        /// </summary>
        private int? _Pulse;
        public int? Pulse
        {
            get { return _Pulse; }
            set { _Pulse = value; }
        }
        private decimal? _Temperature;
        public decimal? Temperature
        {
            get { return _Temperature; }
            set { _Temperature = value; }
        }
        private int? _BloodPressureSystolic;
        public int? BloodPressureSystolic
        {
            get { return _BloodPressureSystolic; }
            set { _BloodPressureSystolic = value; }
        }
        private int? _BloodPressureDiastolic;
        public int? BloodPressureDiastolic
        {
            get { return _BloodPressureDiastolic; }
            set { _BloodPressureDiastolic = value; }
        }
        /// <summary>
        /// BloodPressure is a string kept apart from the systolic and diastolic numbers; nothing
        /// here builds it from them or checks that they agree.
        /// </summary>
        private string? _BloodPressure;
        public string? BloodPressure
        {
            get { return _BloodPressure; }
            set { _BloodPressure = value; }
        }
        private int? _Respiration;
        public int? Respiration
        {
            get { return _Respiration; }
            set { _Respiration = value; }
        }
        private int? _Height;
        public int? Height
        {
            get { return _Height; }
            set { _Height = value; }
        }
        private decimal? _BodyWeight;
        public decimal? BodyWeight
        {
            get { return _BodyWeight; }
            set { _BodyWeight = value; }
        }
        private string? _Remark;
        public string? Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
        private long _CreatedUserId;
        public long CreatedUserId
        {
            get { return _CreatedUserId; }
            set { _CreatedUserId = value; }
        }
        private DateTime _CreatedDateTime;
        public DateTime CreatedDateTime
        {
            get { return _CreatedDateTime; }
            set { _CreatedDateTime = value; }
        }

        /// <summary>
        /// BodyMassIndex is a non-nullable decimal, so an unset value reads as 0. BMI and
        /// BMICategoryLabel further down are separate strings that nothing here computes. For
        /// example, setting Height to 170 and BodyWeight to 70 still leaves BodyMassIndex at 0
        /// until a caller assigns it.
        /// </summary>
        private decimal _BodyMassIndex;
        public decimal BodyMassIndex
        {
            get { return _BodyMassIndex; }
            set { _BodyMassIndex = value; }
        }

        public bool IsObsolete { get; set; }
        public bool IsEdit { get; set; }
        /// <summary>
        /// ExaminationDate, UpdatedDateTime and FirstAidDate are non-nullable, so unset dates read
        /// as DateTime.MinValue.
        /// </summary>
        public DateTime ExaminationDate { get; set; }
        
        public DateTime UpdatedDateTime { get; set; }
        public long SourceTypeId { get; set; }
        public long ExaminationId { get; set; }


        /// <summary>
        /// Id sits beside VitalsId as a separate identifier, and the class does not link the two.
        /// </summary>
        public long Id { get; set; }
        public int OrgId { get; set; }
        public int GeneralDevelopmentId { get; set; }
        public int ParentVitalId { get; set; }
        public int? NaturOfWorkId { get; set; }

        public bool IsFirstAidTrainingChecked { get; set; }
        public DateTime FirstAidDate { get; set; }


        public long EmployeeId { get; set; }
        public string IdentificationMark { get; set; }
        public string SourceType { get; set; }
        public string Examinationtype { get; set; }
        public string BMI { get; set; }

        public string valueString { get; set; }

        public string BMICategoryLabel { get; set; }
        public string Result { get; set; }

        public string BloodGroup { get; set; }

        /// <summary>
        /// Value, Minvalue and Maxvalue hold a reading and its bounds as nullable decimals; nothing
        /// here compares them, so a caller decides whether Value lies in range.
        /// </summary>
        public decimal? Value { get; set; }

        public decimal? Minvalue { get; set; }
        public decimal? Maxvalue { get; set; }
        
        /// <summary>
        /// Body measurements are nullable decimals, so any one can be left out on its own.
        /// </summary>
        public decimal? ElbowWidth { get; set; }
        public decimal? AbdominalGirth { get; set; }
        public decimal? ChestExpansion { get; set; }

        public decimal? ChestInhalation { get; set; }
        public decimal? ChestExhalation { get; set; }
        public decimal? Waist { get; set; }
        public decimal? Hip { get; set; }

    }
    /// <summary>
    /// VitalList is not initialised, so it is null until a caller assigns it.
    /// </summary>
    public class VitalData
    {
        public string ParameterName { get; set; }
        public List<Vital> VitalList { get; set; }
    }

    /// <summary>
    /// Its readings are value types, so a missing pulse, temperature or height reads as 0 and
    /// cannot be told apart from a recorded 0.
    /// </summary>
    public class Vitals
    {
        private long _VitalsId;
        public long VitalsId
        {
            get { return _VitalsId; }
            set { _VitalsId = value; }
        }
        /// <summary>
        /// Id is a public field rather than a property; System.Text.Json skips fields unless
        /// IncludeFields is set, while Newtonsoft.Json includes public fields.
        /// </summary>
        public int Id;
        /// <summary>
        /// Vitals carries RegistrationId and has no SourceId, unlike Vital.
        /// </summary>
        private int _RegistrationId;
        public int RegistrationId
        {
            get { return _RegistrationId; }
            set { _RegistrationId = value; }
        }
        private int _Pulse;
        public int Pulse
        {
            get { return _Pulse; }
            set { _Pulse = value; }
        }
        private decimal _Temperature;
        public decimal Temperature
        {
            get { return _Temperature; }
            set { _Temperature = value; }
        }
        private int _BloodPressureSystolic;
        public int BloodPressureSystolic
        {
            get { return _BloodPressureSystolic; }
            set { _BloodPressureSystolic = value; }
        }
        private int _BloodPressureDiastolic;
        public int BloodPressureDiastolic
        {
            get { return _BloodPressureDiastolic; }
            set { _BloodPressureDiastolic = value; }
        }
        /// <summary>
        /// BloodPressure and Remark are declared as non-nullable strings here, but with no
        /// initialiser they still start null.
        /// </summary>
        private string _BloodPressure;
        public string BloodPressure
        {
            get { return _BloodPressure; }
            set { _BloodPressure = value; }
        }
        private int _Respiration;
        public int Respiration
        {
            get { return _Respiration; }
            set { _Respiration = value; }
        }
        private int _Height;
        public int Height
        {
            get { return _Height; }
            set { _Height = value; }
        }
        private decimal _BodyWeight;
        public decimal BodyWeight
        {
            get { return _BodyWeight; }
            set { _BodyWeight = value; }
        }
        private string _Remark;
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
        private long _CreatedUserId;
        public long CreatedUserId
        {
            get { return _CreatedUserId; }
            set { _CreatedUserId = value; }
        }
        private DateTime _CreatedDateTime;
        public DateTime CreatedDateTime
        {
            get { return _CreatedDateTime; }
            set { _CreatedDateTime = value; }
        }
        private decimal _BodyMassIndex;
        public decimal BodyMassIndex
        {
            get { return _BodyMassIndex; }
            set { _BodyMassIndex = value; }
        }
        public bool IsObsolete { get; set; }
        public int ParentVitalId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public bool IsEdit { get; set; }
        public string BMI { get; set; }
        public int OrgId { get; set; }

    }



}
