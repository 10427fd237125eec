/*
 * Records one biomedical waste collection from an agency: a challan number, weights in kilograms
 * per bag colour and for liquid waste, an amount, and bag barcodes, with a FromDate and ToDate
 * range kept apart from the CollectionDate.
 */
using System;

namespace  LordeFen.Core.Business.Support.OtherBE
{
	public class BioMedicalWaste
	{
		public int Id { get; set; }
		public int AgencyId { get; set; }
		public string? ChallanNumber { get; set; }
		/// <summary>
		/// Weights are decimal, so fractional kilograms keep exact base-ten digits, e.g. 2.35 stays
		/// 2.35.
		/// </summary>
		public decimal YellowBagKg { get; set; }
		public decimal RedBagKg { get; set; }
		public decimal PPCKg { get; set; }
		public decimal Amount { get; set; }
		public string? Remark { get; set; }
		public long CreatedUserId { get; set; }
		public int StoreLocationId { get; set; }
		public int OrgId { get; set; }
		public DateTime CollectionDate { get; set; }
		public DateTime FromDate { get; set; }
		public DateTime ToDate { get; set; }
		public string? Vendor { get; set; }
		public decimal BlackBagkg { get; set; }
		public decimal BlueBagkg { get; set; }
		public decimal Liquidwastkg { get; set; }
		public string? YellowBarcodeNumber { get; set; }
		public string? RedBarcodeNumber { get; set; }
		public string? BlueBarcodeNumber { get; set; }
		public string? WhiteBarcodeNumber { get; set; }
	}
}
