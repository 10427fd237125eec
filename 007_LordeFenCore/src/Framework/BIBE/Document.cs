/*
 * Holds one document record: number, type, date, detail, file name and path, remark, creator and
 * organisation.
 */
using System;

namespace LordeFen.Core.Framework.BIBE
{
    public class Document
    {
        public long Id { get; set; }

        public string Number { get; set; }

        public long DocumentSourceTypeId { get; set; }

        public long DocumentSourceId { get; set; }

        /// <summary>
        /// Nullable, so a document may have no type id while DocumentType text is still set.
        /// </summary>
        public int? DocumentTypeId { get; set; }

        public DateTime DocumentDate { get; set; }

        public string DocumentDetail { get; set; }

        public string FileName { get; set; }

        public string FilePath { get; set; }

        public string Remark { get; set; }

        public Int64 CreatedUserId { get; set; }

        public int StoreLocationId { get; set; }

        public Int32 OrgId { get; set; }

        public string DocumentType { get; set; }

        /// <summary>
        /// DocumentId is its own field, separate from Id.
        /// </summary>
        public Int64 DocumentId { get; set; }
    }
}
