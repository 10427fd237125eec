namespace LordeFen.Core.Business.WellnessBE.ProgramBE
{
    public static class EnumHelper
    {
        /// <summary>
        /// How an MHI entry was made; the ids the code shows elsewhere are 9 (AHC automation), 10 (round group), 15 (published diagnosis).
        /// </summary>
        public enum MHIScoreInsertType
        {
            Category = -1
        }

        /// <summary>
        /// Where the last MHI update came from.
        /// </summary>
        public enum ProgramMHIOprSource
        {
            MHI_Manual = -1,
            Category_Manual = -2,
            Survey_Manual = -3
        }
    }
}
