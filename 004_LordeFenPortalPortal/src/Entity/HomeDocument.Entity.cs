/*
 * Request and response shapes for an employee's medical documents. They cover uploading files,
 * listing document groups and the documents within a group, viewing documents, deleting and
 * sharing. Listing goes in two steps: HomeDocumentListOut returns groups keyed by a string
 * GroupId, and that GroupId goes into HomeChildDocumentListIn to fetch the group's documents. The
 * stored-record types keep FileName and Type, while the output types replace them with
 * DocumentUrl.
 */
using Microsoft.AspNetCore.Http;

namespace LordeFen.Portal.Portal.Entity
{
    public class UploadEmployeeMedicalDocumentIn
    {
        public long EmployeeId { get; set; }
        public int OrgId { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Each IFormFile is an uploaded file from the request form; a single upload may carry
        /// several files under one Title.
        /// </summary>
        public List<IFormFile> FileListIn { get; set; }
    }
    public class UploadEmployeeMedicalDocumentOut
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }

    public class HomeDocumentListIn
    {
        public int OrgId { get; set; }
        public long EmployeeId { get; set; }
        public int Configuration { get; set; }
    }
    public class HomeDocumentListOut
    {
        /// <summary>
        /// GroupId is a string, while SharedGroupId is a long; TotalDocument gives the number of
        /// documents in the group.
        /// </summary>
        public string GroupId { get; set; }
        public long SharedGroupId { get; set; }
        public long EmployeeId { get; set; }
        public int OrgId { get; set; }
        public string Remark { get; set; }
        public DateTime CreatedDate { get; set; }
        public int TotalDocument { get; set; }
        public string SharedBy { get; set; }
    }
    public class HomeChildDocumentListIn
    {
        public string GroupId { get; set; }
        public int OrgId { get; set; }
        public long EmployeeId { get; set; }
        public int Configuration { get; set; }
    }
    /// <summary>
    /// Row as stored, with file name and type; HomeChildDocumentListOut is the same row with
    /// DocumentUrl in place of FileName and Type.
    /// </summary>
    public class HomeChildDocumentList
    {
        public int DocumentId { get; set; }
        public long EmployeeId { get; set; }
        public int OrgId { get; set; }
        public string FileName { get; set; }
        public int Type { get; set; }
        public int IsShared { get; set; }
    }
    public class HomeChildDocumentListOut
    {
        public int DocumentId { get; set; }
        public long EmployeeId { get; set; }
        public int OrgId { get; set; }
        public string DocumentUrl { get; set; }
        public int IsShared { get; set; }
    }

    public class GetDocumentList
    {
        public int DocumentId { get; set; }
        public string Remark { get; set; }
        public DateTime CreatedDate { get; set; }
        public long EmployeeId { get; set; }
        public int OrgId { get; set; }
        public string FileName { get; set; }
        public int Type { get; set; }
    }
    public class ViewDocumentListIn
    {
        public int OrgId { get; set; }
        public long EmployeeId { get; set; }
    }
    public class ViewDocumentListOut
    {
        public string Remark { get; set; }
        public DateTime CreatedDate { get; set; }
        /// <summary>
        /// Year is held as a string, and the view nests EmployeeDocumentListOut entries for its
        /// documents.
        /// </summary>
        public string Year { get; set; }
        public List<EmployeeDocumentListOut> DocumentListOuts { get; set; }
    }

    /// <summary>
    /// Names both a single DocumentId and a GroupId; the reply echoes DocumentId back.
    /// </summary>
    public class DeleteDocumentListIn
    {
        public int OrgId { get; set; }
        public long EmployeeId { get; set; }
        public int DocumentId { get; set; }
        public string GroupId { get; set; }
    }
    public class DeleteDocumentListOut
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public int DocumentId { get; set; }
    }


    public class ShareDocumentIn
    {
        public int OrgId { get; set; }
        public long EmployeeId { get; set; }
        public string MobileNumber { get; set; }
        public int DocumentId { get; set; }
        public string GroupId { get; set; }
        /// <summary>
        /// SharedDocumentId is a string next to the int DocumentId, and the target is given by
        /// MobileNumber.
        /// </summary>
        public string SharedDocumentId { get; set; }
    }
    public class ShareDocumentOut
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public int DocumentId { get; set; }
    }

    public class EmployeeDocumentListOut
    {
        public int DocumentId { get; set; }
        public string DocumentIconUrl { get; set; }
        public string DocumentUrl { get; set; }
    }
}
