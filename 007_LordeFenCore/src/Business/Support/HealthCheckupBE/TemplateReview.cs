/*
 * Holds a template review record: the user, status, remark, file name and type, and the import
 * state and counts. It also holds an XML string, a DataSet, a provider with a date range, and a
 * page number and size.
 */
using Newtonsoft.Json;
using System;
using System.Data;

namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class TemplateReview
    {
        public long Id { get; set; }
        public string User { get; set; }
        public int StatusTypeId { get; set; }
        public int StatusId { get; set; }
        public string Status { get; set; }
        public string Remark { get; set; }
        public string FileName { get; set; }
        public string Type { get; set; }        
        public long RoundGroupId { get; set; }        
        /// <summary>
        /// These JsonIgnore attributes come from Newtonsoft.Json, so they affect only that
        /// serializer. System.Text.Json would still read and write OrgId and the audit fields.
        /// </summary>
        [JsonIgnore]
        public short OrgId { get; set; }
        public bool IsChecked { get; set; }
        public bool IsObsolete { get; set; }
        public bool IsImported { get; set; }
        public string strXML { get; set; }
        public int ConfigId { get; set; }
        [JsonIgnore]
        public long CreatedUserId { get; set; }
        [JsonIgnore]
        public DateTime CreatedDateTime { get; set; }
        [JsonIgnore]
        public long UpdatedUserId { get; set; }
        [JsonIgnore]
        public DateTime UpdatedDateTime { get; set; }
        public int RowCount { get; set; }
        public int ImportStatus { get; set; }
        public DataSet MasterDataSet { get; set; }
        /// <summary>
        /// TotalCount is a string, while RowCount is an int.
        /// </summary>
        public string TotalCount { get; set; }
        public int ProviderId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
    }
}
