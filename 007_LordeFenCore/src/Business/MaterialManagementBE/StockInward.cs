/*
 * Describes a stock inward header, its item lines and each line's batches, and lets a line write
 * its batch list into XML. StockInward owns a StockInwardDetail list, and each StockInwardDetail
 * owns a StockInwardBatch list; both the detail and the batch types implement IXMLDoc. When the
 * StringBuilder overload of GetXML is called on a detail with the name StockInwardBatchDataList,
 * the detail hands its batches and the same builder to IGetXML.CreateNodes. Quantities, prices and
 * values are stored as given, and no member derives one from another.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Core.Business.MaterialManagementBE
{
    /// <summary>
    /// Represents StockInward Class.
    /// This class is used to declare 'StockInward' data members. 
    /// This class can be used in the Presentation, Business and Data Access Layer.
    /// </summary>

    public class StockInward
    {
        public long Id { get; set; }
        public string InwardNo { get; set; }
        public String InwardValue { get; set; }
        public string Number { get; set; }
        public long StockInwardRequestId { get; set; }
        public string InwardByName { get; set; }
        public int ToStoreLocationId { get; set; }
        public string ToStoreLocationCode { get; set; }
        public string Remark { get; set; }
        public long UserId { get; set; }
        public string RequestNumber { get; set; }
        public string RequestedBy { get; set; }
        public DateTime InwardDate { get; set; }
        public int OrgId { get; set; }
        public DateTime RequestedDate { get; set; }        
        /// <summary>
        /// This single detail is separate from StockInwardDetailDataList, and nothing here keeps
        /// the two in step.
        /// </summary>
        public StockInwardDetail StockInwardDetailData { get; set; }
        public List<StockInwardDetail> StockInwardDetailDataList { get; set; }
        public String POReference { get; set; }
        public String InvoiceReference { get; set; }
        public int venderId { get; set; }
        public int VendorId { get; set; }
        public String VendorCode { get; set; }
        public String venderName { get; set; }
        public String ItemName { get; set; }
        public String ItemCode { get; set; }
        public int StatusId { get; set; }
    }

    public class StockInwardDetail : IXMLDoc
    {
        public void GetXML(String propertyName, IGetXML iGetXMLData, System.Xml.XmlNode parentNode, ref System.Xml.XmlDocument xmlDoc)
        {
        }

        /// <summary>
        /// Reacts to only one property name, compared exactly and case-sensitively; for any other
        /// name the builder is left unchanged. A null batch list also leaves the builder unchanged.
        /// </summary>
        public void GetXML(String propertyName, IGetXML iGetXMLData, ref StringBuilder xmlDoc)
        {
            if (propertyName == "StockInwardBatchDataList" && StockInwardBatchDataList != null)
            {
                // The builder is passed by ref, so CreateNodes works on the caller's own builder
                // variable.
                iGetXMLData.CreateNodes<StockInwardBatch>(StockInwardBatchDataList, ref xmlDoc);
            }
        }
        public long Id { get; set; }
        public long StockInwardId { get; set; }
        public int StockInwardRequestDetailId { get; set; }
        public int StockItemId { get; set; }
        public int StockBatchId { get; set; }
        public decimal InwardQuantity { get; set; }
        public decimal AvailableQuantity { get; set; }
        public string Remark { get; set; }
        public String StockItemCode { get; set; }
        public long StockInwardBatchId { get; set; }
        public String StockItemName { get; set; }
        public String UOM { get; set; }
        public Decimal RequestedQuantity { get; set; }
        public decimal Quantity { get; set; }
        public decimal WeightedAverageCost { get; set; }
        public bool IsFreezed { get; set; }
        public bool IsBatchWiseTracking { get; set; }
        public String BatchName { get; set; }
        public bool IsCSSD { get; set; }
        public bool IsLinen { get; set; }
        public decimal InwardValue { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal TotalInwardValue { get; set; }
        public bool Selected { get; set; }
        public int OrgId { get; set; }
        public long CreatedUserId { get; set; }
        /// <summary>
        /// ExpiryDate and ManufacturingDate are not nullable, so unset values read as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime ExpiryDate { get; set; }
        public DateTime ManufacturingDate { get; set; }
        public String POReference { get; set; }
        public String InvoiceReference { get; set; }
        /// <summary>
        /// GetXML reads this list, and leaving it null means that no batch output is written for
        /// this line.
        /// </summary>
        public List<StockInwardBatch> StockInwardBatchDataList { get; set; }
        public String BatchNo { get; set; }        
        public int venderId { get; set; }
        public int VendorId { get; set; }
        public String VendorCode { get; set; }
        public String venderName { get; set; }
        public String Number { get; set; }
    }

    /// <summary>
    /// Carries one batch row and is the element type that StockInwardDetail passes to CreateNodes.
    /// </summary>
    public class StockInwardBatch : IXMLDoc
    {
        public void GetXML(String propertyName, IGetXML iGetXMLData, System.Xml.XmlNode parentNode, ref System.Xml.XmlDocument xmlDoc)
        {
        }

        public void GetXML(String propertyName, IGetXML iGetXMLData, ref StringBuilder xmlDoc)
        {
        }
        public int Id { get; set; }
        public int StockInwardDetailId { get; set; }
        public int StockBatchId { get; set; } // for IssueOutward stockBatchID
        public int FromStockBatchId { get; set; } // for StockTransfer
        public int ToStockBatchId { get; set; } // for StockTransfer
        public decimal Quantity { get; set; }
        public long StockInwardBatchId { get; set; }
        public String Number { get; set; }
        public DateTime ExpiryDate { get; set; }
        public decimal AvailableQuantity { get; set; }
        public int StockItemId { get; set; }
        public decimal Price { get; set; }
    }
}
