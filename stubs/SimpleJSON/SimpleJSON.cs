// Stand-in for the SimpleJSON library (JSONNode, JSONClass, JSONArray, JSONData, JSON.Parse): parsing and writing are handed on to System.Text.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
    /// <summary>A JSON value: an object (JSONClass), an array (JSONArray) or a single value (JSONData).</summary>
    public abstract class JSONNode
    {
        /// <summary>The member of that name; a missing one reads as an empty node that equals null.</summary>
        public virtual JSONNode this[string key]
        {
            // On a single value this reads as an empty node that equals null; the library's base
            // indexer returns null itself, so reading Value from the result throws there but gives
            // an empty string here.
            get { return new JSONLazyCreator(this, key); }
            set { }
        }

        /// <summary>The element at that index; out of range reads as an empty node that equals null.</summary>
        public virtual JSONNode this[int index]
        {
            get { return new JSONLazyCreator(this, null); }
            set { }
        }

        /// <summary>The text of a single value; empty for objects, arrays and missing nodes.</summary>
        public virtual string Value
        {
            get { return string.Empty; }
            set { }
        }

        public virtual int Count { get { return 0; } }

        public virtual void Add(string key, JSONNode item) { }
        public virtual void Add(JSONNode item) { Add(null, item); }

        public virtual int AsInt
        {
            get
            {
                double d;
                // Parses as a double and truncates, so "2.5" gives 2; the library uses
                // int.TryParse, which rejects "2.5" and gives 0.
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return (int)d;
                return 0;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual float AsFloat
        {
            get
            {
                float f;
                // Parses with the invariant culture; the library's float.TryParse uses the current
                // culture, so on a comma-decimal system "1.5" reads differently there.
                if (float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
                return 0f;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual double AsDouble
        {
            get
            {
                double d;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
                return 0.0;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual bool AsBool
        {
            get
            {
                bool b;
                if (bool.TryParse(Value, out b)) return b;
                double d;
                // Text that is neither a bool nor a number gives false, and "0" gives false; the
                // library returns true for any non-empty text that is not a bool, "0" included.
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d != 0.0;
                return false;
            }
            set { Value = value ? "true" : "false"; }
        }

        public virtual JSONArray AsArray { get { return this as JSONArray; } }
        public virtual JSONClass AsObject { get { return this as JSONClass; } }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, null) || a is JSONLazyCreator) return b == null || b is JSONLazyCreator;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>The node written as JSON text.</summary>
        public override string ToString()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
                    Write(writer);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        internal abstract void Write(Utf8JsonWriter writer);

        internal static JSONNode FromElement(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONClass obj = new JSONClass();
                    foreach (JsonProperty property in element.EnumerateObject())
                        obj.Add(property.Name, FromElement(property.Value));
                    return obj;
                case JsonValueKind.Array:
                    JSONArray array = new JSONArray();
                    foreach (JsonElement item in element.EnumerateArray())
                        array.Add(FromElement(item));
                    return array;
                case JsonValueKind.String:
                    return new JSONData(element.GetString());
                case JsonValueKind.Number:
                    return new JSONData(element.GetRawText(), JSONData.Kind.Number);
                case JsonValueKind.True:
                    return new JSONData("true", JSONData.Kind.Bool);
                case JsonValueKind.False:
                    return new JSONData("false", JSONData.Kind.Bool);
                default:
                    return new JSONData("null", JSONData.Kind.Null);
            }
        }
    }

    /// <summary>A JSON object: members by name, in the order they were added.</summary>
    public class JSONClass : JSONNode
    {
        readonly List<KeyValuePair<string, JSONNode>> m_members = new List<KeyValuePair<string, JSONNode>>();

        int IndexOf(string key)
        {
            for (int i = 0; i < m_members.Count; i++)
                if (m_members[i].Key == key) return i;
            return -1;
        }

        public override JSONNode this[string key]
        {
            get
            {
                int i = IndexOf(key);
                return i >= 0 ? m_members[i].Value : new JSONLazyCreator(this, key);
            }
            set
            {
                int i = IndexOf(key);
                if (i >= 0) m_members[i] = new KeyValuePair<string, JSONNode>(key, value);
                else m_members.Add(new KeyValuePair<string, JSONNode>(key, value));
            }
        }

        public override JSONNode this[int index]
        {
            get
            {
                if (index < 0 || index >= m_members.Count) return new JSONLazyCreator(this, null);
                return m_members[index].Value;
            }
            set
            {
                if (index < 0 || index >= m_members.Count) return;
                m_members[index] = new KeyValuePair<string, JSONNode>(m_members[index].Key, value);
            }
        }

        public override int Count { get { return m_members.Count; } }

        public override void Add(string key, JSONNode item)
        {
            if (string.IsNullOrEmpty(key)) key = Guid.NewGuid().ToString();
            this[key] = item;
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteStartObject();
            foreach (KeyValuePair<string, JSONNode> member in m_members)
            {
                writer.WritePropertyName(member.Key);
                if (ReferenceEquals(member.Value, null)) writer.WriteNullValue();
                else member.Value.Write(writer);
            }
            writer.WriteEndObject();
        }
    }

    /// <summary>A JSON array.</summary>
    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> m_items = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get
            {
                if (index < 0 || index >= m_items.Count) return new JSONLazyCreator(this, null);
                return m_items[index];
            }
            set
            {
                if (index < 0 || index >= m_items.Count) m_items.Add(value);
                else m_items[index] = value;
            }
        }

        public override JSONNode this[string key]
        {
            get { return new JSONLazyCreator(this, null); }
            set { m_items.Add(value); }
        }

        public override int Count { get { return m_items.Count; } }

        public override void Add(string key, JSONNode item) { m_items.Add(item); }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteStartArray();
            foreach (JSONNode item in m_items)
            {
                if (ReferenceEquals(item, null)) writer.WriteNullValue();
                else item.Write(writer);
            }
            writer.WriteEndArray();
        }
    }

    /// <summary>A single value: a string, a number, true, false or null, kept as its text.</summary>
    public class JSONData : JSONNode
    {
        internal enum Kind { String, Number, Bool, Null }

        string m_data;
        Kind m_kind;

        public JSONData(string value) { m_data = value ?? string.Empty; m_kind = Kind.String; }
        public JSONData(int value) { m_data = value.ToString(CultureInfo.InvariantCulture); m_kind = Kind.Number; }
        public JSONData(float value) { m_data = value.ToString(CultureInfo.InvariantCulture); m_kind = Kind.Number; }
        public JSONData(double value) { m_data = value.ToString(CultureInfo.InvariantCulture); m_kind = Kind.Number; }
        public JSONData(bool value) { m_data = value ? "true" : "false"; m_kind = Kind.Bool; }
        internal JSONData(string text, Kind kind) { m_data = text; m_kind = kind; }

        public override string Value
        {
            get { return m_data; }
            set { m_data = value ?? string.Empty; m_kind = Kind.String; }
        }

        public override int AsInt { get { return base.AsInt; } set { m_data = value.ToString(CultureInfo.InvariantCulture); m_kind = Kind.Number; } }
        public override float AsFloat { get { return base.AsFloat; } set { m_data = value.ToString(CultureInfo.InvariantCulture); m_kind = Kind.Number; } }
        public override double AsDouble { get { return base.AsDouble; } set { m_data = value.ToString(CultureInfo.InvariantCulture); m_kind = Kind.Number; } }
        public override bool AsBool { get { return base.AsBool; } set { m_data = value ? "true" : "false"; m_kind = Kind.Bool; } }

        internal override void Write(Utf8JsonWriter writer)
        {
            // Numbers, true, false and null are written bare here, so 5 comes out as 5; the
            // library's JSONData writes every value as a quoted string, giving "5".
            switch (m_kind)
            {
                case Kind.Number:
                    double d;
                    if (double.TryParse(m_data, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) writer.WriteRawValue(m_data);
                    else writer.WriteStringValue(m_data);
                    break;
                case Kind.Bool: writer.WriteBooleanValue(m_data == "true"); break;
                case Kind.Null: writer.WriteNullValue(); break;
                default: writer.WriteStringValue(m_data); break;
            }
        }
    }

    /// <summary>A member or element that is not there: equals null, reads as empty, and joins its parent once given a value.</summary>
    internal class JSONLazyCreator : JSONNode
    {
        JSONNode m_parent;
        readonly string m_key;

        public JSONLazyCreator(JSONNode parent, string key) { m_parent = parent; m_key = key; }

        void Attach(JSONNode value)
        {
            if (m_parent == null) return;
            if (m_key == null) m_parent.Add(value);
            else m_parent.Add(m_key, value);
            m_parent = null;
        }

        public override JSONNode this[string key]
        {
            get { return new JSONLazyCreator(this, key); }
            set { JSONClass obj = new JSONClass(); obj.Add(key, value); Attach(obj); }
        }

        public override JSONNode this[int index]
        {
            get { return new JSONLazyCreator(this, null); }
            set { JSONArray array = new JSONArray(); array.Add(value); Attach(array); }
        }

        public override void Add(string key, JSONNode item)
        {
            JSONClass obj = new JSONClass();
            obj.Add(key, item);
            Attach(obj);
        }

        public override void Add(JSONNode item)
        {
            JSONArray array = new JSONArray();
            array.Add(item);
            Attach(array);
        }

        public override string Value
        {
            get { return string.Empty; }
            set { Attach(new JSONData(value)); }
        }

        /// <summary>An empty array, so that reading a missing list finds nothing in it.</summary>
        public override JSONArray AsArray { get { return new JSONArray(); } }
        /// <summary>An empty object, so that reading a missing object finds nothing in it.</summary>
        public override JSONClass AsObject { get { return new JSONClass(); } }

        internal override void Write(Utf8JsonWriter writer) { writer.WriteStringValue(string.Empty); }
        public override string ToString() { return string.Empty; }
    }

    public static class JSON
    {
        /// <summary>Reads JSON text into nodes; text that is not JSON gives null.</summary>
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrEmpty(aJSON)) return null;
            try
            {
                using (JsonDocument document = JsonDocument.Parse(aJSON, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
                    return JSONNode.FromElement(document.RootElement);
            }
            catch (JsonException)
            {
                // Text that is not JSON gives null here; the library's own parser throws an
                // exception for some broken text, such as unmatched quotes.
                return null;
            }
        }
    }
}
