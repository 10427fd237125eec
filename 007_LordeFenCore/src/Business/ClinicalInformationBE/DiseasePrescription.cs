/*
 * Holds a prescription line for a disease at a location: the stock item, dosage, duration,
 * instruction and remark. It gives drug quantity, frequency and schedule as both ids and text, and
 * also holds a total, a unit, and the creating user and employee.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class DiseasePrescription
    {
        public int DisaeseId { get; set; }
        public int LocationId { get; set; }
        public long CreatedUserId { get; set; }
        public int OrgId { get; set; }
        public int StockItemId { get; set; }
        public string Instruction { get; set; }
        public decimal Dosage { get; set; }
        public int Duration { get; set; }
        public string Remark { get; set; }
        public long EmployeeId { get; set; }
        public decimal DrugQty { get; set; }
        public int DrugFreqId { get; set; }
        public int DrugFreqQty { get; set; }
        public string DrugQtyText { get; set; }
        public string DrugFrequencyText{ get; set; }
        public string DrugScheduleText { get; set; }
        public int DrugScheduleId { get; set; }
        /// <summary>
        /// DrugTotal is stored as given; nothing here derives it from quantity, frequency or
        /// duration.
        /// </summary>
        public decimal DrugTotal { get; set; }
        public int UnitId { get; set; }
        public string Unit { get; set; }
    }
}
