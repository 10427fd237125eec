/*
 * Groups three nested types for validating one incident's root causes. RootCauseValidation is the
 * container, holding one root cause and three lists, and RootCauseValidationResult and
 * RootCauseValidationQA are the list rows. The outer class has no members of its own and only
 * scopes the names, so outside code writes RootCauseValidationBE.RootCauseValidation and so on.
 * The container's constructor creates all three lists empty, unlike the List properties in the
 * other records, which start null.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.Safety.InitialIncidentReportBE
{
    public class RootCauseValidationBE
    {
        public class RootCauseValidation
        {

            /// <summary>
            /// Because the lists start empty, a new object can be enumerated or added to without a
            /// null check. Setting one of these properties to null later brings back the null case.
            /// </summary>
            public RootCauseValidation()
            {
                this.GetRootCauseValidationResultList = new List<RootCauseValidationBE.RootCauseValidationResult>();
                this.GetValidRootCausesList = new List<RootCauseValidationBE.RootCauseValidationResult>();
                this.GetRootCausesQAList = new List<RootCauseValidationBE.RootCauseValidationQA>();
            }
            public int IncidentId
            {
                get;
                set;
            }
            public string IncidentNo
            {
                get;
                set;
            }
            public int Id
            {
                get;
                set;
            }
            public string RootCause
            {
                get;
                set;
            }
            public bool IsObsolete
            {
                get;
                set;
            }
            public List<RootCauseValidationBE.RootCauseValidationResult> GetRootCauseValidationResultList { get; set; }

            /// <summary>
            /// GetValidRootCausesList holds the same row type as GetRootCauseValidationResultList.
            /// Nothing here filters it by Result, so whoever fills it decides which rows go in.
            /// </summary>
            public List<RootCauseValidationBE.RootCauseValidationResult> GetValidRootCausesList { get; set; }

            public List<RootCauseValidationBE.RootCauseValidationQA> GetRootCausesQAList { get; set; }
        }

        public class RootCauseValidationResult
        {
            public int RootCauseValidationId
            {
                get;
                set;
            }
            public int Id
            {
                get;
                set;
            }
            public int RootCauseInvestigationId
            {
                get;
                set;
            }
            /// <summary>
            /// Result is a plain bool, so a row cannot record a not-yet-checked state apart from
            /// false.
            /// </summary>
            public bool Result
            {
                get;
                set;
            }
            public string ProbableCause
            {
                get;
                set;
            }
            public string HowChecked
            {
                get;
                set;
            }
            public string HowOccurred
            {
                get;
                set;
            }
            public bool IsObsolete
            {
                get;
                set;
            }
        }

        public class RootCauseValidationQA
        {
            public int RootCauseInvestigationId
            {
                get;
                set;
            }
            public int RootCauseValidationId
            {
                get;
                set;
            }
            public int Id
            {
                get;
                set;
            }
            public string Question
            {
                get;
                set;
            }
            public string Answer
            {
                get;
                set;
            }
            /// <summary>
            /// OrderIndex is a plain int sort key. The class neither sorts the QA list nor keeps
            /// indices unique.
            /// </summary>
            public int OrderIndex
            {
                get;
                set;
            }

            public bool IsObsolete
            {
                get;
                set;
            }
        }
    }
}
