/*
 * Holds a sub-classification under a classification, with its audit fields, and a list of
 * Recommendation rows linked back by SubClassificationId.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.Safety.SubClassificationBE
{
    public class SubClassificationMaster
    {
        public SubClassificationMaster() { }
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public Int32 ClassificationId { get; set; }
        public string Classification { get; set; }
        public Boolean IsObsolete { get; set; }
        public Int16 OrgId { get; set; }
        public Int64 CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public Int64 UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }

        /// <summary>
        /// Has no initializer, so this list is null until a caller fills it.
        /// </summary>
        public List<Recommendation> Recommendation { get; set; }
    }
    /// <summary>
    /// Each row holds one recommendation text for the sub-classification whose id is in
    /// SubClassificationId.
    /// </summary>
    public class Recommendation
        {
        public int Id { get; set; }
        public int SubClassificationId { get; set; }
        public string Recommendations { get; set; }
        }
    
    
}
