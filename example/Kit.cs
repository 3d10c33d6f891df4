// The scene setups' tools: objects, components with their inspector values, placeholder art.
using System;
using System.Reflection;
using Spine.Unity;
using UnityEngine;

public static class Kit
{
    // A new object under parent (or a root) at that local position.
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    // Adds the component and gives it its inspector values: name, value, name, value...
    public static T Add<T>(GameObject go, params object[] values) where T : Component
    {
        T c = go.AddComponent<T>();
        for (int i = 0; i < values.Length; i += 2) Set(c, (string)values[i], values[i + 1]);
        return c;
    }

    // Sets a field (private or inherited too) as the inspector would.
    public static T Set<T>(T target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (f == null) continue;
            if (value is Array a && f.FieldType.IsArray && f.FieldType != value.GetType())
            {
                Array typed = Array.CreateInstance(f.FieldType.GetElementType(), a.Length);
                Array.Copy(a, typed, a.Length);
                value = typed;
            }
            f.SetValue(target, value);
            return target;
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    public static object Get(object target, string field)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (f != null) return f.GetValue(target);
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    // Placeholder art: a blank opaque sprite of that size in pixels (100 pixels a unit, pivot in the centre).
    public static Sprite Sprite(string name, int width = 100, int height = 100)
    {
        var tex = new Texture2D(width, height);
        var pixels = new Color[width * height];
        for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
        tex.SetPixels(pixels);
        tex.Apply();
        Sprite s = UnityEngine.Sprite.Create(tex, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    // A sprite object: SpriteRenderer with a placeholder sprite of that size.
    public static SpriteRenderer Art(GameObject go, int width = 100, int height = 100)
    {
        SpriteRenderer r = go.AddComponent<SpriteRenderer>();
        r.sprite = Sprite(go.name, width, height);
        return r;
    }

    // A Spine skeleton starting on that animation, with placeholder data: the animations (name, seconds, ...)
    // that the scripts wait on; the others last SkeletonDataAsset.DefaultDuration.
    public static SkeletonAnimation Skeleton(GameObject go, string start, bool loop, params object[] animations)
    {
        var data = new SkeletonDataAsset();
        for (int i = 0; i < animations.Length; i += 2) data.AddAnimation((string)animations[i], Convert.ToSingle(animations[i + 1]));
        return Add<SkeletonAnimation>(go, "skeletonDataAsset", data, "AnimationName", start, "loop", loop);
    }

    // What every scene holds: the main camera (orthographic, at z = -10) and the EasyTouch object.
    public static Camera MainCamera(float size = 5)
    {
        Obj("EasyTouch").AddComponent<EasyTouch>();
        GameObject go = Obj("Main Camera", null, 0, 0, -10);
        go.tag = "MainCamera";
        Camera cam = go.AddComponent<Camera>();
        cam.orthographicSize = size;
        return cam;
    }
}
