/* Stands in for Unity's ScriptableObject: a data asset made by CreateInstance (Resources.Load fills it from JSON). */
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }
}
