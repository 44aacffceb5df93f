// Stand-in for the JsonFx copy that the SDK vendors as Valrinor.Base.Pathfinding.Serialization.JsonFx
// (no registry serves it): tokenizing is handed to System.Text.Json, the shapes are JsonFx's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace Valrinor.Base.Pathfinding.Serialization.JsonFx
{
    public class JsonReader
    {
        readonly string input;

        public JsonReader(string input)
        {
            this.input = input;
        }

        public object Deserialize(Type type)
        {
            using (var document = JsonDocument.Parse(input))
                return new TypeCoercionUtility().CoerceType(type, Untyped(document.RootElement));
        }

        public static T Deserialize<T>(string value)
        {
            return (T)new JsonReader(value).Deserialize(typeof(T));
        }

        // Objects become Dictionary<string, object>; an array of one item type becomes an array of it, else object[].
        static object Untyped(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (var property in element.EnumerateObject())
                        dictionary[property.Name] = Untyped(property.Value);
                    return dictionary;
                case JsonValueKind.Array:
                    var items = element.EnumerateArray().Select(Untyped).ToArray();
                    var types = items.Select(item => item?.GetType()).Distinct().ToArray();
                    if (types.Length != 1 || types[0] == null)
                        return items;
                    var array = Array.CreateInstance(types[0], items.Length);
                    items.CopyTo(array, 0);
                    return array;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    if (element.TryGetInt32(out var i))
                        return i;
                    if (element.TryGetInt64(out var l))
                        return l;
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }

    public class TypeCoercionUtility
    {
        /// <summary>Fits an untyped value (dictionary, array, primitive) to a type: classes by public fields and settable properties.</summary>
        public object CoerceType(Type targetType, object value)
        {
            if (value == null)
                return targetType.IsValueType ? Activator.CreateInstance(targetType) : null;
            if (targetType.IsInstanceOfType(value))
                return value;
            if (targetType.IsEnum)
                return value is string name ? Enum.Parse(targetType, name, true) : Enum.ToObject(targetType, value);
            if (targetType.IsArray && value is IList list)
            {
                var array = Array.CreateInstance(targetType.GetElementType(), list.Count);
                for (int i = 0; i < list.Count; i++)
                    array.SetValue(CoerceType(targetType.GetElementType(), list[i]), i);
                return array;
            }
            if (typeof(IConvertible).IsAssignableFrom(targetType) || Nullable.GetUnderlyingType(targetType) != null)
                return Convert.ChangeType(value, Nullable.GetUnderlyingType(targetType) ?? targetType, CultureInfo.InvariantCulture);

            var target = Activator.CreateInstance(targetType, true);
            if (target is IDictionary dictionary && value is IDictionary<string, object> entries)
            {
                var valueType = targetType.IsGenericType ? targetType.GetGenericArguments().Last() : typeof(object);
                foreach (var entry in entries)
                    dictionary[entry.Key] = CoerceType(valueType, entry.Value);
            }
            else if (target is IList items && value is IList source)
            {
                var itemType = targetType.IsGenericType ? targetType.GetGenericArguments()[0] : typeof(object);
                foreach (var item in source)
                    items.Add(CoerceType(itemType, item));
            }
            else if (value is IDictionary<string, object> members)
            {
                foreach (var member in members)
                {
                    var field = targetType.GetField(member.Key, BindingFlags.Public | BindingFlags.Instance);
                    var property = targetType.GetProperty(member.Key, BindingFlags.Public | BindingFlags.Instance);
                    if (field != null)
                        field.SetValue(target, CoerceType(field.FieldType, member.Value));
                    else if (property != null && property.CanWrite)
                        property.SetValue(target, CoerceType(property.PropertyType, member.Value));
                }
            }
            else
                throw new InvalidCastException("Cannot coerce " + value.GetType().Name + " to " + targetType.Name);
            return target;
        }
    }

    public class JsonWriterSettings
    {
        public bool PrettyPrint { get; set; }
    }

    public class JsonWriter
    {
        static readonly JsonSerializerOptions strings = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        readonly StringBuilder output;
        readonly JsonWriterSettings settings;

        public JsonWriter(StringBuilder output, JsonWriterSettings settings)
        {
            this.output = output;
            this.settings = settings;
        }

        public void Write(object value)
        {
            Write(value, 0);
        }

        void Write(object value, int depth)
        {
            switch (value)
            {
                case null:
                    output.Append("null");
                    return;
                case string text:
                    output.Append(JsonSerializer.Serialize(text, strings));
                    return;
                case bool flag:
                    output.Append(flag ? "true" : "false");
                    return;
                case Enum member:
                    output.Append(JsonSerializer.Serialize(member.ToString(), strings));
                    return;
                case char character:
                    output.Append(JsonSerializer.Serialize(character.ToString(), strings));
                    return;
                case IFormattable number when value.GetType().IsPrimitive || value is decimal:
                    output.Append(number.ToString(value is double || value is float ? "R" : null, CultureInfo.InvariantCulture));
                    return;
                case IDictionary dictionary:
                    WriteObject(dictionary.Keys.Cast<object>().Select(key => new KeyValuePair<string, object>(key.ToString(), dictionary[key])), depth);
                    return;
                case IDictionary<string, object> members:
                    WriteObject(members, depth);
                    return;
                case IEnumerable sequence:
                    var items = sequence.Cast<object>().ToList();
                    output.Append('[');
                    for (int i = 0; i < items.Count; i++)
                    {
                        output.Append(i > 0 ? "," : "");
                        NewLine(depth + 1);
                        Write(items[i], depth + 1);
                    }
                    if (items.Count > 0)
                        NewLine(depth);
                    output.Append(']');
                    return;
                default:
                    // Only public readable properties are written here, not public fields;
                    // JsonFx's own writer writes public fields as well.
                    WriteObject(value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                        .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                        .Select(p => new KeyValuePair<string, object>(p.Name, p.GetValue(value))), depth);
                    return;
            }
        }

        void WriteObject(IEnumerable<KeyValuePair<string, object>> members, int depth)
        {
            output.Append('{');
            bool first = true;
            foreach (var member in members)
            {
                output.Append(first ? "" : ",");
                NewLine(depth + 1);
                output.Append(JsonSerializer.Serialize(member.Key, strings)).Append(settings.PrettyPrint ? ": " : ":");
                Write(member.Value, depth + 1);
                first = false;
            }
            if (!first)
                NewLine(depth);
            output.Append('}');
        }

        void NewLine(int depth)
        {
            if (settings.PrettyPrint)
                output.Append(Environment.NewLine).Append('\t', depth);
        }
    }
}

namespace MiniJSON
{
    /// Stand-in for MiniJSON, written with the JsonFx stand-in's writer.
    public static class Json
    {
        public static string Serialize(object obj)
        {
            var output = new StringBuilder();
            // An object that is not a string, number, bool, list or dictionary is written here as
            // an object of its public properties, while MiniJSON writes the result of its ToString
            // as a JSON string.
            new Valrinor.Base.Pathfinding.Serialization.JsonFx.JsonWriter(output, new Valrinor.Base.Pathfinding.Serialization.JsonFx.JsonWriterSettings()).Write(obj);
            return output.ToString();
        }
    }
}
