// Stand-in for Unity's serialization (Unity itself is not here): empty values in serialized fields, as
// the inspector leaves them, and Instantiate's copy of a whole hierarchy with its serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Assembly _unity = typeof(Object).Assembly;

        /// <summary>Public or [SerializeField] instance fields; all but [NonSerialized] ones of Unity's own types.</summary>
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (t.Assembly == _unity || f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
                && t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t);
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool Copyable(Type t)
        {
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsSerializableClass(t)
                || (t.IsArray && t.GetArrayRank() == 1 && Copyable(t.GetElementType()))
                || (IsList(t) && Copyable(t.GetGenericArguments()[0]));
        }

        /// <summary>Gives each null string, array, List or [Serializable] field of the scripts an empty one.</summary>
        internal static void FillSerialized(object obj, int depth)
        {
            // Nesting stops once depth passes 7, so at most eight levels of [Serializable] objects
            // are filled, where Unity's own serializer goes ten levels deep.
            if (depth > 7)
                return;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                Type t = f.FieldType;
                if (f.DeclaringType.Assembly == _unity || f.GetValue(obj) != null)
                    continue;
                if (t == typeof(string))
                    f.SetValue(obj, "");
                else if (t.IsArray && t.GetArrayRank() == 1)
                    f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t))
                    f.SetValue(obj, Activator.CreateInstance(t));
                else if (IsSerializableClass(t) && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    object value = Activator.CreateInstance(t);
                    FillSerialized(value, depth + 1);
                    f.SetValue(obj, value);
                }
            }
        }

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            bool holding = Host.Holding;
            Host.Holding = true;
            GameObject clone = CloneTree(source, map);
            foreach (KeyValuePair<object, object> pair in map.ToArray())
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            clone.name = source.name + "(Clone)";
            clone.transform.localPosition = position ?? source.transform.position;
            clone.transform.localRotation = rotation ?? source.transform.rotation;
            clone.transform.localScale = source.transform.lossyScale;
            Host.Holding = holding;

            if (clone.activeSelf)
                Host.ActivityChanged(clone, true);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            if (source.transform is RectTransform)
                go.AddComponent<RectTransform>();
            go.activeSelfFlag = source.activeSelfFlag;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                go.Attach(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(source.GetType()))
                if (Copyable(f.FieldType))
                    f.SetValue(target, CopyValue(f.GetValue(source), map));
        }

        /// <summary>References into the copied hierarchy point at the copy; arrays, lists and [Serializable] objects are copied.</summary>
        static object CopyValue(object value, Dictionary<object, object> map)
        {
            object mapped;
            if (value == null || value is string || value.GetType().IsValueType)
                return value;
            if (value is Object)
                return map.TryGetValue(value, out mapped) ? mapped : value;
            if (value is Array)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(source.GetType().GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                    copy.SetValue(CopyValue(source.GetValue(i), map), i);
                return copy;
            }
            if (value is IList)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                    copy.Add(CopyValue(item, map));
                return copy;
            }
            object instance = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, instance, map);
            return instance;
        }
    }
}
