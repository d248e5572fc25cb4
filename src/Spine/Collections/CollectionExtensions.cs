using System;
using System.Collections.Generic;

namespace Spine.Collections {
	/// <summary>
	/// Provides static extension methods for collections.
	/// </summary>
	public static class CollectionExtensions
	{
		/// <summary>
		/// 	Returns a <see cref="OrderedDictionary{TKey, TValue}"/> according to a specified key
		/// 	selector function.
		/// </summary>
		/// <typeparam name="TSource">
		/// 	The type of the elements of <paramref name="source"/>.
		/// </typeparam>
		/// <typeparam name="TKey">
		/// 	The type of the keys returned by <paramref name="keySelector"/>.
		/// </typeparam>
		/// <param name="source">
		/// 	
		/// 	An <see cref="IEnumerable<T>"/> to create a
		/// 	<see cref="OrderedDictionary{TKey, TValue}"/> from.
		/// </param>
		/// <param name="keySelector">
		/// 	A function to extract a key from an element.
		/// </param>
		/// <returns>
		/// 	A <see cref="OrderedDictionary{TKey, TValue}"/> that contains keys and
		/// 	values.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// 	source -or- keySelector is null.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// 	keySelector produces duplicate keys for two elements.
		/// </exception>
		public static OrderedDictionary<TKey, TSource> ToOrderedDictionary<TSource, TKey>(
			this IEnumerable<TSource> source,
			Func<TSource, TKey> keySelector)
		{
			// Delegates to the overload below with a null comparer.
			return ToOrderedDictionary(source, keySelector, null);
		}

		/// <summary>
		/// 	Creates a <see cref="OrderedDictionary{TKey, TValue}"/> from an
		/// 	<see cref="IEnumerable<T>"/> according to a specified key
		/// 	selector function and a key comparer.
		/// </summary>
		/// <typeparam name="TSource">
		/// 	The type of the elements of <paramref name="source"/>.
		/// </typeparam>
		/// <typeparam name="TKey">
		/// 	The type of the keys returned by <paramref name="keySelector"/>.
		/// </typeparam>
		/// <param name="source">
		/// 	An <see cref="IEnumerable<T>"/> to create a
		/// 	<see cref="OrderedDictionary{TKey, TValue}"/> from.
		/// </param>
		/// <param name="keySelector">
		/// 	A function to extract a key from an element.
		/// </param>
		/// <param name="comparer">
		/// 	An <see cref="IEqualityComparer{TKey}" /> to compare keys.
		/// </param>
		/// <returns>
		/// 	A <see cref="OrderedDictionary{TKey, TValue}"/> that contains keys and
		/// 	values.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// 	<paramref name="source"/> is null or <paramref name="keySelector"/> is null.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// 	<paramref name="keySelector"/> produces duplicate keys for two elements.
		/// </exception>
		public static OrderedDictionary<TKey, TSource> ToOrderedDictionary<TSource, TKey>(
			this IEnumerable<TSource> source,
			Func<TSource, TKey> keySelector,
			IEqualityComparer<TKey> comparer)
		{
			// Arguments are checked before the source is enumerated.
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			if (keySelector == null)
			{
				throw new ArgumentNullException("keySelector");
			}

			// The comparer is passed through unchanged, including when it is null.
			OrderedDictionary<TKey,TSource> dict = new OrderedDictionary<TKey, TSource>(comparer);

			// The source is enumerated once, and entries are added in source order. If Add fails
			// on a duplicate key, the exception propagates and the partly built dictionary is
			// discarded.
			foreach (TSource value in source)
			{
				// The key selector runs exactly once per element, before that element is added.
				TKey key = keySelector(value);
				dict.Add(key, value);
			}

			return dict;
		}
	}
}
