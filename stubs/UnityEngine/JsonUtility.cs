// Stand-in for the Unity engine's JsonUtility: reads and writes the serialized fields (public, or
// marked [SerializeField]) of plain [Serializable] objects, as the engine does: numbers, booleans,
// strings, enums, lists, arrays and nested serializable objects. An object without a parameterless
// constructor is made without running one; FromJsonOverwrite reads into an existing object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            using (var stream = new MemoryStream())
            {
                var options = new JsonWriterOptions { Indented = prettyPrint, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
                using (var writer = new Utf8JsonWriter(stream, options))
                {
                    WriteObject(writer, obj);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T FromJson<T>(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                // Unity refuses to create a MonoBehaviour or ScriptableObject this way and throws,
                // pointing to FromJsonOverwrite; this stub has no such check and builds one with
                // its constructor.
                return (T)ReadObject(document.RootElement, typeof(T));
            }
        }

        /// <summary>
        /// Sets the serialized fields of an existing object from the JSON; fields that the JSON
        /// does not name keep their values.
        /// </summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                ReadFields(document.RootElement, objectToOverwrite);
            }
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                var declared = new List<FieldInfo>();
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (field.IsPublic && !field.IsNotSerialized) || field.IsDefined(typeof(SerializeField), false);
                    if (serialized && !field.IsInitOnly)
                    {
                        declared.Add(field);
                    }
                }
                fields.InsertRange(0, declared);
            }
            return fields;
        }

        private static void WriteObject(Utf8JsonWriter writer, object obj)
        {
            writer.WriteStartObject();
            foreach (FieldInfo field in SerializedFields(obj.GetType()))
            {
                writer.WritePropertyName(field.Name);
                WriteValue(writer, field.GetValue(obj), field.FieldType);
            }
            writer.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter writer, object value, Type type)
        {
            if (type == typeof(string))
            {
                writer.WriteStringValue((string)value ?? string.Empty);
            }
            else if (type == typeof(bool))
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (type.IsEnum || type.IsPrimitive)
            {
                writer.WriteRawValue(Convert.ToString(type.IsEnum ? Convert.ChangeType(value, Enum.GetUnderlyingType(type)) : value, CultureInfo.InvariantCulture));
            }
            else if (ElementType(type) is Type elementType)
            {
                writer.WriteStartArray();
                foreach (object item in (IEnumerable)value ?? Array.Empty<object>())
                {
                    WriteValue(writer, item, elementType);
                }
                writer.WriteEndArray();
            }
            else if (type.IsDefined(typeof(SerializableAttribute), false))
            {
                WriteObject(writer, value ?? Activator.CreateInstance(type, true));
            }
            else
            {
                // Unity leaves out a field it cannot serialize, such as a Dictionary, and writes
                // the rest. This stub throws instead. It also throws for these stubs' Vector3,
                // Color and the other engine value types, which carry no [Serializable], although
                // Unity writes them as objects of their fields.
                throw new ArgumentException("JsonUtility cannot serialize a field of type " + type);
            }
        }

        /// <summary>
        /// As the engine does, an object is made with its parameterless constructor, or without
        /// running any constructor when it has none.
        /// </summary>
        private static object ReadObject(JsonElement element, Type type)
        {
            object obj = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            ReadFields(element, obj);
            return obj;
        }

        private static void ReadFields(JsonElement element, object obj)
        {
            foreach (FieldInfo field in SerializedFields(obj.GetType()))
            {
                if (element.TryGetProperty(field.Name, out JsonElement value))
                {
                    field.SetValue(obj, ReadValue(value, field.FieldType));
                }
            }
        }

        private static object ReadValue(JsonElement element, Type type)
        {
            if (type == typeof(string))
            {
                return element.GetString();
            }
            if (type == typeof(bool))
            {
                return element.GetBoolean();
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, element.GetInt64());
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(element.GetRawText(), type, CultureInfo.InvariantCulture);
            }
            if (ElementType(type) is Type elementType)
            {
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
                foreach (JsonElement item in element.EnumerateArray())
                {
                    list.Add(ReadValue(item, elementType));
                }
                if (!type.IsArray)
                {
                    return list;
                }
                Array array = Array.CreateInstance(elementType, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            return ReadObject(element, type);
        }

        /// <summary>The element type of an array or a List, else null.</summary>
        private static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        }
    }
}
