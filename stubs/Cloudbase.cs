// Stand-in for the Cloudbase.io client (a cloud database server): plain, in-process, documents kept in a JSON file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Cloudbase.UI { }

namespace Cloudbase.DataCommands { }

namespace Cloudbase
{
	public enum CBConditionOperator { EQUALS }

	public class CBHelperSearchCondition
	{
		public string field;
		public CBConditionOperator op;
		public object value;

		public CBHelperSearchCondition(string field, CBConditionOperator op, object value)
		{
			this.field = field; this.op = op; this.value = value;
		}

		public bool Matches(JObject doc)
		{
			JToken v = doc[field];
			return v != null && JToken.DeepEquals(v, value == null ? JValue.CreateNull() : JToken.FromObject(value));
		}
	}

	public class CBResponseInfo
	{
		public bool postSuccess;
		public string function;
		public string OutputString;
	}

	public class CBHelper
	{
		// Kept in the file named by CLOUDBASE_FILE (default Cloudbase.json beside the PlayerPrefs file): read at first use,
		// written on each change.
		static Dictionary<string, List<JObject>> data;
		string password;

		static string FilePath => Environment.GetEnvironmentVariable("CLOUDBASE_FILE") ?? Path.Combine(Path.GetDirectoryName(PlayerPrefs.FilePath), "Cloudbase.json");
		static Dictionary<string, List<JObject>> collections => data ??= File.Exists(FilePath)
			? JsonConvert.DeserializeObject<Dictionary<string, List<JObject>>>(File.ReadAllText(FilePath)) : new Dictionary<string, List<JObject>>();
		static void Write() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(collections, Formatting.Indented));

		// Forgets the documents in memory (they are read again from the file).
		internal static void Reset() { data = null; }

		/// <summary>
		/// The app codes are only logged, whereas the real client uses them to identify the app to
		/// the Cloudbase server, so wrong codes go unnoticed here.
		/// </summary>
		public CBHelper(string appCode, string appUniqueCode)
		{
			Debug.Log("Cloudbase: helper for app " + appCode);
		}

		public void SetPassword(string md5Password) { password = md5Password; }

		static List<JObject> Collection(string name)
		{
			List<JObject> docs;
			if (!collections.TryGetValue(name, out docs))
				collections[name] = docs = new List<JObject>();
			return docs;
		}

		static void Answer(Func<CBResponseInfo, bool> callback, string function, string output)
		{
			Debug.Log("Cloudbase: " + function + " -> " + output);
			if (callback == null) return;
			// The answer arrives next frame, or once CLOUDBASE_LATENCY seconds of game time have passed.
			float.TryParse(Environment.GetEnvironmentVariable("CLOUDBASE_LATENCY"), NumberStyles.Float, CultureInfo.InvariantCulture, out float latency);
			double due = Time.time + latency - 1e-6;
			Action reply = null;
			// Every answer has postSuccess true: unlike calls to the real server, nothing here
			// fails for network or server reasons.
			reply = () => { if (Time.time < due) Host.Later(reply); else callback(new CBResponseInfo { postSuccess = true, function = function, OutputString = output }); };
			Host.Later(reply);
		}

		public void SearchDocument(string collection, CBHelperSearchCondition condition, Func<CBResponseInfo, bool> callback)
		{
			JArray found = new JArray();
			foreach (JObject doc in Collection(collection))
				if (condition.Matches(doc))
					found.Add(doc.DeepClone());
			Answer(callback, "search " + collection, found.ToString(Formatting.None));
		}

		public void InsertDocument(string collection, object document, Func<CBResponseInfo, bool> callback)
		{
			Collection(collection).Add(JObject.FromObject(document));
			Write();
			Answer(callback, "insert " + collection, "1 document inserted");
		}

		public void UpdateDocument(string collection, CBHelperSearchCondition condition, object document, Func<CBResponseInfo, bool> callback = null)
		{
			List<JObject> docs = Collection(collection);
			int n = 0;
			for (int i = 0; i < docs.Count; i++)
				if (condition.Matches(docs[i])) { docs[i] = JObject.FromObject(document); n++; }
			Write();
			Answer(callback, "update " + collection, n + " document(s) updated");
		}
	}
}
