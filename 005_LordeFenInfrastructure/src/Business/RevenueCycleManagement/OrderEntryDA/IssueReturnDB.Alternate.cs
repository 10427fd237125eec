/*
 * Records issue returns, whose lines refer to dispense batches and items, and looks them up again.
 * It also offers a batch quantity update, a detail lookup by prescription and a billed-status
 * check. CreateIssueReturn turns the detail lines into one XML string with
 * GetIssueReturnDetailDataXml and sends it with the header fields to the add procedure. It then
 * copies the returned id and document number into the caller's object and, on a positive code,
 * re-reads the saved return with GetIssueReturns. Every public method logs and rethrows
 * exceptions; only the private XML builder swallows them and returns an empty string.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;

namespace LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA
{
    public class IssueReturnDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        #region stored procedures
        /// <summary>
        /// Procedure names used by CreateIssueReturn, GetIssueReturns and CheckForBilledStatus; the
        /// other methods name their procedures inline.
        /// </summary>
        private const string _IssueReturnAdd = "sOrderEntry.pIssueReturnAdd";
        private const string _IssueReturnGet = "sOrderEntry.pIssueReturnGet";
        private const string _CheckForBilledStatus = "sOrderEntry.pCheckForBilledStatus";
        #endregion

        public IssueReturnDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Constructs a new clConn on every access.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Returns the first row mapped to Result. Through the ref parameter, the returned Id and
        /// DocumentNumber are written back into the caller's object on both branches below.
        /// </summary>
        public Result CreateIssueReturn(ref IssueReturn issueReturnData)
        {
            Result Result = new Result();
            List<Result> lstResult = new List<Result>();
            try
            {
                // Registers column-to-property names for Result: the column Result fills Code and
                // the column Number fills DocumentNumber.
                var ResultMapper = new Dictionary<string, string> { { "Result", "Code" }, { "Number", "DocumentNumber" } };
                clConnObj.customMapper<Result>(ResultMapper);

                // All detail lines travel as one XML string. If the builder fails, it returns an
                // empty string and the procedure still runs with that value.
                Result = clConnObj.ExecuteSQL<Result>(_IssueReturnAdd,
                               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, issueReturnData.OrgId.ToString()),
                               clConnObj.GetSqlParam("@rReturnedByName", SqlDbType.VarChar, issueReturnData.ReturnedByName),
                               clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, issueReturnData.ToStoreLocationId.ToString()),
                               clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, issueReturnData.Remarks),
                               clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, issueReturnData.CreatedUserId.ToString()),
                               clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, issueReturnData.ParticipantSourceId.ToString()),
                               clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, issueReturnData.ParticipantSourceTypeId.ToString()),
                               clConnObj.GetSqlParam("@rIssueReturnDetailDataXml", SqlDbType.VarChar, GetIssueReturnDetailDataXml(issueReturnData.IssueReturnDetailDataList).ToString()),
                               clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, "30")).FirstOrDefault();

                // A positive Code means the add succeeded, and only then is the saved return read
                // back. That read blocks on the async GetIssueReturns through .Result.
                if (Result.Code > 0)
                {
                    issueReturnData.IssueReturnId = Result.Id;
                    issueReturnData.IssueReturnNumber = Result.DocumentNumber;
                    var IssueReturns = GetIssueReturns(issueReturnData).Result;
                }
                else
                {
                    issueReturnData.IssueReturnId = Result.Id;
                    issueReturnData.IssueReturnNumber = Result.DocumentNumber;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return Result;
        }
        /// <summary>
        /// Sends one dispense batch id and its returned quantity to sPharmacy.pDispenseBatchModify
        /// and returns the scalar as an int. A null scalar converts to 0.
        /// </summary>
        public int UpdateDispenseBatch(long Id, decimal ReturnQuantity)
        {
            int iRetStatus = 0;
            try
            {
                string strSqlCommand = "sPharmacy." + "pDispenseBatchModify";

                iRetStatus = Convert.ToInt32(clConnObj.ExecuteSQLScalar(strSqlCommand,
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, Id.ToString()),
                        clConnObj.GetSqlParam("@rReturnQuantity", SqlDbType.Decimal, ReturnQuantity.ToString())));
                return iRetStatus;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Looks up a return by its number and store location. Inside CreateIssueReturn this runs
        /// right after a successful add, using the document number the add procedure returned.
        /// </summary>
        public async Task<DataSet> GetIssueReturns(IssueReturn issueReturnData)
        {
            DataSet ds = new DataSet();
            try
            {

                ds = await clConnObj.getDataSetAsync(_IssueReturnGet, System.Data.CommandType.StoredProcedure,
                               clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, issueReturnData.IssueReturnNumber),
                               clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, issueReturnData.ToStoreLocationId));


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ds;
        }
        /// <summary>
        /// Reads the detail lines for one prescription and source from
        /// sExamination.pIssueReturnDataGet and returns them as a list.
        /// </summary>
        public List<IssueReturnDetail> GetIssueReturnDetail(IssueReturn issueReturnData)
        {
            string strSqlCommand = "sExamination.pIssueReturnDataGet";
            IssueReturnDetail IssueReturnDetailData = new IssueReturnDetail();
            List<IssueReturnDetail> IssueReturnDetailDataList = new List<IssueReturnDetail>();
            try
            {
                var dispenseMap = new Dictionary<string, string> { { "PrescriptionId", "PrescriptionID" } };
                clConnObj.customMapper<IssueReturn>(dispenseMap);
                IssueReturnDetailDataList = clConnObj.ExecuteSQL<IssueReturnDetail>(strSqlCommand,
                   clConnObj.GetSqlParam("@rPrescriptionId", SqlDbType.BigInt, issueReturnData.PrescriptionId.ToString()),
                   clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, issueReturnData.SourceId.ToString())).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return IssueReturnDetailDataList;
        }
        /// <summary>
        /// Builds an IssueReturn root element with one IssueReturnDetail child per line. Each child
        /// carries seven attributes: dispense batch, issued and returned quantities, reason, item,
        /// batch and organisation. For example, two lines yield a root with two children. An empty
        /// list yields only the empty root element. Any exception, including a null list hitting
        /// the foreach, is logged and an empty string is returned.
        /// </summary>
        private string GetIssueReturnDetailDataXml(IEnumerable<IssueReturnDetail> IssueReturnDetailDataList)
        {

            try
            {
                XmlDocument xd = new XmlDocument();
                XmlNode mainNode = xd.CreateNode(XmlNodeType.Element, "IssueReturn", "");
                StringBuilder AllocatedItem = new StringBuilder();
                XmlNode childNode = null;

                foreach (IssueReturnDetail issueDetail in IssueReturnDetailDataList)
                {
                    childNode = xd.CreateNode(XmlNodeType.Element, "IssueReturnDetail", "");
                    // Each attribute is created, appended, and then filled by looking it up by
                    // name on the child node.
                    childNode.Attributes.Append(xd.CreateAttribute("DispenseBatchId"));
                    childNode.Attributes["DispenseBatchId"].Value = issueDetail.DispenseBatchId.ToString();

                    childNode.Attributes.Append(xd.CreateAttribute("IssuedQuantity"));
                    childNode.Attributes["IssuedQuantity"].Value = issueDetail.IssuedQuantity.ToString();

                    childNode.Attributes.Append(xd.CreateAttribute("ReturnQuantity"));
                    childNode.Attributes["ReturnQuantity"].Value = issueDetail.ReturnQuantity.ToString();

                    childNode.Attributes.Append(xd.CreateAttribute("ReasonId"));
                    childNode.Attributes["ReasonId"].Value = issueDetail.ReasonId.ToString();

                    childNode.Attributes.Append(xd.CreateAttribute("ItemId"));
                    childNode.Attributes["ItemId"].Value = issueDetail.ItemId.ToString();

                    childNode.Attributes.Append(xd.CreateAttribute("BatchId"));
                    childNode.Attributes["BatchId"].Value = issueDetail.BatchId.ToString();

                    childNode.Attributes.Append(xd.CreateAttribute("OrgId"));
                    childNode.Attributes["OrgId"].Value = issueDetail.OrgId.ToString();

                    mainNode.AppendChild(childNode);
                }

                // The root is attached only after all children are added. InnerXml then returns
                // the whole tree as one string with no XML declaration, because none is created.
                xd.AppendChild(mainNode);

                return xd.InnerXml;
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
            }

            return "";
        }

        /// <summary>
        /// Returns the scalar of the billed-status procedure converted to bool. A null scalar gives
        /// false, and a numeric scalar is true when it is nonzero.
        /// </summary>
        public bool CheckForBilledStatus(int registrationId)
        {
            var iRetStatus = false;
            try
            {
                iRetStatus = Convert.ToBoolean(clConnObj.ExecuteSQLScalar(_CheckForBilledStatus,
                   clConnObj.GetSqlParam("@rRegistrationId", SqlDbType.Int, registrationId.ToString())));
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                throw;
            }
            return iRetStatus;
        }
    }
}
