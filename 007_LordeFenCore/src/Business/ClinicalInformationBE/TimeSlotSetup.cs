/*
 * Time slot setup values named after form controls: dropdown and hidden-field ids, doctor, service
 * and store location ids, code, title and an obsolete checkbox.
 */
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class TimeSlotSetup
    {
        public int ddlSearchTypeId { get; set; }
        public int IdHiddenField { get; set; }
        public int SetupDropDownListId { get; set; }
        public int ExaminationTypeDropDownListId { get; set; }

        public long DoctorEmployeeId { get; set; }
        public string? Code { get; set; }
        public string? Title { get; set; }
        public bool IsObsoleteCheckBox   { get; set; }
        /// <summary>
        /// IsOnline and IsOffline are separate flags, so both or neither can be true.
        /// </summary>
        public bool IsOnline { get; set; }
        public bool IsOffline { get; set; }
        public long ServiceId { get; set; }
        public int StoreLocationId { get; set; }
    }
}
