// Stand-in for the Parse SDK's server calls (current user, Facebook login, cloud functions, queries,
// saves and fetches), a plain stand-in written for this project: no user is signed in, and every
// call answers a Task that has already failed with a ParseException saying no Parse server is
// reachable from here (or is canceled, when its token already was).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseException : Exception
	{
		public enum ErrorCode { ConnectionFailed = 100 }

		public ParseException(ErrorCode code, string message, Exception cause = null) : base(message, cause) { Code = code; }
		public ErrorCode Code { get; private set; }
	}

	internal static class ParseServer
	{
		internal static Task<T> Unreachable<T>(string call, CancellationToken cancellationToken)
		{
			if (cancellationToken.IsCancellationRequested) return Task.FromCanceled<T>(cancellationToken);
			return Task.FromException<T>(new ParseException(ParseException.ErrorCode.ConnectionFailed,
				"No Parse server is reachable from here: " + call + " was not sent."));
		}
	}

	public partial class ParseObject
	{
		public Task SaveAsync() { return SaveAsync(CancellationToken.None); }
		public Task SaveAsync(CancellationToken cancellationToken) { return ParseServer.Unreachable<bool>("saving " + ClassName, cancellationToken); }
	}

	public static class ParseExtensions
	{
		public static Task<T> FetchIfNeededAsync<T>(this T obj) where T : ParseObject { return obj.FetchIfNeededAsync(CancellationToken.None); }
		public static Task<T> FetchIfNeededAsync<T>(this T obj, CancellationToken cancellationToken) where T : ParseObject
		{
			// The SDK's FetchIfNeededAsync fetches only when IsDataAvailable is false and
			// otherwise completes with the object itself; this stub fails every time, although
			// IsDataAvailable is always true here.
			return ParseServer.Unreachable<T>("fetching " + obj.ClassName, cancellationToken);
		}
	}

	public partial class ParseUser
	{
		public static ParseUser CurrentUser { get { return null; } }
		/// <summary>
		/// Does nothing in this stub; the SDK's LogOut clears the stored current user.
		/// </summary>
		public static void LogOut() { }
		public static ParseQuery<ParseUser> Query { get { return new ParseQuery<ParseUser>(); } }
	}

	public static class ParseFacebookUtils
	{
		public static Task<ParseUser> LogInAsync(string facebookId, string accessToken, DateTime expiration, CancellationToken cancellationToken)
		{
			return ParseServer.Unreachable<ParseUser>("Facebook login", cancellationToken);
		}
	}

	public static class ParseCloud
	{
		public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters, CancellationToken cancellationToken)
		{
			return ParseServer.Unreachable<T>("cloud function " + name, cancellationToken);
		}
	}

	// Each Where..., Limit and Include returns a new query, as the callers reassign them.
	public class ParseQuery<T> where T : ParseObject
	{
		readonly List<string> m_constraints;

		public ParseQuery() { m_constraints = new List<string>(); }
		ParseQuery(ParseQuery<T> from, string constraint) { m_constraints = new List<string>(from.m_constraints) { constraint }; }

		static string ClassName
		{
			get
			{
				ParseClassNameAttribute a = (ParseClassNameAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(ParseClassNameAttribute));
				return a != null ? a.ClassName : typeof(T).Name;
			}
		}

		public ParseQuery<T> WhereEqualTo(string key, object value) { return new ParseQuery<T>(this, key + " == " + value); }
		public ParseQuery<T> WhereGreaterThan(string key, object value) { return new ParseQuery<T>(this, key + " > " + value); }
		public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values) { return new ParseQuery<T>(this, key + " in " + Count(values)); }
		public ParseQuery<T> WhereNotContainedIn<TIn>(string key, IEnumerable<TIn> values) { return new ParseQuery<T>(this, key + " not in " + Count(values)); }
		public ParseQuery<T> Limit(int count) { return new ParseQuery<T>(this, "limit " + count); }
		public ParseQuery<T> Include(string key) { return new ParseQuery<T>(this, "include " + key); }

		static string Count<TIn>(IEnumerable<TIn> values) { return "(" + (values == null ? 0 : values.Count()) + " values)"; }

		public Task<IEnumerable<T>> FindAsync() { return FindAsync(CancellationToken.None); }
		public Task<IEnumerable<T>> FindAsync(CancellationToken cancellationToken)
		{
			return ParseServer.Unreachable<IEnumerable<T>>("query on " + ClassName + " [" + string.Join(", ", m_constraints) + "]", cancellationToken);
		}
	}
}
