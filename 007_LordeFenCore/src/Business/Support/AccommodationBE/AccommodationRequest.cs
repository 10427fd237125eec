/*
 * AccommodationRequest carries one request, with its type and action each kept as both id and
 * name, two folder names and a list of AccommodationRequestDocument rows. Each document row is
 * linked back by AccommodationId and keeps its own folder name.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.Support.AccommodationBE
{
    public class AccommodationRequest
    {
        public AccommodationRequest() { }
        public int Id { get; set; }
        public int TypeId { get; set; }
        public string TypeName{ get; set; }
        public string RequestNo { get; set; }
        public string RequestRemark { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// ActionId is a short here but an int in Accommodation.
        /// </summary>
        public short ActionId { get; set; }
        public string ActionName { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public short OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public long SourceId { get; set; }
        public long CreatedUserId { get; set; }
        public string TempFolderName { get; set; }
        public string OriginalFolderName { get; set; }
        /// <summary>
        /// Has no initializer, so the document list is null until it is set, and callers must check
        /// for null before iterating it.
        /// </summary>
        public List<AccommodationRequestDocument> AccomRequestDocuments { get; set; }
    }

    public class AccommodationRequestDocument
    {
        public AccommodationRequestDocument() { }
        public int Id { get; set; }
        public int AccommodationId { get; set; }
        public int OrgId { get; set; }
        public string FileName { get; set; }
        public string FolderName { get; set; }
        public int ConfigurationTypeId { get; set; }
        public bool IsObsolete { get; set; }
    }
}
