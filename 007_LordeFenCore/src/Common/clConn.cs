/*
 * Wraps SQL Server access for the rest of the program: each data method opens its own connection
 * from the injected DefaultConnection string, runs one stored procedure or query text, and
 * disposes the connection before returning, except getIDataReaderAsync, whose reader keeps its
 * connection open. Callers build SqlParameter objects with the GetSqlParam helpers. The
 * Dapper-based methods copy only each parameter's name and value into DynamicParameters, while the
 * DataSet methods re-create parameters with AddWithValue and the ExecuteNonQuery methods add the
 * objects themselves. Results come back as typed lists, scalar text, row counts, DataSets, dynamic
 * objects, or JSON and HTML text built from DataTables. The long-running variants change Dapper's
 * process-wide default command timeout, which every Dapper call in the process reads.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using System.Reflection;
using System.Dynamic;

namespace LordeFen.Core.Common
{
    public class clConn
    {
        /// <summary>
        /// Read through .Value on every call, so each method builds its connection from
        /// DefaultConnection when it runs; the class holds no open connection between calls.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public clConn(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        public SqlParameter GetSqlParam(string Name, SqlDbType Type, int Size, string Value)
        {
            if (Size == -1)
                return new SqlParameter(Name, Type) { Value = Value };
            else
                return new SqlParameter(Name, Type, Size) { Value = Value };
        }

        /// <summary>
        /// No size is given, so SqlClient infers the length from the value.
        /// </summary>
        public SqlParameter GetSqlParam(string Name, SqlDbType Type, string Value)
        {
            return new SqlParameter(Name, Type) { Value = Value };
        }

        /// <summary>
        /// Sends a DataTable as a table-valued parameter; TypeName must name a user-defined table
        /// type on the server whose columns line up with the DataTable's columns by position.
        /// TypeName travels only with the SqlParameter object, so the methods that add the object
        /// itself keep it, while those copying just name and value do not.
        /// </summary>
        public SqlParameter GetSqlParamDt(string Name, DataTable Value, string TypeName)
        {
            return new SqlParameter(Name, SqlDbType.Structured) { TypeName = TypeName, Value = Value };
        }
        public SqlParameter GetSqlParam(string Name, SqlDbType Type, int Value)
        {
            return new SqlParameter(Name, Type) { Value = Value };
        }
        public SqlParameter GetSqlParam(string Name, SqlDbType Type, long Value)
        {
            return new SqlParameter(Name, Type) { Value = Value };
        }
        /// <summary>
        /// Only this overload turns a null value into DBNull.Value, so the parameter reaches the
        /// server as SQL NULL.
        /// </summary>
        public SqlParameter GetSqlParam(string Name, SqlDbType Type, object Value)
        {
            return new SqlParameter(Name, Type) { Value = Value ?? DBNull.Value };
        }

        /// <summary>
        /// Dapper maps each row to T by column name. Because sqlParamList is a params array, a call
        /// with no parameters passes an empty array, which still takes the stored-procedure branch.
        /// The other branch runs only when null is passed explicitly, and it sets no command type,
        /// so the name is sent as plain text.
        /// </summary>
        public List<T> ExecuteSQL<T>(string ProcedureName, params SqlParameter[] sqlParamList)
        {
            try
            {
                using (IDbConnection Con = new SqlConnection(strConnectionString.Value.DefaultConnection))
                {
                    // A newly created connection is always Closed, so this check always leads to
                    // Open.
                    if (Con.State == ConnectionState.Closed)
                        Con.Open();

                    // Only name and value are copied: the SqlDbType, size and direction set on
                    // each SqlParameter are not passed on, and Dapper infers the type from the
                    // .NET value.
                    var Parameters = new DynamicParameters();
                    if (sqlParamList != null)
                    {
                        foreach (SqlParameter sqlParms in sqlParamList)
                            Parameters.Add(sqlParms.ParameterName, sqlParms.Value);

                        return Con.Query<T>(ProcedureName, Parameters, null, true, null, CommandType.StoredProcedure).ToList();
                    }
                    else
                        return Con.Query<T>(ProcedureName, null, null, true, null, null).ToList();
                }
            }

            catch (Exception ex)
            {
                // Writes the exception to the console, then rethrows it with its original stack
                // trace, so callers still receive the failure.
                Console.WriteLine(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the first column of the first row as text. Convert.ToString turns both "no rows"
        /// (null) and a SQL NULL (DBNull) into an empty string, so callers cannot tell these apart
        /// from a stored empty string.
        /// </summary>
        public string ExecuteSQLScalar(string ProcedureName, params SqlParameter[] sqlParamList)
        {
            try
            {
                string strRetVal = null;
                using (IDbConnection Con = new SqlConnection(strConnectionString.Value.DefaultConnection))
                {
                    if (Con.State == ConnectionState.Closed)
                        Con.Open();

                    var Parameters = new DynamicParameters();
                    if (sqlParamList != null)
                        foreach (SqlParameter sqlParms in sqlParamList)
                            Parameters.Add(sqlParms.ParameterName, sqlParms.Value);

                    if (sqlParamList != null)
                    {
                        strRetVal = Convert.ToString(Con.ExecuteScalar(ProcedureName, Parameters, null, null, CommandType.StoredProcedure));
                    }
                    else
                        strRetVal = Convert.ToString(Con.ExecuteScalar(ProcedureName, null, null, null, null));

                    return strRetVal;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }

        public string pQueryScalarSQL(string ProcedureName, params SqlParameter[] sqlParamList)
        {
            try
            {
                string strRetVal = null;
                using (IDbConnection Con = new SqlConnection(strConnectionString.Value.DefaultConnection))
                {
                    if (Con.State == ConnectionState.Closed)
                        Con.Open();

                    var Parameters = new DynamicParameters();
                    if (sqlParamList != null)
                        foreach (SqlParameter sqlParms in sqlParamList)
                            Parameters.Add(sqlParms.ParameterName, sqlParms.Value);

                    if (sqlParamList != null)
                    {
                        strRetVal = Convert.ToString(Con.ExecuteScalar(ProcedureName, Parameters, null, null, CommandType.Text));
                    }
                    else
                        strRetVal = Convert.ToString(Con.ExecuteScalar(ProcedureName, null, null, null, CommandType.Text));

                    return strRetVal;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }

        /// <summary>
        /// Serializes the first row to JSON. For example, a row Id=5, Title='A' gives
        /// {"Id":5,"Title":"A"}, and no rows gives the text null. The declared return type is
        /// object, but the value is the JSON string.
        /// </summary>
        public object ExecuteSQLQuery(string sqlQuery)
        {
            try
            {
                using (IDbConnection Con = new SqlConnection(strConnectionString.Value.DefaultConnection))
                {
                    if (Con.State == ConnectionState.Closed)
                        Con.Open();
                    return JsonConvert.SerializeObject(Con.Query<object>(sqlQuery).FirstOrDefault());

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }

        /// <summary>
        /// Runs parameterless query text and returns the first cell as text; this is empty for no
        /// rows or a NULL cell.
        /// </summary>
        public string ExecuteSQLScalarQuery(string sqlQuery)
        {
            try
            {
                using (IDbConnection Con = new SqlConnection(strConnectionString.Value.DefaultConnection))
                {
                    if (Con.State == ConnectionState.Closed)
                        Con.Open();

                    return Convert.ToString(Con.ExecuteScalar(sqlQuery));

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns Dapper's affected-row count. When the procedure sets NOCOUNT ON, SQL Server
        /// reports no count and the result is -1.
        /// </summary>
        public int ExecuteDMLSQLQuery(string ProcedureName, params SqlParameter[] sqlParamList)
        {
            try
            {

                using (IDbConnection Con = new SqlConnection(strConnectionString.Value.DefaultConnection))
                {
                    if (Con.State == ConnectionState.Closed)
                        Con.Open();

                    var Parameters = new DynamicParameters();
                    if (sqlParamList != null)
                        foreach (SqlParameter sqlParms in sqlParamList)
                            Parameters.Add(sqlParms.ParameterName, sqlParms.Value);

                    return Con.Execute(ProcedureName, Parameters, null, null, CommandType.StoredProcedure);

                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }

        /// <summary>
        /// Text counterpart of ExecuteDMLSQLQuery: the first argument is a statement, such as an
        /// UPDATE using @-parameters, and the row count comes back the same way.
        /// </summary>
        public int pExecuteDMLSQLQuery(string ProcedureName, params SqlParameter[] sqlParamList)
        {
            try
            {

                using (IDbConnection Con = new SqlConnection(strConnectionString.Value.DefaultConnection))
                {
                    if (Con.State == ConnectionState.Closed)
                        Con.Open();

                    var Parameters = new DynamicParameters();
                    if (sqlParamList != null)
                        foreach (SqlParameter sqlParms in sqlParamList)
                            Parameters.Add(sqlParms.ParameterName, sqlParms.Value);

                    return Con.Execute(ProcedureName, Parameters, null, null, CommandType.Text);

                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }

        /// <summary>
        /// Registers a column-to-property map used by all later Dapper mappings of T in the
        /// process. A column listed in the dictionary maps to the property named by its value, and
        /// any other column maps to the property with its own name. For example, {"cust_name":
        /// "Name"} sends column cust_name to Name. Type.GetProperty matches case-sensitively, so a
        /// column whose case differs from the property finds none and that column is left unmapped.
        /// </summary>
        public void customMapper<T>(IDictionary<string, string> _mapColumnsList)
        {
            Func<Type, string, PropertyInfo> mapper = (type, columnName) =>
            {

                return _mapColumnsList.ContainsKey(columnName) ? type.GetProperty(_mapColumnsList[columnName]) : type.GetProperty(columnName);

            };

            var res = new CustomPropertyTypeMap(typeof(T), (type, columnName) => mapper(type, columnName));
            // SetTypeMap is keyed by type, so this replaces any map registered earlier for T.
            SqlMapper.SetTypeMap(typeof(T), res);
        }

        /// <summary>
        /// Fills one DataTable per result set the stored procedure returns. AddWithValue re-creates
        /// each parameter from its name and value, so the SqlDbType and size chosen with
        /// GetSqlParam are replaced by ones inferred from the .NET value; for example, a string
        /// becomes NVarChar. A null or empty list adds no parameters.
        /// </summary>
        public DataSet getDataSet(string ProcedureName, params SqlParameter[] sqlParamList)
        {
            DataSet dataSet = new DataSet();
            using (SqlConnection conn = new SqlConnection(strConnectionString.Value.DefaultConnection))
            {
                if (conn.State == ConnectionState.Closed)
                    conn.Open();

                using (SqlCommand cmd = new SqlCommand(ProcedureName, conn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    if (sqlParamList != null && sqlParamList.Length > 0)
                    {
                        foreach (SqlParameter sqlParms in sqlParamList)
                            cmd.Parameters.AddWithValue(sqlParms.ParameterName, sqlParms.Value);
                    }

                    using (SqlDataAdapter sqlAdpt = new SqlDataAdapter(cmd))
                    { sqlAdpt.Fill(dataSet); }
                }
            }
            return dataSet;
        }
        /// <summary>
        /// Text twin of getDataSet; the "p"-prefixed methods in this class (pQueryScalarSQL,
        /// pExecuteDMLSQLQuery, pgetDataSet) take query text instead of a procedure name.
        /// </summary>
        public DataSet pgetDataSet(string ProcedureName, params SqlParameter[] sqlParamList)
        {
            DataSet dataSet = new DataSet();
            using (SqlConnection conn = new SqlConnection(strConnectionString.Value.DefaultConnection))
            {
                if (conn.State == ConnectionState.Closed)
                    conn.Open();

                using (SqlCommand cmd = new SqlCommand(ProcedureName, conn))
                {
                    cmd.CommandType = CommandType.Text;
                    if (sqlParamList != null && sqlParamList.Length > 0)
                    {
                        foreach (SqlParameter sqlParms in sqlParamList)
                            cmd.Parameters.AddWithValue(sqlParms.ParameterName, sqlParms.Value);
                    }

                    using (SqlDataAdapter sqlAdpt = new SqlDataAdapter(cmd))
                    {
                        sqlAdpt.Fill(dataSet);
                    }
                }
            }
            return dataSet;
        }

        /// <summary>
        /// Column names and cell values are HTML-encoded into the markup, so text such as "&lt;b&gt;"
        /// shows as literal characters. DBNull cells become empty cells.
        /// </summary>
        public string ConvertDataTableToHTML(DataTable dt)
        {
            // Builds the markup by string concatenation: one pass over the columns for the header
            // row, then a nested pass for each data row. For example, columns Id and Name with one
            // row 1, "A&B" give <th>Id</th><th>Name</th> and <td>1</td><td>A&amp;B</td>. A table
            // with no rows yields only the header row.
            string html = "<div style='margin: 10px 10px 10px 10px;'> <table border='1' class='table table-striped table-bordered'>";
            //add header row
            html += "<tr>";
            for (int i = 0; i < dt.Columns.Count; i++)
                html += "<th>" + System.Net.WebUtility.HtmlEncode(dt.Columns[i].ColumnName) + "</th>";
            html += "</tr>";
            //add rows
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                html += "<tr>";
                for (int j = 0; j < dt.Columns.Count; j++)
                    html += "<td>" + System.Net.WebUtility.HtmlEncode(dt.Rows[i][j].ToString()) + "</td>";
                html += "</tr>";
            }
            html += "</table></div>";
            return html;
        }

        /// <summary>
        /// Runs a query text without parameters.
        /// </summary>
        public Task<IEnumerable<T>> ExecuteSQLAsync<T>(string query)
        {
            // No parameters are passed, so the full overload receives an empty params array.
            return ExecuteSQLAsync<T>(query, CommandType.Text);
        }

        /// <summary>
        /// Runs the command with the given command type and maps the rows to T. Null entries in
        /// sqlParamList are skipped.
        /// </summary>
        public async Task<IEnumerable<T>> ExecuteSQLAsync<T>(string ProcedureName, CommandType _commandType, params SqlParameter[] sqlParamList)
        {
            IEnumerable<T> res;

            try
            {
                using (IDbConnection con = new SqlConnection(strConnectionString.Value.DefaultConnection))
                {
                    if (con.State == ConnectionState.Closed)
                        con.Open();

                    var parameters = new DynamicParameters();
                    if (sqlParamList != null)
                        foreach (SqlParameter sqlParms in sqlParamList)
                            if (sqlParms != null)
                                parameters.Add(sqlParms.ParameterName, sqlParms.Value);

                    res = await con.QueryAsync<T>(ProcedureName, parameters, null, null, _commandType);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }

            // After the query, this registers T's Dapper type map again with an empty dictionary,
            // so each column maps to the property of exactly the same name. Any custom map set
            // earlier for T through customMapper is replaced.
            customMapper<T>(new Dictionary<string, string>());
            return res;
        }

        /// <summary>
        /// Reads several result sets into one dynamic object whose property names come from
        /// mapItems. Result sets are consumed in order, one per matching map item, so the item
        /// order must follow the order of the procedure's selects. DataRetriveType is compared
        /// case-sensitively: an item whose value is neither "Single" nor "ToList" reads nothing and
        /// does not advance the reader.
        /// </summary>
        public async Task<dynamic> ExecuteQueryMultipleAsync(string spName, CommandType _commandType, IEnumerable<MapItem> mapItems = null, params SqlParameter[] parameters)
        {
            ExpandoObject data = new ExpandoObject();

            using (IDbConnection con = new SqlConnection(strConnectionString.Value.DefaultConnection))
            {
                if (con.State == ConnectionState.Closed)
                    con.Open();

                var queryParameters = new DynamicParameters();

                if (parameters != null)
                    foreach (SqlParameter sqlParms in parameters)
                        queryParameters.Add(sqlParms.ParameterName, sqlParms.Value);

                using (SqlMapper.GridReader results = await SqlMapper.QueryMultipleAsync(con, spName, queryParameters, null, null, _commandType))
                {
                    // With no map items, the result sets are left unread and an empty object is
                    // returned.
                    if (mapItems == null)
                        return data;

                    foreach (MapItem mapItem in mapItems)
                    {
                        if (mapItem.DataRetriveType.Equals("Single"))
                        {
                            // Stores the first row mapped to mapItem.Type, or null for an empty
                            // set. There is no IsConsumed check on this path, so a "Single" item
                            // beyond the last result set makes the read throw. .Result blocks
                            // until the read completes. Adding a PropertyName already present
                            // throws ArgumentException.
                            object result = results.ReadAsync(mapItem.Type, true).Result.FirstOrDefault();
                            ((IDictionary<string, object>)data).Add(mapItem.PropertyName, result);
                        }

                        if (mapItem.DataRetriveType.Equals("ToList"))
                        {
                            // Once every result set has been read the loop ends, so the remaining
                            // items get no property at all rather than an empty list.
                            if (results.IsConsumed)
                                break;

                            List<object> result = results.ReadAsync(mapItem.Type, true).Result.ToList();
                            ((IDictionary<string, object>)data).Add(mapItem.PropertyName, result);
                        }

                    }

                    return data;
                }
            }
        }

        /// <summary>
        /// QueryFirstAsync takes the first column of the first row. With no rows, Dapper throws
        /// InvalidOperationException, while a NULL value becomes an empty string through the
        /// null-coalescing at the end.
        /// </summary>
        public async Task<string> ExecuteSQLScalarAsync(string ProcedureName, CommandType _commandType, params SqlParameter[] sqlParamList)
        {
            try
            {
                using (IDbConnection con = new SqlConnection(strConnectionString.Value.DefaultConnection))
                {

                    string result = string.Empty;

                    if (con.State == ConnectionState.Closed)
                        con.Open();

                    var parameters = new DynamicParameters();
                    if (sqlParamList != null)
                        foreach (SqlParameter sqlParms in sqlParamList)
                            parameters.Add(sqlParms.ParameterName, sqlParms.Value);

                    return await con.QueryFirstAsync<string>(ProcedureName, parameters, null, null, _commandType) ?? string.Empty;

                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }

        /// <summary>
        /// The parameter whose name equals OutPutParameter is sent as an output parameter; the
        /// comparison uses ==, so case and any @ prefix must match exactly. All other parameters
        /// are inputs. The command always runs as a stored procedure, whatever _commandType says.
        /// </summary>
        public async Task<string> ExecuteSQLScalarAsyncWithOutputParameter(string ProcedureName, CommandType _commandType, string OutPutParameter, params SqlParameter[] sqlParamList)
        {
            try
            {

                string result = string.Empty;
                using (IDbConnection con = new SqlConnection(strConnectionString.Value.DefaultConnection))
                {

                    if (con.State == ConnectionState.Closed)
                        con.Open();

                    var parameters = new DynamicParameters();
                    if (sqlParamList != null)
                        foreach (SqlParameter sqlParms in sqlParamList)
                            if (sqlParms.ParameterName == OutPutParameter)
                                parameters.Add(sqlParms.ParameterName, sqlParms.Value, null, ParameterDirection.Output);
                            else
                                parameters.Add(sqlParms.ParameterName, sqlParms.Value, null);
                    // The returned rows are discarded. Awaiting the buffered query means the
                    // command has finished, so the output parameter's value can be read
                    // afterwards.
                    await con.QueryAsync<string>(ProcedureName, parameters, null, null, CommandType.StoredProcedure);

                    return parameters.Get<string>(OutPutParameter);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the affected-row count, which is -1 under NOCOUNT ON, as in ExecuteDMLSQLQuery.
        /// </summary>
        public async Task<int> ExecuteDMLSQLAsync(string ProcedureName, CommandType _commandType, params SqlParameter[] sqlParamList)
        {
            try
            {
                using (IDbConnection con = new SqlConnection(strConnectionString.Value.DefaultConnection))
                {
                    if (con.State == ConnectionState.Closed)
                        con.Open();

                    var parameters = new DynamicParameters();
                    if (sqlParamList != null)
                        foreach (SqlParameter sqlParms in sqlParamList)
                            parameters.Add(sqlParms.ParameterName, sqlParms.Value);

                    return await con.ExecuteAsync(ProcedureName, parameters, null, null, _commandType);

                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }

        }

        /// <summary>
        /// These ExecuteNonQuery methods add the caller's SqlParameter objects themselves rather
        /// than copies. The SqlDbType, size, direction and TypeName set on them all apply, and
        /// after the call an output parameter's Value holds what the procedure returned.
        /// </summary>
        public void ExecuteNonQuerySQL(string ProcedureName, params SqlParameter[] sqlParamList)
        {
            try
            {
                using (SqlConnection myConn = new SqlConnection(strConnectionString.Value.DefaultConnection))
                using (SqlCommand cmd = new SqlCommand(ProcedureName, myConn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    if (sqlParamList != null)
                        foreach (SqlParameter sqlParms in sqlParamList)
                            cmd.Parameters.Add(sqlParms);

                    myConn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
            catch
            {
                throw;
            }

        }

        public async Task ExecuteNonQueryLongSQLAsync(string ProcedureName, int _commandTimeOut, params SqlParameter[] sqlParamList)
        {
            try
            {
                using (SqlConnection myConn = new SqlConnection(strConnectionString.Value.DefaultConnection))
                using (SqlCommand cmd = new SqlCommand(ProcedureName, myConn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    // The value is in seconds; ADO.NET treats 0 as no time limit.
                    cmd.CommandTimeout = _commandTimeOut;
                    // Also changes Dapper's process-wide default. The ADO.NET command below reads
                    // only its own CommandTimeout, and the new default stays in effect for every
                    // later Dapper call in the process.
                    SqlMapper.Settings.CommandTimeout = _commandTimeOut;
                    if (sqlParamList != null)
                        foreach (SqlParameter sqlParms in sqlParamList)
                            cmd.Parameters.Add(sqlParms);

                    await myConn.OpenAsync();
                    await cmd.ExecuteNonQueryAsync();
                }
            }
            catch
            {
                throw;
            }

        }

        public void ExecuteNonQueryLongSQL(string ProcedureName, int _commandTimeOut, params SqlParameter[] sqlParamList)
        {
            try
            {
                using (SqlConnection myConn = new SqlConnection(strConnectionString.Value.DefaultConnection))
                using (SqlCommand cmd = new SqlCommand(ProcedureName, myConn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandTimeout = _commandTimeOut;
                    SqlMapper.Settings.CommandTimeout = _commandTimeOut;
                    if (sqlParamList != null)
                        foreach (SqlParameter sqlParms in sqlParamList)
                            cmd.Parameters.Add(sqlParms);

                    myConn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// Takes the parameters as a List; a null list throws NullReferenceException in the loop.
        /// An empty list runs the procedure with no parameters.
        /// </summary>
        public async Task ExecuteNonQueryStoredProcedureAsync(string storedProcedureName, List<SqlParameter> parameters)
        {
            using (SqlConnection connection = new SqlConnection(strConnectionString.Value.DefaultConnection))
            {
                await connection.OpenAsync();

                using (SqlCommand command = new SqlCommand(storedProcedureName, connection))
                {
                    command.CommandType = CommandType.StoredProcedure;

                    // Add parameters
                    foreach (SqlParameter parameter in parameters)
                    {
                        command.Parameters.Add(parameter);
                    }

                    await command.ExecuteNonQueryAsync();
                }
            }
        }

        /// <summary>
        /// The connection opens synchronously; only the execution is awaited.
        /// </summary>
        public async Task ExecuteNonQuerySQLAsync(string ProcedureName, params SqlParameter[] sqlParamList)
        {
            try
            {
                using (SqlConnection myConn = new SqlConnection(strConnectionString.Value.DefaultConnection))
                using (SqlCommand cmd = new SqlCommand(ProcedureName, myConn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    if (sqlParamList != null)
                        foreach (SqlParameter sqlParms in sqlParamList)
                            cmd.Parameters.Add(sqlParms);

                    myConn.Open();
                    await cmd.ExecuteNonQueryAsync();
                }
            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// Text counterpart of ExecuteNonQuerySQL: runs statement text with the caller's parameter
        /// objects and discards the affected-row count.
        /// </summary>
        public void ExecuteQuerySQL(string ProcedureName, params SqlParameter[] sqlParamList)
        {
            try
            {
                using (SqlConnection myConn = new SqlConnection(strConnectionString.Value.DefaultConnection))
                using (SqlCommand cmd = new SqlCommand(ProcedureName, myConn))
                {
                    cmd.CommandType = CommandType.Text;
                    if (sqlParamList != null)
                        foreach (SqlParameter sqlParms in sqlParamList)
                            cmd.Parameters.Add(sqlParms);

                    myConn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// The fill runs on a thread-pool thread through Task.Run while ADO.NET reads
        /// synchronously; the connection opens synchronously before that. As in getDataSet,
        /// parameters are re-created by AddWithValue from name and value only.
        /// </summary>
        public async Task<DataSet> getDataSetAsync(string ProcedureName, CommandType _commandType, params SqlParameter[] sqlParamList)
        {
            DataSet dataSet = new DataSet();
            try
            {
                using (SqlConnection con = new SqlConnection(strConnectionString.Value.DefaultConnection))
                {
                    if (con.State == ConnectionState.Closed)
                        con.Open();

                    using (SqlCommand cmd = new SqlCommand(ProcedureName, con))
                    {
                        cmd.CommandType = _commandType;

                        if (sqlParamList != null && sqlParamList.Length > 0)
                        {
                            foreach (SqlParameter sqlParms in sqlParamList)
                                cmd.Parameters.AddWithValue(sqlParms.ParameterName, sqlParms.Value);
                        }

                        using (SqlDataAdapter ada = new SqlDataAdapter(cmd))
                        {
                            await Task.Run(() => ada.Fill(dataSet));
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            return dataSet;

        }

        /// <summary>
        /// Builds a one-table DataSet with one column per public property of T and one row per
        /// item. Nullable property types are unwrapped, so an int? property becomes an Int32 column
        /// and a null value is stored as DBNull. Reflection promises no property order, so column
        /// order cannot be relied on. An empty list gives a table with columns and no rows; a null
        /// list throws inside Task.Run.
        /// </summary>
        public async Task<DataSet> ToDataSet<T>(IList<T> list)
        {
            Type elementType = typeof(T);
            var ds = new DataSet();
            var t = new DataTable();
            ds.Tables.Add(t);

            await Task.Run(() =>
            {
                //add a column to table for each public property on T
                foreach (var propInfo in elementType.GetProperties())
                {
                    Type type = Nullable.GetUnderlyingType(propInfo.PropertyType) ?? propInfo.PropertyType;

                    t.Columns.Add(propInfo.Name, type);
                }

                //go through each property on T and add each value to the table
                foreach (T item in list)
                {
                    DataRow row = t.NewRow();

                    foreach (var propInfo in elementType.GetProperties())
                    {
                        row[propInfo.Name] = propInfo.GetValue(item, null) ?? DBNull.Value;
                    }

                    t.Rows.Add(row);
                }

            });



            return ds;
        }


        /// <summary>
        /// Saves Dapper's process-wide default timeout, sets it to _commandTimeOut just before the
        /// query, and restores the saved value in finally on both success and failure. For example,
        /// with a default of null and _commandTimeOut of 600, the query runs with 600 seconds and
        /// the default is null again afterwards. Because the setting is shared, other Dapper calls
        /// made while this one runs also see 600.
        /// </summary>
        public async Task<IEnumerable<T>> ExecuteLongSQLAsync<T>(string ProcedureName, CommandType _commandType, int _commandTimeOut, params SqlParameter[] sqlParamList)
        {
            int? cTimeout = Dapper.SqlMapper.Settings.CommandTimeout;
            IEnumerable<T> res;
            try
            {

                using (IDbConnection con = new SqlConnection(strConnectionString.Value.DefaultConnection))
                {
                    if (con.State == ConnectionState.Closed)
                        con.Open();

                    DynamicParameters parameters = new DynamicParameters();
                    if (sqlParamList != null)
                        foreach (SqlParameter sqlParms in sqlParamList)
                            if (sqlParms != null)
                                parameters.Add(sqlParms.ParameterName, sqlParms.Value);

                    Dapper.SqlMapper.Settings.CommandTimeout = _commandTimeOut;
                    res = await con.QueryAsync<T>(ProcedureName, parameters, null, null, _commandType);
                }
            }
            catch (Exception ex)
            {
                Dapper.SqlMapper.Settings.CommandTimeout = cTimeout;
                Console.WriteLine(ex);
                throw;
            }
            finally
            {
                Dapper.SqlMapper.Settings.CommandTimeout = cTimeout;
            }

            // Resets T's type map, as in ExecuteSQLAsync.
            customMapper<T>(new Dictionary<string, string>());
            return res;
        }

        /// <summary>
        /// QueryFirstOrDefaultAsync returns null rather than throwing when there are no rows, and
        /// no empty-string substitution happens here. The timeout is saved, set and restored as in
        /// ExecuteLongSQLAsync.
        /// </summary>
        public async Task<string> ExecuteLongSQLScalarAsync(string ProcedureName, CommandType _commandType, int _commandTimeOut, params SqlParameter[] sqlParamList)
        {
            int? cTimeout = Dapper.SqlMapper.Settings.CommandTimeout;
            try
            {
                string result = string.Empty;
                using (IDbConnection con = new SqlConnection(strConnectionString.Value.DefaultConnection))
                {
                    if (con.State == ConnectionState.Closed)
                        con.Open();

                    var parameters = new DynamicParameters();
                    if (sqlParamList != null)
                        foreach (SqlParameter sqlParms in sqlParamList)
                            parameters.Add(sqlParms.ParameterName, sqlParms.Value);

                    Dapper.SqlMapper.Settings.CommandTimeout = _commandTimeOut;
                    return await con.QueryFirstOrDefaultAsync<string>(ProcedureName, parameters, null, null, _commandType);

                }

            }
            catch (Exception ex)
            {
                Dapper.SqlMapper.Settings.CommandTimeout = cTimeout;
                Console.WriteLine(ex);
                throw;
            }
            finally
            {
                Dapper.SqlMapper.Settings.CommandTimeout = cTimeout;
            }
        }

        /// <summary>
        /// The fill is an ADO.NET call, so cmd.CommandTimeout is what limits it. The Dapper default
        /// is also set and then restored in finally, the same way as in ExecuteLongSQLAsync.
        /// </summary>
        public async Task<DataSet> getLongDataSetAsync(string ProcedureName, CommandType _commandType, int _commandTimeOut, params SqlParameter[] sqlParamList)
        {
            DataSet dataSet = new DataSet();
            int? cTimeout = Dapper.SqlMapper.Settings.CommandTimeout;
            try
            {
                using (SqlConnection con = new SqlConnection(strConnectionString.Value.DefaultConnection))
                {
                    if (con.State == ConnectionState.Closed)
                        con.Open();

                    using (SqlCommand cmd = new SqlCommand(ProcedureName, con))
                    {
                        cmd.CommandType = _commandType;
                        cmd.CommandTimeout = _commandTimeOut;

                        if (sqlParamList != null && sqlParamList.Length > 0)
                        {
                            foreach (SqlParameter sqlParms in sqlParamList)
                                cmd.Parameters.AddWithValue(sqlParms.ParameterName, sqlParms.Value);
                        }

                        Dapper.SqlMapper.Settings.CommandTimeout = _commandTimeOut;
                        using (SqlDataAdapter ada = new SqlDataAdapter(cmd))
                        {
                            await Task.Run(() => ada.Fill(dataSet));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Dapper.SqlMapper.Settings.CommandTimeout = cTimeout;
                throw;
            }
            finally
            {
                Dapper.SqlMapper.Settings.CommandTimeout = cTimeout;
            }
            return dataSet;
        }
        /// <summary>
        /// Returns an open reader. The connection has no using block, and
        /// CommandBehavior.CloseConnection ties it to the reader, so the caller owns the reader and
        /// must dispose it to close the connection.
        /// </summary>
        public async Task<IDataReader> getIDataReaderAsync(string ProcedureName, CommandType _commandType, params SqlParameter[] sqlParamList)
        {
            try
            {
                IDbConnection con = new SqlConnection(strConnectionString.Value.DefaultConnection);
                {

                    string result = string.Empty;

                    if (con.State == ConnectionState.Closed)
                        con.Open();

                    var parameters = new DynamicParameters();
                    if (sqlParamList != null)
                        foreach (SqlParameter sqlParms in sqlParamList)
                            parameters.Add(sqlParms.ParameterName, sqlParms.Value);

                    IDataReader dr = await con.ExecuteReaderAsync(new CommandDefinition(ProcedureName, parameters, null, null, _commandType), CommandBehavior.CloseConnection);

                    return dr;
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }

        /// <summary>
        /// Serializes the table as a JSON array of objects keyed by column name. DateTime columns
        /// become text: yyyy-MM-dd, or yyyy-MM-dd HH:mm when isAllowDateTime is true. Both null and
        /// false mean date only, because Convert.ToBoolean of a null bool? is false. Byte[] columns
        /// become Base64, so bytes 1, 2, 3 give "AQID". DBNull cells serialize as JSON null.
        /// </summary>
        public string DataTableToJSONArray(DataTable table, bool? isAllowDateTime = false)
        {
            JsonSerializer serializer = new JsonSerializer();
            List<Dictionary<string, object>> tableRows = new List<Dictionary<string, object>>();
            Dictionary<string, object> row;
            foreach (DataRow dr in table.Rows)
            {
                row = new Dictionary<string, object>();
                foreach (DataColumn col in table.Columns)
                {
                    // Columns are matched on the type's Name. In the formats, HH is the 24-hour
                    // clock, and ':' is the current culture's time separator rather than a literal
                    // colon.
                    if (col.DataType.Name == "DateTime")
                    {
                        if (Convert.IsDBNull(dr[col]))
                            row.Add(col.ColumnName, dr[col]);
                        else if (Convert.ToBoolean(isAllowDateTime))
                            row.Add(col.ColumnName, Convert.ToDateTime(dr[col]).ToString("yyyy-MM-dd HH:mm"));
                        else
                            row.Add(col.ColumnName, Convert.ToDateTime(dr[col]).ToString("yyyy-MM-dd"));
                    }
                    else if (col.DataType.Name == "Byte[]")
                    {
                        if (!Convert.IsDBNull(dr[col]))
                        {
                            row.Add(col.ColumnName, Convert.ToBase64String(((byte[])dr[col])));
                        }
                        else
                        {
                            row.Add(col.ColumnName, dr[col]);
                        }
                    }
                    else
                        row.Add(col.ColumnName, dr[col]);
                }
                tableRows.Add(row);
            }
            return JsonConvert.SerializeObject(tableRows);

        }
        /// <summary>
        /// Serializes rows like DataTableToJSONArray, but with no special handling of dates or
        /// bytes. It then removes every '[' and ']' character from the text, so one row comes out
        /// as a bare object and several rows as objects joined by commas.
        /// </summary>
        public string DataTableToJSON(DataTable table)
        {
            JsonSerializer serializer = new JsonSerializer();
            List<Dictionary<string, object>> tableRows = new List<Dictionary<string, object>>();
            Dictionary<string, object> row;
            foreach (DataRow dr in table.Rows)
            {
                row = new Dictionary<string, object>();
                foreach (DataColumn col in table.Columns)
                {
                    row.Add(col.ColumnName, dr[col]);
                }
                tableRows.Add(row);
            }
            return JsonConvert.SerializeObject(tableRows).Replace("[", "").Replace("]", "");

        }

        /// <summary>
        /// Runs a query text without parameters into a DataSet.
        /// </summary>
        public Task<DataSet> getDataSetAsync(string query)
        {
            return getDataSetAsync(query, CommandType.Text);
        }

        /// <summary>
        /// Runs a paging procedure: the first result set holds the page rows, the second the total count.
        /// </summary>
        public async Task<LordeFen.Core.Business.FrontOfficeBE.PaginationResult<T>> ExecuteSQLPageAsync<T>(string ProcedureName, params SqlParameter[] sqlParamList)
        {
            // The connection is not opened here; Dapper opens the closed connection for the call.
            var page = new LordeFen.Core.Business.FrontOfficeBE.PaginationResult<T>();
            using (IDbConnection con = new SqlConnection(strConnectionString.Value.DefaultConnection))
            {
                var parameters = new DynamicParameters();
                if (sqlParamList != null)
                    foreach (SqlParameter sqlParms in sqlParamList)
                        if (sqlParms != null)
                            parameters.Add(sqlParms.ParameterName, sqlParms.Value);

                using (SqlMapper.GridReader results = await con.QueryMultipleAsync(ProcedureName, parameters, null, null, CommandType.StoredProcedure))
                {
                    page.Data = (await results.ReadAsync<T>()).ToList();
                    // If the procedure returns only one result set, Total falls back to the number
                    // of page rows. Otherwise it takes the last int of the second set: a second
                    // set holding 245 gives 245, and an empty second set gives 0.
                    page.Total = results.IsConsumed ? page.Data.Count : (await results.ReadAsync<int>()).LastOrDefault();
                }
            }
            return page;
        }

        /// <summary>
        /// Null gives an empty string; anything else gives its JSON text, so a string input comes
        /// back quoted, for example abc becomes "abc".
        /// </summary>
        public string GetToStringFromDynamicObject(object obj)
        {
            return obj == null ? string.Empty : JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// Runs a procedure (or query text when isStoredProcedure is false) with Dapper parameters and
        /// reads every result set into a DataSet.
        /// </summary>
        public DataSet getDataSetFromSP(string ProcedureName, DynamicParameters parameters, bool isStoredProcedure)
        {
            DataSet dataSet = new DataSet();
            using (IDbConnection con = new SqlConnection(strConnectionString.Value.DefaultConnection))
            using (IDataReader reader = con.ExecuteReader(ProcedureName, parameters, null, null, isStoredProcedure ? CommandType.StoredProcedure : CommandType.Text))
            {
                // DataTable.Load reads the current result set, moves the reader to the next one,
                // and closes the reader after the last. Looping until IsClosed therefore adds one
                // table per result set, in order.
                while (!reader.IsClosed)
                {
                    DataTable table = new DataTable();
                    table.Load(reader);
                    dataSet.Tables.Add(table);
                }
            }
            return dataSet;
        }
    

        /// <summary>
        /// Query text of the lookup named by a context key ("Table", "Table#condition" or "Table@Col:Value/..."):
        /// every row of that table, for the caller to add its conditions after.
        /// </summary>
        public string getSQLFromTable(string contextKey)
        {
            // Takes the text before the first '#' or '@', then brackets each dot-separated part,
            // doubling any ']' so it stays inside its brackets. For example, "dbo.Items#Active=1"
            // gives SELECT * FROM [dbo].[Items] WHERE 1=1. The always-true condition lets each
            // appended condition start with AND. A null key throws NullReferenceException.
            string table = contextKey.Split('#', '@')[0];
            return "SELECT * FROM " + string.Join(".", table.Split('.').Select(p => "[" + p.Replace("]", "]]") + "]")) + " WHERE 1=1";
        }

        /// <summary>
        /// Search condition of a lookup: the row's Code or Title holds the text, which the caller passes as @rSearchText.
        /// </summary>
        public string getSearchQuery(string contextKey, string text, string alias)
        {
            // The alias prefixes both columns: alias "t" gives t.Code LIKE @rSearchText OR t.Title
            // LIKE @rSearchText, and a null or empty alias leaves the columns bare. Wildcards such
            // as % must be part of the bound value.
            string prefix = string.IsNullOrEmpty(alias) ? "" : alias + ".";
            return prefix + "Code LIKE @rSearchText OR " + prefix + "Title LIKE @rSearchText";
        }

        /// <summary>
        /// Runs a statement or procedure that returns no rows.
        /// </summary>
        public void ExecuteSQL(string ProcedureName, CommandType _commandType, params SqlParameter[] sqlParamList)
        {
            // Dapper opens the closed connection for the call and closes it again; null entries in
            // the list are skipped.
            using (IDbConnection con = new SqlConnection(strConnectionString.Value.DefaultConnection))
            {
                var parameters = new DynamicParameters();
                if (sqlParamList != null)
                    foreach (SqlParameter sqlParms in sqlParamList)
                        if (sqlParms != null)
                            parameters.Add(sqlParms.ParameterName, sqlParms.Value);
                con.Execute(ProcedureName, parameters, null, null, _commandType);
            }
        }

        /// <summary>
        /// Tells whether the text is written as the given command type: a procedure name has no blanks, query text has.
        /// </summary>
        public bool isCommand(string commandText, CommandType commandType)
        {
            // A non-blank text with no whitespace after trimming counts as a procedure name. For
            // example, "dbo.GetItems" gives true for StoredProcedure, and "SELECT 1" gives true
            // for Text. Blank text is never a procedure name, so it gives true for Text and false
            // for StoredProcedure. Any command type other than StoredProcedure is judged like
            // Text.
            bool isProcedureName = !string.IsNullOrWhiteSpace(commandText) && !commandText.Trim().Any(char.IsWhiteSpace);
            return commandType == CommandType.StoredProcedure ? isProcedureName : !isProcedureName;
        }

        /// <summary>
        /// Maps the rows of the first table to T, matching columns to properties by name (case ignored).
        /// </summary>
        public List<T> DataSetToList<T>(DataSet ds) where T : new()
        {
            var list = new List<T>();
            // A null DataSet or one with no tables gives an empty list; tables after the first are
            // ignored.
            if (ds == null || ds.Tables.Count == 0)
                return list;
            // Only settable properties take part; read-only properties are never matched.
            var properties = typeof(T).GetProperties().Where(p => p.CanWrite).ToList();
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                // The new() constraint provides a parameterless constructor, and each row gets a
                // fresh instance.
                var item = new T();
                foreach (DataColumn column in ds.Tables[0].Columns)
                {
                    // A column with no matching property, or a DBNull cell, is skipped, leaving
                    // the property at its default. If two properties differ only by case, the
                    // first one reflection lists is used.
                    var property = properties.FirstOrDefault(p => string.Equals(p.Name, column.ColumnName, StringComparison.OrdinalIgnoreCase));
                    if (property == null || row[column] == DBNull.Value)
                        continue;
                    Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    // Enums are built from the stored number with Enum.ToObject; other types go
                    // through Convert.ChangeType. For example, a decimal 12.0 into an int property
                    // gives 12, while a string into a Guid property throws InvalidCastException
                    // and no list is returned.
                    property.SetValue(item, type.IsEnum ? Enum.ToObject(type, row[column]) : Convert.ChangeType(row[column], type));
                }
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// A posted value as a number; 0 when it is missing or not a number.
        /// </summary>
        public int getIntValue(object value) => int.TryParse(Convert.ToString(value), out int number) ? number : 0;

        /// <summary>
        /// Forwards to the static Common.CheckNullString and returns its result unchanged.
        /// </summary>
        public string CheckNullString(object value) => Common.CheckNullString(value);

        /// <summary>
        /// The text of one property of a posted JSON body; null when the body lacks it.
        /// </summary>
        public string GetDataValueFromObject(object value, string key) =>
            Newtonsoft.Json.Linq.JObject.Parse(Convert.ToString(value))[key]?.ToString();

        /// <summary>
        /// Runs a text command or a stored procedure as the command type says.
        /// </summary>
        public DataSet getDataSet(string ProcedureName, CommandType _commandType, params SqlParameter[] sqlParamList) =>
            _commandType == CommandType.Text ? pgetDataSet(ProcedureName, sqlParamList) : getDataSet(ProcedureName, sqlParamList);

        /// <summary>
        /// Query text the health index parameter screen reads by name. Its text is not in this repository.
        /// </summary>
        public static readonly string mstrEmployeeHealthIndexParameter = "";

        /// <summary>
        /// Query texts the screens read by name. Their text is not in this repository.
        /// </summary>
        public static class clConstants
        {
            public static readonly string gfn_query_DepartmentGroupLists = "";
            public static readonly string gfn_query_getAllLocationCommonList = "";
            public static readonly string gfn_query_getAllLocationCommonListALL = "";
            public static readonly string gfn_query_spEvSetupTestAppointStatus = "";
            public static readonly string gfn_query_spEvSetupTests = "";
            public static readonly string queryGetDoctorList = "";
            public static readonly string queryWithoutReplaceStoreLocationId = "";
            public static readonly string query_get_DepartmentLists = "";
            public static readonly string query_vStatusMaster = "";
        }
    }
}
