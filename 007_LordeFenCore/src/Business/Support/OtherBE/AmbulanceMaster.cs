/*
 * Carries ambulance data as one flat object covering several kinds of record: the vehicle itself
 * (code, type, registration), trip log entries with times, places, odometer readings, fuel, driver
 * and checker, stock items, and monthly check sheets with one slot per day. No member is computed
 * or validated here, so each field keeps whatever value is set, and unset value-type fields stay
 * at their defaults such as 0, false or DateTime.MinValue.
 */
using System;

namespace  LordeFen.Core.Business.Support.OtherBE
{
	public class AmbulanceMaster
	{
		public long Id { get; set; }
		public string? AmbulanceCode { get; set; }
		public string? TypeOfVehicle { get; set; }
		public string? RegistrationNo { get; set; }
		public string? Remark { get; set; }
		public long CreatedUserId { get; set; }
		public long UpdatedUserId { get; set; }
		public int LocationId { get; set; }
		public int AvailableQuantity { get; set; }
		public int OrgId { get; set; }
		/// <summary>
		/// Declared as int rather than bool, so any integer can be stored; this class gives no
		/// meaning to particular values.
		/// </summary>
		public int IsWildCardSearch { get; set; }
		public int AmbulanceId { get; set; }
		public DateTime LogDate { get; set; }
		/// <summary>
		/// InTime and OutTime are plain strings, not DateTime, so their format is not checked or
		/// parsed here; only LogDate carries a typed date.
		/// </summary>
		public string? InTime { get; set; }
		public string? OutTime { get; set; }
		public string? FromLocation { get; set; }
		public string? ToLocation { get; set; }
		/// <summary>
		/// The odometer readings are ints with no ordering enforced, so ClosingKm may be set below
		/// StartingKm; any distance is left to code outside this class.
		/// </summary>
		public int StartingKm { get; set; }
		public int ClosingKm { get; set; }
		public string? DetailOfWork { get; set; }
		public decimal ConsumptionFuel { get; set; }
		public long DriverEmployeeId { get; set; }
		public string? DriverEmployeeCode { get; set; }
		public string? DriverEmployeeName { get; set; }
		public string? PatientName { get; set; }
		public long CheckedByEmployeeId { get; set; }
		public string? CheckedByEmployeeCode { get; set; }
		public string? CheckedByEmployeeName { get; set; }
		/// <summary>
		/// FromDate and ToDate form a date range kept apart from LogDate; nothing here checks that
		/// FromDate is not after ToDate.
		/// </summary>
		public DateTime FromDate { get; set; }
		public DateTime ToDate { get; set; }
		public int StockItemId { get; set; }
		public string? StockItemCode { get; set; }
		public string? StockItemName { get; set; }

		public bool IsObsolete { get; set; }
		public bool IsDeleted { get; set; }
		public bool IsColoumn { get; set; }
		public string? Coloumn { get; set; }
		/// <summary>
		/// Declared nullable yet initialised with null!, so it starts as null like the other
		/// optional strings.
		/// </summary>
		public string? AssetName { get; set; } = null!;
		public string? Units { get; set; }
		/// <summary>
		/// CheckYear and CheckMonth are plain ints with no range checks, so a month outside 1 to 12
		/// is not rejected here.
		/// </summary>
		public int CheckYear { get; set; }
		public int CheckMonth { get; set; }
		public int AmbulanceAssetCheckId { get; set; }
		public int AmbulanceMedicineCheckId { get; set; }
		public int DeleteAmbulanceMedicineCheckId { get; set; }
		public int CheckId { get; set; }
		public int AssetId { get; set; }
		public int MedicineId { get; set; }
		/// <summary>
		/// Day1 through Day31 are nullable, so each day can be unset (null) as well as true or
		/// false, and null is a distinct state from false.
		/// </summary>
		public bool? Day1 { get; set; }
		public bool? Day2 { get; set; }
		public bool? Day3 { get; set; }
		public bool? Day4 { get; set; }
		public bool? Day5 { get; set; }
		public bool? Day6 { get; set; }
		public bool? Day7 { get; set; }
		public bool? Day8 { get; set; }
		public bool? Day9 { get; set; }
		public bool? Day10 { get; set; }
		public bool? Day11 { get; set; }
		public bool? Day12 { get; set; }
		public bool? Day13 { get; set; }
		public bool? Day14 { get; set; }
		public bool? Day15 { get; set; }
		public bool? Day16 { get; set; }
		public bool? Day17 { get; set; }
		public bool? Day18 { get; set; }
		public bool? Day19 { get; set; }
		public bool? Day20 { get; set; }
		public bool? Day21 { get; set; }
		public bool? Day22 { get; set; }
		public bool? Day23 { get; set; }
		public bool? Day24 { get; set; }
		public bool? Day25 { get; set; }
		public bool? Day26 { get; set; }
		public bool? Day27 { get; set; }
		public bool? Day28 { get; set; }
		public bool? Day29 { get; set; }
		public bool? Day30 { get; set; }
		public bool? Day31 { get; set; }
		/// <summary>
		/// Remark1 through Remark31 match Day1 through Day31 by number, giving one optional note
		/// per day slot.
		/// </summary>
		public string? Remark1 { get; set; }
		public string? Remark2 { get; set; }
		public string? Remark3 { get; set; }
		public string? Remark4 { get; set; }
		public string? Remark5 { get; set; }
		public string? Remark6 { get; set; }
		public string? Remark7 { get; set; }
		public string? Remark8 { get; set; }
		public string? Remark9 { get; set; }
		public string? Remark10 { get; set; }
		public string? Remark11 { get; set; }
		public string? Remark12 { get; set; }
		public string? Remark13 { get; set; }
		public string? Remark14 { get; set; }
		public string? Remark15 { get; set; }
		public string? Remark16 { get; set; }
		public string? Remark17 { get; set; }
		public string? Remark18 { get; set; }
		public string? Remark19 { get; set; }
		public string? Remark20 { get; set; }
		public string? Remark21 { get; set; }
		public string? Remark22 { get; set; }
		public string? Remark23 { get; set; }
		public string? Remark24 { get; set; }
		public string? Remark25 { get; set; }
		public string? Remark26 { get; set; }
		public string? Remark27 { get; set; }
		public string? Remark28 { get; set; }
		public string? Remark29 { get; set; }
		public string? Remark30 { get; set; }
		public string? Remark31 { get; set; }
		public int VehicleId { get; set; }
		public string? VehicleName { get; set; }
		public int StoreLocationId { get; set; }
		public string? VehicleParameter { get; set; }
        public int AmbulanceVehicleCheckId { get; set; }
        public int PatientSourceTypeId { get; set; }
        public long PatientSourceId { get; set; }
        public int AmbulanceCategoryId { get; set; }
        public string AmbulanceCategoryTitle { get; set; }
        public int TripTypeId { get; set; }
    }
}
