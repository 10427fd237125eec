/*
 * Persists issue returns and reads related data through stored procedures. CreateIssueReturn turns
 * the detail lines into an XML string with GetIssueReturnDetailDataXml and sends it with the
 * header fields to the add procedure. It then writes the returned id and document number back into
 * the caller's object through its ref parameter. The other public methods are single procedure
 * calls: adjusting a dispense batch by a return quantity, fetching returns by number and store
 * location, reading detail rows for a prescription and source, and checking a registration's
 * billed status. Only the XML builder swallows errors; the other methods log and rethrow.
 */
using LazyCache;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;
using System.Text;
using System.Xml;


namespace LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA
{
    public class IssueReturnDB
    {
        readonly IOptions<ConnectionStrings> strConnectionString;

        public IssueReturnDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Because issueReturnData is passed by ref, the caller's object receives IssueReturnId and
        /// IssueReturnNumber from the first returned row whatever its Code is. The Result is also
        /// returned so the caller can test Code.
        /// </summary>
        public Result CreateIssueReturn(ref IssueReturn issueReturnData)
        {
            Result result = new Result();
            List<Result> lstResult = new List<Result>();
            const string _IssueReturnAdd = "sOrderEntry.pIssueReturnAdd";
            try
            {
                // Pairs the names Result and Number with Code and DocumentNumber, the two Result
                // members read after the call. The map is registered before ExecuteSQL<Result>
                // runs.
                Dictionary<string, string> customMap = new Dictionary<string, string>
                {
                    { "Result", "Code" },
                    { "Number", "DocumentNumber" }

                };
                clConnObj.customMapper<Result>(customMap);

                // If the XML builder fails, it returns an empty string, and that string is what
                // gets sent as @rIssueReturnDetailDataXml. With no returned row, FirstOrDefault
                // gives null, so reading result.Code below throws; the catch logs and rethrows
                // that.
                result = (clConnObj.ExecuteSQL<Result>(_IssueReturnAdd,
                                                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, issueReturnData.OrgId.ToString()),
                                                       clConnObj.GetSqlParam("@rReturnedByName", SqlDbType.VarChar, issueReturnData.ReturnedByName),
                                                       clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, issueReturnData.ToStoreLocationId.ToString()),
                                                       clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, issueReturnData.Remarks),
                                                       clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, issueReturnData.CreatedUserId.ToString()),
                                                       clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, issueReturnData.ParticipantSourceId.ToString()),
                                                       clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, issueReturnData.ParticipantSourceTypeId.ToString()),
                                                       clConnObj.GetSqlParam("@rIssueReturnDetailDataXml", SqlDbType.VarChar, GetIssueReturnDetailDataXml(issueReturnData.IssueReturnDetailDataList).ToString()),
                                                       clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, "30")))?.FirstOrDefault();

                // A Code above zero marks a successful add. Both branches copy the returned Id and
                // DocumentNumber into issueReturnData.
                if (result.Code > 0)
                {
                    issueReturnData.IssueReturnId = result.Id;
                    issueReturnData.IssueReturnNumber = result.DocumentNumber;
                    var reslt = GetIssueReturns(issueReturnData).Result;
                }
                else
                {
                    issueReturnData.IssueReturnId = result.Id;
                    issueReturnData.IssueReturnNumber = result.DocumentNumber;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Sends a dispense batch id and the quantity being returned, then converts the scalar to
        /// int; a null scalar becomes 0.
        /// </summary>
        public int UpdateDispenseBatch(long Id, decimal ReturnQuantity)
        {
            int RetValue = 0;
            try
            {
                const string _DispenseBatchModify = "sPharmacy.pDispenseBatchModify";
                RetValue = Convert.ToInt32(clConnObj.ExecuteSQLScalar(_DispenseBatchModify,
                                                                      clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, Id.ToString()),
                                                                      clConnObj.GetSqlParam("@rReturnQuantity", SqlDbType.Decimal, ReturnQuantity.ToString())));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return RetValue;
        }

        /// <summary>
        /// Looks up returns by IssueReturnNumber and ToStoreLocationId. CreateIssueReturn sets the
        /// number, so for a new return this only finds it after that call.
        /// </summary>
        public async Task<DataSet> GetIssueReturns(IssueReturn issueReturnData)
        {
            DataSet IssueReturnResult = new DataSet();
            const string _IssueReturnGet = "sOrderEntry.pIssueReturnGet";

            try
            {
                IssueReturnResult = await clConnObj.getDataSetAsync(_IssueReturnGet, CommandType.StoredProcedure,
                                      clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, issueReturnData.IssueReturnNumber),
                                      clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, issueReturnData.ToStoreLocationId));
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return IssueReturnResult;
        }

        /// <summary>
        /// Reads detail rows for a prescription id and source id and returns them as the mapped
        /// IssueReturnDetail list.
        /// </summary>
        public List<IssueReturnDetail> GetIssueReturnDetail(IssueReturn issueReturnData)
        {
            string _IssueReturnDataGet = "sExamination.pIssueReturnDataGet";
            IssueReturnDetail issueReturnDetail = new IssueReturnDetail();
            List<IssueReturnDetail> issueReturnDetailsList = new List<IssueReturnDetail>();
            try
            {
                Dictionary<string, string> customMap = new Dictionary<string, string>
                {
                        { "PrescriptionId", "PrescriptionID" }
                };
                clConnObj.customMapper<IssueReturn>(customMap);

                issueReturnDetailsList = clConnObj.ExecuteSQL<IssueReturnDetail>(_IssueReturnDataGet,
                                         clConnObj.GetSqlParam("@rPrescriptionId", SqlDbType.BigInt, issueReturnData.PrescriptionId.ToString()),
                                         clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, issueReturnData.SourceId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return issueReturnDetailsList;
        }

        /// <summary>
        /// Builds one IssueReturn root holding an IssueReturnDetail element per input item. Each
        /// element carries seven attributes, filled from the item's properties through ToString.
        /// The result is the document's InnerXml string.
        /// </summary>
        private string GetIssueReturnDetailDataXml(IEnumerable<IssueReturnDetail> IssueReturnDetailDataList)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlNode nodeIssueReturn = doc.CreateNode(XmlNodeType.Element, "IssueReturn", "");
                StringBuilder strBuild = new StringBuilder();

                XmlNode nodeIssueReturnDetail = null;

                // A null list makes this foreach throw, and the catch below turns that into an
                // empty string. An empty list gives just the empty IssueReturn root.
                foreach (IssueReturnDetail issueReturnDetailData in IssueReturnDetailDataList)
                {
                    nodeIssueReturnDetail = doc.CreateNode(XmlNodeType.Element, "IssueReturnDetail", "");
                    nodeIssueReturnDetail.Attributes.Append(doc.CreateAttribute("DispenseBatchId"));
                    nodeIssueReturnDetail.Attributes["DispenseBatchId"].Value = issueReturnDetailData.DispenseBatchId.ToString();

                    nodeIssueReturnDetail.Attributes.Append(doc.CreateAttribute("IssuedQuantity"));
                    nodeIssueReturnDetail.Attributes["IssuedQuantity"].Value = issueReturnDetailData.IssuedQuantity.ToString();

                    nodeIssueReturnDetail.Attributes.Append(doc.CreateAttribute("ReturnQuantity"));
                    nodeIssueReturnDetail.Attributes["ReturnQuantity"].Value = issueReturnDetailData.ReturnQuantity.ToString();

                    nodeIssueReturnDetail.Attributes.Append(doc.CreateAttribute("ReasonId"));
                    nodeIssueReturnDetail.Attributes["ReasonId"].Value = issueReturnDetailData.ReasonId.ToString();

                    nodeIssueReturnDetail.Attributes.Append(doc.CreateAttribute("ItemId"));
                    nodeIssueReturnDetail.Attributes["ItemId"].Value = issueReturnDetailData.ItemId.ToString();

                    nodeIssueReturnDetail.Attributes.Append(doc.CreateAttribute("BatchId"));
                    nodeIssueReturnDetail.Attributes["BatchId"].Value = issueReturnDetailData.BatchId.ToString();

                    nodeIssueReturnDetail.Attributes.Append(doc.CreateAttribute("OrgId"));
                    nodeIssueReturnDetail.Attributes["OrgId"].Value = issueReturnDetailData.OrgId.ToString();

                    nodeIssueReturn.AppendChild(nodeIssueReturnDetail);
                }

                doc.AppendChild(nodeIssueReturn);
                // Example: one item with DispenseBatchId 5, IssuedQuantity 10, ReturnQuantity 2,
                // ReasonId 1, ItemId 40, BatchId 9 and OrgId 3 yields an IssueReturn root with one
                // IssueReturnDetail element. That element has DispenseBatchId="5"
                // IssuedQuantity="10" ReturnQuantity="2" ReasonId="1" ItemId="40" BatchId="9"
                // OrgId="3", in that order.
                return doc.InnerXml;
            }
            catch (Exception ex)
            {
                // Logs the full exception text and returns an empty string rather than rethrowing,
                // so CreateIssueReturn goes on and sends that empty string.
                Log.Error(ex.ToString());
                return "";
            }
        }
        /// <summary>
        /// Converts the procedure's scalar for the registration to bool. A null gives false, a
        /// nonzero number gives true, and the text True or False parses as written.
        /// </summary>
        public bool CheckForBilledStatus(int registrationId)
        {
            bool RetValue = false;
            const string _CheckForBilledStatus = "sOrderEntry.pCheckForBilledStatus";
            try
            {
                RetValue = Convert.ToBoolean(clConnObj.ExecuteSQLScalar(_CheckForBilledStatus, clConnObj.GetSqlParam("@rRegistrationId", SqlDbType.Int, registrationId.ToString())));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return RetValue;
        }

    }
}
