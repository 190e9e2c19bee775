// SEED (temporary): throwaway signatures to be replaced by the real stand-in and then deleted.
// Throwaway declarations discovered by compiling src. Signatures follow the real Unity API,
// but only members that the snapshot actually uses are declared.
using System;
using System.Collections;
namespace UnityEngine
{
    public class Object
    {
        public string name { get { throw null; } set { } }
        public static void Destroy(Object obj) { }
        public static Object Instantiate(Object original) { throw null; }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { throw null; }
        public static void DontDestroyOnLoad(Object target) { }
        public static T FindObjectOfType<T>() where T : Object { throw null; }
        public static implicit operator bool(Object exists) { throw null; }
    }
    public class Component : Object
    {
        public GameObject gameObject { get { throw null; } }
        public Transform transform { get { throw null; } }
        public T GetComponent<T>() { throw null; }
        public T GetComponentInChildren<T>() { throw null; }
        public T[] GetComponentsInChildren<T>() { throw null; }
    }
    public class Behaviour : Component
    {
        public bool enabled { get { throw null; } set { } }
    }
    public class Coroutine { }
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { public WaitForSeconds(float seconds) { } }
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { throw null; }
        public Coroutine StartCoroutine(string methodName) { throw null; }
        public void StopCoroutine(string methodName) { }
        public void StopCoroutine(IEnumerator routine) { }
        public static void print(object message) { }
    }
    public class ScriptableObject : Object { }
    public sealed class GameObject : Object
    {
        public Transform transform { get { throw null; } }
        public void SetActive(bool value) { }
        public bool activeSelf { get { throw null; } }
        public T GetComponent<T>() { throw null; }
        public T[] GetComponents<T>() { throw null; }
        public T GetComponentInChildren<T>() { throw null; }
        public static GameObject Find(string name) { throw null; }
    }
    public class Transform : Component
    {
        public Transform parent { get { throw null; } set { } }
        public Vector3 position { get { throw null; } set { } }
        public Vector3 localPosition { get { throw null; } set { } }
        public Vector3 localScale { get { throw null; } set { } }
        public Quaternion rotation { get { throw null; } set { } }
    }
    public class Texture : Object { }
    public class Collider : Component { }
    public class BoxCollider : Collider
    {
        public Vector3 center { get { throw null; } set { } }
        public Vector3 size { get { throw null; } set { } }
    }
    public struct Vector2
    {
        public float x; public float y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }
    public struct Vector3
    {
        public float x; public float y;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; }
        public static Vector3 zero { get { throw null; } }
        public static Vector3 one { get { throw null; } }
    }
    public struct Quaternion
    {
        public static Quaternion identity { get { throw null; } }
        public static Quaternion Euler(float x, float y, float z) { throw null; }
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) { throw null; }
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { throw null; }
        public static Quaternion operator *(Quaternion lhs, Quaternion rhs) { throw null; }
    }
    public struct Color
    {
        public static Color white { get { throw null; } }
        public static Color Lerp(Color a, Color b, float t) { throw null; }
    }
    public struct Rect
    {
        public Rect(float x, float y, float width, float height) { }
    }
    public struct RaycastHit
    {
        public Transform transform { get { throw null; } }
    }
    public static class Physics
    {
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) { throw null; }
    }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
    public static class PlayerPrefs
    {
        public static void SetString(string key, string value) { }
        public static string GetString(string key) { throw null; }
        public static string GetString(string key, string defaultValue) { throw null; }
        public static void SetInt(string key, int value) { }
        public static int GetInt(string key) { throw null; }
        public static int GetInt(string key, int defaultValue) { throw null; }
        public static bool HasKey(string key) { throw null; }
        public static void DeleteKey(string key) { }
        public static void Save() { }
    }
    public static class Debug
    {
        public static void Log(object message) { }
        public static void LogWarning(object message) { }
        public static void LogError(object message) { }
        public static void Break() { }
    }
    public static class Mathf
    {
        public const float Rad2Deg = 57.29578f;
        public static int FloorToInt(float f) { throw null; }
        public static float Clamp(float value, float min, float max) { throw null; }
        public static int Clamp(int value, int min, int max) { throw null; }
        public static float Clamp01(float value) { throw null; }
        public static int Max(int a, int b) { throw null; }
        public static float Abs(float f) { throw null; }
        public static float Atan2(float y, float x) { throw null; }
    }
    public static class Time
    {
        public static float deltaTime { get { throw null; } }
        public static float fixedDeltaTime { get { throw null; } set { } }
    }
    public enum NetworkReachability { NotReachable }
    public enum SystemLanguage { Portuguese }
    public sealed class AsyncOperation : YieldInstruction { }
    public static class Application
    {
        public static NetworkReachability internetReachability { get { throw null; } }
        public static SystemLanguage systemLanguage { get { throw null; } }
        public static string dataPath { get { throw null; } }
        public static void Quit() { }
        public static void LoadLevel(string name) { }
        public static AsyncOperation LoadLevelAsync(string levelName) { throw null; }
        public static void OpenURL(string url) { }
    }
    public enum KeyCode { A, F1, Alpha1, Escape, Menu, RightArrow, LeftArrow }
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { throw null; }
        public static bool multiTouchEnabled { get { throw null; } set { } }
    }
    public static class Screen
    {
        public static int sleepTimeout { get { throw null; } set { } }
    }
    public static class Random
    {
        public static int Range(int min, int max) { throw null; }
    }
    public class GUI
    {
        public delegate void WindowFunction(int id);
        public static void Label(Rect position, string text) { }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { throw null; }
    }
    public class WWW
    {
        public WWW(string url) { }
        public string error { get { throw null; } }
        public string text { get { throw null; } }
        public static string EscapeURL(string s) { throw null; }
    }
    public sealed class AudioListener : Behaviour
    {
        public static bool pause { get { throw null; } set { } }
        public static float volume { get { throw null; } set { } }
    }
    // Only referenced inside '#if UNITY_ANDROID && !UNITY_EDITOR' (ParsePushNotification.cs:67-77)
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public FieldType GetStatic<FieldType>(string fieldName) { throw null; }
        public void CallStatic(string methodName, params object[] args) { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
    public class AnimationCurve
    {
        public float Evaluate(float time) { throw null; }
    }
}
namespace UnityEngine.EventSystems { }
namespace UnityEngine.SocialPlatforms { }
