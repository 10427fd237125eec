/*
 * Data shapes for OCR work: a model configuration record, payloads for adding and updating
 * extracted JSON, search filters, an export row with a list of test results, a test-name mapping
 * pair and a document search filter. None of the types holds logic. JSON text is passed as plain
 * strings, and only OCRMedicalData declares serialization names. AddOCRData and UpdateOCRData both
 * start with UpdateType set to 1 unless a caller overrides it.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.ClinicalInformationBE.OcrBE
{
    public class LLMConfig
    {
		public int Id { get; set; }
		public string? ModelProvider { get; set; }
		public string? ModelName { get; set; }
		public string? APIKey { get; set; }
		public bool IsObsolete { get; set; }
		public int LLMReferenceId { get; set; }
		public string? BaseURL { get; set; }
	}
	public class AddOCRData
	{
        public	int Id { get; set; }
        public	int RequestId { get; set; }
        public	short MainTypeId { get; set; }
        public	int SetupId { get; set; }
        public	long EmployeeId { get; set; }
        public	string? Filename { get; set; }
        public	short ConfigType { get; set; }
        public	short Status { get; set; }
        public short UpdateType { get; set; } = 1;
        public	string JsonData { get; set; }
        public	string? ProcessedJsonData { get; set; }
    }
    public class UpdateOCRData
	{
        public int RequestId { get; set; }
        public string JsonData { get; set; }
        public short UpdateType { get; set; } = 1;
    }
    public class SearchOCRData
	{
        /// <summary>
        /// Dates are kept as strings here, unlike OCRDocumentSearch, which uses nullable DateTime,
        /// so no date validation happens in this type.
        /// </summary>
        public string? FromDate { get; set; }
        public string? ToDate { get; set; }
        public short Status { get; set; }
        public short ConfigType { get; set; }
        public int SetupId { get; set; }
        public short MainTypeId { get; set; }
        public short OrgId { get; set; }
    }

    public class OCRExport
    {
        public string? RoundName { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public short MainTypeId { get; set; }
        public string StoreLocation { get; set; }
        public string EmployeeCode { get; set; }
        public string? JsonData { get; set; }

        /// <summary>
        /// Initialised to an empty list, so callers can add results without first creating the
        /// list.
        /// </summary>
        public List<OCRMedicalData> ocrMedicalDatas { get; set; } = new List<OCRMedicalData>();

    }
    public class OCRMedicalData
    {
        /// <summary>
        /// Newtonsoft.Json maps the camel-case keys testName, result and unit onto these properties
        /// when reading or writing JSON.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("testName")]
        public string? TestName { get; set; }

        [Newtonsoft.Json.JsonProperty("result")]
        public string? Result { get; set; }

        [Newtonsoft.Json.JsonProperty("unit")]
        public string? Unit { get; set; }
    }
    public class OCRTestNameConversion
    {
        public string? TestName { get; set; }
        public string? StandardName { get; set; }
    }

    public class OCRDocumentSearch
	{
		public DateTime? FromDate { get; set; }
		public DateTime? ToDate { get; set; }
		public short Status { get; set; }
		public short MainTypeId { get; set; }
		public int RoundId { get; set; }
	}
}
