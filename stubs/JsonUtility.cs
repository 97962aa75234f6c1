/* Stands in for Unity's JsonUtility: fields as Unity serializes them (public, or [SerializeField]; not [NonSerialized], no properties), enums as numbers. */
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UnityFields } },
        };

        static void UnityFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
                if (!(info.Properties[i].AttributeProvider is FieldInfo f) || f.IsNotSerialized) info.Properties.RemoveAt(i);
            foreach (var f in info.Type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                if (f.IsDefined(typeof(SerializeField)) && !f.IsNotSerialized)
                {
                    var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                    p.Get = f.GetValue;
                    p.Set = f.SetValue;
                    info.Properties.Add(p);
                }
        }

        // Sets the fields of the object (e.g. a ScriptableObject) that the JSON names; the others keep their values.
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using var doc = JsonDocument.Parse(json);
            foreach (var p in Options.GetTypeInfo(objectToOverwrite.GetType()).Properties)
                if (p.Set != null && doc.RootElement.TryGetProperty(p.Name, out var value))
                    p.Set(objectToOverwrite, value.Deserialize(p.PropertyType, Options));
        }
    }
}
