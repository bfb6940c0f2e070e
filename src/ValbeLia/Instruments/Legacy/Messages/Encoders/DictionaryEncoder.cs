/*
 * Translates between wire keys and domain values using a table that subclasses fill through Add.
 * Encoding searches by value and writes the first matching key. Decoding reads a key through the
 * subclass's ReadKey and looks it up. Subclasses also say how many characters a key takes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValbeLia.IxtadorCore.Domain.Communication;
using log4net;

namespace ValbeLia.Instruments.Legacy.Messages.Encoders
{
    public abstract class DictionaryEncoder<TKey, TValue> : IEncoder<TValue>
    {
        private static readonly Type ClassType = typeof(DictionaryEncoder<TKey, TValue>);
        private static readonly ILog Logger = LogManager.GetLogger(ClassType);
        private readonly Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();

        /// <summary>
        /// A live view of the table's values, not a copy.
        /// </summary>
        public IEnumerable<TValue> DomainValues
        {
            get { return dictionary.Values; }
        }


        public abstract int NumberOfCharacters
        {
            get;
        }


        protected void Add(TKey encodedValue, TValue domainValue)
        {
            // A repeated key throws ArgumentException. A repeated value is allowed, but only one
            // of its keys is used when encoding.
            dictionary.Add(encodedValue, domainValue);
        }


        public virtual void Encode(TextWriter textWriter, TValue domainValue)
        {
            if (textWriter == null)
                return;
            if (!dictionary.ContainsValue(domainValue))
                throw new Exception(string.Format("Dictionay Encoder is missing key/value pair that has the value ({0}) '{1}'.",
                                                  typeof(TValue).Name, domainValue));
            // The search is linear. When several keys share the value, the first one in the
            // dictionary's enumeration is written.
            textWriter.Write(dictionary.First(keyValuePair => Equals(keyValuePair.Value, domainValue)).Key);
        }


        public virtual TValue Decode(TextReader textReader)
        {
            TValue domainValue = default(TValue);
            if (textReader != null)
            {
                TKey key = ReadKey(textReader);
                // An unknown key leaves domainValue at default(TValue), so failed lookups return
                // the default rather than throwing.
                dictionary.TryGetValue(key, out domainValue);
            }
            return domainValue;
        }


        protected abstract TKey ReadKey(TextReader reader);
    }
}
