using System.Data;
using Microsoft.Data.SqlClient;

namespace LordeFen.Core.Common
{
    public static class Utils
    {
        /// <summary>
        /// "out" gives an output parameter, "inout" an input/output one, "return" the return value;
        /// anything else an input parameter.
        /// </summary>
        public static ParameterDirection ToSqlDirection(string direction)
        {
            switch ((direction ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "out": return ParameterDirection.Output;
                case "inout": return ParameterDirection.InputOutput;
                case "return": return ParameterDirection.ReturnValue;
                default: return ParameterDirection.Input;
            }
        }

        public static SqlParameter GetSqlParam(this clConn conn, string Name, SqlDbType Type, string Value, ParameterDirection Direction, int Size)
        {
            return new SqlParameter(Name, Type, Size) { Value = Value, Direction = Direction };
        }
    }
}
