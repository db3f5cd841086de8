// Stand-in for UnityEngine.Hash128 (Unity engine): a 128-bit hash (asset bundle versions), written as 32 hex digits.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    [Serializable]
    public struct Hash128 : IEquatable<Hash128>
    {
        private ulong u64_0;
        private ulong u64_1;

        public Hash128(ulong u64_0, ulong u64_1)
        {
            this.u64_0 = u64_0;
            this.u64_1 = u64_1;
        }

        public bool isValid { get { return u64_0 != 0 || u64_1 != 0; } }

        /// <summary>Reads up to 32 hex digits (missing ones count as 0, as Unity's Parse does).</summary>
        public static Hash128 Parse(string hashString)
        {
            string s = (hashString ?? "").Trim();
            if (s.Length > 32) s = s.Substring(0, 32);
            s = s.PadRight(32, '0');
            ulong a, b;
            if (!ulong.TryParse(s.Substring(0, 16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out a)) a = 0;
            if (!ulong.TryParse(s.Substring(16, 16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out b)) b = 0;
            return new Hash128(a, b);
        }

        public override string ToString() { return u64_0.ToString("x16") + u64_1.ToString("x16"); }

        public static bool operator ==(Hash128 a, Hash128 b) { return a.Equals(b); }
        public static bool operator !=(Hash128 a, Hash128 b) { return !a.Equals(b); }

        public bool Equals(Hash128 other) { return u64_0 == other.u64_0 && u64_1 == other.u64_1; }
        public override bool Equals(object obj) { return obj is Hash128 && Equals((Hash128)obj); }
        public override int GetHashCode() { return u64_0.GetHashCode() ^ u64_1.GetHashCode(); }
    }
}
