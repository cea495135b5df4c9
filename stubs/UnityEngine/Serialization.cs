// Stand-in for Unity's serialization: builds GameObjects, components and ScriptableObjects from the
// JSON files of the contract (prefabs, assets, scenes) by reflection, fills Unity-style defaults and
// placeholders, and implements Instantiate as a deep copy of serialized fields.
// References: "@Path" = a Resources file (its GameObject, the component of the field's type on its
// root, or the asset); "#Path" = an object of the same file, relative to the referring object's root
// ("#" = that root); in a scene, if not found there, the first segment names another root object. A JSON object as the value of an
// Object field creates it in place: {"type": "X", "fields": {...}} or just the fields; components
// get a child GameObject of the owner, objects with "components"/"children" are built as children.
// Placeholders are made only for fields of game (non-Stubs) components, so NGUI's own null-means-
// default fields (UIButtonMessage.target...) keep their meaning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serializer
    {
        // ---- type lookup by simple name over the loaded assemblies (Game wins over Stubs) ----
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static readonly HashSet<Assembly> indexed = new HashSet<Assembly>();
        static bool triedGame;

        internal static Type FindType(string name)
        {
            Type t;
            if (types.TryGetValue(name, out t)) return t;
            Index();
            if (!types.ContainsKey(name) && !triedGame)
            {
                triedGame = true;
                try { Assembly.Load("Game"); } catch (Exception) { }
                Index();
            }
            return types.TryGetValue(name, out t) ? t : null;
        }

        static void Index()
        {
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic || !indexed.Add(asm)) continue;
                string an = asm.GetName().Name;
                if (an.StartsWith("System") || an.StartsWith("Microsoft") || an == "mscorlib" || an == "netstandard") continue;
                Type[] all;
                try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types; }
                foreach (Type t in all)
                {
                    if (t == null || !typeof(Object).IsAssignableFrom(t)) continue;
                    if (!types.ContainsKey(t.Name) || an == "Game") types[t.Name] = t;
                }
            }
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }
        internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray || IsList(t)) return IsSerializableType(t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]);
            if (t.IsGenericType || t.IsAbstract || t.IsInterface || t.Assembly == typeof(object).Assembly) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }
        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] r;
            if (fieldCache.TryGetValue(type, out r)) return r;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (IsSerialized(f) && IsSerializableType(f.FieldType)) list.Add(f);
            return fieldCache[type] = list.ToArray();
        }
        static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null && IsSerialized(f)) return f;
            }
            return null;
        }

        internal static Component NewComponent(Type type) { return (Component)Activator.CreateInstance(type, true); }
        static object CreatePlain(Type t) { return Activator.CreateInstance(t, true); }

        class Ctx
        {
            public string file;
            public bool isScene;
            public readonly List<GameObject> roots = new List<GameObject>();
            public readonly List<KeyValuePair<object, JsonElement>> pending = new List<KeyValuePair<object, JsonElement>>();
            public readonly List<Component> built = new List<Component>();

            public GameObject FindLocal(string path, GameObject owner)
            {
                GameObject root = owner != null ? owner.transform.root.go : roots.Count > 0 ? roots[0] : null;
                if (root == null) return null;
                if (path == "") return root;
                Transform local = root.transform.Find(path);
                if (local != null || !isScene) return Found(local);
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject r in roots)
                    if (r.name == first) return slash < 0 ? r : Found(r.transform.Find(path.Substring(slash + 1)));
                return null;
            }
            static GameObject Found(Transform t) { return t != null ? t.go : null; }
        }

        static JsonElement Parse(string file)
        {
            var opts = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            return JsonDocument.Parse(File.ReadAllText(file), opts).RootElement;
        }
        static string Str(JsonElement e, string key)
        {
            JsonElement v;
            return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(key, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
        }
        static bool Has(JsonElement e, string key) { JsonElement v; return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(key, out v); }

        // A prefab ({"name","components","children"...}) gives a GameObject; {"type","fields"} an asset.
        // `register` sees the object before its fields are read, so references back to it resolve.
        internal static Object LoadFile(string file, Action<Object> register)
        {
            JsonElement root = Parse(file);
            var ctx = new Ctx { file = file };
            string typeName = Str(root, "type");
            if (typeName == null || Has(root, "components") || Has(root, "children"))
            {
                GameObject g = BuildTree(root, ctx, null);
                ctx.roots.Add(g);
                register(g);
                Finish(ctx);
                return g;
            }
            Type t = FindType(typeName);
            if (t == null) { Debug.LogError("Unknown type '" + typeName + "' in " + file); return null; }
            JsonElement fields;
            if (!root.TryGetProperty("fields", out fields)) fields = default(JsonElement);
            var asset = (Object)CreatePlain(t);
            asset.name = Path.GetFileNameWithoutExtension(file);
            register(asset);
            if (fields.ValueKind == JsonValueKind.Object) ApplyFields(asset, fields, ctx, null);
            Finish(ctx);
            Defaults(asset, 0);
            if (asset is ScriptableObject) Engine.AwakeAsset(asset);
            return asset;
        }

        internal static List<GameObject> LoadScene(string file)
        {
            var ctx = new Ctx { file = file, isScene = true };
            try
            {
                foreach (JsonElement e in Parse(file).EnumerateArray()) ctx.roots.Add(BuildTree(e, ctx, null));
                Finish(ctx);
            }
            catch (Exception e) { Debug.LogError("Cannot load scene " + file + ": " + e.Message); }
            return ctx.roots;
        }

        static GameObject BuildTree(JsonElement e, Ctx ctx, Transform parent)
        {
            var g = new GameObject(Str(e, "name") ?? "GameObject", false);
            if (parent != null) g.transform.AttachRaw(parent);
            JsonElement v;
            if (e.TryGetProperty("tag", out v)) g.tag = v.GetString();
            if (e.TryGetProperty("layer", out v)) g.layer = v.GetInt32();
            if (e.TryGetProperty("active", out v)) g.activeFlag = v.GetBoolean();
            if (e.TryGetProperty("position", out v)) g.transform.localPosition = (Vector3)ReadValue(v, typeof(Vector3), ctx, null);
            if (e.TryGetProperty("rotation", out v)) g.transform.localRotation = (Quaternion)ReadValue(v, typeof(Quaternion), ctx, null);
            if (e.TryGetProperty("scale", out v)) g.transform.localScale = (Vector3)ReadValue(v, typeof(Vector3), ctx, null);
            if (e.TryGetProperty("components", out v))
            {
                foreach (JsonElement c in v.EnumerateArray())
                {
                    string tn = Str(c, "type");
                    Type t = tn == null ? null : FindType(tn);
                    if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract)
                    { Debug.LogWarning("Unknown component type '" + tn + "' on " + g.name + " in " + ctx.file); continue; }
                    JsonElement f;
                    AddListed(g, t, c.TryGetProperty("fields", out f) ? f : default(JsonElement), ctx);
                }
                foreach (Component c in g.comps.ToArray()) AddRequired(g, c.GetType(), ctx);
            }
            if (e.TryGetProperty("children", out v))
                foreach (JsonElement c in v.EnumerateArray()) BuildTree(c, ctx, g.transform);
            return g;
        }

        static Component AddListed(GameObject g, Type t, JsonElement fields, Ctx ctx)
        {
            Component c = NewComponent(t);
            c.go = g;
            g.comps.Add(c);
            ctx.built.Add(c);
            if (fields.ValueKind == JsonValueKind.Object) ctx.pending.Add(new KeyValuePair<object, JsonElement>(c, fields));
            return c;
        }
        static void AddRequired(GameObject g, Type t, Ctx ctx)
        {
            foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (g.GetComponent(rc.m_Type0) == null) { AddListed(g, rc.m_Type0, default(JsonElement), ctx); AddRequired(g, rc.m_Type0, ctx); }
        }

        // Fields first (so "#" references see the whole tree), then Unity defaults and placeholders.
        static void Finish(Ctx ctx)
        {
            for (int i = 0; i < ctx.pending.Count; i++)
            {
                object target = ctx.pending[i].Key;
                ApplyFields(target, ctx.pending[i].Value, ctx, target is Component ? ((Component)target).go : null);
            }
            for (int i = 0; i < ctx.built.Count; i++)
            {
                Component c = ctx.built[i];
                Defaults(c, 0);
                if (c.GetType().Assembly != typeof(Engine).Assembly) Placeholders(c, ctx);
            }
        }

        static void ApplyFields(object target, JsonElement fields, Ctx ctx, GameObject owner)
        {
            Type type = target.GetType();
            foreach (JsonProperty p in fields.EnumerateObject())
            {
                try
                {
                    FieldInfo f = FindField(type, p.Name);
                    if (f != null) { f.SetValue(target, ReadValue(p.Value, f.FieldType, ctx, owner, p.Name)); continue; }
                    // Unlike Unity, whose serialized data only ever sets fields, a JSON key that
                    // names no serialized field falls back to a public writable property here, so
                    // that property's setter runs during loading.
                    PropertyInfo pi = type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
                    if (pi != null && pi.CanWrite) pi.SetValue(target, ReadValue(p.Value, pi.PropertyType, ctx, owner, p.Name));
                    else Debug.LogWarning(type.Name + " has no serialized field '" + p.Name + "' (" + ctx.file + ")");
                }
                catch (Exception e)
                {
                    while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                    Debug.LogWarning("Cannot set " + type.Name + "." + p.Name + " (" + ctx.file + "): " + e.Message);
                }
            }
        }

        static float[] Floats(JsonElement v)
        {
            var r = new float[v.GetArrayLength()];
            int i = 0;
            foreach (JsonElement x in v.EnumerateArray()) r[i++] = x.GetSingle();
            return r;
        }
        static float At(float[] a, int i, float d) { return i < a.Length ? a[i] : d; }

        static object ReadValue(JsonElement v, Type t, Ctx ctx, GameObject owner, string fieldName = null)
        {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v.GetString();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsEnum) return Enum.Parse(t, v.GetString(), true);
            if (t.IsPrimitive) return Convert.ChangeType(v.GetDecimal(), t, CultureInfo.InvariantCulture);
            if (v.ValueKind == JsonValueKind.Array && t.IsValueType)
            {
                float[] a = Floats(v);
                if (t == typeof(Vector3)) return new Vector3(At(a, 0, 0), At(a, 1, 0), At(a, 2, 0));
                if (t == typeof(Vector4)) return new Vector4(At(a, 0, 0), At(a, 1, 0), At(a, 2, 0), At(a, 3, 0));
                if (t == typeof(Color)) return new Color(At(a, 0, 0), At(a, 1, 0), At(a, 2, 0), At(a, 3, 1));
                if (t == typeof(Quaternion)) return new Quaternion(a[0], a[1], a[2], a[3]);
            }
            if (t.IsArray || IsList(t))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = new List<object>();
                foreach (JsonElement x in v.EnumerateArray()) items.Add(ReadValue(x, et, ctx, owner, fieldName));
                if (t.IsArray)
                {
                    Array arr = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (object o in items) list.Add(o);
                return list;
            }
            if (typeof(Object).IsAssignableFrom(t)) return ReadObject(v, t, ctx, owner, fieldName);
            if (v.ValueKind == JsonValueKind.Object)
            {
                object inst = CreatePlain(t);
                ApplyFields(inst, v, ctx, owner);
                return inst;
            }
            throw new FormatException("cannot read " + v.GetRawText() + " as " + t.Name);
        }

        static Object ReadObject(JsonElement v, Type t, Ctx ctx, GameObject owner, string fieldName)
        {
            if (v.ValueKind == JsonValueKind.String)
            {
                string s = v.GetString();
                if (s.StartsWith("@")) return Adapt(Resources.LoadRaw(s.Substring(1)), t, s);
                if (s.StartsWith("#")) return Adapt(ctx.FindLocal(s.Substring(1), owner), t, s);
                throw new FormatException("object reference '" + s + "' must start with @ or #");
            }
            if (v.ValueKind != JsonValueKind.Object) throw new FormatException("cannot read " + v.GetRawText() + " as " + t.Name);
            Type actual = t;
            JsonElement fields = v;
            string tn = Str(v, "type");
            if (tn != null)
            {
                actual = FindType(tn);
                if (actual == null) throw new FormatException("unknown type " + tn);
                if (!v.TryGetProperty("fields", out fields)) fields = default(JsonElement);
            }
            if (actual == typeof(GameObject) || Has(v, "components") || Has(v, "children"))
            {
                GameObject g = BuildTree(v, ctx, owner != null ? owner.transform : null);
                if (owner == null) ctx.roots.Add(g);
                return Adapt(g, t, fieldName);
            }
            if (typeof(Component).IsAssignableFrom(actual))
            {
                string name = fields.ValueKind == JsonValueKind.Object ? Str(fields, "name") : null;
                var g = new GameObject(name ?? fieldName ?? actual.Name, false);
                if (owner != null) g.transform.AttachRaw(owner.transform);
                Component c = AddListed(g, actual, fields, ctx);
                AddRequired(g, actual, ctx);
                return c;
            }
            var asset = (Object)CreatePlain(actual);
            if (fields.ValueKind == JsonValueKind.Object) ApplyFields(asset, fields, ctx, owner);
            Defaults(asset, 0);
            if (asset is ScriptableObject) Engine.AwakeAsset(asset);
            return asset;
        }

        // Turns a loaded object into what a field or Load(type) wants: the object itself, a prefab's
        // GameObject, or the component of that type on it.
        internal static Object Adapt(Object o, Type t, string what)
        {
            if (o == null) { if (what != null) Debug.LogWarning("Reference not found: " + what); return null; }
            if (t.IsInstanceOfType(o)) return o;
            GameObject g = o as GameObject ?? (o is Component ? ((Component)o).go : null);
            if (g != null)
            {
                if (t == typeof(GameObject)) return g;
                if (typeof(Component).IsAssignableFrom(t)) { Component c = g.GetComponent(t); if (c != null) return c; }
            }
            if (what != null) Debug.LogWarning(what + " is not a " + t.Name);
            return null;
        }

        // Unity never leaves serialized strings, arrays, lists or [Serializable] class fields null.
        static void Defaults(object target, int depth)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type ft = f.FieldType;
                object v = f.GetValue(target);
                if (v == null)
                {
                    if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (IsList(ft)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (!typeof(Object).IsAssignableFrom(ft) && !ft.IsValueType && depth < 7)
                    { object inst = CreatePlain(ft); Defaults(inst, depth + 1); f.SetValue(target, inst); }
                }
                else if (!(v is Object) && !(v is string) && !ft.IsValueType && depth < 7)
                {
                    if (v is IList) { foreach (object x in (IList)v) if (x != null && !(x is Object) && !(x is string) && !x.GetType().IsValueType) Defaults(x, depth + 1); }
                    else Defaults(v, depth + 1);
                }
            }
        }

        // A game component's GameObject or engine/NGUI component field left null gets a blank child.
        static void Placeholders(Component c, Ctx ctx)
        {
            // Unlike Unity, where an unassigned object reference stays null after loading, this
            // gives each null GameObject or concrete engine/NGUI component field a new child
            // GameObject that holds a fresh component of that type, or is itself the value.
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                Type ft = f.FieldType;
                if (!ReferenceEquals(f.GetValue(c), null)) continue;
                bool comp = typeof(Component).IsAssignableFrom(ft) && ft.Assembly == typeof(Engine).Assembly && !ft.IsAbstract
                    && ft != typeof(Component) && ft != typeof(Behaviour) && ft != typeof(MonoBehaviour);
                if (ft != typeof(GameObject) && !comp) continue;
                var g = new GameObject(f.Name, false);
                g.transform.AttachRaw(c.go.transform);
                if (ft == typeof(GameObject)) { f.SetValue(c, g); continue; }
                if (ft == typeof(Transform)) { f.SetValue(c, g.transform); continue; }
                Component pc = AddListed(g, ft, default(JsonElement), ctx);
                AddRequired(g, ft, ctx);
                f.SetValue(c, pc);
            }
        }

        internal static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject src = original as GameObject ?? (original is Component ? ((Component)original).go : null);
            if (src == null)
            {
                Object copy = (Object)CreatePlain(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject) Engine.AwakeAsset(copy);
                return copy;
            }
            GameObject root = CloneTree(src, null, map);
            root.name = src.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> kv in new List<KeyValuePair<Object, Object>>(map))
                if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map, 0);
            Engine.AddToScene(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, false) { tag = src.tag, layer = src.layer };
            g.activeFlag = src.activeFlag;
            map[src] = g;
            map[src.transform] = g.transform;
            Transform st = src.transform, gt = g.transform;
            if (parent != null) gt.AttachRaw(parent);
            gt.localPosition = st.localPosition; gt.localRotation = st.localRotation; gt.localScale = st.localScale;
            foreach (Component c in src.comps)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = NewComponent(c.GetType());
                n.go = g;
                g.comps.Add(n);
                map[c] = n;
            }
            foreach (Transform child in st.children) CloneTree(child.go, gt, map);
            return g;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            Object o = v as Object;
            if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array)
            {
                var a = (Array)v;
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return r;
            }
            if (IsList(t))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v) r.Add(CopyValue(x, map, depth));
                return r;
            }
            if (depth > 7) return null;
            object inst = CreatePlain(t);
            CopyFields(v, inst, map, depth + 1);
            return inst;
        }
    }
}
