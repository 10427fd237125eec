/*
 * Defines the shapes for a health library of uploaded content: master entries with category,
 * sub-category, tags and types, upload records with the file's name, URL, extension, size and
 * storage type, and list outputs carrying titles for display. Several lists travel as single
 * strings (TagIds, TypeIds, FileTypeIds, Tagsid, RelatedVideoIds), so how they are split is left
 * to code outside these classes.
 */
using System;

namespace  LordeFen.Core.Business.Support.OtherBE {
	public class HealthLibraryMaster {
		public long Id { get; set; }
		public long CategoryId { get; set; }
		public int FileStoredTypeId { get; set; }
		public string? Code { get; set; }
		public string? Title { get; set; }
		public int OrgId { get; set; }
		public int HealthLibraryCategoryId { get; set; }
		public string? HealthLibraryCategoryTitle { get; set; }
		public bool IsObsolete { get; set; }
		public DateTime CreatedDate { get; set; }
		public DateTime UpdatedDate { get; set; }
		public long CreatedUserId { get; set; }
		public long UpdatedUserId { get; set; }
		public string? TagIds { get; set; }
		public long SubCategoryId { get; set; }
		public string? TypeIds { get; set; }
		public string? FileTypeIds { get; set; }
		/// <summary>
		/// RelatedVideoIds is non-nullable yet has no initialiser, so it still starts as null until
		/// set.
		/// </summary>
		public string RelatedVideoIds { get; set; }
	}
}

namespace LordeFen.Core.Business.Support.OtherBE
{
    public class HealthLibraryContentuploadMaster
    {
        public long Id { get; set; }
        public long SubCategoryId { get; set; }

        public long CategoryId { get; set; }
        public string? DocumentName { get; set; }
        public string? DocumentURL { get; set; }
        public string? FileExtention { get; set; }
        public int FileTypeId { get; set; }
        public int FileStoredTypeId { get; set; }
        public string Tagsid { get; set; }
        public long TypeId { get; set; }
        /// <summary>
        /// FileSize is decimal here, but Size is a string in HealthLibraryContentListOut, so the
        /// list form carries the size as text.
        /// </summary>
        public decimal FileSize { get; set; }
        public string? Title { get; set; }
        public string? Description { get; set; }
        public int OrgId { get; set; }
        public long CreatedUserId { get; set; }
    }

    public class HealthLibraryListOut
    {
        public long Id { get; set; }
        public string? Title { get; set; }
    }

    public class HealthLibraryContentListOut
    {
        public long Id { get; set; }
        public long DocumentId { get; set; }
        public int FileTypeId { get; set; }
        public int OrgId { get; set; }
        public int FileStoredTypeId { get; set; }
        public string? Title { get; set; }
        public string? FileTypeName { get; set; }
        public string? FileTitle { get; set; }
        public string? Description { get; set; }
        public string? SubCategoryTitle { get; set; }
        public string? CategoryTitle { get; set; }
        public string? TypeTitle { get; set; }
        public string? RelatedVideos { get; set; }

        public string? DocumentName { get; set; }
        public string? Extention { get; set; }
        public string? Size { get; set; }
        public string? DocumentURL { get; set; }
    }

    public class HealthLibraryContentMaster
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public string Category { get; set; }
        public string Subcategory { get; set; }
        public long CategoryId { get; set; }
        public long SubCategoryId { get; set; }
        /// <summary>
        /// FileTypeId is short here but int in the other content classes, so a value copied into
        /// this class must fit in 16 bits.
        /// </summary>
        public short FileTypeId { get; set; }
        public long TypeId { get; set; }
        public int FileStoredTypeId { get; set; }
        public string Extension { get; set; }
        public string Type { get; set; }
    }
}
