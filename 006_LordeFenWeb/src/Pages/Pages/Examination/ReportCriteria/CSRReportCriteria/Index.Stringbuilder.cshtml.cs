/*
 * Formats the criteria of an examination report as bold-labelled HTML lines, splitting them
 * between two string builders held by the page model so they can be shown as two columns. Labels
 * alternate between the builders in the order they are checked: odd positions go to builder1 and
 * even ones to builder2. The builders are appended to and never cleared here, so text from earlier
 * calls stays in them.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.SessionHelper;
using System;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CSRReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// The argument is dynamic, so each member is looked up at run time. Only builder1 is
        /// returned; builder2 is filled as a side effect on the field.
        /// </summary>
        private StringBuilder stringbuilder(dynamic OtherExaminationReport)
        {
            // This is the running position of the next label that is written. Only criteria that
            // pass their check take a position, so skipped criteria do not leave gaps.
            int count = 0;
            // When there is no examination type name, nothing is appended at all.
            if (OtherExaminationReport.ExaminationTypeName != null)
            {
                count = count + 1;
                if (count % 2 != 0)
                {
                    builder1.Append("<b>Examintion : </b>" + OtherExaminationReport.ExaminationTypeName + "<br>");
                }
                else
                {
                    builder2.Append("<b>Examintion : </b>" + OtherExaminationReport.ExaminationTypeName + "<br>");
                }

                // The participant type line is written only for these three codes; every other
                // code is skipped.
                var b = (OtherExaminationReport.ParticipantType == "95" || OtherExaminationReport.ParticipantType == "1001" || OtherExaminationReport.ParticipantType == "1009");

                if (b)
                {
                    count = count + 1;
                    if (count % 2 != 0)
                    {
                        builder1.Append("<b>Participant Type : </b>" + OtherExaminationReport.ParticipantTypeName + "<br>");
                    }
                    else
                    {
                        builder2.Append("<b>Participant Type : </b>" + OtherExaminationReport.ParticipantTypeName + "<br>");
                    }

                }
                // A gender of zero or less is skipped. For example, with a type name, a matching
                // participant type, gender 0 and an AgeFrom of 18, the type goes to builder1 (1),
                // the participant type to builder2 (2), and the AgeFrom to builder1 (3).
                if (OtherExaminationReport.Gender > 0)
                {
                    count = count + 1;
                    if (count % 2 != 0)
                    {
                        builder1.Append("<b>Gender : </b>" + OtherExaminationReport.Gender + "<br>");
                    }
                    else
                    {
                        builder2.Append("<b>Gender : </b>" + OtherExaminationReport.Gender + "<br>");

                    }
                }

                // Only an exact empty string is treated as unset here.
                if (OtherExaminationReport.AgeFrom != "")
                {
                    count = count + 1;
                    if (count % 2 != 0)
                    {
                        builder1.Append("<b>Age From : </b>" + OtherExaminationReport.AgeFrom + "<br>");
                    }
                    else
                    {
                        builder2.Append("<b>Age From : </b>" + OtherExaminationReport.AgeFrom + "<br>");
                    }
                }
                if (OtherExaminationReport.AgeTo != "")
                {
                    count = count + 1;
                    if (count % 2 != 0)
                    {
                        builder1.Append("<b>Age To : </b>" + OtherExaminationReport.AgeTo + "<br>");
                    }
                    else
                    {
                        builder2.Append("<b>Age To : </b>" + OtherExaminationReport.AgeTo + "<br>");
                    }
                }
                // The date is tested through its string form, so a value whose ToString is empty
                // is left out.
                if (!string.IsNullOrEmpty(OtherExaminationReport.FromDate.ToString()))
                {
                    count = count + 1;
                    if (count % 2 != 0)
                    {
                        builder1.Append("<b>From Date : </b>" + OtherExaminationReport.FromDate + "<br>");
                    }
                    else
                    {
                        builder2.Append("<b>From Date : </b>" + OtherExaminationReport.FromDate + "<br>");
                    }
                }
                if (!string.IsNullOrEmpty(OtherExaminationReport.ToDate.ToString()))
                {
                    count = count + 1;
                    if (count % 2 != 0)
                    {
                        builder1.Append("<b>To Date : </b>" + OtherExaminationReport.ToDate + "<br>");
                    }
                    else
                    {
                        builder2.Append("<b>To Date : </b>" + OtherExaminationReport.ToDate + "<br>");
                    }
                }
                return builder1;
            }
            // The result is also builder1 when nothing was appended.
            return builder1;
        }



    }
}
