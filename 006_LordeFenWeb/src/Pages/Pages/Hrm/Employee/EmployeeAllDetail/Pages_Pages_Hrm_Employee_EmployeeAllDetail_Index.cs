/*
 * Holds the fixed HTML attributes for the employee detail Index page as static read-only fields.
 * Each field pairs an attribute name and value with a quote style, and covers things like ids, CSS
 * classes, input types, length limits, placeholders, validation messages, inline script handlers
 * and form settings. Values wrapped in HtmlString are written to the response as they are. Plain
 * strings are HTML-encoded, and they are used for names such as type, method, value, asp-page and
 * asp-page-handler, which ASP.NET Core's built-in tag helpers read. Because each field is static,
 * one instance serves every request and every element it is attached to, so editing a value
 * changes every place it is rendered. Warning 1591, about missing XML documentation on visible
 * members, is off from here until the restore after the namespace.
 */
#pragma warning disable 1591

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeAllDetail
{
    #line hidden
    using Microsoft.AspNetCore.Html;
    using Microsoft.AspNetCore.Razor.TagHelpers;
    #nullable restore
    internal sealed partial class Pages_Pages_Hrm_Employee_EmployeeAllDetail_Index : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    {
        /// <summary>
        /// Makes the element submit its form when clicked. It is an HtmlString because the value is
        /// a fixed literal that needs no encoding and no tag helper reads it. Every element given
        /// this instance gets the same double-quoted type="submit".
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_0 = new TagHelperAttribute("type", new HtmlString("submit"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// A plain string because the Razor Pages tag helpers read it. They add the handler name
        /// Delete to the URL they generate, and by convention a POST to that URL runs the page's
        /// OnPostDelete or OnPostDeleteAsync method. The name here and the method name must match,
        /// so renaming one side without the other breaks the link.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_1 = new TagHelperAttribute("asp-page-handler", "Delete", HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// After the btn, size, width and margin classes, this list ends with btndelete. Among the
        /// class values in this class only this one contains btndelete, so a selector on that class
        /// picks out elements carrying this attribute and not those using the similar list further
        /// down.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_2 = new TagHelperAttribute("class", new HtmlString("btn btn-custom w-85px mr-1 mb-1 btn-sm btndelete"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Emitted as the literal text Delete. On a submit button that also has a name, the browser
        /// posts this value under that name when the button is the one clicked.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_3 = new TagHelperAttribute("value", new HtmlString("Delete"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// confirm returns false when the user cancels, and an inline onclick that returns false
        /// cancels the click's default action. So the form submission, and with it the Delete
        /// handler request, goes ahead only after the user accepts the prompt. The single quotes
        /// inside let the script sit in the double-quoted attribute without escaping.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_4 = new TagHelperAttribute("onclick", new HtmlString("return confirm('Do you Want to Delete?');"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// The same button styling as the delete list but without mr-1 and btndelete, so selectors
        /// on btndelete never match elements that carry this instance.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_5 = new TagHelperAttribute("class", new HtmlString("btn btn-custom w-85px mb-1 btn-sm"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// A plain string that the anchor or form tag helper reads and resolves relative to the
        /// current page's folder. From a page in the EmployeeAllDetail folder, for example, it
        /// targets EmployeeAllDetail/Index. Moving pages between folders changes where it points.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_6 = new TagHelperAttribute("asp-page", "./Index", HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// A plain string because the input tag helper reads type to decide how to render. When
        /// such an input is also bound to a bool with asp-for, that tag helper adds a hidden false
        /// input, so an unchecked box still posts a value.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_7 = new TagHelperAttribute("type", "checkbox", HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// An id has to stay unique in the rendered page for a lookup by id to find exactly one
        /// element. Changing this text breaks any markup or script that refers to the old id.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_8 = new TagHelperAttribute("id", new HtmlString("ChkIsExistingEmployee"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// A hidden input is posted with the form but never shown. The value stays a plain string
        /// so the input tag helper sees the type.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_9 = new TagHelperAttribute("type", "hidden", HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// The trailing 1 separates this id from hdnReferenceEmployeeId2 further down. Each must
        /// keep its own id, because two elements with one id make lookups by id ambiguous.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_10 = new TagHelperAttribute("id", new HtmlString("hdnReferenceEmployeeId1"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Several elements can share a class but not an id, so this class is how one selector can
        /// address more than one such hidden field.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_11 = new TagHelperAttribute("class", new HtmlString("clshdnReferenceEmployeeId"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Same name and value as the single-quoted type text further down. The two are separate
        /// instances only because their quote styles differ.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_12 = new TagHelperAttribute("type", "text", HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_13 = new TagHelperAttribute("id", new HtmlString("txtReference1"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Caps what the browser lets the user type or paste into the field at 100 characters. It
        /// limits nothing the server receives by other means, so server-side length rules are
        /// separate.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_14 = new TagHelperAttribute("maxlength", new HtmlString("100"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// The double space between the classes is harmless, because class lists split on any run
        /// of whitespace. The result is exactly two classes, form-control and empcodecls.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_15 = new TagHelperAttribute("class", new HtmlString("form-control  empcodecls"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Placeholder text shows only while the field is empty and is never posted as the field's
        /// value.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_16 = new TagHelperAttribute("placeholder", new HtmlString("Code"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_17 = new TagHelperAttribute("id", new HtmlString("ChkIsTemp"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_18 = new TagHelperAttribute("id", new HtmlString("IdTemp"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Caps the field at 20 characters in the browser. A 21st typed character is refused, while
        /// the server sees whatever value actually arrives.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_19 = new TagHelperAttribute("maxlength", new HtmlString("20"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// keepdisabled is only a class name. It disables nothing by itself, since disabling needs
        /// the disabled attribute or script acting on the class.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_20 = new TagHelperAttribute("class", new HtmlString("form-control keepdisabled"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_21 = new TagHelperAttribute("placeholder", new HtmlString("Temp Code"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_22 = new TagHelperAttribute("id", new HtmlString("IdhfEmployee"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_23 = new TagHelperAttribute("id", new HtmlString("IdIsCodeEnable"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_24 = new TagHelperAttribute("id", new HtmlString("IdEncodehfEmployee"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_25 = new TagHelperAttribute("id", new HtmlString("IdCode"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_26 = new TagHelperAttribute("class", new HtmlString("form-control"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// The handler returns the function's result, so the function can cancel the key: a false
        /// return from an inline keypress handler suppresses the character. The leading javascript:
        /// is parsed as a statement label and has no effect.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_27 = new TagHelperAttribute("onkeypress", new HtmlString("javascript: return isAllowAlphaNumericOnly(event);"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Pasting gets its own handler because keypress does not fire for pasted text. As with
        /// typing, a false result from this function blocks the paste.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_28 = new TagHelperAttribute("onpaste", new HtmlString("javascript: return isAllowAlphaNumericOnlyPaste(event);"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// A data- attribute does nothing in the browser by itself. The message appears only if a
        /// script reads it, and it adds no required check on its own.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_29 = new TagHelperAttribute("data-validation-required-message", new HtmlString("Code is required"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_30 = new TagHelperAttribute("id", new HtmlString("IdCodeOld"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_31 = new TagHelperAttribute("id", new HtmlString("IdReferenceCode"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_32 = new TagHelperAttribute("placeholder", new HtmlString("Reference Code"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_33 = new TagHelperAttribute("id", new HtmlString("IdEmployeePrefix"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// The browser tests the pattern against the whole value, and only when the value is not
        /// empty. For example, Mr. and an empty field pass, while Mr1 and Dr- fail. Dots are
        /// accepted along with ASCII letters, and accented letters are rejected.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_34 = new TagHelperAttribute("pattern", new HtmlString("^[A-Za-z.]*$"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// The title text is what the browser shows as the hint when the pattern check fails. It
        /// speaks of letters only, while the pattern also admits dots.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_35 = new TagHelperAttribute("title", new HtmlString("Only letters are allowed (no numbers or special characters)"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_36 = new TagHelperAttribute("placeholder", new HtmlString("Employee Prefix"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_37 = new TagHelperAttribute("id", new HtmlString("IdFirstName"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_38 = new TagHelperAttribute("data-validation-required-message", new HtmlString("First Name is required"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Unlike the handlers above, this one has no return, so its result cannot cancel the key.
        /// Whether a character is blocked depends only on what preventSpecialChars does with the
        /// event.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_39 = new TagHelperAttribute("onkeypress", new HtmlString("preventSpecialChars(event)"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_40 = new TagHelperAttribute("placeholder", new HtmlString("First Name"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_41 = new TagHelperAttribute("id", new HtmlString("IdMiddleName"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_42 = new TagHelperAttribute("placeholder", new HtmlString("Middle Name"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_43 = new TagHelperAttribute("id", new HtmlString("IdLastName"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_44 = new TagHelperAttribute("placeholder", new HtmlString("Last Name"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Renders as type='text' in single quotes. As a plain string it is still read by the input
        /// tag helper like the double-quoted version.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_45 = new TagHelperAttribute("type", "text", HtmlAttributeValueStyle.SingleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_46 = new TagHelperAttribute("id", new HtmlString("IdDOB"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_47 = new TagHelperAttribute("data-validation-required-message", new HtmlString("Date of Birth is required"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Combines form-control with pickadate-selectors. Both are class names only, and any
        /// picker behaviour comes from whatever script or styles target that class.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_48 = new TagHelperAttribute("class", new HtmlString("form-control pickadate-selectors"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Only a hint at day/month/year order, for example 05/03/1990 for 5 March 1990. It
        /// enforces no format, so any parsing of the entered text has to assume the same order.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_49 = new TagHelperAttribute("placeholder", new HtmlString("dd/mm/yyyy"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// An empty plain-string value. On an option, choosing it posts an empty string for its
        /// select, and a required select treats an empty-valued first option as no selection. As a
        /// plain string the option tag helper can read it when it decides which option to mark
        /// selected.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_50 = new TagHelperAttribute("value", "", HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_51 = new TagHelperAttribute("id", new HtmlString("ddlGender"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Like the other required messages, this text lives in a data- attribute and only shows if
        /// script reads it.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_52 = new TagHelperAttribute("data-validation-required-message", new HtmlString("Please Select Gender"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_53 = new TagHelperAttribute("id", new HtmlString("ddlEmpStatus"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_54 = new TagHelperAttribute("data-validation-required-message", new HtmlString("Please Select Employee Status"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_55 = new TagHelperAttribute("id", new HtmlString("ddlWorkLoc"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// A checkbox id. Its checked state is posted only when the box is checked and has a name,
        /// so an absent value means unchecked unless a hidden companion supplies one.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_56 = new TagHelperAttribute("id", new HtmlString("ChkIsDOBKnown"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_57 = new TagHelperAttribute("id", new HtmlString("IdDOJ"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_58 = new TagHelperAttribute("data-validation-required-message", new HtmlString("Joining Date is required"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_59 = new TagHelperAttribute("id", new HtmlString("ddlDepartment"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_60 = new TagHelperAttribute("data-validation-required-message", new HtmlString("Please Select Department"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_61 = new TagHelperAttribute("id", new HtmlString("hdnDesignationId"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_62 = new TagHelperAttribute("id", new HtmlString("txtDesignation"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_63 = new TagHelperAttribute("data-validation-required-message", new HtmlString("Please Select Designation"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// The three ddlEmployee ids for type group, type and subtype are separate fields. Each one
        /// in this class is followed by its own required-message field.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_64 = new TagHelperAttribute("id", new HtmlString("ddlEmployeeTypeGroup"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_65 = new TagHelperAttribute("data-validation-required-message", new HtmlString("Please Select EmployeeTypeGroup"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_66 = new TagHelperAttribute("id", new HtmlString("ddlEmployeeType"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_67 = new TagHelperAttribute("data-validation-required-message", new HtmlString("Please Select EmployeeType"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_68 = new TagHelperAttribute("id", new HtmlString("ddlEmployeeSubType"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_69 = new TagHelperAttribute("data-validation-required-message", new HtmlString("Please Select EmployeeSubType"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_70 = new TagHelperAttribute("id", new HtmlString("ddlGrade"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_71 = new TagHelperAttribute("data-validation-required-message", new HtmlString("Please Select Grade"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_72 = new TagHelperAttribute("id", new HtmlString("ddlCompany"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Ids are matched exactly and case-sensitively, so any reference to this element must use
        /// this spelling letter for letter.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_73 = new TagHelperAttribute("id", new HtmlString("ddlContractorSubBussiness"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_74 = new TagHelperAttribute("id", new HtmlString("ddlTargetGroup"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_75 = new TagHelperAttribute("data-validation-required-message", new HtmlString("Please Select Target Group"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_76 = new TagHelperAttribute("id", new HtmlString("ddlProcessType"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_77 = new TagHelperAttribute("data-validation-required-message", new HtmlString("Please Select Process Type"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_78 = new TagHelperAttribute("id", new HtmlString("ddlSkill"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_79 = new TagHelperAttribute("data-validation-required-message", new HtmlString("Please Select Employee Group"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_80 = new TagHelperAttribute("id", new HtmlString("ddlEmployeeGroup"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_81 = new TagHelperAttribute("id", new HtmlString("IdEmpCode"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_82 = new TagHelperAttribute("id", new HtmlString("ddlLegalEntity"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_83 = new TagHelperAttribute("id", new HtmlString("ddlJobTitle"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_84 = new TagHelperAttribute("id", new HtmlString("ddlMedicalCov"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_85 = new TagHelperAttribute("id", new HtmlString("ddlRawMaterial"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// HTML attribute names are case-insensitive, so MaxLength limits the field to 100
        /// characters just as lowercase maxlength does. It is a separate instance from the
        /// lowercase one only because the name strings differ.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_86 = new TagHelperAttribute("MaxLength", new HtmlString("100"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_87 = new TagHelperAttribute("id", new HtmlString("txtHazardousProcess"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_88 = new TagHelperAttribute("id", new HtmlString("txtDangerousProcess"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_89 = new TagHelperAttribute("id", new HtmlString("IdContractor"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Same case-insensitive length limit, here 200 characters in the browser.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_90 = new TagHelperAttribute("id", new HtmlString("ddlContractor"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_91 = new TagHelperAttribute("id", new HtmlString("IdActiveUpto"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Placeholder for the Active Upto field. It shows only while the field is empty and is
        /// never posted.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_92 = new TagHelperAttribute("placeholder", new HtmlString("Active Upto"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_93 = new TagHelperAttribute("id", new HtmlString("ddlEPFNumber"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Limits the field to 20 characters in the browser. It matches the lowercase maxlength 20
        /// in effect but is a separate instance.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_94 = new TagHelperAttribute("id", new HtmlString("ddlEISNumber"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_95 = new TagHelperAttribute("id", new HtmlString("IdLeavingDate"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_96 = new TagHelperAttribute("id", new HtmlString("ddlLeavingReason"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_97 = new TagHelperAttribute("id", new HtmlString("ChkIsShift"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_98 = new TagHelperAttribute("id", new HtmlString("hdnReferenceEmployeeId2"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_99 = new TagHelperAttribute("id", new HtmlString("txtReference2"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Adds clstxtReference to form-control, giving a shared class hook next to the unique
        /// txtReference2 id.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_100 = new TagHelperAttribute("class", new HtmlString("form-control clstxtReference"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_101 = new TagHelperAttribute("id", new HtmlString("ddlJobDesc"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_102 = new TagHelperAttribute("MaxLength", new HtmlString("200"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_103 = new TagHelperAttribute("id", new HtmlString("IdMedicalDate"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_104 = new TagHelperAttribute("id", new HtmlString("ddlDesigPos"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_105 = new TagHelperAttribute("id", new HtmlString("ddlUID"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Limits the field to 50 characters in the browser, case-insensitively the same attribute
        /// as maxlength.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_106 = new TagHelperAttribute("MaxLength", new HtmlString("20"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_107 = new TagHelperAttribute("id", new HtmlString("ddlAge"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_108 = new TagHelperAttribute("id", new HtmlString("IdColorVision"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_109 = new TagHelperAttribute("id", new HtmlString("IdBloodGroup"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// From here the Chk ids alternate with an id on the same subject. ChkIsDisability sits
        /// beside IdDisabilityText, and ChkIsFirstAid beside IdFirstAidTrainingDate. Renaming one
        /// of a pair leaves the other's name unchanged.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_110 = new TagHelperAttribute("id", new HtmlString("IdMaritalStatus"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_111 = new TagHelperAttribute("id", new HtmlString("IdReligion"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_112 = new TagHelperAttribute("id", new HtmlString("IdNationality"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_113 = new TagHelperAttribute("id", new HtmlString("IdQualification"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_114 = new TagHelperAttribute("id", new HtmlString("ddlMark1"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_115 = new TagHelperAttribute("id", new HtmlString("ddlMark2"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_116 = new TagHelperAttribute("id", new HtmlString("ddlFamilyDoctor"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_117 = new TagHelperAttribute("id", new HtmlString("IdFamilyDocContact"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// The trailing space after form-control is harmless and yields the single class
        /// form-control. It is still a separate instance from the one without the space.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_118 = new TagHelperAttribute("MaxLength", new HtmlString("50"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_119 = new TagHelperAttribute("id", new HtmlString("IdFamilyDoctorAdd1"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_120 = new TagHelperAttribute("id", new HtmlString("IdFamilyDocAdd2"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Three classes: form-control, checkAll_excel and clrchk. Each is only a name for styles
        /// or script to select on.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_121 = new TagHelperAttribute("id", new HtmlString("IdFamilyDocAdd3"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Carries pickadate-selectors like the date-of-birth class list, with clsvaccinedate added
        /// so these fields can be selected apart from other date fields.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_122 = new TagHelperAttribute("id", new HtmlString("ChkIsDisability"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// As with the other keypress handlers, the returned value decides whether the character is
        /// kept: false drops it.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_123 = new TagHelperAttribute("id", new HtmlString("IdDisabilityText"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_124 = new TagHelperAttribute("id", new HtmlString("ChkIsDisabilityCert"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Limits the field to 10 characters in the browser, so an 11-digit entry is cut off at
        /// input time.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_125 = new TagHelperAttribute("id", new HtmlString("IdDisabilityCertText"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_126 = new TagHelperAttribute("id", new HtmlString("ChkIsFirstAid"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_127 = new TagHelperAttribute("id", new HtmlString("IdFirstAidTrainingDate"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_128 = new TagHelperAttribute("id", new HtmlString("ChkIsFireTraining"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// The address ids form a grid of three groups, Local or LA, PA and EA. Each group has Add1
        /// to Add3, City, State, Country, Pincode and ContactNo, so IdPACity is the PA group's
        /// city. The street lines spell the first group Local and the rest spell it LA, and
        /// references must use each spelling exactly.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_129 = new TagHelperAttribute("id", new HtmlString("IdFireTrainingDate"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_130 = new TagHelperAttribute("class", new HtmlString("form-control "), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_131 = new TagHelperAttribute("id", new HtmlString("IdRandomFirstAidDate"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_132 = new TagHelperAttribute("id", new HtmlString("IdFirstAidTrainingDueDate"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_133 = new TagHelperAttribute("class", new HtmlString("form-control checkAll_excel clrchk"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_134 = new TagHelperAttribute("class", new HtmlString("form-control clsvaccinedate pickadate-selectors"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_135 = new TagHelperAttribute("onkeypress", new HtmlString("javascript: return isNumberKey(event);"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_136 = new TagHelperAttribute("id", new HtmlString("IdCompanyPhoneNo"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_137 = new TagHelperAttribute("MaxLength", new HtmlString("10"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_138 = new TagHelperAttribute("id", new HtmlString("IdExtension"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_139 = new TagHelperAttribute("id", new HtmlString("IdPersonalEmail"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_140 = new TagHelperAttribute("id", new HtmlString("IdMobileNo"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_141 = new TagHelperAttribute("id", new HtmlString("IdLocalAdd1"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_142 = new TagHelperAttribute("id", new HtmlString("IdPAAdd1"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_143 = new TagHelperAttribute("id", new HtmlString("IdEAAdd1"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_144 = new TagHelperAttribute("id", new HtmlString("IdLocalAdd2"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_145 = new TagHelperAttribute("id", new HtmlString("IdPAAdd2"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_146 = new TagHelperAttribute("id", new HtmlString("IdEAAdd2"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_147 = new TagHelperAttribute("id", new HtmlString("IdLocalAdd3"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_148 = new TagHelperAttribute("id", new HtmlString("IdPAAdd3"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_149 = new TagHelperAttribute("id", new HtmlString("IdEAAdd3"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_150 = new TagHelperAttribute("id", new HtmlString("IdLACity"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_151 = new TagHelperAttribute("id", new HtmlString("IdPACity"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_152 = new TagHelperAttribute("id", new HtmlString("IdEACity"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Follows the same grid: LA, PA and EA each have a State id, in that order.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_153 = new TagHelperAttribute("id", new HtmlString("IdLAState"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_154 = new TagHelperAttribute("id", new HtmlString("IdPAState"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_155 = new TagHelperAttribute("id", new HtmlString("IdEAState"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_156 = new TagHelperAttribute("id", new HtmlString("IdLACountry"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_157 = new TagHelperAttribute("id", new HtmlString("IdPACountry"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_158 = new TagHelperAttribute("id", new HtmlString("IdEACountry"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_159 = new TagHelperAttribute("id", new HtmlString("IdLAPincode"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_160 = new TagHelperAttribute("id", new HtmlString("IdPAPincode"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_161 = new TagHelperAttribute("id", new HtmlString("IdEAPincode"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Ends the grid with one ContactNo id per group, LA, PA and EA.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_162 = new TagHelperAttribute("id", new HtmlString("IdLAContactNo"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_163 = new TagHelperAttribute("id", new HtmlString("IdPAContactNo"), HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly TagHelperAttribute __tagHelperAttribute_164 = new TagHelperAttribute("id", new HtmlString("IdEAContactNo"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// The form's id. Its rendered id must stay unique in the page like the others.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_165 = new TagHelperAttribute("id", new HtmlString("form1"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// autocomplete=off is the standard HTML request that browsers not fill the form's fields
        /// from saved entries. Browsers may still choose to ignore it for some field types.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_166 = new TagHelperAttribute("autocomplete", new HtmlString("off"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// A plain string because the form tag helper reads method. For a post form it adds a
        /// hidden antiforgery token by default, and Razor Pages checks that token on POST handlers
        /// such as the Delete handler, so removing post also removes the token.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_167 = new TagHelperAttribute("method", "post", HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// autocompletetype is not a standard HTML attribute, and browsers that do not recognise it
        /// ignore it. The autocomplete attribute is the standard setting.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_168 = new TagHelperAttribute("autocompletetype", new HtmlString("disable"), HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// x-autocompletetype is also outside standard HTML, so it has no effect in browsers that
        /// do not recognise it.
        /// </summary>
        private static readonly TagHelperAttribute __tagHelperAttribute_169 = new TagHelperAttribute("x-autocompletetype", new HtmlString("disable"), HtmlAttributeValueStyle.DoubleQuotes);
    }
}
#pragma warning restore 1591
