/*
 * Describes a disease master entry for an organisation: its code, title, flags on where the entry
 * applies, a relation id, a remark, and the disease system it belongs to by id and name. It also
 * records the creating and updating users and their timestamps.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class DiseaseMaster
    {
        public int Id { get; set; }
        public int OrgId { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public bool IsCommonForExamination { get; set; }
        public bool IsCarryForward { get; set; }
        public bool IsCommon { get; set; }
        public bool IsGenetic { get; set; }
        public bool IsObsolete { get; set; }
        public bool IsForOPD { get; set; }

        public bool Common { get; set; }
        public bool All { get; set; }
        public bool IsWildCardSearch { get; set; }
        public int RelationId { get; set; }
        public long CreatedUserId { get; set; }
        /// <summary>
        /// CreatedDateTime and UpdatedDateTime stay DateTime.MinValue until set.
        /// </summary>
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }

        public string Remark { get; set; }

        public  int DiseaseSystemId { get; set; }
        public string DiseaseSystemName { get; set; }
    }
}
