/*
 * Stores at most one encoder per value type, keyed by the exact type, and hands it back typed.
 * Adding a second encoder for the same type throws ArgumentException from Dictionary.Add. A
 * missing type gives null.
 */
using System;
using System.Collections.Generic;
using ValbeLia.IxtadorCore.Domain.Communication;

namespace ValbeLia.Instruments.Legacy.Messages
{
    public class EncoderFactory : IEncoderFactory
    {
        protected void Add<TType>(IEncoder<TType> encoder)
        {
            if (encoder == null)
                return;

            encoders.Add(typeof(TType), encoder);
        }

        public IEncoder<TType> CreateEncoder<TType>()
        {
            Type key = typeof(TType);
            if (!encoders.ContainsKey(key))
                return null;
            // The cast holds because Add stores only an IEncoder<TType> under typeof(TType).
            return (IEncoder<TType>)encoders[key];
        }

        private readonly Dictionary<Type, object> encoders = new Dictionary<Type, object>();
    }
}
