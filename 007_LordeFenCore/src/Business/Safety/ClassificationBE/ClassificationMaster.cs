/*
 * A classification master record with code, title, obsolete flag, organisation and created and
 * updated audit data. OrgId is an Int16 here, so it holds values only up to 32767, while other
 * records use int.
 */
using System;

namespace LordeFen.Core.Business.Safety.ClassificationBE
{
    public class ClassificationMaster
    {
        public int Id { get; set; }

        public string Code { get; set; }

        public string Title { get; set; }

        public bool IsObsolete { get; set; }

        public Int16 OrgId { get; set; }

        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }

    }
}
