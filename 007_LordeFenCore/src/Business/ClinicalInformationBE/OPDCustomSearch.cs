namespace LordeFen.Core.Business.ClinicalInformationBE
{
    using LordeFen.Core.Framework.BaseFrameworkBE;

    /// <summary>
    /// Entity(Business Entity) that Store the value of OPD Table
    /// </summary>
    public class OPDCustomSearch : Examination
    {
        /// <summary>
        /// Gets or sets the value of BusinessId
        /// </summary>
        public string BusinessId { get; set; }

        /// <summary>
        /// Gets or sets the value of SubBusinessId
        /// </summary>
        public string SubBusinessId { get; set; }

        /// <summary>
        /// Gets or sets the value of CompanyGroupId
        /// </summary>
        public string CompanyGroupId { get; set; }

        /// <summary>
        /// Gets or sets the value of DepartmentId
        /// </summary>
        public string DepartmentId { get; set; }

        /// <summary>
        /// Gets or sets the value of DesignationId
        /// </summary>
        public string DesignationId { get; set; }

        /// <summary>
        /// Gets or sets the value of StatusId
        /// </summary>
        public string StatusId { get; set; }

        /// <summary>
        /// Gets or sets the value of CompanyId
        /// </summary>
        public string CompanyId { get; set; }

        /// <summary>
        /// Gets or sets the value of CauseId
        /// </summary>
        public string CauseId { get; set; }

        /// <summary>
        /// Gets or sets the value of FunctionId
        /// </summary>
        public string FunctionId { get; set; }

        /// <summary>
        /// Gets or sets the value of DepartmentGroupId
        /// </summary>
        public string DepartmentGroupId { get; set; }

        /// <summary>
        /// Gets or sets the value of GradeId
        /// </summary>
        public string GradeId { get; set; }

        /// <summary>
        /// Gets or sets the value of JobTitleId
        /// </summary>
        public string JobTitleId { get; set; }

        /// <summary>
        /// Gets or sets the value of EmployeeTypeId
        /// </summary>
        public string EmployeeTypeId { get; set; }

        /// <summary>
        /// Gets or sets the value of ContractorId
        /// </summary>
        public string ContractorId { get; set; }

        /// <summary>
        /// Gets or sets the value of NationalId
        /// </summary>
        public string NationalId { get; set; }

        /// <summary>
        /// Gets or sets the value of DiseaseSystemId
        /// </summary>
        public string DiseaseSystemId { get; set; }

        /// <summary>
        /// Gets or sets the value of ReportName
        /// </summary>
        public string ReportName { get; set; }

        /// <summary>
        /// Gets or sets the value of ColumnIds
        /// </summary>
        public string ColumnIds { get; set; }

        /// <summary>
        /// Gets or sets the value of ColumnName
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// Gets or sets the value of OPDCustomSearchId
        /// </summary>
        public long OPDCustomSearchId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsGeneratePivot
        /// </summary>
        public bool IsGeneratePivot { get; set; }

        /// <summary>
        /// Gets or sets the value of StockItemCode
        /// </summary>
        public string StockItemCode { get; set; }

        /// <summary>
        /// Gets or sets the value of StockItemName
        /// </summary>
        public string StockItemName { get; set; }

        /// <summary>
        /// Gets or sets the value of SublocationIds
        /// </summary>
        public string SublocationIds { get; set; }

        /// <summary>
        /// Gets or sets the value of OPDCustomColumnsBlankID
        /// </summary>
        public int OPDCustomColumnsBlankID { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsObsolete
        /// </summary>
        public bool IsObsolete { get; set; }

        /// <summary>
        /// Gets or sets the value of StaticBlankColumnId
        /// </summary>
        public string StaticBlankColumnId { get; set; }

        /// <summary>
        /// Gets or sets the value of AdditionalFieldColumnId
        /// </summary>
        public string AdditionalFieldColumnId { get; set; }
        /// <summary>
        /// Gets or sets the value of AjaxPostModel. This property hides Examination.AjaxPostModel,
        /// which has the same name and type, so each object carries two separate slots. A value set
        /// through an OPDCustomSearch reference is not visible through an Examination or
        /// DataTableSearchModel reference, which reads the base slot and may find null. Callers
        /// that pass this object on as an Examination must set the slot that the receiver reads.
        /// Many other filter properties in this class, such as DepartmentId, StatusId, CompanyId,
        /// ContractorId and CauseId, also hide the base members. They change the type from int or
        /// int? to string, so they can hold lists of ids as text.
        /// </summary>
        public DataTableAjaxPostModel AjaxPostModel { get; set; }
    }
}
