// Stand-in for Unity's Resources folder and asset loading. Assets come from `Application.dataPath/Data/Resources`:
// - `<path>.asset.json` describes a ScriptableObject: {"$type": "Full.Type.Name", field: value, ...}; a field that
//   references another asset is {"$asset": "other/path"}.
// - any other GameObject or component path is a blank placeholder prefab carrying the script its file name names
//   (each serialized Component/GameObject field gets a blank child named after the field, recursively, each type
//   once along a branch; UnityEvents and [Serializable] fields new, lists empty, strings empty), wired from
//   `PrefabWiring.json` (buttons whose On Click call a method, animator parameters that send animation events).
// - art (Sprite, Texture2D, AudioClip, Material, ...) is a blank placeholder named after the path.
// Written for this project; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> m_Completed;
        public bool isDone { get; internal set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone) value(this);
                else m_Completed += value;
            }
            remove => m_Completed -= value;
        }

        internal void Complete()
        {
            if (isDone) return;
            isDone = true;
            Action<AsyncOperation> callbacks = m_Completed;
            m_Completed = null;
            callbacks?.Invoke(this);
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }

    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();
        private static readonly List<(ResourceRequest request, int frame)> s_Requests = new List<(ResourceRequest, int)>();
        private static JObject s_Wiring;

        internal static string Root => Path.Combine(Application.dataPath, "Data", "Resources");

        internal static void ClearCache()
        {
            s_Cache.Clear();
            s_Requests.Clear();
            s_Wiring = null;
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            path = path.Replace('\\', '/');
            if (s_Cache.TryGetValue((path, systemTypeInstance), out Object cached) && cached) return cached;
            Object asset = LoadUncached(path, systemTypeInstance);
            if (asset != null) s_Cache[(path, systemTypeInstance)] = asset;
            return asset;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The asset is loaded at once, so asset is already set before the request completes,
            // whereas Unity loads in the background and leaves asset null until done; completion
            // here comes from UpdateRequests in a later frame.
            ResourceRequest request = new ResourceRequest { m_Asset = Load(path, type) };
            s_Requests.Add((request, Time.frameCount));
            return request;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // The returned operation is already complete and nothing is unloaded, unlike Unity,
            // which frees assets that nothing references any more.
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }

        internal static void UpdateRequests()
        {
            foreach ((ResourceRequest request, int frame) in s_Requests.ToArray())
            {
                if (frame >= Time.frameCount) continue;
                s_Requests.Remove((request, frame));
                request.Complete();
            }
        }

        private static Object LoadUncached(string path, Type type)
        {
            string assetFile = Path.Combine(Root, path + ".asset.json");
            if (File.Exists(assetFile))
                return AssetFiles.LoadScriptableObject(path, assetFile, type);

            if (Placeholders.IsArt(type))
                return Placeholders.Art(type, path);

            string scriptName = Path.GetFileName(path);
            Type scriptType = TypeFinder.Find(scriptName);
            if (scriptType != null && typeof(Component).IsAssignableFrom(scriptType)
                && (type == typeof(Object) || type == typeof(GameObject) || type.IsAssignableFrom(scriptType)))
            {
                GameObject prefab = Placeholders.Prefab(scriptName, scriptType, Wiring(path) ?? Wiring(scriptName));
                return type == typeof(GameObject) || type == typeof(Object) ? prefab : prefab.GetComponent(scriptType);
            }
            // A GameObject or Object request that matched no asset file and no script still gives
            // a blank object, whereas Unity's Resources.Load returns null when nothing exists at
            // the path.
            if (type == typeof(Object) || type == typeof(GameObject))
            {
                GameObject blank = new GameObject(scriptName, true) { m_IsAsset = true };
                return blank;
            }
            return null;
        }

        internal static JObject Wiring(string prefabName)
        {
            if (s_Wiring == null)
            {
                string file = Path.Combine(Root, "PrefabWiring.json");
                s_Wiring = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
            }
            return s_Wiring[prefabName] as JObject;
        }
    }

    /// <summary>Reads ScriptableObject assets from their data files.</summary>
    internal static class AssetFiles
    {
        internal static Object LoadScriptableObject(string path, string file, Type requested)
        {
            JObject json = JObject.Parse(File.ReadAllText(file));
            string typeName = (string)json["$type"];
            Type type = typeName != null ? TypeFinder.Find(typeName) : requested;
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogError("Asset " + path + " names an unknown ScriptableObject type: " + typeName);
                return null;
            }
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = Path.GetFileName(path);
            Fill(so, json);
            Engine.OnScriptableObjectCreated(so);
            return so;
        }

        /// <param name="prefab">Where {"$child": name} references are looked up (a prefab being described).</param>
        internal static void Fill(object target, JObject json, GameObject prefab = null)
        {
            foreach (FieldInfo field in SerializationRules.SerializedFields(target.GetType()))
            {
                string key = field.Name;
                JToken token = json[key];
                if (token == null && key.StartsWith("<") && key.EndsWith(">k__BackingField"))
                    token = json[key.Substring(1, key.IndexOf('>') - 1)];
                if (token == null) continue;
                field.SetValue(target, Read(token, field.FieldType, prefab));
            }
        }

        private static object Read(JToken token, Type type, GameObject prefab)
        {
            if (token.Type == JTokenType.Null) return null;
            if (token is JObject child && child["$child"] != null && prefab != null)
            {
                // "Parent/Child" names a child under another one.
                string[] path = ((string)child["$child"]).Split('/');
                GameObject found = prefab.Walk(true).FirstOrDefault(g => g.name == path[path.Length - 1]
                    && (path.Length == 1 || g.transform.parent != null && g.transform.parent.name == path[0]));
                Type wanted = child["$type"] != null ? TypeFinder.Find((string)child["$type"]) : type;
                return found == null ? null : wanted == typeof(GameObject) ? (object)found : found.GetComponent(wanted);
            }
            if (token is JObject obj && obj["$asset"] != null)
            {
                Type assetType = obj["$type"] != null ? TypeFinder.Find((string)obj["$type"]) : typeof(Object).IsAssignableFrom(type) ? type : typeof(Object);
                return Resources.Load((string)obj["$asset"], assetType);
            }
            if (typeof(Object).IsAssignableFrom(type)) return null;
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                JArray items = (JArray)token;
                Array array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(Read(items[i], element, prefab), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JToken item in (JArray)token) list.Add(Read(item, element, prefab));
                return list;
            }
            if (token is JObject fields && !type.IsPrimitive && type != typeof(string) && !type.IsEnum)
            {
                string typeName = (string)fields["$type"];
                Type concrete = typeName != null ? TypeFinder.Find(typeName) ?? type : type;
                object instance = SerializationRules.NewInstance(concrete);
                Fill(instance, fields, prefab);
                return instance;
            }
            if (type.IsEnum) return Enum.ToObject(type, token.ToObject<long>());
            return token.ToObject(type);
        }
    }

    /// <summary>Blank placeholders for prefabs and art that no data file describes.</summary>
    internal static class Placeholders
    {
        internal static bool IsArt(Type type) =>
            typeof(Sprite).IsAssignableFrom(type) || typeof(Texture).IsAssignableFrom(type) || typeof(AudioClip).IsAssignableFrom(type)
            || typeof(Material).IsAssignableFrom(type) || typeof(Font).IsAssignableFrom(type) || typeof(TextAsset).IsAssignableFrom(type)
            || typeof(RuntimeAnimatorController).IsAssignableFrom(type);

        internal static Object Art(Type type, string path)
        {
            Object art = (Object)Activator.CreateInstance(type, true);
            art.name = Path.GetFileName(path);
            return art;
        }

        internal static GameObject Prefab(string name, Type scriptType, JObject wiring)
        {
            GameObject root = new GameObject(name, true) { m_IsAsset = true };
            Component script = AddBlank(root, scriptType);
            foreach (JToken component in (JArray)wiring?["components"] ?? new JArray())
                AddBlank(root, TypeFinder.Find((string)component));
            FillFields(root, script, new HashSet<Type> { scriptType });
            if (wiring != null) Wire(root, script, wiring);
            return root;
        }

        private static Component AddBlank(GameObject go, Type type)
        {
            Component existing = go.GetComponent(type);
            if (existing != null) return existing;
            Component c = typeof(Transform).IsAssignableFrom(type) ? go.transform : (Component)Activator.CreateInstance(type, true);
            if (!(c is Transform)) go.AttachClonedComponent(c);
            foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
                foreach (Type t in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                    if (t != null && !t.IsAbstract) AddBlank(go, t);
            // As Unity's default controls: a selectable is drawn by an Image on its own object.
            if (c is Selectable selectable && selectable.targetGraphic == null)
                selectable.targetGraphic = (Graphic)AddBlank(go, typeof(Image));
            return c;
        }

        /// <summary>Fills each serialized field of a component: objects with blank children, the rest with new values.</summary>
        private static void FillFields(GameObject owner, object target, HashSet<Type> branch)
        {
            foreach (FieldInfo field in SerializationRules.SerializedFields(target.GetType()))
            {
                Type type = field.FieldType;
                object current = field.GetValue(target);
                if (type == typeof(GameObject))
                {
                    // Hidden from the inspector, it can't be linked in the editor: the prefab leaves it empty.
                    if (branch.Contains(type) || field.IsDefined(typeof(HideInInspector), true)) continue;
                    GameObject child = NewChild(owner, field.Name);
                    field.SetValue(target, child);
                }
                else if (typeof(Component).IsAssignableFrom(type))
                {
                    if (type.IsAbstract || branch.Contains(type) || current is Object o && o) continue;
                    // A default engine control holds only its rects (content, fill); its other references stay empty.
                    if (field.DeclaringType.Assembly == typeof(Object).Assembly && type != typeof(RectTransform)) continue;
                    GameObject child = NewChild(owner, field.Name);
                    Component c = AddBlank(child, type);
                    // A bare UI rect (a slider's fill, a container) is drawn by an Image, as in Unity's default controls.
                    if (type == typeof(RectTransform)) AddBlank(child, typeof(Image));
                    field.SetValue(target, c);
                    HashSet<Type> inner = new HashSet<Type>(branch) { type };
                    FillFields(child, c, inner);
                    JObject wiring = Resources.Wiring(type.Name);
                    if (wiring != null) Wire(child, c, wiring);
                }
                else if (typeof(Object).IsAssignableFrom(type))
                {
                    if (IsArt(type) && !type.IsAbstract && current == null) field.SetValue(target, Art(type, field.Name));
                }
                else if (type == typeof(string))
                {
                    if (current == null) field.SetValue(target, "");
                }
                else if (current == null && !type.IsValueType)
                {
                    object value = SerializationRules.NewInstance(type);
                    field.SetValue(target, value);
                    if (SerializationRules.IsSerializableClass(type) && !(value is UnityEventBase) && !branch.Contains(type))
                        FillFields(owner, value, new HashSet<Type>(branch) { type });
                }
                else if (current != null && SerializationRules.IsSerializableClass(type) && !type.IsValueType
                         && !(current is UnityEventBase) && !(current is IList) && !branch.Contains(type))
                {
                    FillFields(owner, current, new HashSet<Type>(branch) { type });
                }
            }
        }

        private static GameObject NewChild(GameObject parent, string name)
        {
            GameObject child = new GameObject(name, true);
            parent.transform.AttachClonedChild(child.transform);
            return child;
        }

        /// <summary>Applies what only the prefab held: buttons wired to view methods and animation events.</summary>
        private static void Wire(GameObject root, Component script, JObject wiring)
        {
            if (wiring["children"] is JArray children)
                foreach (JObject description in children)
                {
                    string parentName = (string)description["parent"];
                    GameObject parent = parentName == null ? root : root.Walk(true).FirstOrDefault(g => g.name == parentName) ?? root;
                    GameObject existing = root.Walk(true).FirstOrDefault(g => g != root && g.name == (string)description["name"]);
                    if (existing != null)
                    {
                        existing.transform.m_Parent.m_Children.Remove(existing.transform);
                        parent.transform.AttachClonedChild(existing.transform);
                    }
                    GameObject child = existing ?? NewChild(parent, (string)description["name"]);
                    Component last = null;
                    foreach (JToken component in (JArray)description["components"] ?? new JArray())
                        last = AddBlank(child, TypeFinder.Find((string)component));
                    if (description["fields"] is JObject componentFields && last != null)
                        AssetFiles.Fill(last, componentFields, root);
                    // A project script added here gets blank links for what the description leaves empty.
                    foreach (MonoBehaviour added in child.GetComponents<MonoBehaviour>())
                        if (added.GetType().Assembly != typeof(Object).Assembly)
                            FillFields(child, added, new HashSet<Type> { added.GetType() });
                    if (description["position"] is JArray position)
                        child.transform.localPosition = new Vector3((float)position[0], (float)position[1], 0f);
                    if (description["active"] != null) child.m_ActiveSelf = (bool)description["active"];
                }
            if (wiring["fields"] is JObject fields)
                AssetFiles.Fill(script, fields, root);
            if (wiring["buttons"] is JObject buttons)
                foreach (KeyValuePair<string, JToken> pair in buttons)
                {
                    Transform found = root.Walk(true).Select(g => g.transform).FirstOrDefault(t => t.name == pair.Key);
                    GameObject go = found != null ? found.gameObject : NewChild(root, pair.Key);
                    Button button = go.GetComponent<Button>() ?? (Button)AddBlank(go, typeof(Button));
                    if (button.onClick == null) button.onClick = new Button.ButtonClickedEvent();
                    button.onClick.AddPersistentListener(script, (string)pair.Value);
                }
            if (wiring["toggles"] is JObject toggles)
                foreach (KeyValuePair<string, JToken> pair in toggles)
                {
                    GameObject parent = root.Walk(true).FirstOrDefault(g => g.name == (string)pair.Value["group"]) ?? root;
                    GameObject go = NewChild(parent, pair.Key);
                    Toggle toggle = (Toggle)AddBlank(go, typeof(Toggle));
                    toggle.group = parent.GetComponent<ToggleGroup>();
                    toggle.onValueChanged.AddPersistentListener(script, (string)pair.Value["method"], pair.Value["argument"]?.ToObject<object>());
                }
            if (wiring["animations"] is JObject animations)
                foreach (KeyValuePair<string, JToken> pair in animations)
                {
                    FieldInfo field = SerializationRules.SerializedFields(script.GetType()).FirstOrDefault(f => f.Name == pair.Key);
                    Animator animator = field?.GetValue(script) as Animator ?? root.GetComponentInChildren<Animator>(true);
                    if (animator == null) continue;
                    foreach (KeyValuePair<string, JToken> evt in (JObject)pair.Value)
                        animator.AddEvents(evt.Key, script, evt.Value.Select(v => (string)v).ToArray());
                }
        }
    }
}
