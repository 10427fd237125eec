namespace LordeFen.Core.Common
{
    public static partial class Constants
    {
        // Checks of the examination import (procedure names from their callers).
        public static class StoredProcedures
        {
            public const string CheckDiseaseExist = "[sExamination].[pCheckDiseaseExist]";
            public const string CheckDoctorExist = "[sExamination].[pCheckDoctorExist]";
        }
    }
}
