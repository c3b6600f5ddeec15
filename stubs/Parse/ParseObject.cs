// Stand-in for the Parse client SDK: ParseObject and ParseQuery over the in-process store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Parse
{
	public class ParseObject
	{
		protected Dictionary<string, object> m_fields = new Dictionary<string, object>();
		protected HashSet<string> m_dirty = new HashSet<string>();

		public ParseObject(string className) {
			ClassName = className;
		}

		public string ClassName { get; private set; }
		public string ObjectId { get; internal set; }
		// Kept with the object in memory only; the store does not check access.
		public ParseACL ACL { get; set; }

		public object this[string key] {
			get { return m_fields[key]; }
			set { m_fields[key] = value; m_dirty.Add(key); }
		}

		public bool ContainsKey(string key) {
			return m_fields.ContainsKey(key);
		}

		public void Add(string key, object value) {
			if (m_fields.ContainsKey(key))
				throw new ArgumentException("Key already exists: " + key);
			this[key] = value;
		}

		public T Get<T>(string key) {
			object _value = m_fields[key];
			if (_value is T)
				return (T)_value;
			return (T)Convert.ChangeType(_value, typeof(T), CultureInfo.InvariantCulture);
		}

		public bool IsDirty {
			get { return ObjectId == null || m_dirty.Count > 0; }
		}

		public bool IsKeyDirty(string key) {
			return m_dirty.Contains(key);
		}

		public static ParseQuery<ParseObject> GetQuery(string className) {
			return new ParseQuery<ParseObject>(className);
		}

		/// <summary>
		/// Saving, fetching and deleting finish before the call returns, so the Task comes back
		/// already completed or faulted, unlike the SDK, whose tasks end after a server round trip.
		/// Code that awaits it goes on at once, without yielding.
		/// </summary>
		public virtual Task SaveAsync() {
			if (ParseStore.Offline)
				return Task.FromException(ParseStore.OfflineError());
			if (ObjectId != null && ParseStore.Rows(ClassName)[ObjectId] == null)
				return Task.FromException(ParseStore.Error(ParseException.ErrorCode.ObjectNotFound, "Object not found."));
			Put();
			return Task.CompletedTask;
		}

		public virtual Task FetchAsync() {
			if (ParseStore.Offline)
				return Task.FromException(ParseStore.OfflineError());
			JObject _row = ObjectId == null ? null : ParseStore.Rows(ClassName)[ObjectId] as JObject;
			if (_row == null)
				return Task.FromException(ParseStore.Error(ParseException.ErrorCode.ObjectNotFound, "Object not found."));
			Load(ObjectId, _row);
			return Task.CompletedTask;
		}

		public virtual Task DeleteAsync() {
			if (ParseStore.Offline)
				return Task.FromException(ParseStore.OfflineError());
			if (ObjectId != null) {
				ParseStore.Rows(ClassName).Remove(ObjectId);
				ParseStore.Save();
			}
			return Task.CompletedTask;
		}

		// Writes the changed fields to the object's row (a new row for a new object).
		internal void Put() {
			JObject _table = ParseStore.Table(ClassName);
			if (ObjectId == null)
				ObjectId = ParseStore.NewId(10);
			JObject _row = _table[ObjectId] as JObject;
			if (_row == null)
				_table[ObjectId] = _row = new JObject();
			foreach (string _key in m_dirty)
				_row[_key] = ParseStore.ToToken(m_fields[_key]);
			m_dirty.Clear();
			ParseStore.Save();
		}

		internal void Load(string _id, JObject _row) {
			ObjectId = _id;
			m_fields.Clear();
			m_dirty.Clear();
			foreach (JProperty _prop in _row.Properties())
				m_fields[_prop.Name] = ParseStore.ToValue(_prop.Value);
		}

		internal static ParseObject FromRow(string _class, string _id, JObject _row) {
			ParseObject _obj = _class == "_User" ? new ParseUser() : new ParseObject(_class);
			_obj.Load(_id, _row);
			return _obj;
		}
	}

	public class ParseQuery<T> where T : ParseObject
	{
		private readonly string m_class;
		private readonly List<Func<JObject, bool>> m_conditions;
		private readonly int m_limit;

		public ParseQuery(string className) : this(className, new List<Func<JObject, bool>>(), 100) {
		}

		private ParseQuery(string _class, List<Func<JObject, bool>> _conditions, int _limit) {
			m_class = _class;
			m_conditions = _conditions;
			m_limit = _limit;
		}

		private ParseQuery<T> With(Func<JObject, bool> _condition) {
			return new ParseQuery<T>(m_class, new List<Func<JObject, bool>>(m_conditions) { _condition }, m_limit);
		}

		public ParseQuery<T> WhereEqualTo(string key, object value) {
			JToken _value = ParseStore.ToToken(value);
			return With(_row => JToken.DeepEquals(_row[key] ?? JValue.CreateNull(), _value));
		}

		public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values) {
			List<JToken> _values = values.Select(_v => ParseStore.ToToken(_v)).ToList();
			return With(_row => _row[key] != null && _values.Any(_v => JToken.DeepEquals(_row[key], _v)));
		}

		public ParseQuery<T> Limit(int count) {
			return new ParseQuery<T>(m_class, m_conditions, count);
		}

		private List<T> Run(int _limit) {
			return ParseStore.Rows(m_class).Properties()
				.Where(_p => m_conditions.All(_c => _c((JObject)_p.Value)))
				.Take(_limit)
				.Select(_p => (T)ParseObject.FromRow(m_class, _p.Name, (JObject)_p.Value))
				.ToList();
		}

		/// <summary>
		/// Queries too run against the store before returning, so the Task is already done, unlike
		/// the SDK's server round trip.
		/// </summary>
		public Task<IEnumerable<T>> FindAsync() {
			if (ParseStore.Offline)
				return Task.FromException<IEnumerable<T>>(ParseStore.OfflineError());
			return Task.FromResult<IEnumerable<T>>(Run(m_limit));
		}

		public Task<T> FirstOrDefaultAsync() {
			if (ParseStore.Offline)
				return Task.FromException<T>(ParseStore.OfflineError());
			return Task.FromResult(Run(1).FirstOrDefault());
		}

		public Task<T> FirstAsync() {
			if (ParseStore.Offline)
				return Task.FromException<T>(ParseStore.OfflineError());
			T _first = Run(1).FirstOrDefault();
			if (_first == null)
				return Task.FromException<T>(ParseStore.Error(ParseException.ErrorCode.ObjectNotFound, "No results matched the query."));
			return Task.FromResult(_first);
		}
	}
}
