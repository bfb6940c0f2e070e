using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALNERO.Common.CommonTools.BitTools
{
    /// <summary>
    /// Class containing bit and enum handling helpers.
    /// </summary>
    public static class BitHelper
    {
        /// <summary>
        /// Gets the combined bitmask of all given indexes; array indexes out of Range or negative are ignored
        /// example: returns integer (10) (== 1010) for input (1, 3)
        /// </summary>
        /// <param name="indexes">The indexes of all bits to be set in the bitmask</param>
        /// <returns></returns>
        public static int GetBitmask(params int[] indexes)
        {
            // Indexes outside 0..31 are skipped because C# masks an int shift count to its low
            // five bits, so 1 << 33 would set bit 1. Shift binds tighter than |. Index 31 sets the
            // sign bit, e.g. (0, 31) gives -2147483647. An empty list gives 0, and repeated
            // indexes change nothing.
            return indexes.Where(index => index >= 0 && index < 32)
                .Aggregate(0, (current, index) => current | 1 << index);
        }

        /// <summary>
        /// Counts the bits ( = i from 1 through 31 == 1).
        /// </summary>
        /// <param name="value">The value to be checked for set bits.</param>
        /// <returns>count of 1's in the bit representation of value</returns>
        public static int CountBits(int value)
        {
            var count = 0;
            // The loop ends when the single bit in i is shifted out past bit 31 and i becomes 0,
            // so all 32 bits are tested, sign bit included; -1 gives 32.
            for (int i = 1; i != 0; i <<= 1)
            {
                if ((value & i) != 0)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Counts the bits ( = i from 1 through 31 == 1).
        /// </summary>
        /// <param name="value">The value to be checked for set bits.</param>
        /// <returns>count of 1's in the bit representation of value</returns>
        public static int CountBits(uint value)
        {
            var count = 0;
            // Same 32-step walk as the int overload, ending when the bit leaves the top of i.
            for (uint i = 1; i != 0; i <<= 1)
            {
                if ((value & i) != 0)
                {
                    count++;
                }
            }

            return count;
        }


        /// <summary>
        /// Gets the index of the first set bit in mask from lowest to highest.
        /// </summary>
        /// <param name="mask">The mask.</param>
        /// <returns>index of least significant bit set, -1 if no bit is set at all</returns>
        public static int GetIndex(uint mask)
        {
            // For a one-bit test, == bit is the same as != 0. For example, 12 (1100) gives 2, and
            // 0 gives -1.
            for (int i = 0; i < 32; i++)
            {
                var bit = 1u << i;
                if ((mask & bit) == bit)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Gets the index of the first set bit in mask from highest to lowest.
        /// </summary>
        /// <param name="mask">The mask.</param>
        /// <returns>index of most significant bit set, -1 if no bit is set at all</returns>
        public static int GetHighestIndex(uint mask)
        {
            const uint Top = 0x80000000; // cannot be int because of sign shifting in bit operations
            // Walks down from bit 31, so 12 gives 3 and 0 gives -1.
            uint bit = Top;
            for (int i = 31; i >= 0; i--)
            {
                if ((mask & bit) != 0)
                {
                    return i;
                }

                bit >>= 1;
            }

            return -1;
        }

        /// <summary>
        /// Sets the bits specified either to on or to off.
        /// </summary>
        /// <param name="current">The base value.</param>
        /// <param name="bits">The bits that should be changed.</param>
        /// <param name="setBits">if set to <c>true</c> set bits to true, otherwise set bits to false.</param>
        /// <returns>new value with altered bits</returns>
        public static uint SetBits(uint current, uint bits, bool setBits)
        {
            // Only the bits named in bits change, e.g. (0xF, 0x3, false) gives 0xC and (0x4, 0x3,
            // true) gives 0x7.
            return setBits ? current | bits : current & ~bits;
        }

        /// <summary>
        /// Determines whether the given enum includes the specified flag. Meant to be used with enums declared with the [Flags] attribute.
        /// </summary>
        /// <remarks>Internal cast using 'Convert'; .NET3.5 does not offer a better method</remarks>
        /// <typeparam name="T">The Enum type.</typeparam>
        /// <param name="value">The enum value to check.</param>
        /// <param name="flag">The flags that should be included.</param>
        /// <returns>
        ///   <c>true</c> if [is bit set] [the specified value]; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentException">Enum base type must be an integer.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Value must be an integer type that will fit into 64 bits (unlikely to be an issue).</exception>
        public static bool IsBitSet<T>(T value, T flag) where T : IConvertible
        {
            var type
                = typeof(T); // sadly cannot be optimized, but anyhow just a constrained type variable now.

            // For an enum the underlying integer type decides the width; a plain integer T is used
            // as is.
            TypeCode typeCode = Type.GetTypeCode(type.IsEnum ? Enum.GetUnderlyingType(type) : type);

            switch (typeCode)
            {
                case TypeCode.Char:
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                    // Both values are widened through IConvertible, so a negative value throws
                    // OverflowException rather than being read as a bit pattern.
                    uint bits32 = ToUInt32(flag);
                    // Every bit of flag must be present, so a zero flag always returns true.
                    return (ToUInt32(value) & bits32) == bits32;

                case TypeCode.Int64:
                case TypeCode.UInt64:
                    ulong bits64 = ToUInt64(flag);
                    return (ToUInt64(value) & bits64) == bits64;

                default:
                    throw new ArgumentException("Enum base type must be an integer.");
            }
        }

        /// <summary>
        /// Determines whether the given enum includes any of the specified flags. Meant to be used with enums declared with the [Flags] attribute.
        /// </summary>
        /// <remarks>Internal cast using 'Convert'; .NET3.5 does not offer a better method</remarks>
        /// <typeparam name="T">The Enum type.</typeparam>
        /// <param name="value">The enum value to check.</param>
        /// <param name="flag">The flags that should be included.</param>
        /// <returns>
        ///   <c>true</c> if [is bit set] [the specified value]; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentException">Enum base type must be an integer.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Value must be an integer type that will fit into 64 bits (unlikely to be an issue).</exception>
        public static bool AnyBitsSet<T>(T value, T flag) where T : IConvertible
        {
            var type
                = typeof(T); // sadly cannot be optimized, but anyhow just a constrained type variable now.

            var typeCode = Type.GetTypeCode(type.IsEnum ? Enum.GetUnderlyingType(type) : type);

            switch (typeCode)
            {
                case TypeCode.Char:
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                    // At least one shared bit is needed, so a zero flag always returns false.
                    return (ToUInt32(value) & ToUInt32(flag)) != 0;

                case TypeCode.Int64:
                case TypeCode.UInt64:
                    return (ToUInt64(value) & ToUInt64(flag)) != 0;

                default:
                    // ArgumentOutOfRangeException derives from ArgumentException, so a caller
                    // catching ArgumentException also catches this.
                    throw new ArgumentOutOfRangeException("value", "Enum base type must be an integer.");
            }
        }

        /// <summary>
        /// Masks the specified enum based on the specified flag. Avoids the syntax noise of a bitwise & cast. Meant to be used with enums declared with the [Flags] attribute.
        /// </summary>
        /// <remarks>Internal cast using 'Convert'; .NET3.5 does not offer a better method</remarks>
        /// <typeparam name="T">The Enum type.</typeparam>
        /// <param name="value">The enum value to check.</param>
        /// <param name="flag">The flags that should be included.</param>
        /// <returns>masked enum</returns>
        /// <exception cref="ArgumentException">Enum base type must be an integer.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Value must be an integer type that will fit into 64 bits (unlikely to be an issue).</exception>
        public static T Mask<T>(T value, T flag) where T : IConvertible
        {
            var type
                = typeof(T); // sadly cannot be optimized, but anyhow just a constrained type variable now.

            var typeCode = Type.GetTypeCode(type.IsEnum ? Enum.GetUnderlyingType(type) : type);

            switch (typeCode)
            {
                case TypeCode.Char:
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                    // ToEnum goes through Enum.Parse, so T must be an enum here even though the
                    // switch accepts plain integer types. The result need not match a named
                    // member.
                    return ToEnum<T>(ToUInt32(value) & ToUInt32(flag));

                case TypeCode.Int64:
                case TypeCode.UInt64:
                    return ToEnum<T>(ToUInt64(value) & ToUInt64(flag));

                default:
                    throw new ArgumentOutOfRangeException("value", "Enum base type must be an integer.");
            }
        }

        /// <summary>
        /// Splits all set bits in mask into a list of non-zero values of type T
        /// </summary>
        /// <remarks>mostly intended for use with enumerations, but should work generically</remarks>
        /// <remarks>Internal cast using 'Convert'; .NET3.5 does not offer a better method</remarks>
        /// <typeparam name="T">either Enum or integer type of maximum size 64 bits</typeparam>
        /// <param name="mask">The mask.</param>
        /// <returns>list of IEnumerable</returns>
        /// <exception cref="ArgumentException">Enum must be an integer.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Value must be an integer type that will fit into 64 bits (unlikely to be an issue)</exception>
        public static IEnumerable<T> Split<T>(T mask) where T : IConvertible, IComparable
        {
            var type = typeof(T);
            // Split is an iterator, so an unsupported type throws only when enumeration starts,
            // not at the call.
            TypeCode typeCode = Type.GetTypeCode(type);

            switch (typeCode)
            {
                case TypeCode.Char:
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                    // Signed masks are reinterpreted bit for bit and sign-extended, and the loop
                    // stops when i shifts out to 0. Results come lowest bit first.
                    for (uint value = CastUInt32(mask, typeCode), i = 1; i != 0; i <<= 1)
                    {
                        if ((value & i) != 0)
                        {
                            var result = CastT<T>(i, typeCode);

                            // Bits above the width of T come from sign extension and cast down to
                            // zero, so they are dropped here. For example, (sbyte)-128 becomes
                            // 0xFFFFFF80 and yields only -128.
                            if (result.CompareTo(default(T)) == 0)
                            {
                                continue;
                            }

                            yield return result;
                        }
                    }

                    break;

                case TypeCode.Int64:
                case TypeCode.UInt64:
                    // 64-bit version of the same walk: 64 steps, ending when i overflows to 0.
                    for (ulong value = CastUInt64(mask, typeCode), i = 1; i != 0; i <<= 1)
                    {
                        if ((value & i) != 0)
                        {
                            var result = CastT<T>(i, typeCode);

                            if (result.CompareTo(default(T)) == 0)
                            {
                                continue;
                            }

                            yield return result;
                        }
                    }

                    break;

                default:
                    throw new ArgumentException("Please supply an integer type.");
            }
        }

        /// <summary>
        /// Splits all set bits in mask into a list of non-zero values of enum T
        /// </summary>
        /// <remarks>Just for convenience; will only work for enums, others use <see cref="Split{T}"/>.</remarks>
        /// <remarks>Internal cast using 'Convert'; .NET3.5 does not offer a better method</remarks>
        /// <typeparam name="T">the enum type - will throw an <see cref="ArgumentException"/> if it is not an enum type</typeparam>
        /// <param name="mask">The mask.</param>
        /// <returns>List of enums that appear to be set in the mask</returns>
        /// <exception cref="ArgumentException">Must be Enum type.</exception>
        /// <exception cref="ArgumentException">Enum must be an integer.</exception>
        /// <exception cref="ArgumentException">Enum value must be an integer type that will fit into 64 bits (unlikely to be an issue).</exception>
        public static IEnumerable<T> SplitEnum<T>(T mask) where T : IConvertible
        {
            var type = typeof(T);

            // SplitEnum is not an iterator, so a non-enum type or a negative mask throws at the
            // call. The per-bit conversion runs lazily through Select.
            if (!type.IsEnum)
            {
                throw new ArgumentException("Please supply an enum type.");
            }

            var typeCode = Type.GetTypeCode(Enum.GetUnderlyingType(type));

            switch (typeCode)
            {
                case TypeCode.Char:
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                    // Each set bit is parsed back into T whether or not a member carries that
                    // value, e.g. mask 5 yields T(1) and T(4).
                    return Split(ToUInt32(mask)).Select(value => ToEnum<T>(value));

                case TypeCode.Int64:
                case TypeCode.UInt64:
                    return Split(ToUInt64(mask)).Select(value => ToEnum<T>(value));

                default:
                    throw new ArgumentException("Enum base type must be an integer.");
            }
        }

        /// <summary>
        /// Gets the indexes enumerator for all of the set bits in the mask
        /// example: returns enumerator with integers 0,1,3,5 for input (1 + 2 + 8 + 32 == 00101011)
        /// use this implementation because we are interested in only a single Bit and not the pattern
        /// </summary>
        /// <param name="mask">The enum.</param>
        /// <returns></returns>
        public static IEnumerable<int> GetIndexes(uint mask)
        {
            // Indexes come in ascending order; a mask of 0 yields nothing.
            int i = 0;
            uint currentBit = 1;

            while (currentBit != 0)
            {
                if ((mask & currentBit) != 0)
                {
                    yield return i;
                }

                currentBit <<= 1;
                i++;
            }
        }

        /// <summary>
        /// Splits the specified 32 bit value based on the specified size of the sub-pattern (2,4 or 8 currently supported).
        /// </summary>
        /// <param name="pattern">The pattern.</param>
        /// <param name="size">The size of the sub-pattern (2,4,8).</param>
        /// <returns>
        /// Array of uints, each represending one sub-pattern.
        /// </returns>
        public static uint[] SplitBits(uint pattern, int size)
        {
            // Sizes that do not divide 32 drop the leftover top bits, e.g. size 3 gives 10 groups
            // covering 30 bits. Size 0 throws DivideByZeroException.
            var len = 32 / size;
            uint[] result = new uint[len];

            uint mask = 0;
            // Builds size low ones, e.g. 0xF for size 4.
            for (int i = 0; i < size; i++)
            {
                mask = (mask << 1) | 1;
            }

            for (int i = 0; i < len; i++)
            {
                // Element 0 holds the lowest group: (0x1234, 4) gives [4, 3, 2, 1, 0, 0, 0, 0].
                result[i] = pattern & mask;
                pattern >>= size;
            }

            return result;
        }

        /// <summary>
        /// Joins (reverre operation to <see cref="SplitBits"/>) the specified multiple "pattern" values into one 32 bit value.
        /// </summary>
        /// <param name="members">The array of the pattern members.</param>
        /// <param name="size">The size of the sub-pattern (2,4,8).</param>
        /// <returns>Joined value.</returns>
        public static uint JoinBits(uint[] members, int size)
        {
            uint result = 0;

            // Reversed so the last member lands in the highest group, mirroring SplitBits: [4, 3,
            // 2, 1] with size 4 gives 0x1234. Members are not masked, so one wider than size
            // spills into its neighbour. Too many members shift the highest-indexed ones out of
            // the top.
            foreach (uint member in members.Reverse())
            {
                result <<= size;
                result |= member;
            }

            return result;
        }

        /// <summary>
        /// Converts the specified instance to the ulong primitive type.  Error handling as with Convert.ToUint64.  
        /// For small integer types of type int or less, a succesfull cast to UInt64 is guaranteed to be representable by
        /// type byte without overflow.  Meant to be used with the <see cref="Split{T}"/> method.
        /// </summary>
        /// <param name="value">The value</param>
        /// <returns>
        /// The specified instance, as a 64-bit unsigned integer.
        /// </returns>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="OverflowException"/>
        /// <exception cref="InvalidCastException"/>
        /// <exception cref="FormatException"/>
        private static ulong ToUInt64(IConvertible value)
        {
            // The invariant format provider keeps culture out of the conversion. Negative values
            // throw OverflowException.
            return value.ToUInt64(System.Globalization.NumberFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// Converts the specified instance to the uint primitive type.  Error handling as with Convert.ToUint32.  
        /// For small integer types of type int or less, a succesfull cast to uint is guaranteed to be representable by
        /// type byte without overflow.  Meant to be used with the <see cref="Split{T}"/> method.
        /// </summary>
        /// <param name="value">The value</param>
        /// <returns>
        /// The specified instance, as a 32-bit unsigned integer.
        /// </returns>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="OverflowException"/>
        /// <exception cref="InvalidCastException"/>
        /// <exception cref="FormatException"/>
        private static uint ToUInt32(IConvertible value)
        {
            return value.ToUInt32(System.Globalization.NumberFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// Converts a given to integer value to the specified Enum type.
        /// </summary>
        /// <typeparam name="T">The Enum type.</typeparam>
        /// <param name="value">The source value.</param>
        /// <returns>T</returns>
        /// <exception cref="ArgumentException">Type parameter is not an enum type.</exception>
        private static T ToEnum<T>(ulong value)
        {
            // Round-trips through the invariant decimal string, which Enum.Parse accepts for any
            // in-range value, named or not. A non-enum T throws ArgumentException.
            return (T)Enum.Parse(typeof(T), value.ToString(System.Globalization.NumberFormatInfo.InvariantInfo), false);
        }

        /// <summary>
        /// Converts a given integer value of the type described by typeCode to uint.
        /// In order to apply the correct cast we need the typeCode anyhow.
        /// </summary>
        /// <param name="value">The source value.</param>
        /// <param name="typeCode">The underlying type supplied as type code.</param>
        /// <returns>value as uint</returns>
        /// <exception cref="ArgumentException">Can only convert 32 bit types to uint.</exception>
        private static uint CastUInt32(object value, TypeCode typeCode)
        {
            // The unbox must match the boxed type, which holds when typeCode comes from the same
            // T. Signed types sign-extend, e.g. (short)-1 becomes 0xFFFFFFFF, while char, byte and
            // ushort zero-extend.
            switch (typeCode)
            {
                case TypeCode.Int32:
                    return (uint)(int)value;

                case TypeCode.SByte:
                    return (uint)(sbyte)value;

                case TypeCode.Int16:
                    return (uint)(short)value;

                case TypeCode.Char:
                    return (char)value;

                case TypeCode.Byte:
                    return (byte)value;

                case TypeCode.UInt16:
                    return (ushort)value;

                case TypeCode.UInt32:
                    return (uint)value;

                default:
                    throw new ArgumentException("Please supply a 32 bit (or lower) integer type.");
            }
        }

        /// <summary>
        /// Converts a given uint to integer value of the type described by typeCode to T.
        /// In order to apply the correct cast we need the typeCode anyhow.
        /// </summary>
        /// <typeparam name="T">Destination type T.</typeparam>
        /// <param name="value">The source value.</param>
        /// <param name="typeCode">The type to convert to supplied as type code. Call only after making sure that T.TypeCode is 32 bit or less!</param>
        /// <returns>Value as T.</returns>
        /// <exception cref="ArgumentException">Can only convert 32 bit types to T.</exception>
        private static T CastT<T>(uint value, TypeCode typeCode)
        {
            // Boxing first lets a generic T be produced from a concrete integer. Narrowing casts
            // keep only the low bits, so bits above the width of T become 0.
            switch (typeCode)
            {
                case TypeCode.Int32:
                    return (T)(object)(int)value;

                case TypeCode.SByte:
                    return (T)(object)(sbyte)value;

                case TypeCode.Int16:
                    return (T)(object)(short)value;

                case TypeCode.Char:
                    return (T)(object)(char)value;

                case TypeCode.Byte:
                    return (T)(object)(byte)value;

                case TypeCode.UInt16:
                    return (T)(object)(ushort)value;

                case TypeCode.UInt32:
                    return (T)(object)value;

                default:
                    throw new ArgumentException("Please supply a 32 bit (or lower) integer type.");
            }
        }

        /// <summary>
        /// Converts a given integer value of the type described by typeCode to ulong.
        /// In order to apply the correct cast we need the typeCode anyhow.
        /// </summary>
        /// <param name="value">The source value.</param>
        /// <param name="typeCode">The underlying type supplied as type code.</param>
        /// <returns>value as ulong</returns>
        /// <exception cref="ArgumentException">Can only convert 64 bit types to ulong.</exception>
        private static ulong CastUInt64(object value, TypeCode typeCode)
        {
            switch (typeCode)
            {
                case TypeCode.Int64:
                    // A negative long is reinterpreted bit for bit, e.g. -1 becomes
                    // 0xFFFFFFFFFFFFFFFF.
                    return (ulong)(long)value;

                case TypeCode.UInt64:
                    return (ulong)value;

                default:
                    throw new ArgumentException("Please supply a 32 bit (or lower) integer type.");
            }
        }

        /// <summary>
        /// Converts a given ulong to integer value of the type described by typeCode to T.
        /// In order to apply the correct cast we need the typeCode anyhow.
        /// </summary>
        /// <typeparam name="T">Destination type T.</typeparam>
        /// <param name="value">The source value.</param>
        /// <param name="typeCode">The type to convert to supplied as type code. Call only after making sure that T.TypeCode is 64 bit!</param>
        /// <returns>Value as T.</returns>
        /// <exception cref="ArgumentException">Can only convert 64 bit types to T.</exception>
        private static T CastT<T>(ulong value, TypeCode typeCode)
        {
            switch (typeCode)
            {
                case TypeCode.Int64:
                    return (T)(object)(long)value;

                case TypeCode.UInt64:
                    return (T)(object)value;

                default:
                    throw new ArgumentException("Please supply a 32 bit (or lower) integer type.");
            }
        }
    }
}
