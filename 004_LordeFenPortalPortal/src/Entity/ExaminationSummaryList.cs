/*
 * Request and reply shapes for an examination summary. ExaminationSummaryIn carries the
 * organisation, user and round group, plus optional filter ids. Results come back in one of two
 * forms: ExaminationSummaryList pairs a status code and message with location rows and employee
 * rows, and ExaminationSummaryTypeWiseOut holds name, id and count triples. None of these types
 * checks or converts the values it holds.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class ExaminationSummaryIn
    {
        public int OrgId { get; set; }
        public long UserId { get; set; }
        public int RoundGroupId { get; set; }
        public int? StoreLocationId { get; set; }
        public int? TypeId { get; set; }
        public string? SectorId { get; set; }
        public string? VerticalId { get; set; }
        public string? CompanyGroupId { get; set; }
        public string? CompanyId { get; set; }
        public string? GradeId { get; set; }
        public string? FunctionId { get; set; }
        public string? StateId { get; set; }
        public int FilterTypeId { get; set; }
        /// <summary>
        /// strStoreLocationId is a string kept beside the int? StoreLocationId. They are separate
        /// properties, so setting one leaves the other unchanged.
        /// </summary>
        public string? strStoreLocationId { get; set; }
        /// <summary>
        /// StateID (int?) and StateId (string?) differ only in letter case, so C# treats them as
        /// two distinct properties with two different types.
        /// </summary>
        public int? StateID { get; set; }

    }

    public class ExaminationSummaryOut
    {
        public string Name { get; set; }
        public int Id { get; set; }
        public int LocationEmployee { get; set; }
        public int FreezedEmployee { get; set; }
        public int ExaminedEmployee { get; set; }
        public int AbsolutePendingBasedonFreeze { get; set; }

    }
    public class ExaminationSummaryEmpListOut
    {
        public string Name { get; set; }
        public string Code { get; set; }
        public long Id { get; set; }
        public string? ColorCode { get; set; }
        public string? ForeColor { get; set; }
    }

    public class ExaminationSummaryList
    {

        /// <summary>
        /// Both lists start empty, so rows can be added right after construction without a null
        /// check.
        /// </summary>
        public ExaminationSummaryList()
        {
            ExaminationSummaryLocationOut = new List<ExaminationSummaryOut>();
            ExaminationSummaryEmployeeOut = new List<ExaminationSummaryEmpListOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<ExaminationSummaryOut> ExaminationSummaryLocationOut { get; set; }
        public List<ExaminationSummaryEmpListOut> ExaminationSummaryEmployeeOut { get; set; }
    }

    public class ExaminationSummaryTypeWise
    {
        public string FieldName { get; set; }
        public int FieldId { get; set; }
        /// <summary>
        /// FieldCount is a long, while FieldId and the counts on ExaminationSummaryOut are ints.
        /// </summary>
        public long FieldCount { get; set; }
    }

    public class ExaminationSummaryTypeWiseOut
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        /// <summary>
        /// No constructor fills this list, so it stays null until something assigns it.
        /// </summary>
        public List<ExaminationSummaryTypeWise> ExaminationData { get; set; }
    }
}
