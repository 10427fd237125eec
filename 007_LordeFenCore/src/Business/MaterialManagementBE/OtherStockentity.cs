/*
 * Gathers the inputs of an other-stock issue in one flat object. It holds first aid, disease and
 * disease system, cause and gender selections, referring doctor, item and dosage, issue date,
 * date-range strings, employee, remark and search fields. It nests a list of its own type in
 * otherStocks, so one instance can carry several item rows of the same shape. That list is null
 * until assigned.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class OtherStockentity
    {
        public int FirstAidId { get; set; }
        public long Id { get; set; }
        public string FirstAid { get; set; }
        public string ItemCode { get; set; }
        public int DiseaseSystemId { get; set; }
        public int StockItemId { get; set; }
        public int DetailFirstAid { get; set; }
        public int DetailDrp { get; set; }
        public int SourceTypeCheckBoxList { get; set; }
        public int SearchDetailDropDown { get; set; }
        public int drpCause { get; set; }
        public long refDoctorId { get; set; }
        public int DiseaseId { get; set; }
        public int drpGender { get; set; }
        public int DrugDosageFrequencyId { get; set; }
        public int DrugDosageScheduleId { get; set; }
        public decimal QtyLabel { get; set; }
        /// <summary>
        /// DurgDosageQty is decimal here but int on OtherStockIssueBatch. A cast to int drops the
        /// fraction, so 2.5 becomes 2.
        /// </summary>
        public decimal DurgDosageQty { get; set; }
        public int DepartmentId { get; set; }   
        public string ItemName { get; set; }
        public string DaysLabel { get; set; }
        public string Remark { get; set; }
        public string SearchNumber { get; set; }
        public string txtOtherName { get; set; }
        public DateTime IssueDate { get; set; }
        /// <summary>
        /// FromDate and ToDate are strings, unlike IssueDate, so parsing and format checks fall to
        /// the code that reads them.
        /// </summary>
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public string EmployeeName { get; set; }
        public long EmployeeId { get; set; }
        public long OtherStockBatchId { get; set; }

        public long OtherBenifiteHiddenId { get; set; }

        public string IssuedByTextBox { get; set; }

        public string number { get; set; }
        public int DetailId { get; set; }
        public List<OtherStockentity> otherStocks { get; set; }


    }

}
