/*
 * Key/value pair types: UnityKeyValuePair holds a generic key and value through virtual
 * properties, and UnityNameValuePair keeps a string key in the public name field.
 */
namespace UnityEngine
{
    public class UnityNameValuePair<V> : UnityKeyValuePair<string, V>
    {
        public string name;

        /// <summary>
        /// Key reads and writes name, so the base constructors' Key assignment fills that field.
        /// </summary>
        public override string Key
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public UnityNameValuePair() { }

        public UnityNameValuePair(string key, V value) : base(key, value) { }
    }

    public class UnityKeyValuePair<K, V>
    {
        public UnityKeyValuePair()
        {
            this.Key = default(K);
            this.Value = default(V);
        }

        public UnityKeyValuePair(K key, V value)
        {
            this.Key = key;
            this.Value = value;
        }

        public virtual K Key { get; set; }
        public virtual V Value { get; set; }
    }
}
