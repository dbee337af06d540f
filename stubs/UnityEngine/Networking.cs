// Stand-in for the Unity engine: UnityWebRequest and WWW over real HTTP (System.Net.Http), UnityEngine.Assertions,
// and the Android bridge (a Java class is found only where a stand-in of the same full name is loaded).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public enum UnityWebRequestResult { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data = new byte[0];
        public byte[] data { get { return m_Data; } }
        public string text { get { return Encoding.UTF8.GetString(m_Data); } }
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }
    public sealed class DownloadHandlerBuffer : DownloadHandler { }
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(m_Data); return t; } }
        public static Texture2D GetContent(UnityWebRequest www) { return ((DownloadHandlerTexture)www.downloadHandler).texture; }
    }
    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        /// <summary>
        /// The clip is always new and empty and the downloaded bytes are never decoded, unlike
        /// Unity, whose handler decodes the body into audio; GetContent below only sets the clip's
        /// name to the URL.
        /// </summary>
        public AudioClip audioClip { get { return new AudioClip(); } }
        public static AudioClip GetContent(UnityWebRequest www) { return new AudioClip { name = www.url }; }
    }
    public class UploadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data { get { return m_Data; } }
        public string contentType { get; set; }
        public void Dispose() { }
    }
    public sealed class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { m_Data = data; } }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    /// <summary>Sends real HTTP requests; the frame loop waits for one in flight, so a reply lands within the frame it was sent in.</summary>
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient();
        static readonly List<Task> s_InFlight = new List<Task>();
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbDELETE = "DELETE", kHttpVerbHEAD = "HEAD";
        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
        Task m_Task;
        UnityWebRequestAsyncOperation m_Op;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) : this(url, kHttpVerbGET) { }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        { this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public string url { get; set; }
        public Uri uri { get { return new Uri(url); } set { url = value.ToString(); } }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public int timeout { get; set; }
        /// <summary>
        /// chunkedTransfer and useHttpContinue are stored but never read, so the request goes out
        /// the same whatever they hold, whereas Unity uses them to shape the transfer.
        /// </summary>
        public bool chunkedTransfer { get; set; }
        public bool useHttpContinue { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get { return result == UnityWebRequestResult.ConnectionError; } }
        public bool isHttpError { get { return result == UnityWebRequestResult.ProtocolError; } }
        public UnityWebRequestResult result { get; private set; }
        /// <summary>
        /// Progress jumps from 0 to 1 when the request finishes, with no value in between, unlike
        /// Unity, which reports partial progress while bytes arrive.
        /// </summary>
        public float downloadProgress { get { return isDone ? 1f : 0f; } }
        public float uploadProgress { get { return isDone ? 1f : 0f; } }
        public ulong downloadedBytes { get { return (ulong)(downloadHandler?.data.Length ?? 0); } }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
        public static UnityWebRequest Delete(string uri) { return new UnityWebRequest(uri, kHttpVerbDELETE, new DownloadHandlerBuffer(), null); }
        public static UnityWebRequest Head(string uri) { return new UnityWebRequest(uri, kHttpVerbHEAD, new DownloadHandlerBuffer(), null); }
        public static UnityWebRequest Post(string uri, string postData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(WWWTranscoder.URLEncode(postData ?? ""))));
            r.uploadHandler.contentType = "application/x-www-form-urlencoded";
            return r;
        }
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data));
            foreach (var h in formData.headers) r.SetRequestHeader(h.Key, h.Value);
            return r;
        }
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var form = new WWWForm();
            foreach (var f in formFields) form.AddField(f.Key, f.Value);
            return Post(uri, form);
        }
        public static UnityWebRequest Put(string uri, byte[] bodyData) { return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData)); }
        public static UnityWebRequest Put(string uri, string bodyData) { return Put(uri, Encoding.UTF8.GetBytes(bodyData)); }

        public void SetRequestHeader(string name, string value) { m_Headers[name] = value; }
        public string GetRequestHeader(string name) { return m_Headers.TryGetValue(name, out var v) ? v : null; }
        public string GetResponseHeader(string name) { return m_ResponseHeaders.FirstOrDefault(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase)).Value; }
        public Dictionary<string, string> GetResponseHeaders() { return m_ResponseHeaders; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second send returns the first operation again, whereas Unity throws
            // InvalidOperationException for a request that has already been sent.
            if (m_Op != null) return m_Op;
            m_Op = new UnityWebRequestAsyncOperation { webRequest = this };
            m_Op.m_IsDone = () => isDone;
            // A request built without a download handler gets a buffer here, so downloadHandler is
            // never null after sending; in Unity it stays null and the body is discarded.
            if (downloadHandler == null) downloadHandler = new DownloadHandlerBuffer();
            m_Task = Run();
            lock (s_InFlight) s_InFlight.Add(m_Task);
            return m_Op;
        }
        public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }
        public void Abort() { if (!isDone) Finish(UnityWebRequestResult.ConnectionError, "Request aborted", 0); }
        /// <summary>
        /// Dispose does nothing here, while Unity frees the native request and, by default,
        /// disposes its upload and download handlers.
        /// </summary>
        public void Dispose() { }

        void Finish(UnityWebRequestResult r, string err, long code)
        {
            result = r; error = err; responseCode = code; isDone = true;
            if (downloadHandler != null) downloadHandler.isDone = true;
        }

        async Task Run()
        {
            try
            {
                if (url.StartsWith("file://"))
                {
                    var path = new Uri(url).LocalPath;
                    if (!File.Exists(path)) { Finish(UnityWebRequestResult.ConnectionError, "Cannot connect to destination host", 0); return; }
                    downloadHandler.m_Data = File.ReadAllBytes(path);
                    Finish(UnityWebRequestResult.Success, null, 200);
                    return;
                }
                var msg = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null && uploadHandler.data != null)
                {
                    msg.Content = new ByteArrayContent(uploadHandler.data);
                    if (uploadHandler.contentType != null) msg.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                }
                foreach (var h in m_Headers)
                    if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value))
                    {
                        if (msg.Content == null) msg.Content = new ByteArrayContent(new byte[0]);
                        msg.Content.Headers.Remove(h.Key);
                        msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                // A timeout of 0 means 30 seconds here, while in Unity 0 means no time limit.
                using (var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeout > 0 ? timeout : 30)))
                using (var resp = await s_Client.SendAsync(msg, cts.Token).ConfigureAwait(false))
                {
                    var body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    m_ResponseHeaders = resp.Headers.Concat(resp.Content.Headers).ToDictionary(h => h.Key, h => string.Join(",", h.Value));
                    downloadHandler.m_Data = body;
                    int code = (int)resp.StatusCode;
                    if (code >= 400) Finish(UnityWebRequestResult.ProtocolError, "HTTP/1.1 " + code + " " + resp.ReasonPhrase, code);
                    else Finish(UnityWebRequestResult.Success, null, code);
                }
            }
            catch (TaskCanceledException) { Finish(UnityWebRequestResult.ConnectionError, "Request timeout", 0); }
            catch (Exception e) { Finish(UnityWebRequestResult.ConnectionError, "Cannot connect to destination host (" + e.Message + ")", 0); }
        }

        /// <summary>Called by the frame loop: waits for the requests in flight, up to their time-out.</summary>
        internal static void WaitInFlight()
        {
            Task[] tasks;
            lock (s_InFlight) { tasks = s_InFlight.ToArray(); s_InFlight.Clear(); }
            if (tasks.Length > 0) Task.WaitAll(tasks, TimeSpan.FromSeconds(35));
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(), null); }
        /// <summary>
        /// nonReadable is ignored.
        /// </summary>
        public static UnityWebRequest GetTexture(string uri, bool nonReadable) { return GetTexture(uri); }
    }
    public static class UnityWebRequestMultimedia
    {
        /// <summary>
        /// audioType is ignored.
        /// </summary>
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) { return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAudioClip(), null); }
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    public static class WWWTranscoder
    {
        /// <summary>
        /// The string is returned unchanged, while Unity percent-encodes it, so Post(uri, string)
        /// sends postData as given.
        /// </summary>
        public static string URLEncode(string s) { return s; }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        /// <summary>
        /// Binary data is Base64-encoded into an ordinary url-encoded field, while Unity switches
        /// the form to multipart/form-data and sends the raw bytes.
        /// </summary>
        public void AddBinaryData(string fieldName, byte[] contents) { AddField(fieldName, Convert.ToBase64String(contents)); }
        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", m_Fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
        }
    }

    /// <summary>The older request class, over UnityWebRequest.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest m_Request;
        public WWW(string url) { m_Request = UnityWebRequest.Get(url); m_Request.SendWebRequest(); }
        public WWW(string url, WWWForm form) { m_Request = UnityWebRequest.Post(url, form); m_Request.SendWebRequest(); }
        public WWW(string url, byte[] postData) : this(url, postData, new Dictionary<string, string>()) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Request = new UnityWebRequest(url, postData == null ? UnityWebRequest.kHttpVerbGET : UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), postData == null ? null : new UploadHandlerRaw(postData));
            foreach (var h in headers) m_Request.SetRequestHeader(h.Key, h.Value);
            m_Request.SendWebRequest();
        }
        public override bool keepWaiting { get { return !m_Request.isDone; } }
        public string url { get { return m_Request.url; } }
        public bool isDone { get { return m_Request.isDone; } }
        public float progress { get { return m_Request.downloadProgress; } }
        public string error { get { return m_Request.error; } }
        public string text { get { return isDone ? m_Request.downloadHandler.text : ""; } }
        public byte[] bytes { get { return isDone ? m_Request.downloadHandler.data : new byte[0]; } }
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        public AssetBundle assetBundle { get { return AssetBundle.LoadFromMemory(bytes); } }
        public Dictionary<string, string> responseHeaders { get { return m_Request.GetResponseHeaders(); } }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
        /// <summary>
        /// version is ignored and nothing is cached, so each call downloads again, unlike Unity,
        /// which keeps asset bundles in a versioned cache.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        public void Dispose() { }
    }

    /// <summary>The Java side of Android: a Java class is found only when a loaded assembly holds a stand-in class of the same
    /// full name (e.g. com.unity3d.player.UnityPlayer); Call, Get and their static forms reach that class's public members of
    /// the same name. Any other class, method or field is missing, as on a machine without the plug-in.</summary>
    public class AndroidJavaObject : IDisposable
    {
        readonly Type m_Class;
        readonly object m_Object;
        public AndroidJavaObject(string className, params object[] args)
        {
            m_Class = FindClass(className);
            m_Object = Activator.CreateInstance(m_Class, args);
        }
        protected AndroidJavaObject() { }
        internal AndroidJavaObject(Type javaClass, object javaObject) { m_Class = javaClass; m_Object = javaObject; }

        internal static Type FindClass(string className)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = asm.GetType(className, false);
                if (t != null) return t;
            }
            throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }

        object Invoke(string methodName, object[] args, bool isStatic)
        {
            var flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            var m = m_Class?.GetMethods(flags).FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            if (m == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
            try { return m.Invoke(isStatic ? null : m_Object, args); }
            catch (TargetInvocationException e) { throw new AndroidJavaException(e.InnerException.ToString()); }
        }

        object Field(string fieldName, bool isStatic)
        {
            var flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            var f = m_Class?.GetField(fieldName, flags);
            if (f != null) return f.GetValue(isStatic ? null : m_Object);
            var p = m_Class?.GetProperty(fieldName, flags);
            if (p != null) return p.GetValue(isStatic ? null : m_Object);
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
        }

        static T Wrap<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject) && value != null && !(value is AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(value.GetType(), value);
            return (T)value;
        }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args, false); }
        public T Call<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(methodName, args, false)); }
        public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args, true); }
        public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(methodName, args, true)); }
        public T Get<T>(string fieldName) { return Wrap<T>(Field(fieldName, false)); }
        public T GetStatic<T>(string fieldName) { return Wrap<T>(Field(fieldName, true)); }
        /// <summary>
        /// Dispose does nothing here, while Unity releases the Java reference it holds.
        /// </summary>
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(FindClass(className), null) { }
    }
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
    }
    public sealed class AndroidJavaException : Exception { public AndroidJavaException(string message) : base(message) { } }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception { public AssertionException(string message, string userMessage) : base(message + " " + userMessage) { } }
    /// <summary>
    /// These checks always run here; Unity marks its Assert methods conditional on
    /// UNITY_ASSERTIONS, so their calls are removed from builds without that symbol.
    /// </summary>
    public static class Assert
    {
        public static bool raiseExceptions = true;
        static void Fail(string message, string user)
        {
            if (raiseExceptions) throw new AssertionException(message, user);
            Debug.LogAssertion(message + " " + user);
        }
        public static void IsTrue(bool condition) { IsTrue(condition, null); }
        public static void IsTrue(bool condition, string message) { if (!condition) Fail("Value was False", message); }
        public static void IsFalse(bool condition) { IsFalse(condition, null); }
        public static void IsFalse(bool condition, string message) { if (condition) Fail("Value was True", message); }
        public static void IsNull(object value) { IsNull(value, null); }
        public static void IsNull(object value, string message) { if (!(value == null || (value is Object o && !o))) Fail("Value was not Null", message); }
        public static void IsNotNull(object value) { IsNotNull(value, null); }
        public static void IsNotNull(object value, string message) { if (value == null || (value is Object o && !o)) Fail("Value was Null", message); }
        public static void AreEqual<T>(T expected, T actual) { AreEqual(expected, actual, null); }
        public static void AreEqual<T>(T expected, T actual, string message) { if (!EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are not equal. Expected: " + expected + " == " + actual, message); }
        public static void AreNotEqual<T>(T expected, T actual) { AreNotEqual(expected, actual, null); }
        public static void AreNotEqual<T>(T expected, T actual, string message) { if (EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are equal. Expected: " + expected + " != " + actual, message); }
    }
}
