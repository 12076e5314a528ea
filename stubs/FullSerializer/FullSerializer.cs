// Stand-in for FullSerializer: type-tagged JSON (via Newtonsoft's JToken) in which values kept as object come back with their own type.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
	public sealed class fsData
	{
		internal readonly JToken Token;
		internal fsData(JToken token) { Token = token; }
	}

	/// <summary>
	/// Empty, so every call returns default with no success or error state, unlike FullSerializer's
	/// fsResult, which reports failures; here errors throw.
	/// </summary>
	public struct fsResult { }

	public static class fsJsonParser
	{
		public static fsData Parse(string input) =>
			new fsData(JToken.ReadFrom(new JsonTextReader(new StringReader(input)) { DateParseHandling = DateParseHandling.None }));
	}

	public static class fsJsonPrinter
	{
		public static void CompressedJson(fsData data, TextWriter outputStream) => outputStream.Write(data.Token.ToString(Formatting.None));
	}

	public class fsSerializer
	{
		const string TypeKey = "$type", ContentKey = "$content";
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		public fsResult TrySerialize<T>(T instance, out fsData data)
		{
			data = new fsData(Write(instance, typeof(T)));
			return default;
		}

		public fsResult TryDeserialize<T>(fsData data, ref T instance)
		{
			instance = (T)Read(data.Token, typeof(T));
			return default;
		}

		static JToken Write(object value, Type declared)
		{
			if (value == null) return JValue.CreateNull();
			Type t = value.GetType();
			JToken body = WriteBody(value, t);
			// No $id/$ref tracking of shared or cyclic objects, which FullSerializer writes; each
			// reference is written out in full.
			return t == declared || t == Nullable.GetUnderlyingType(declared) ? body : new JObject { [TypeKey] = Name(t), [ContentKey] = body };
		}

		static JToken WriteBody(object value, Type t)
		{
			if (value is string || t.IsPrimitive || value is decimal) return JToken.FromObject(value);
			if (t.IsEnum) return new JValue(value.ToString());
			if (value is IDictionary dict)
			{
				Type vt = ArgOf(t, 1);
				var o = new JObject();
				foreach (DictionaryEntry e in dict) o[Convert.ToString(e.Key, Inv)] = Write(e.Value, vt);
				return o;
			}
			if (value is IEnumerable list)
			{
				Type et = ElementOf(t);
				return new JArray(list.Cast<object>().Select(x => Write(x, et)));
			}
			var fields = new JObject();
			// Only public instance fields are written and read, unlike FullSerializer, which also
			// handles auto-properties and [SerializeField] fields.
			foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Instance)) fields[f.Name] = Write(f.GetValue(value), f.FieldType);
			return fields;
		}

		static object Read(JToken token, Type t)
		{
			if (token.Type == JTokenType.Null) return null;
			if (token is JObject tagged && tagged[TypeKey] != null)
			{
				t = Find((string)tagged[TypeKey]);
				token = tagged[ContentKey];
			}
			t = Nullable.GetUnderlyingType(t) ?? t;
			if (t == typeof(object)) t = Guess(token);
			if (t == typeof(string)) return (string)token;
			if (t.IsEnum) return Enum.Parse(t, (string)token);
			if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(((JValue)token).Value, t, Inv);
			if (typeof(IDictionary).IsAssignableFrom(t))
			{
				var dict = (IDictionary)Activator.CreateInstance(t);
				Type kt = ArgOf(t, 0), vt = ArgOf(t, 1);
				foreach (var p in ((JObject)token).Properties())
					dict[kt == typeof(string) || kt == typeof(object) ? p.Name : kt.IsEnum ? Enum.Parse(kt, p.Name) : Convert.ChangeType(p.Name, kt, Inv)] = Read(p.Value, vt);
				return dict;
			}
			if (typeof(IEnumerable).IsAssignableFrom(t))
			{
				Type et = ElementOf(t);
				var items = token.Select(x => Read(x, et)).ToArray();
				if (t.IsArray)
				{
					var array = Array.CreateInstance(et, items.Length);
					Array.Copy(items, array, items.Length);
					return array;
				}
				object coll = Activator.CreateInstance(t);
				var add = t.GetMethod("Add", new[] { et }) ?? t.GetMethod("Enqueue", new[] { et }) ?? t.GetMethod("Push", new[] { et });
				foreach (var item in items) add.Invoke(coll, new[] { item });
				return coll;
			}
			object obj = Activator.CreateInstance(t, true);
			foreach (var p in ((JObject)token).Properties())
			{
				var f = t.GetField(p.Name, BindingFlags.Public | BindingFlags.Instance);
				if (f != null) f.SetValue(obj, Read(p.Value, f.FieldType));
			}
			return obj;
		}

		static Type Guess(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Integer: return typeof(long);
				case JTokenType.Float: return typeof(double);
				case JTokenType.Boolean: return typeof(bool);
				case JTokenType.Object: return typeof(System.Collections.Generic.Dictionary<string, object>);
				case JTokenType.Array: return typeof(System.Collections.Generic.List<object>);
				default: return typeof(string);
			}
		}

		static Type ArgOf(Type t, int i) => t.IsGenericType ? t.GetGenericArguments()[i] : typeof(object);

		static Type ElementOf(Type t) => t.IsArray ? t.GetElementType() : ArgOf(t, 0);

		static string Name(Type t) =>
			(t.IsGenericType ? t.GetGenericTypeDefinition().FullName + "[" + string.Join(",", t.GetGenericArguments().Select(a => "[" + Name(a) + "]")) + "]" : t.FullName)
			+ ", " + t.Assembly.GetName().Name;

		static Type Find(string name) => Type.GetType(name,
			an => AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == an.Name) ?? Assembly.Load(an),
			(a, n, ignoreCase) => a != null ? a.GetType(n) : Type.GetType(n), true);
	}
}
