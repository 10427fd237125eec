/*
 * Speciality under a clinical department, whose obsolete flag can be read as a bool or as "Y"/"N"
 * text. Both views share one field, so they never disagree.
 */
using System;

namespace LordeFen.Core.Business.FrontOfficeBE
{
    public class Speciality
    {
        public int Id { get; set; }
        public int ClinicalDepartmentId { get; set; }
        public string ClinicalDepartmentDescription { get; set; }
        public string Title { get; set; }
        bool _IsObsolete;
        public bool IsObsolete
        {
            get => _IsObsolete;
            set { ObsoleteText = value ? "Y" : "N"; _IsObsolete = value; }
        }

        public string ObsoleteText
        {
            get => _IsObsolete ? "Y" : "N";
            // Only an exact "Y" or "N" is accepted. Lower-case or any other text throws
            // InvalidOperationException, and null throws before the check runs.
            set { if (value.Equals("Y")) { _IsObsolete = true; } else if (value.Equals("N")) { _IsObsolete = false; } else { throw new InvalidOperationException("Value not valid"); } }
        }
    }
}
