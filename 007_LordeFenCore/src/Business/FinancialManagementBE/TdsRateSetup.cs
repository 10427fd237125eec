/*
 * Describes a TdsRateSetup: a Rate effective from a given date for an assessee. It links to an
 * expense master, which links to an account, and to an assessee master, which links to assessee
 * and deductee type masters. Each link is a nested object that stays null until assigned.
 */
using System;

namespace LordeFen.Core.Business.FinancialManagementBE
{
    public class TdsRateSetup
    {
        public Int32 Id { get; set; }
        /// <summary>
        /// AssesseeId is not synced with AssesseeMasterData.Id; each must be set on its own.
        /// </summary>
        public Int32 AssesseeId { get; set; }
        public DateTime EffectiveFromDateTime { get; set; }
        /// <summary>
        /// Decimal, so the rate keeps exact decimal digits.
        /// </summary>
        public Decimal Rate { get; set; }
        /// <summary>
        /// IsHistory and IsHistroyBool are two separate Boolean properties, and nothing here keeps
        /// them equal.
        /// </summary>
        public Boolean IsHistory { get; set; }
        public Boolean IsObsolete { get; set; }
        public Boolean IsWildCardSearch { get; set; }
        public Boolean IsHistroyBool { get; set; }
        /// <summary>
        /// CreatedUserId is Int32? here while UpdatedUserId is Int64?. The audit dates here are
        /// nullable, unlike CreatedDateTime in the master classes below.
        /// </summary>
        public Int32? CreatedUserId { get; set; }
        public DateTime? CreatedDateTime { get; set; }
        public Int64? UpdatedUserId { get; set; }
        public DateTime? UpdatedDateTime { get; set; }
        public TdsExpenseMaster ExpenseMasterData { get; set; }
        public AssesseeMaster AssesseeMasterData { get; set; }
    }

    public class TdsExpenseMaster
    {
        public Int32 Id { get; set; }
        public String Code { get; set; }
        public String Title { get; set; }
        public Boolean IsObsolete { get; set; }
        public Int64 CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public Int64? UpdatedUserId { get; set; }
        public DateTime? UpdatedDateTime { get; set; }
        public AccountMaster AccountMasterData { get; set; }
    }

    public class AccountMaster
    {
        public Int32 Id { get; set; }
        public String Code { get; set; }
        public String Title { get; set; }
    }

    public class AssesseeMaster
    {
        public Int32 Id { get; set; }
        public String Code { get; set; }
        public String Title { get; set; }
        public Boolean IsObsolete { get; set; }
        public Int64 CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public Int64? UpdatedUserId { get; set; }
        public DateTime? UpdatedDateTime { get; set; }
        public AssesseeTypeMaster AssesseeTypeMasterData { get; set; }
        public DeducteeTypeMaster DeducteeTypeMasterData { get; set; }
    }

    public class AssesseeTypeMaster
    {
        public Int32 Id { get; set; }
        public String Code { get; set; }
        public String Title { get; set; }
        /// <summary>
        /// TitleResourceKeyId is a plain Int32 key held alongside the Title string.
        /// </summary>
        public Int32 TitleResourceKeyId { get; set; }
        public Boolean IsObsolete { get; set; }
    }

    public class DeducteeTypeMaster
    {
        public Int32 Id { get; set; }
        public String Code { get; set; }
        public String Title { get; set; }
        public Int32 TitleResourceKeyId { get; set; }
        public Boolean IsObsolete { get; set; }
    }
}
