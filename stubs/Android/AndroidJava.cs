// Stand-in for the Android device's Java side (AndroidJavaClass, AndroidJavaObject). It records
// every call for the host and never calls back into the game: the billing side answers unpaid.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		/// <summary>Host: every call, static call and static field read, as "Class.member(arg, arg)".</summary>
		public static readonly List<string> calls = new List<string>();

		/// <summary>Host: what the share plugin's getCountry answers.</summary>
		public static string country = "US";

		readonly string className;
		string value;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public void Call(string methodName, params object[] args) { Record(methodName, args); }

		public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }

		public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }

		public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }

		public T GetStatic<T>(string fieldName)
		{
			calls.Add(className + "." + fieldName);
			if (typeof(T) == typeof(string)) return (T)(object)fieldName;
			return Answer<T>(fieldName, null, false);
		}

		public void Dispose() { }

		public override string ToString() { return className; }

		void Record(string member, object[] args)
		{
			calls.Add(className + "." + member + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a == null ? "null" : a.ToString())) + ")");
		}

		T Answer<T>(string member, object[] args, bool record = true)
		{
			if (record) Record(member, args);
			if (typeof(T) == typeof(AndroidJavaObject))
			{
				AndroidJavaObject answer = new AndroidJavaObject(member);
				if (member == "getPackageName") answer.value = Application.identifier;
				return (T)(object)answer;
			}
			if (typeof(T) == typeof(string))
			{
				if (member == "toString") return (T)(object)value;
				if (member == "getCountry") return (T)(object)country;
			}
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
