/*
 * Holds one row of an employee health index result, extending DataTableSearchModel. The row
 * carries serial number, employee code and name, grade, setup, sub-location, the parameter,
 * points, earned value, range, percentage, indicator and colour code.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{ 
  public class  EmployeeHealthIndexResultData  :DataTableSearchModel
    {  
        public string SrNo { get; set; }
        public string Code { get; set; }
        public string Employee { get; set; }
        public string Grade { get; set; }
        public string SetupName { get; set; }
        public string SubLocation { get; set; }
        public string HealthIndexParameter { get; set; }
        /// <summary>
        /// Points, percentage and range are strings, so they pass through as given with no
        /// arithmetic here.
        /// </summary>
        public string TotalPoints { get; set; }
        public string EarnedPoints { get; set; }
        public string EarnedValue { get; set; }
        public string Range { get; set; }
        public string Percentage { get; set; }
        public string Indicator { get; set; }
        public string ColorCode { get; set; }

    }
}
