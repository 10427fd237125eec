/*
 * Holds one check or calibration entry for an asset, identified by AssetId. Status ids are Int16
 * values with matching display strings, and FromDate and ToDate are optional range values.
 */
using System;

namespace LordeFen.Core.Business.FinancialManagementBE
{
    public class AssetCheck
    {
        public int Id { get; set; }
        public int AssetId { get; set; }
        public string Number { get; set; }
        /// <summary>
        /// Both dates are nullable, so either one can be left empty independently of the other.
        /// </summary>
        public DateTime? CheckedDate { get; set; }
        public DateTime? CalibrationDate { get; set; }
        public Int16 CheckStatusId { get; set; }
        public Int16 CalibrationStatusId { get; set; }
        public Int64 CreatedUserId { get; set; }

        public Int32 FrequencyId { get; set; }
        public string FrequencyTitle { get; set; }
        public Int16 OrgId { get; set; }
        public string Remark { get; set; }
        public Int32 StoreLocationId { get; set; }

        public string AssetName { get; set; }
        public string AssetTag { get; set; }
        /// <summary>
        /// Nullable, so an unset value stays null rather than becoming DateTime.MinValue.
        /// </summary>
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public string Location { get; set; }
        public string SubLocation { get; set; }
        public string CheckedBy { get; set; }
        public string CalibrationDoneBy { get; set; }
        public string CheckStatus { get; set; }
        public string CalibrationStatus { get; set; }
    }
}
