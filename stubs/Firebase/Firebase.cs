// Stand-in for the Firebase Unity SDK (App, Analytics, Auth, Realtime Database, editor
// extensions): events and database writes are kept in memory and logged. Nothing is sent.
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public class FirebaseApp
    {
        public static int dependencyChecks;
        public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();
        internal Dictionary<string, string> editorSettings = new Dictionary<string, string>();

        /// <summary>
        /// Always reports Available without checking anything and only counts the calls; the real
        /// SDK can report other statuses when dependencies are missing.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            dependencyChecks++;
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        public string Name;
        public object Value;
        public Parameter(string name, string value) { Name = name; Value = value; }
        public Parameter(string name, long value) { Name = name; Value = value; }
        public Parameter(string name, double value) { Name = name; Value = value; }
    }

    public static class FirebaseAnalytics
    {
        public static List<KeyValuePair<string, Parameter[]>> events = new List<KeyValuePair<string, Parameter[]>>();
        public static Dictionary<string, string> userProperties = new Dictionary<string, string>();

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            events.Add(new KeyValuePair<string, Parameter[]>(name, parameters));
            List<string> parts = new List<string>();
            foreach (Parameter p in parameters) parts.Add(p.Name + "=" + p.Value);
            Debug.Log("Analytics: " + name + " " + string.Join(", ", parts));
        }

        public static void SetUserProperty(string name, string value)
        {
            userProperties[name] = value;
            Debug.Log("Analytics: user property " + name + "=" + value);
        }
    }
}

namespace Firebase.Auth
{
    public class FirebaseUser
    {
        public string DisplayName { get; internal set; }
        public string UserId { get; internal set; }
    }

    public class FirebaseAuth
    {
        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();
        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            // Always succeeds at once with an empty display name and a new random id on every
            // call, with no Firebase project behind it.
            return Task.FromResult(new FirebaseUser { DisplayName = "", UserId = System.Guid.NewGuid().ToString("N") });
        }
    }
}

namespace Firebase.Database
{
    public class DatabaseReference
    {
        internal string path;
        public DatabaseReference Child(string pathString) { return new DatabaseReference { path = path == "" ? pathString : path + "/" + pathString }; }

        public Task SetRawJsonValueAsync(string json)
        {
            FirebaseDatabase.DefaultInstance.values[path] = json;
            Debug.Log("Database: " + path + " = " + json);
            return Task.CompletedTask;
        }
    }

    public class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();
        /// <summary>The JSON written, by path.</summary>
        public Dictionary<string, string> values = new Dictionary<string, string>();
        public DatabaseReference RootReference { get { return new DatabaseReference { path = "" }; } }
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string url) { app.editorSettings["DatabaseUrl"] = url; }
        public static void SetEditorP12FileName(this FirebaseApp app, string name) { app.editorSettings["P12FileName"] = name; }
        public static void SetEditorServiceAccountEmail(this FirebaseApp app, string email) { app.editorSettings["ServiceAccountEmail"] = email; }
        public static void SetEditorP12Password(this FirebaseApp app, string password) { app.editorSettings["P12Password"] = password; }
    }
}
