/*
 * Request and response shapes for a per-employee dashboard: listing an employee's rounds, fetching
 * the parameter results of one examination, listing test parameters, plotting one parameter over
 * time, and gathering reminders. Inputs identify the employee by EmployeeId, most also carry a
 * Token, and they narrow by organisation, store location, setup or examination. Responses mostly
 * follow the shared pattern of StatusCode, StatusMessage and a list created in the constructor.
 * Reminders differ: RemainderListOut holds one RemainderList object that bundles three typed
 * lists.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Portal.Portal.Entity
{
    // Use For MY Dashboard Master
    public class MyDashboardMaster
    {
        public long EmployeeId { get; set; }
    }
    public class EmployeeRoundListIn
    {
        public long EmployeeId { get; set; }
        public string Token { get; set; }
    }
    /// <summary>
    /// One round per item; SetupId, StoreLocationId and ExaminationId have the same names and types
    /// as fields of EmployeeDetailIn, which asks for the details of one examination.
    /// </summary>
    public class EmployeeRoundListOut
    {
        public string SetupName { get; set; }
        public long SetupId { get; set; }
        public int StoreLocationId { get; set; }
        public string Code { get; set; }
        public string EmployeeName { get; set; }
        public string ExaminationNumber { get; set; }
        public int SubType { get; set; }
        public long ExaminationId { get; set; }
        public string StoreLocationTitle { get; set; }
    }
    public class EmployeeDetailIn
    {
        public long EmployeeId { get; set; }
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
        public long SetupId { get; set; }
        public string Token { get; set; }
        public long ExaminationId { get; set; }
    }
    public class EmployeeDetailOut
    {
        /// <summary>
        /// One parameter result: Parametervalue is text, IsAbnormal is an int rather than a bool,
        /// and NormalRange is a display string, so this type alone offers no numeric comparison of
        /// a value against its range.
        /// </summary>
        public string ParameterType { get; set; }
        public string Parameter { get; set; }
        public string Parametervalue { get; set; }
        public int IsAbnormal { get; set; }
        public string UOM { get; set; }
        public string SampleName { get; set; }
        public string NormalRange { get; set; }
        
    }
    public class EmployeeExaminationTypeOut
    {
        public int VitalId { get; set; }
        public int TestId { get; set; }
    }
    public class EmployeeExaminationTestTypeIn
    {
        public string Token { get; set; }
    }
    /// <summary>
    /// RemainderType is a plain int, and the same field appears on each of the three reminder row
    /// types below.
    /// </summary>
    public class RemainderListIn
    {
      
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
        public int LocationId { get; set; }
        public long EmployeeId { get; set; }
        public int RemainderType { get; set; }
    }

    /// <summary>
    /// Echoes location, organisation and employee ids next to the status fields and holds reminders
    /// in one RemainderList object; with no constructor here, RemainderList stays null until it is
    /// assigned.
    /// </summary>
    public class RemainderListOut
    {
        public RemainderList RemainderList { get; set; }

        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
        public int LocationId { get; set; }
        public long EmployeeId { get; set; }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }
    public class RemainderList
    {
        /// <summary>
        /// Creates all three lists up front so each reminder category starts empty rather than
        /// null.
        /// </summary>
        public RemainderList()
        {
            this.OPDRemainderList = new List<OPDRemainderList>();
            this.FirstAidRemainderList = new List<FirstAidRemainderList>();
            this.VaccinationRemainderList = new List<VaccinationRemainderList>();
        }
        public List<OPDRemainderList> OPDRemainderList { get; set; }
        public List<FirstAidRemainderList> FirstAidRemainderList { get; set; }
        public List<VaccinationRemainderList> VaccinationRemainderList { get; set; }
    }
    /// <summary>
    /// Dates, schedule and time are held as text rather than DateTime values, and DrugQuantity is
    /// the only decimal field.
    /// </summary>
    public class OPDRemainderList
    {
        public int RemainderType { get; set; }
        public string Medicine { get; set; }
        public int Days { get; set; }
        public string Dosage { get; set; }
        public string Schedule { get; set; }
        public string RemainderDate { get; set; }
        public decimal DrugQuantity { get; set; }
        public string Time { get; set; }
        public string ExaminationDate { get; set; }
    }
    /// <summary>
    /// Unlike the other two reminder row types, Date here is a DateTime rather than text.
    /// </summary>
    public class FirstAidRemainderList
    {
        public int RemainderType { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public DateTime Date { get; set; }
        public string Location { get; set; }
    }
    public class VaccinationRemainderList
    {
        public int RemainderType { get; set; }
        public string Vaccine { get; set; }
        public string VaccineDose { get; set; }
        public string LastVaccineDate { get; set; }
        public string VaccineDueDate { get; set; }
    }
    public class EmployeeExaminationTestTypeOut
    {
        public int ParameterId { get; set; }
        public string ParameterName { get; set; }
        public string ParameterType { get; set; }
    }

    // Use For Graph
    public class EmployeeExaminationGraphIn
    {
        public long EmployeeId { get; set; }
        public int OrgId { get; set; }
        public int ParameterId { get; set; }
        public string Token { get; set; }
    }

    /// <summary>
    /// One plotted point: the setup name, with the value and the examination date both held as
    /// text.
    /// </summary>
    public class EmployeeExaminationGraphOut
    {
        public string SetupName { get; set; }
        public string ParameterValue { get; set; }
        public string ExaminationDate { get; set; }

    }

    // Use For Master
    public class RoundList
    {
        public RoundList()
        {

            this.EmployeeRoundListOut = new List<EmployeeRoundListOut>();
        }

        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<EmployeeRoundListOut> EmployeeRoundListOut { get; set; }
    }
    /// <summary>
    /// Besides its list of rows, EmployeeDetail has a Result string, so details can come back
    /// either as rows or as one text value.
    /// </summary>
    public class EmployeeDetail
    {
        public EmployeeDetail()
        {

            this.EmployeeDetailOut = new List<EmployeeDetailOut>();
        }

        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public string Result { get; set; }
        public List<EmployeeDetailOut> EmployeeDetailOut { get; set; }
    }

    public class EmployeeExaminationTestType
    {
        public EmployeeExaminationTestType()
        {
            this.EmployeeExaminationTestTypeOut = new List<EmployeeExaminationTestTypeOut>();
        }

        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }

        public List<EmployeeExaminationTestTypeOut> EmployeeExaminationTestTypeOut { get; set; }
    }


    /// <summary>
    /// Adds chart fields around the list of points: Y1, Y2, NormalMinimum and NormalMaximum are
    /// nullable decimals that stay null unless set, X1 and X2 are strings, the two interval ints
    /// default to 0, and LowerLimitText and UpperLimitText hold text.
    /// </summary>
    public class GraphResult
    {
        public GraphResult()
        {
            this.EmployeeExaminationGraphOut = new List<EmployeeExaminationGraphOut>();

        }

        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }

        public decimal? Y1 { get; set; }
        public decimal? Y2 { get; set; }
        public decimal? NormalMinimum { get; set; }
        public decimal? NormalMaximum { get; set; }

        public string X1 { get; set; }
        public string X2 { get; set; }
        
        public int Xinterval { get; set; }
        public int Yinterval { get; set; }

        
        public string LowerLimitText { get; set; }
        public string UpperLimitText { get; set; }
        public List<EmployeeExaminationGraphOut> EmployeeExaminationGraphOut { get; set; }
    }
    /// <summary>
    /// Puts one point's fields and the chart fields into one flat object with status fields, and
    /// has no list of points.
    /// </summary>
    public class GraphResultNew
    {
      
        public string SetupName { get; set; }
        public string ParameterValue { get; set; }
        public string ExaminationDate { get; set; }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }

        public decimal? Y1 { get; set; }
        public decimal? Y2 { get; set; }
        public decimal? NormalMinimum { get; set; }
        public decimal? NormalMaximum { get; set; }

        public string X1 { get; set; }
        public string X2 { get; set; }

        public int Xinterval { get; set; }
        public int Yinterval { get; set; }

    }

    /// <summary>
    /// Same fields as GraphResultNew, without StatusCode and StatusMessage.
    /// </summary>
    public class GraphResultNewOut
    {

        public string SetupName { get; set; }
        public string ParameterValue { get; set; }
        public string ExaminationDate { get; set; }
        

        public decimal? Y1 { get; set; }
        public decimal? Y2 { get; set; }
        public decimal? NormalMinimum { get; set; }
        public decimal? NormalMaximum { get; set; }

        public string X1 { get; set; }
        public string X2 { get; set; }

        public int Xinterval { get; set; }
        public int Yinterval { get; set; }

    }


}
