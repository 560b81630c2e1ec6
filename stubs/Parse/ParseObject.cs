// Stand-in for the Parse SDK's object model (ParseObject, ParseUser and the class and field name
// attributes), written for this project: objects keep their fields in memory under the names the
// attributes give. The calls that would reach a Parse server are in ParseServer.cs.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Parse
{
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class ParseClassNameAttribute : Attribute
	{
		public ParseClassNameAttribute(string className) { ClassName = className; }
		public string ClassName { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Property)]
	public sealed class ParseFieldNameAttribute : Attribute
	{
		public ParseFieldNameAttribute(string fieldName) { FieldName = fieldName; }
		public string FieldName { get; private set; }
	}

	public partial class ParseObject
	{
		readonly Dictionary<string, object> m_fields = new Dictionary<string, object>();

		public ParseObject() { }

		public string ClassName
		{
			get
			{
				ParseClassNameAttribute a = (ParseClassNameAttribute)GetType().GetCustomAttribute(typeof(ParseClassNameAttribute));
				return a != null ? a.ClassName : GetType().Name;
			}
		}
		public string ObjectId { get; set; }
		public bool IsDataAvailable { get { return true; } }

		// The field a property is stored under: its [ParseFieldName], else the property's own name.
		string FieldOf(string propertyName)
		{
			PropertyInfo p = GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			ParseFieldNameAttribute a = p == null ? null : (ParseFieldNameAttribute)p.GetCustomAttribute(typeof(ParseFieldNameAttribute));
			return a != null ? a.FieldName : propertyName;
		}

		protected T GetProperty<T>(string propertyName) { return GetProperty(default(T), propertyName); }
		protected T GetProperty<T>(T defaultValue, string propertyName)
		{
			object v;
			return m_fields.TryGetValue(FieldOf(propertyName), out v) && v is T ? (T)v : defaultValue;
		}
		protected void SetProperty<T>(T value, string propertyName) { this[FieldOf(propertyName)] = value; }

		public object this[string key]
		{
			get
			{
				object v;
				if (!m_fields.TryGetValue(key, out v)) throw new KeyNotFoundException("The given key was not present in the dictionary.");
				return v;
			}
			set { m_fields[key] = value; }
		}
		public bool ContainsKey(string key) { return m_fields.ContainsKey(key); }
	}

	[ParseClassName("_User")]
	public partial class ParseUser : ParseObject
	{
	}
}
