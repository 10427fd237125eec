/*
 * Builds an HTML summary of the report criteria that are set, splitting the entries between the
 * two StringBuilder fields builder1 and builder2. The method walks the criteria in a fixed order
 * and counts only those that have a value. Entries with an odd count go to builder1 and entries
 * with an even count go to builder2. Both builders belong to the page model instance, so a call
 * appends to whatever they already hold rather than starting fresh.
 */
using LordeFen.Core.Business.Hrm.EmployeeBE;
using Microsoft.AspNetCore.Mvc;
using System.Net;
using System.Text;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ComplianceReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Takes the date range as already formatted strings and appends one "&lt;b&gt;Label :
        /// &lt;/b&gt;value&lt;br&gt;" line per set criterion. It returns builder1, while builder2's
        /// share of the lines stays only on its field.
        /// </summary>
        private StringBuilder stringbuilder(string FromDate, string ToDate)
        {
            // Running tally of criteria that have a value so far; its parity picks the target
            // builder. Example: with ExaminationType 3, Round 0, Function 5 and Department 2,
            // ExaminationType gets count 1 (builder1), Round is skipped, Function gets 2
            // (builder2) and Department gets 3 (builder1).
            int count = 0;
            // Numeric criteria count as set only when greater than zero, so zero or a negative
            // value adds no line and leaves count unchanged. Only the numeric value is written,
            // not a display name.
            if (ExaminationType > 0)
            {
                count = count + 1;
                // Each block increments count before testing parity, so the first set criterion,
                // whichever it is, always lands in builder1.
                if (count % 2 != 0)
                {
                    builder1.Append("<b>Examination Type : </b>" + ExaminationType.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Examination Type : </b>" + ExaminationType.ToString() + "<br>");
                }
            }
            if (Round > 0)
            {
                count = count + 1;
                if (count % 2 != 0)
                {
                    builder1.Append("<b>Round : </b>" + Round.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Round : </b>" + Round.ToString() + "<br>");
                }
            }
            if (Function > 0)
            {
                count = count + 1;
                if (count % 2 != 0)
                {
                    builder1.Append("<b>Function : </b>" + Function.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Function : </b>" + Function.ToString() + "<br>");
                }
            }
            // The check order fixes each entry's builder. Inserting or removing a block changes
            // the builder for every set criterion after it.
            if (DepartmentGroup > 0)
            {
                count = count + 1;
                if (count % 2 != 0)
                {
                    builder1.Append("<b>Department Group : </b>" + DepartmentGroup.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Department Group : </b>" + DepartmentGroup.ToString() + "<br>");
                }
            }
            if (Department > 0)
            {
                count = count + 1;
                if (count % 2 != 0)
                {
                    builder1.Append("<b>Department : </b>" + Department.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Department : </b>" + Department.ToString() + "<br>");
                }
            }
            if (Grade > 0)
            {
                count = count + 1;
                if (count % 2 != 0)
                {
                    builder1.Append("<b>Grade : </b>" + Grade.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Grade : </b>" + Grade.ToString() + "<br>");
                }
            }
            if (Designation > 0)
            {
                count = count + 1;
                if (count % 2 != 0)
                {
                    builder1.Append("<b>Designation : </b>" + Designation.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Designation : </b>" + Designation.ToString() + "<br>");
                }
            }
            if (JobTitle > 0)
            {
                count = count + 1;
                if (count % 2 != 0)
                {
                    builder1.Append("<b>Job Title : </b>" + JobTitle.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Job Title : </b>" + JobTitle.ToString() + "<br>");
                }
            }
            if (EmployeeType > 0)
            {
                count = count + 1;
                if (count % 2 != 0)
                {
                    builder1.Append("<b>Employee Type : </b>" + EmployeeType.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Employee Type : </b>" + EmployeeType.ToString() + "<br>");
                }
            }
            if (Company > 0)
            {
                count = count + 1;
                if (count % 2 != 0)
                {
                    builder1.Append("<b>Company : </b>" + Company.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Company : </b>" + Company.ToString() + "<br>");
                }
            }
            if (Contractor > 0)
            {
                count = count + 1;
                if (count % 2 != 0)
                {
                    builder1.Append("<b>Contractor : </b>" + Contractor.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Contractor : </b>" + Contractor.ToString() + "<br>");
                }
            }
            if (Gender > 0)
            {
                count = count + 1;
                if (count % 2 != 0)
                {
                    builder1.Append("<b>Gender : </b>" + Gender.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Gender : </b>" + Gender.ToString() + "<br>");
                }
            }
            // Status is the last of the numeric criteria tested with the greater-than-zero rule.
            // The criteria after it are tested for null or empty instead.
            if (Status > 0)
            {
                count = count + 1;
                if (count % 2 != 0)
                {
                    builder1.Append("<b>Status : </b>" + Status.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Status : </b>" + Status.ToString() + "<br>");
                }
            }
            // EmployeeCode counts as set whenever it is not null. An empty value still adds a line
            // with nothing after the label.
            if (EmployeeCode != null)
            {
                count = count + 1;
                if (count % 2 != 0)
                {
                    // The value is HTML-encoded before it is appended, so markup characters in the
                    // text show as literal text inside the generated HTML. The numeric criteria
                    // above are appended without encoding.
                    builder1.Append("<b>Employee Code : </b>" + WebUtility.HtmlEncode(EmployeeCode.ToString()) + "<br>");
                }
                else
                {
                    builder2.Append("<b>Employee Code : </b>" + WebUtility.HtmlEncode(EmployeeCode.ToString()) + "<br>");
                }
            }
            // AgeFrom and AgeTo are tested only against null, so a value of zero still produces a
            // line, unlike the numeric criteria.
            if (AgeFrom != null)
            {
                count = count + 1;
                if (count % 2 != 0)
                {
                    builder1.Append("<b>Age From : </b>" + WebUtility.HtmlEncode(AgeFrom.ToString()) + "<br>");
                }
                else
                {
                    builder2.Append("<b>Age From : </b>" + WebUtility.HtmlEncode(AgeFrom.ToString()) + "<br>");
                }
            }
            if (AgeTo != null)
            {
                count = count + 1;
                if (count % 2 != 0)
                {
                    builder1.Append("<b>Age To : </b>" + WebUtility.HtmlEncode(AgeTo.ToString()) + "<br>");
                }
                else
                {
                    builder2.Append("<b>Age To : </b>" + WebUtility.HtmlEncode(AgeTo.ToString()) + "<br>");
                }
            }
            // The date strings come from the parameters, not from fields. A null or empty string
            // is skipped and does not advance count.
            if (!string.IsNullOrEmpty(FromDate))
            {
                count = count + 1;
                if (count % 2 != 0)
                {
                    builder1.Append("<b>From Date : </b>" + WebUtility.HtmlEncode(FromDate) + "<br>");
                }
                else
                {
                    builder2.Append("<b>From Date : </b>" + WebUtility.HtmlEncode(FromDate) + "<br>");
                }
            }
            // To Date is always the last candidate. It goes to builder1 only when the total number
            // of set criteria, including this one, is odd.
            if (!string.IsNullOrEmpty(ToDate))
            {
                count = count + 1;
                if (count % 2 != 0)
                {
                    builder1.Append("<b>To Date : </b>" + WebUtility.HtmlEncode(ToDate) + "<br>");
                }
                else
                {
                    builder2.Append("<b>To Date : </b>" + WebUtility.HtmlEncode(ToDate) + "<br>");
                }
            }
            // Only builder1 is returned, holding the odd-numbered entries. Repeated calls on the
            // same instance keep appending to both fields.
            return builder1;
        }
    }
}
