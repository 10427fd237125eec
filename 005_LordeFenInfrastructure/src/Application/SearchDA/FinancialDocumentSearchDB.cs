/*
 * Looks up financial documents of one chosen type and returns them as a list of
 * FinancialDocumentSearch rows. GetDocumentDetails reads the numeric FinancialDocumentType from
 * the request and picks a stored procedure for it through an if/else chain. It builds a shared set
 * of filter and paging parameters, then adds draft, all-draft and decline flags only for the types
 * listed in the checks below. Rows come back through ExecuteSQLAsync with a DocumentNo to
 * DocumentNumber name pairing. Any exception is logged through Serilog, and the caller gets an
 * empty list instead of the exception.
 */
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using Microsoft.Data.SqlClient;
using System.Data;
using System.Data.SqlTypes;
using System.Globalization;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Application;
using LordeFen.Core.Business;
using LordeFen.SessionHelper;
using LordeFen.Core.Application.SearchBE;
using Serilog;


namespace LordeFen.Infrastructure.Application.SearchDA
{
    public  class FinancialDocumentSearchDB
    {
        readonly IOptions<ConnectionStrings> strConnectionString;
        public FinancialDocumentSearchDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Every read builds a new clConn from the injected options, so each call below that goes
        /// through clConnObj uses its own instance.
        /// </summary>
        clConn clConnObj => new clConn(strConnectionString);

        #region Get All Associated documents
        /// <summary>
        /// The same FinancialDocumentSearch type serves as the filter input and as the element type
        /// of the result. Only the final query is awaited; the procedure choice and parameter
        /// building run synchronously before it.
        /// </summary>
        public async Task<List<FinancialDocumentSearch>> GetDocumentDetails(FinancialDocumentSearch FinancialDocumentSearchData)
        {
            // Starts empty and is replaced only once the query has returned, so this empty list is
            // what comes back when anything in the try block throws.
            List<FinancialDocumentSearch> DocumentSearchListObject =  new List<FinancialDocumentSearch>() ;
            try
            {
                // Stays empty when the type matches none of the branches below. The empty name is
                // still passed to ExecuteSQLAsync, and any failure from that call is logged and
                // yields an empty list.
                string procedureName = "";
                if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.JournalVoucherDraft)
                {
                    // Draft and posted journal vouchers, like draft and posted payment vouchers,
                    // are told apart by which procedure runs. None of these four types is sent
                    // @rIsDraft.
                    procedureName = "[sCash].[pJournalVoucherDocumentSearchDraftGet]";
                }
                else if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.JournalVoucherPosted)
                {
                    procedureName = "[sCash].[pJournalVoucherDocumentSearchApprovedGet]";
                }
                else if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.PaymentVoucherDraft)
                {
                    procedureName = "sCash.pPaymentVoucherDraftForDocSearch";
                }
                else if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.PaymentVoucherPosted)
                {
                    procedureName = "sCash.pPaymentVoucherPostedForDocSearch";
                }
                else if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.Deposit)
                {
                    procedureName = "[sCash].[pDepositDocumentSearch]";
                }
                else if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.ReceiptVoucher)
                {
                    procedureName = "[sCash].[pReceiptVoucherDocumentSearch]";
                }            
                else if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.ItemInvoice)
                {
                    // DebitNoteItem and GoodsReceiptNote below route to this same procedure.
                    // Unlike ItemInvoice, they are not in the checks that add @rIsDraft,
                    // @rIsAllDraft and @rIsDecline, so the procedure receives only the base
                    // parameters for them.
                    procedureName = "[sAccountsPayable].[pPurchaseItemInvoiceDocumentSearchGet]";
                }
                else if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.ServiceInvoice)
                {
                    procedureName = "[sAccountsPayable].[pPurchaseServiceInvoiceDocumentSearchGet]";
                }
                else if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.DebitNoteService)
                {
                    procedureName = "[sAccountsPayable].[pPurchaseDebitNoteServiceDocumentSearchGet]";
                }
                else if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.DebitNoteItem)
                {
                    procedureName = "[sAccountsPayable].[pPurchaseItemInvoiceDocumentSearchGet]";
                }
                else if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.CreditNoteItem)
                {
                    procedureName = "[sAccountsPayable].[pPurchaseCreditNoteItemDocumentSearchGet]";
                }
                else if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.GoodsReceiptNote)
                {
                    procedureName = "[sAccountsPayable].[pPurchaseItemInvoiceDocumentSearchGet]";
                }
                else if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.CreditNoteService)
                {
                    // CreditNote below uses this same procedure, but only CreditNoteService is
                    // sent the extra draft, all-draft and decline flags.
                    procedureName = "[sAccountsPayable].[pPurchaseCreditNoteServiceDocumentSearchGet]";
                }
                else if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.CreditNote)
                {
                    procedureName = "[sAccountsPayable].[pPurchaseCreditNoteServiceDocumentSearchGet]";
                }
                else if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.FixedAssetInvoice)
                {
                    // FixedAssetStock and FixedAssetServices below also use this procedure; only
                    // FixedAssetInvoice itself is sent @rIsDraft and @rIsAllDraft.
                    procedureName = "[sAccountsPayable].[pFixedAssetInvoiceDocumentSearchGet]";
                }
                else if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.FixedAssetDebitNote)
                {
                    procedureName = "[sAccountsPayable].[pFixedAssetDebitNoteDocumentSearchGet]";
                }
                else if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.FixedAssetStock)
                {
                    procedureName = "[sAccountsPayable].[pFixedAssetInvoiceDocumentSearchGet]";
                }
                else if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.FixedAsseCreditNote)
                {
                    procedureName = "[sAccountsPayable].[pFixedAssetCreditNoteDocumentSearchGet]";
                }
                else if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.FixedAssetServices)
                {
                    procedureName = "[sAccountsPayable].[pFixedAssetInvoiceDocumentSearchGet]";
                }
                else if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.FixedAssetWriteOff)
                {
                    // Of the two sFixedAsset procedures, only the write-off search gets extra
                    // flags (@rIsDraft and @rIsAllDraft); the transfer search gets the base set
                    // only.
                    procedureName = "[sFixedAsset].[pFixedAssetWriteOffDocumentSearchGet]";
                }
                else if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.FixedAssetTransfer)
                {
                    procedureName = "[sFixedAsset].[pFixedAssetTransferDocumentSearchGet]";
                }
                else if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.CorporateInvoice)
                {
                    // CorporateInvoice is the only type that also sends @rCorporateName, along
                    // with its own @rIsDraft.
                    procedureName = "[sOrderEntry].[pCorporateInvoiceDocumentSearchGet]";
                }

                // Base parameters, added in this order for every type: document number, parent
                // document number, document-for text, the two dates, the date-search flag, then
                // start index and page size. The text values are passed as they are.
                List<SqlParameter> lstParam = new List<SqlParameter>();
                lstParam.Add(clConnObj.GetSqlParam("@rDocumentNo", System.Data.SqlDbType.NVarChar, FinancialDocumentSearchData.DocumentNumber));
                lstParam.Add(clConnObj.GetSqlParam("@rParentDocumentNo", System.Data.SqlDbType.NVarChar, FinancialDocumentSearchData.DependentDocumentNo));
                lstParam.Add(clConnObj.GetSqlParam("@rDocumentTo", System.Data.SqlDbType.NVarChar, FinancialDocumentSearchData.DocumentFor));
                // An unset date (DateTime.MinValue) is sent as 1 Jan 1900. The value goes as
                // ISO 8601 text in an NVarChar, which the server reads the same way whatever its
                // date format setting.
                lstParam.Add(clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.NVarChar, (FinancialDocumentSearchData.FromDate == DateTime.MinValue ? DateTime.Parse("1/1/1900", CultureInfo.InvariantCulture): FinancialDocumentSearchData.FromDate).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)));
                // ToDate gets the same MinValue substitution and format. The format has no
                // fractional seconds, so any milliseconds in either date are dropped; a time of
                // 10:15:30.750 is sent as T10:15:30.
                lstParam.Add(clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.NVarChar, (FinancialDocumentSearchData.ToDate == DateTime.MinValue ? DateTime.Parse("1/1/1900", CultureInfo.InvariantCulture): FinancialDocumentSearchData.ToDate).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)));
                // bool.ToString gives "True" or "False", so this Bit parameter and every flag
                // added below receive that text rather than 1 or 0.
                lstParam.Add(clConnObj.GetSqlParam("@rSearchByDateBit", System.Data.SqlDbType.Bit, (FinancialDocumentSearchData.IsSearchedByDate).ToString())); 
                // StartIndex and PageSize are not range-checked here, so zero or negative values
                // go straight to the procedure.
                lstParam.Add(clConnObj.GetSqlParam("@rStartIndex", System.Data.SqlDbType.Int, FinancialDocumentSearchData.StartIndex.ToString()));
                lstParam.Add(clConnObj.GetSqlParam("@rPageSize", System.Data.SqlDbType.Int, FinancialDocumentSearchData.PageSize.ToString()));
                // Nine types get @rIsDraft here: DebitNoteService, ServiceInvoice,
                // FixedAssetDebitNote, FixedAsseCreditNote, FixedAssetInvoice, FixedAssetWriteOff,
                // ItemInvoice, CreditNoteItem and CreditNoteService. The same nine types each get
                // @rIsAllDraft in the blocks below.
                if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.DebitNoteService|| FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.ServiceInvoice|| FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.FixedAssetDebitNote|| FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.FixedAsseCreditNote|| FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.FixedAssetInvoice|| FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.FixedAssetWriteOff|| FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.ItemInvoice|| FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.CreditNoteItem|| FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.CreditNoteService)
                {
                    lstParam.Add(clConnObj.GetSqlParam("@rIsDraft", System.Data.SqlDbType.Bit, FinancialDocumentSearchData.IsDraft.ToString()));
                }
                // CorporateInvoice sends @rIsDraft through its own block rather than the list
                // above, followed by the corporate name as free text.
                if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.CorporateInvoice)
                {
                    lstParam.Add(clConnObj.GetSqlParam("@rIsDraft", SqlDbType.Bit, FinancialDocumentSearchData.IsDraft.ToString()));
                    lstParam.Add(clConnObj.GetSqlParam("@rCorporateName", SqlDbType.NVarChar, FinancialDocumentSearchData.CorporateName));
                }

                // Each of the following blocks tests a single type. The four fixed-asset blocks
                // add only @rIsAllDraft, and the five after them add @rIsAllDraft and then
                // @rIsDecline.
                if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.FixedAssetWriteOff)
                {
                    lstParam.Add(clConnObj.GetSqlParam("@rIsAllDraft", System.Data.SqlDbType.Bit, (FinancialDocumentSearchData.IsAllDraft).ToString()));
                }                 
                if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.FixedAssetDebitNote)
                {
                    lstParam.Add(clConnObj.GetSqlParam("@rIsAllDraft", System.Data.SqlDbType.Bit, (FinancialDocumentSearchData.IsAllDraft).ToString()));
                }  
                if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.FixedAsseCreditNote)
                {
                    lstParam.Add(clConnObj.GetSqlParam("@rIsAllDraft", System.Data.SqlDbType.Bit, (FinancialDocumentSearchData.IsAllDraft).ToString()));
                } 
                if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.FixedAssetInvoice)
                {
                    lstParam.Add(clConnObj.GetSqlParam("@rIsAllDraft", System.Data.SqlDbType.Bit, (FinancialDocumentSearchData.IsAllDraft).ToString()));
                } 
                // CreditNoteService, DebitNoteService, ServiceInvoice, ItemInvoice and
                // CreditNoteItem are the only types that send @rIsDecline, always added right
                // after @rIsAllDraft.
                if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.CreditNoteService)
                {
                    lstParam.Add(clConnObj.GetSqlParam("@rIsAllDraft", System.Data.SqlDbType.Bit, (FinancialDocumentSearchData.IsAllDraft).ToString()));
                    lstParam.Add(clConnObj.GetSqlParam("@rIsDecline", System.Data.SqlDbType.Bit, (FinancialDocumentSearchData.IsDecline).ToString()));
                }                
                if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.DebitNoteService)
                {
                    lstParam.Add(clConnObj.GetSqlParam("@rIsAllDraft", System.Data.SqlDbType.Bit, (FinancialDocumentSearchData.IsAllDraft).ToString()));
                    lstParam.Add(clConnObj.GetSqlParam("@rIsDecline", System.Data.SqlDbType.Bit, (FinancialDocumentSearchData.IsDecline).ToString()));
                } 
                if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.ServiceInvoice)
                {
                    lstParam.Add(clConnObj.GetSqlParam("@rIsAllDraft", System.Data.SqlDbType.Bit, (FinancialDocumentSearchData.IsAllDraft).ToString()));
                    lstParam.Add(clConnObj.GetSqlParam("@rIsDecline", System.Data.SqlDbType.Bit, (FinancialDocumentSearchData.IsDecline).ToString()));
                }                 
                if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.ItemInvoice)
                {
                    lstParam.Add(clConnObj.GetSqlParam("@rIsAllDraft", System.Data.SqlDbType.Bit, (FinancialDocumentSearchData.IsAllDraft).ToString()));
                    lstParam.Add(clConnObj.GetSqlParam("@rIsDecline", System.Data.SqlDbType.Bit, (FinancialDocumentSearchData.IsDecline).ToString()));
                } 
                if (FinancialDocumentSearchData.FinancialDocumentType == (int)DocumentType.CreditNoteItem)
                {
                    lstParam.Add(clConnObj.GetSqlParam("@rIsAllDraft", System.Data.SqlDbType.Bit, (FinancialDocumentSearchData.IsAllDraft).ToString()));
                    lstParam.Add(clConnObj.GetSqlParam("@rIsDecline", System.Data.SqlDbType.Bit, (FinancialDocumentSearchData.IsDecline).ToString()));
                }

                // Pairs the name DocumentNo with the DocumentNumber property, the same property
                // that feeds @rDocumentNo on input.
                Dictionary<string, string> customMappings = new Dictionary<string, string>
                {
                     { "DocumentNo", "DocumentNumber" }
                };
                clConnObj.customMapper<FinancialDocumentSearch>(customMappings);
                // The procedure name chosen by the chain above and the parameters gathered so far,
                // in the order they were added, are passed together as a stored-procedure call.
                var documentResultTables = await clConnObj.ExecuteSQLAsync<FinancialDocumentSearch>(procedureName, CommandType.StoredProcedure, lstParam.ToArray());
                DocumentSearchListObject = documentResultTables.ToList();
                
               
            }
            catch (Exception ex)
            {
                // Logs the exception with its message through Serilog's static Log and does not
                // rethrow it, so the caller cannot tell a failed search from one with no matches.
                Log.Error(ex, ex.Message);
            }
            // Holds the query rows on success; after any exception it is still the empty list
            // created at the start.
            return DocumentSearchListObject;
        }

        #endregion

    }
}
