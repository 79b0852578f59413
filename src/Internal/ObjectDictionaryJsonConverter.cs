/*
 * Reads values typed as object into plain CLR values instead of JsonElement: objects become
 * case-insensitive Dictionary<string, object>, arrays List<object>, integral numbers long, other
 * numbers double, and strings, booleans and null as themselves. Writing serializes the runtime
 * type of the value.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Syncfusion.Blazor.Schedule.Internal
{
    internal sealed class ObjectDictionaryJsonConverter : JsonConverter<object>
    {
        /// <summary>
        /// Has the serializer hand JSON null to Read and null values to Write; Read returns null
        /// for it through the default branch.
        /// </summary>
        public override bool HandleNull => true;

        public override object Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            switch (reader.TokenType)
            {
                case JsonTokenType.StartObject:
                    Dictionary<string, object> obj = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    // Each pass reads a property name and then its value; the recursive call
                    // consumes any nested container whole, so the loop stops at this object's own
                    // EndObject.
                    while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
                    {
                        string key = reader.GetString();
                        reader.Read();
                        // Keys are matched ignoring case and assignment overwrites, so "Id"
                        // followed by "id" leaves one entry holding the later value.
                        obj[key] = Read(ref reader, typeof(object), options);
                    }

                    return obj;
                case JsonTokenType.StartArray:
                    List<object> list = new List<object>();
                    while (reader.Read() && reader.TokenType != JsonTokenType.EndArray)
                    {
                        list.Add(Read(ref reader, typeof(object), options));
                    }

                    return list;
                case JsonTokenType.String:
                    return reader.GetString();
                case JsonTokenType.Number:
                    // Integers that fit in 64 bits come back as long, so 42 is a long while 1.5
                    // falls through to double; decimal is used only if reading a double fails.
                    if (reader.TryGetInt64(out long longValue))
                    {
                        return longValue;
                    }

                    return reader.TryGetDouble(out double doubleValue) ? doubleValue : reader.GetDecimal();
                case JsonTokenType.True:
                    return true;
                case JsonTokenType.False:
                    return false;
                default:
                    return null;
            }
        }

        public override void Write(Utf8JsonWriter writer, object value, JsonSerializerOptions options)
        {
            if (value is null)
            {
                writer.WriteNullValue();
            }
            else if (value.GetType() == typeof(object))
            {
                writer.WriteStartObject();
                writer.WriteEndObject();
            }
            else
            {
                JsonSerializer.Serialize(writer, value, value.GetType(), options);
            }
        }
    }
}
