/*
 * Runs a paged document search through one of several stored procedures, chosen by the request's
 * document type, and copies each returned row into a new DocumentSearch result. GetDocumentDetails
 * picks the procedure name and builds the same ten parameters from the request for every type. It
 * awaits the query through a clConn created on demand and then copies the row fields one by one.
 * Any exception is logged and swallowed, so callers always get a list, which may be empty or
 * partly filled.
 */
using LordeFen.Core;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using System.Collections.Generic;
using System.Data;
using static LordeFen.Core.Common.clConn;
using Serilog;

namespace LordeFen.Infrastructure.Application.SearchDA
{
    public class DocumentSearchDB
    {
        /// <summary>
        /// Connection settings handed to every clConn this class creates; the class keeps no other
        /// state.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public DocumentSearchDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read of this property constructs a new clConn, so each use inside
        /// GetDocumentDetails works on its own instance.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }

        /// <summary>
        /// Returns one page of results. The request's StartIndex and PageSize go to the procedure
        /// unchanged, and the TotalRecords value the procedure returns on each row is copied
        /// across.
        /// </summary>
        public async Task<List<DocumentSearch>> GetDocumentDetails(DocumentSearch DocumentSearchData)
        {
            // Created before the try so the method can return it even when the query or the copy
            // loop throws.
            List<DocumentSearch> DocumentSearchListObject = new List<DocumentSearch>();
            try
            {
                string _StatusGet = "";
                DocumentSearch DocumentSearchObject;
                int DocumentType = 0;

                // Kept in a local because it also decides, per row, whether Currency is copied
                // further down.
                DocumentType = DocumentSearchData.DocumentType;

                // Values 0 to 6 each select one procedure. Any other value leaves the name as the
                // empty string, and the query below is still issued with it.
                if (DocumentSearchData.DocumentType == 0)
                {
                    _StatusGet = "[sOrderEntry].[pBillSearchGet]";
                }
                else if (DocumentSearchData.DocumentType == 1)
                {
                    _StatusGet = "[sNotes].[pDebitNoteSearchGet]";
                }
                else if (DocumentSearchData.DocumentType == 2)
                {
                    _StatusGet = "[sNotes].[pCreditNoteSearchGet]";
                }
                else if (DocumentSearchData.DocumentType == 3)
                {
                    _StatusGet = "[sCollection].[pReceiptSearchGet]";
                }
                else if (DocumentSearchData.DocumentType == 4)
                {
                    _StatusGet = "[sCollection].[pRefundAdviceSearchGet]";
                }
                else if (DocumentSearchData.DocumentType == 5)
                {
                    _StatusGet = "sPharmacy.pPointOfSaleBillSearchGet";
                }
                else if (DocumentSearchData.DocumentType == 6)
                {
                    _StatusGet = "[sHk].[pLostFoundRegisterDocumentSearchGet]";
                }

                // Every procedure gets the same parameter names, including @rBillId and
                // @rBillNumber, whatever the document type. An unset FromDate or ToDate
                // (DateTime.MinValue) is replaced by 1 January 1900 before being sent. Both dates
                // are sent as NVarChar text produced by ToString under the current culture. The
                // bit, start index and page size are passed as their ToString text, for example
                // "True" and "10".
                var TableData = await clConnObj.ExecuteSQLAsync<DocumentSearch>(_StatusGet, CommandType.StoredProcedure, new SqlParameter[]
                {
                     clConnObj.GetSqlParam("@rPId",SqlDbType.NVarChar,DocumentSearchData.PatientId),
                     clConnObj.GetSqlParam("@rBillId",SqlDbType.NVarChar,DocumentSearchData.DocumentId),
                     clConnObj.GetSqlParam("@rBillNumber",SqlDbType.NVarChar,DocumentSearchData.DocumentNumber),
                     clConnObj.GetSqlParam("@rPatientName",SqlDbType.NVarChar,DocumentSearchData.PatientName),
                     clConnObj.GetSqlParam("@rCorporateName",SqlDbType.NVarChar,DocumentSearchData.CorporateName),
                     clConnObj.GetSqlParam("@rFromDate",SqlDbType.NVarChar,(DocumentSearchData.FromDate == DateTime.MinValue ? DateTime.Parse("1/1/1900") : DocumentSearchData.FromDate).ToString()),
                     clConnObj.GetSqlParam("@rToDate",SqlDbType.NVarChar,(DocumentSearchData.ToDate == DateTime.MinValue ? DateTime.Parse("1/1/1900") : DocumentSearchData.ToDate).ToString()),
                     clConnObj.GetSqlParam("@rSearchByDateBit",SqlDbType.Bit,DocumentSearchData.IsSearchedByDate.ToString()),
                     clConnObj.GetSqlParam("@rStartIndex",SqlDbType.Int,DocumentSearchData.StartIndex.ToString()),
                     clConnObj.GetSqlParam("@rPageSize",SqlDbType.Int,DocumentSearchData.PageSize.ToString())
                }
               );


                // Each row is copied into a fresh object, so only the fields listed below reach
                // the caller. Reference fields that come back null are replaced with string.Empty.
                foreach (var item in TableData)
                {
                    DocumentSearchObject = new DocumentSearch();

                    if (item.Id.ToString() != null)
                        DocumentSearchObject.Id = item.Id;
                    else
                        DocumentSearchObject.Id = 0;


                    if (item.DocumentNumber != null)
                        DocumentSearchObject.DocumentNumber = item.DocumentNumber;
                    else
                        DocumentSearchObject.DocumentNumber = string.Empty;

                    if (item.Amount.ToString() != null)
                        DocumentSearchObject.Amount = item.Amount;
                    else
                        DocumentSearchObject.Amount = 0.0M;

                    if (item.OutstandingAmount.ToString() != null)
                        DocumentSearchObject.OutstandingAmount = item.OutstandingAmount;
                    else
                        DocumentSearchObject.OutstandingAmount = 0.0M;

                    if (item.DocumentDate.ToString() != null)
                        DocumentSearchObject.DocumentDate = item.DocumentDate;
                    else
                        DocumentSearchObject.DocumentDate = DateTime.MinValue;

                    if (item.DebtorTypeId.ToString() != null)
                        DocumentSearchObject.DebtorTypeId = item.DebtorTypeId;
                    else
                        DocumentSearchObject.DebtorTypeId = 0;

                    if (item.PatientId != null)
                        DocumentSearchObject.PatientId = item.PatientId;
                    else
                        DocumentSearchObject.PatientId = string.Empty;

                    if (item.PatientName != null)
                        DocumentSearchObject.PatientName = item.PatientName;
                    else
                        DocumentSearchObject.PatientName = string.Empty;

                    if (item.CorporateCode != null)
                        DocumentSearchObject.CorporateCode = item.CorporateCode;
                    else
                        DocumentSearchObject.CorporateCode = string.Empty;

                    if (item.CorporateName != null)
                        DocumentSearchObject.CorporateName = item.CorporateName;
                    else
                        DocumentSearchObject.CorporateName = string.Empty;

                    if (item.RegistrationId.ToString() != null)
                        DocumentSearchObject.RegistrationId = item.RegistrationId;
                    else
                        DocumentSearchObject.RegistrationId = 0;


                    if (item.TotalRecords.ToString() != null)
                        DocumentSearchObject.TotalRecords = item.TotalRecords;
                    else
                        DocumentSearchObject.TotalRecords = 0;

                    // Currency is read only for receipts and refund advice (types 3 and 4). For
                    // every other type it keeps whatever default DocumentSearch gives it.
                    if (DocumentType == 3 || DocumentType == 4)
                    {
                        if (item.Currency != null)
                            DocumentSearchObject.Currency = item.Currency;
                        else
                            DocumentSearchObject.Currency = string.Empty;
                    }

                    DocumentSearchListObject.Add(DocumentSearchObject);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown. If it happens partway through the
                // loop, the rows already copied are still returned.
                Log.Error(ex, ex.Message);
            }
            return DocumentSearchListObject;
        }
    }
}
