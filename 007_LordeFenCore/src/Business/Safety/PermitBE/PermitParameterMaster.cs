/*
 * Describes one question of a permit template: its section, answer type, order, whether it is
 * mandatory or obsolete, and who created it.
 */
using System;

namespace LordeFen.Core.Business.Safety.PermitBE
{  
    public class PermitParameterMaster
    {
        public PermitParameterMaster() { }
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// PermitTemplateId and AnswerTypeId are ints here, while PermitAnswer and
        /// PermitSectionList carry them as strings.
        /// </summary>
        public int PermitTemplateId { get; set; }
        public int AnswerTypeId { get; set; }
        public int PermitSectionId { get; set; }
        public Int16 OrderIndex { get; set; }
        public Int16 OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public Boolean IsMandatory { get; set; }
        public Boolean IsObsolete { get; set; }
        public Int64 CreatedUserId { get; set; }
        public string Description { get; set; }
        public string Remark { get; set; }

    }
}
