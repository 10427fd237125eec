/*
 * Holds the permit answer request (two lists of PermitAnswer) and lookup rows for permit sections,
 * templates and worker profiles. It also defines a Newtonsoft.Json converter that reads several
 * JSON shapes into an int array and writes it back as a plain array. The converter derives from
 * Newtonsoft.Json.JsonConverter, so it takes part only in Newtonsoft serialisation and not in
 * System.Text.Json, even though that namespace is imported.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Newtonsoft.Json.Linq;

namespace LordeFen.Core.Business.Safety.PermitBE
{
    /// <summary>
    /// Carries two answer lists side by side, permit-level details and answer details. Both are
    /// null until assigned.
    /// </summary>
    public class PermitAnswerRequest
    {
        public List<PermitAnswer> PermitDetails { get; set; }
        public List<PermitAnswer> AnswerDetails { get; set; }
    }
    /// <summary>
    /// Accepts an int array in several JSON shapes: null, an array, a single integer, or a string
    /// that holds an array. Unknown shapes and bad strings are rejected with a
    /// JsonSerializationException.
    /// </summary>
    public class AnswerMultiIdConverter : Newtonsoft.Json.JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // When the converter is registered in a serializer's converter list, this makes it
            // apply only to int[] members.
            return objectType == typeof(int[]);
        }

        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
        {
            // Writes the array as a plain JSON array of numbers, so a converted value always goes
            // out as an array even if it came in as a single number or a string.
            int[] ints = value as int[];
            writer.WriteStartArray();
            foreach (int i in ints)
            {
                writer.WriteValue(i);
            }
            writer.WriteEndArray();
        }

        public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            // A JSON null reads as an empty array and not as null, so callers can loop over the
            // result at once.
            if(reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                return new int[] { };

            switch (reader.TokenType)
            {
                case Newtonsoft.Json.JsonToken.StartArray:
                    // A real JSON array is loaded and converted whole. For example, [1,2,3] gives
                    // {1,2,3}.
                    var intArray = JArray.Load(reader);
                    return intArray.ToObject<int[]>();
                case Newtonsoft.Json.JsonToken.Integer:
                    // Newtonsoft's reader reports integer tokens boxed as long, so the value is
                    // unboxed as long before it is narrowed to int.
                    var value = (long)reader.Value;
                    // Anything outside the int range is rejected and not truncated. For example,
                    // 3000000000 is above int.MaxValue (2147483647) and throws.
                    if (value > int.MaxValue || value < int.MinValue)
                    {
                        throw new Newtonsoft.Json.JsonSerializationException("Integer value is out of range for int.");
                    }
                    // A lone number is wrapped as a one-item array. For example, 7 becomes {7}.
                    return new[] { (int)value };
                case Newtonsoft.Json.JsonToken.String:
                    string stringValue = (string)reader.Value;
                    // An empty or whitespace-only string counts the same as null and gives an
                    // empty array.
                    if (string.IsNullOrWhiteSpace(stringValue))
                        return new int[] { };
                    try
                    {
                        // The string must itself hold a JSON array. For example, "[4,5]" gives
                        // {4,5}, while "5" is not an array and falls to the catch below.
                        return JArray.Parse(stringValue).ToObject<int[]>();
                    }
                    catch (Newtonsoft.Json.JsonReaderException)
                    {
                        // The reader error is turned into a serialization error, so callers see
                        // one exception type for any bad input.
                        throw new Newtonsoft.Json.JsonSerializationException("Unable to parse AnswerMultiId string as an array");
                    }
                default:
                    // Any other token, such as a float, a boolean or an object, is rejected.
                    throw new Newtonsoft.Json.JsonSerializationException("Unexpected token type for AnswerMultiId");
            }
        }
    }

    /// <summary>
    /// One permit section lookup row: code, name, active flag and display order.
    /// </summary>
    public class PermitSectionMaster
    {
        public int Id { get; set; }
        public long CreatedBy { get; set; }
        public string? Code { get; set; }
        public string? Name { get; set; }
        public bool IsActive { get; set; }
        public int OrderIndex { get; set; }
    }
    public class PermitTemplateMaster
    {
        public int Id { get; set; }
        public string? Code { get; set; }
        public string? Title { get; set; }
        public string? Remark { get; set; }
        public Int16 OrgId { get; set; }
        public bool IsObsolete {  get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        /// <summary>
        /// Nullable raw bytes for the template thumbnail image.
        /// </summary>
        public byte[]? ThumbnailPhoto { get; set; }
    }
    /// <summary>
    /// Worker details for permits: the full name and name parts, birth date, department, mobile
    /// number, contractor and employee ids.
    /// </summary>
    public class WorkerProfile
    {
        public long Id { get; set; }
        public string? Name { get; set; }
        public string? FirstName { get; set; }
        public string? MiddleName { get; set; }
        public string? LastName { get; set; }
        public string? DoB { get; set; }
        /// <summary>
        /// DoB is a nullable string and DOB is a DateTime. C# treats them as two separate
        /// properties, and nothing here keeps their values in step.
        /// </summary>
        public DateTime DOB { get; set; }
        public long DepartmentId { get; set; }
        public string? Department { get; set; }
        public string? MobileNo { get; set; }
        public long ContractorId { get; set; }
        public long EmployeeId { get; set; }
        public string? Contractor { get; set; }
    }
}
