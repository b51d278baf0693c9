/*
 * Wraps a generic enumerator over string-keyed JsonData pairs as a non-generic
 * IDictionaryEnumerator, so an ordered JSON object can be walked as a plain IDictionary in the
 * wrapped enumerator's order.
 */
using System.Collections;
using System.Collections.Generic;

namespace LitJson
{
    internal class OrderedDictionaryEnumerator : IDictionaryEnumerator
    {
        IEnumerator<KeyValuePair<string, JsonData>> list_enumerator;

        public object Current
        {
            get { return Entry; }
        }

        /// <summary>
        /// Builds a new DictionaryEntry from the current pair on every read; like Key and Value, it
        /// is only meaningful after MoveNext has returned true.
        /// </summary>
        public DictionaryEntry Entry
        {
            get
            {
                KeyValuePair<string, JsonData> curr =
                    list_enumerator.Current;

                return new DictionaryEntry(curr.Key, curr.Value);
            }
        }

        public object Key
        {
            get { return list_enumerator.Current.Key; }
        }

        public object Value
        {
            get { return list_enumerator.Current.Value; }
        }


        public OrderedDictionaryEnumerator(
            IEnumerator<KeyValuePair<string, JsonData>> enumerator)
        {
            list_enumerator = enumerator;
        }


        public bool MoveNext()
        {
            return list_enumerator.MoveNext();
        }

        public void Reset()
        {
            // Reset is passed straight through, so it throws whenever the wrapped enumerator does
            // not support resetting.
            list_enumerator.Reset();
        }
    }
}
