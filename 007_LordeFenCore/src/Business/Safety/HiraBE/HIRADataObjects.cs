/*
 * Plain data carriers for hazard statements, their control measures, attached documents, tags and
 * assessed/reviewed-by ids, with no behaviour of their own. HiraHazardStatement is the aggregate:
 * it holds lists of HiraControlMeasures and Tag, and each child type points back to it through an
 * int HiraHazardId. UploadHiralDocumentIn and UploadHiraDocumentOut form a request/response pair
 * for file upload, and the input carries ASP.NET Core IFormFile objects. No list or array property
 * is initialised, so each stays null until a caller assigns it.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Core.Business.Safety.HiraBE
{
    public class HiraControlMeasures
    {
        public int Id { get; set; }
        public int HiraHazardId { get; set; }
        public short ControlMeasureType { get; set; }
        public string ControlType { get; set; }
        public string ControlDescription { get; set; }
        public bool IsObsolete { get; set; }
        public int ControlMeasureId { get; set; }
        public string EmployeeName { get; set; }
        public string EmployeeCode { get; set; }
        /// <summary>
        /// Responsible employees appear twice, as a long array here and as the string
        /// ResponsibleEmployeeIds below. Nothing in this class keeps the two in step, so only the
        /// one a caller fills is set.
        /// </summary>
        public long[] ResponsibleEmployeeId { get; set; }
        public string ResponsibleEmployeeIds { get; set; }
        public bool IsNew { get; set; }
        /// <summary>
        /// Held as a string rather than a DateTime, so its format is whatever the producer wrote;
        /// nothing here parses it.
        /// </summary>
        public string ActionDate { get; set; }
    }
    public class HiraDocuments
    {
        public int Id { get; set; }
        public int HiraHazardId { get; set; }
        public string FileName { get; set; }
        public int ConfigurationTypeId { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public string DocumentURL { get; set; }
    }
    public class HiraHazardStatement
    {
        public int Id { get; set; }
        public string HazardDescription { get; set; }
        public string HazardRisk { get; set; }
        public int LocationId { get; set; }
        public string ReferenceId { get; set; }
        public int ReviewFrequency { get; set; }
        /// <summary>
        /// Risk ratings come as an X/Y integer pair, with the residual pair beside it and string
        /// forms in RiskRating and ResidualRiskRating. Both pairs read 0 when unset.
        /// </summary>
        public int RiskRatingX { get; set; }
        public int RiskRatingY { get; set; }
        public int ResidualRiskRatingX { get; set; }
        public int ResidualRiskRatingY { get; set; }
        public string RiskSource { get; set; }
        public string RiskImpact { get; set; }
        /// <summary>
        /// Classifications are carried three ways: an int array here, a string in
        /// ClassificationIdList and a single ClassificationId. Sub-classifications follow the same
        /// pattern.
        /// </summary>
        public int[] ClassificationIds { get; set; }
        public int[] SubClassificationIds { get; set; }
        public bool IsObsolete { get; set; }
        public string RiskRating { get; set; }
        public string ResidualRiskRating { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string AssessedByIds { get; set; }
        public string ReviewedByIds { get; set; }
        public string ClassificationIdList { get; set; }
        public string ClassificationNames { get; set; }
        public string AssessedEmployeeCode { get; set; }
        public string ReviewedEmployeeCode { get; set; }

        /// <summary>
        /// FromDate, ToDate and ReviewDate are non-nullable, so an unset value is
        /// DateTime.MinValue. DisplayFormat shapes how display and editor templates render the date
        /// as day/month/year, including in edit mode, but not how incoming text is parsed.
        /// </summary>
        [DataType(DataType.Date)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime FromDate { get; set; }
        [DataType(DataType.Date)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime ToDate { get; set; }
        /// <summary>
        /// A string, although it shares its name with the HiraDocuments class above.
        /// </summary>
        public string HiraDocuments { get; set; }
        public int ClassificationId { get; set; }
        public string SubClassificationIdList { get; set; }
        public int SubClassificationId { get; set; }
        public short Status { get; set; }
        public short Emergency { get; set; }
        public string WhoHarmed { get; set; }
        public int Department { get; set; }
        public string DepartmentTitle { get; set; }
        [DataType(DataType.Date)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime ReviewDate { get; set; }
        public string Filepath { get; set; }
        public List<HiraControlMeasures> HiraControlMeasures { get; set; }
        public List<Tag> tag { get; set; }

        /// <summary>
        /// Employee ids meant for removal; null unless a caller assigns a list.
        /// </summary>
        public List<long> deleteEmployeesId { get; set; }
    }
    public class GetSelectList
    {
        public int Value { get; set; }
        public string Text { get; set; }
        public int ClassificationId { get; set; }
    }
    public class UploadHiralDocumentIn
    {
        public long EmployeeId { get; set; }

        public int OrgId { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// The uploaded files arrive as IFormFile objects bound from a multipart form, and the list
        /// is null if nothing was bound.
        /// </summary>
        public List<IFormFile> FileListIn { get; set; }

        public int HiraHazardId { get; set; }
    }
    public class UploadHiraDocumentOut
    {
        public int StatusCode { get; set; }

        public string StatusMessage { get; set; }
    }
    public class TagsAndAssessedReviewedBy
    {
        /// <summary>
        /// A single Tag, not a list, paired with one assessed/reviewed-by record.
        /// </summary>
        public Tag Tags { get; set; }
        public AssessedReviwedBy AssessedReviwedBy { get; set; }
    }
    public class Tag
    {
        public int HiraHazardId { get; set; }
        public int Id { get; set; }
        public string TagName { get; set; }
        public bool IsObsolete { get; set; }
        public bool IsNew { get; set; }
    }
    public class AssessedReviwedBy
    {
        public int HiraHazardId { get; set; }
        /// <summary>
        /// Carries the same four assessed/reviewed fields as HiraHazardStatement, with ids held as
        /// strings rather than numbers.
        /// </summary>
        public string AssessedByIds { get; set; }
        public string AssessedEmployeeCode { get; set; }
        public string ReviewedByIds { get; set; }
        public string ReviewedEmployeeCode { get; set; }
    }
}
