/*
 * Holds one document row tied to an accommodation by AccommodationId, with its file name,
 * configuration type id, obsolete flag and audit fields.
 */
using System;

namespace LordeFen.Core.Business.Support.AccommodationBE
{
    public class AccommodationDocuments
    {
        public AccommodationDocuments() { }
        public int Id { get; set; }
        public int AccommodationId { get; set; }
        public string FileName { get; set; }
        public int ConfigurationTypeId { get; set; }
        public Boolean IsObsolete { get; set; }
        public Int64 CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public Int64 UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }
}
