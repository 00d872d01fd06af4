/*
 * Base for dictionaries with string keys, passing V on to the two-parameter UnityDictionary.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

namespace UnityEngine
{
	public abstract class UnityDictionary<V> : UnityDictionary<string, V>
	{
		protected UnityDictionary() {}
	}
}
