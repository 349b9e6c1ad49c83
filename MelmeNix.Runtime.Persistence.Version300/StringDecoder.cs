/*
 * Returns strings by integer id, reading them from a manifest resource of the executing assembly
 * and caching them. GetString checks the cache under a lock and otherwise calls Decode. The first
 * Decode opens the resource, reads a header that selects either one shared key or keys stored with
 * each entry, and derives a seed that is kept in keySeed. Each lookup seeks to a position computed
 * from the id and seed, reads a flags word, reverses a byte transform, optionally mixes in the
 * assembly's public key token, optionally decompresses, and builds the string; an entry may also
 * redirect to another id. Once the cache holds 51 entries, the resource and key material are
 * released.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

internal static class StringDecoder
{
    /// <summary>
    /// Null before first use and again after the cache fills; Decode reopens the resource whenever
    /// it finds this null.
    /// </summary>
    private static ResourceStreamReader reader;
    /// <summary>
    /// Keyed by id, and also the lock object for GetString.
    /// </summary>
    private static Dictionary<int, string> cache;
    private static int checkState;
    private static int keySeed;
    /// <summary>
    /// Used only when the header has no shared key; a value of -1 means each entry stores its own
    /// key length.
    /// </summary>
    private static short fixedKeyLength;
    private static int options;
    /// <summary>
    /// When set, every entry uses this key and no per-entry key is read.
    /// </summary>
    private static byte[] sharedKey;
    /// <summary>
    /// Null when the assembly has no public key token.
    /// </summary>
    private static byte[] tokenBytes;
    /// <summary>
    /// Consumed and then zeroed the first time the resource is opened.
    /// </summary>
    private static int initialSeed;

    [MethodImpl(MethodImplOptions.NoInlining)]
    static StringDecoder()
    {
        int offset = 65499117;
        int salt = -1975796126 - offset;
        cache = new Dictionary<int, string>(51);
        initialSeed += -~~-~-~-(-~~(offset + -1642640644 ^ salt));
        options |= 16;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string GetString(int id)
    {
        string result;
        Dictionary<int, string> table = cache;
        lock (table)
        {
            if (!cache.TryGetValue(id, out result))
            {
                result = Decode(id, true);
            }
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static string Decode(int id, bool store)
    {
        int key = 1547235466;
        int mask = -685301045 ^ key;
        string result = null;
        while (true)
        {
            int seed;
            if (reader == null)
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                checkState |= -412002995 - key - mask;
                // The resource name is built two characters at a time from integer pairs, taking
                // the low or the high 16 bits first as each line shows.
                StringBuilder name = new StringBuilder();
                int pair = (-924926644 ^ key) + mask;
                name.Append((char)pair).Append((char)(pair >> 16));
                pair = key + 1323762112 - mask;
                name.Append((char)(pair >> 16)).Append((char)pair);
                pair = (-925778635 ^ key) + mask;
                name.Append((char)pair).Append((char)(pair >> 16));
                pair = 122544851 - key ^ mask;
                name.Append((char)pair).Append((char)(pair >> 16));
                pair = 1323827650 + key - mask;
                name.Append((char)(pair >> 16)).Append((char)pair);
                pair = (-924861118 ^ key) + mask;
                name.Append((char)(pair >> 16)).Append((char)pair);
                pair = -413605166 - key - mask;
                name.Append((char)pair);
                reader = new ResourceStreamReader(assembly.GetManifestResourceStream(name.ToString()));
                // A nonzero header length means that many bytes form sharedKey; zero means another
                // value follows and gives fixedKeyLength.
                short headerKeyLength = (short)(reader.ReadInt16() ^ (short)(-~-~~-(-~~(key ^ 685292604 ^ mask))));
                if (headerKeyLength == 0)
                {
                    fixedKeyLength = (short)(reader.ReadInt16() ^ (short)(-~~-(-~-~~(-413583995 - key - mask))));
                }
                else
                {
                    sharedKey = reader.ReadBytes(headerKeyLength);
                }
                // GetPublicKeyToken turns an empty token into null, so token mixing below depends
                // only on whether the assembly has a token.
                tokenBytes = GetPublicKeyToken(GetAssemblyName(assembly));
                seed = initialSeed;
                seed ^= -1585993282 + key ^ mask;
                initialSeed = 0;
                seed ^= (int)TimestampSource.GetTimestamp();
                seed ^= (-1583984015 ^ key) - mask;
                seed ^= key + 1956808643 + mask;
                int mixed = seed * (-413608072 - key - mask) % (-696226010 ^ key ^ mask);
                int step = 413613482 + key + mask;
                int accumulator = mixed ^ (key ^ 1757329736 ^ mask);
                // The accumulator is folded over every value the sequence yields, and the cursor
                // is released in finally even if enumeration throws.
                ICursor<int> cursor = ((IItemSource<int>)new s.SeedSequence(413613363 + key + mask) { Seed = accumulator }).GetEnumerator();
                try
                {
                    while (cursor.MoveNext())
                    {
                        accumulator ^= cursor.GetCurrent() - step;
                        step -= 3 + accumulator >> 8;
                    }
                }
                finally
                {
                    if (cursor != null)
                    {
                        cursor.Release();
                    }
                }
                seed ^= (-414307331 - key ^ mask) + -~~-(-~-~~-~((key ^ -685301371) - mask));
                seed ^= ~-~-~-(-~~-~(537888508 + key ^ mask));
                seed = accumulator + seed;
                // The seed is kept so later calls skip this setup and reuse the same value.
                keySeed = seed;
                checkState = checkState & (-656876101 ^ key) + mask ^ -413606577 - key - mask;
                // The options bit set by the static constructor decides whether checkState is
                // overwritten here.
                if ((options & -~~-(-~-~~-~(key ^ 685301051 ^ mask))) == 0)
                {
                    checkState = 786926961 + key - mask;
                }
            }
            else
            {
                seed = keySeed;
            }

            // For this one checkState value, a fixed three-character string is returned and
            // nothing is read.
            if (checkState == -786839037 - key + mask)
            {
                char[] marker = new char[3];
                marker[0] = (char)(-685301101 ^ key ^ mask);
                marker[1] = '0';
                marker[2] = (char)(413613453 + key + mask);
                return new string(marker);
            }

            // The entry position comes from the id XORed with constants and the seed, so the
            // resource stream must support seeking.
            int position = id ^ 75146019 - key - mask ^ seed;
            position ^= -1207117868 ^ key ^ mask;
            reader.GetStream().Position = position;

            byte[] entryKey;
            if (sharedKey != null)
            {
                entryKey = sharedKey;
            }
            else
            {
                short entryKeyLength;
                if (fixedKeyLength == -1)
                {
                    // A stored per-entry length is unmasked with the entry position, so the same
                    // bytes give different lengths at different offsets.
                    entryKeyLength = (short)(reader.ReadInt16() ^ -786912149 - key + mask ^ position);
                }
                else
                {
                    entryKeyLength = fixedKeyLength;
                }
                if (entryKeyLength == 0)
                {
                    entryKey = null;
                }
                else
                {
                    entryKey = reader.ReadBytes(entryKeyLength);
                    for (int i = 0; i != entryKey.Length; i++)
                    {
                        // Each key byte is XORed with one byte of keySeed chosen by i mod 4; for
                        // example, i = 0 uses bits 0-7, and both i = 1 and i = 5 use bits 8-15.
                        entryKey[i] ^= (byte)(keySeed >> ((3 & i) << 3));
                    }
                }
            }

            // One unmasked flags value marks a redirect entry rather than string data.
            int flags = reader.ReadInt32() ^ position ^ ~-(-~~-~-(-~~(key ^ -397569070 ^ mask))) ^ seed;
            if (flags == key + 413613363 + mask)
            {
                byte[] target = reader.ReadBytes(4);
                id = -1480356562 - key ^ mask ^ seed;
                // The four bytes form the new id in the order 1, 3, 0, 2 from the high byte down;
                // a cached id is returned at once, otherwise the loop decodes that id.
                id = (target[2] | target[3] << 16 | target[0] << 8 | target[1] << 24) ^ -id;
                if (cache.TryGetValue(id, out result))
                {
                    return result;
                }
                continue;
            }

            // The flags hold three option bits, and the remaining masked bits give the length of
            // the stored data.
            bool isAscii = (flags & (-925311691 ^ key) + mask) != 0;
            bool isCompressed = (flags & 660128459 - key - mask) != 0;
            bool isTransient = (flags & key + -1733870283 + mask) != 0;
            int dataLength = flags & (-145177910 - key - mask);

            byte[] data = reader.ReadBytes(dataLength);
            byte keyByte = entryKey[1];
            int count = data.Length;
            // The key stream is seeded from key bytes 0 and 2 and a value derived from the data
            // length; each output byte is key byte 1 XOR the stored byte XOR (3 plus the previous
            // stored byte) XOR a key stream byte.
            byte previous = (byte)(count + 11 ^ 7 + keyByte);
            uint state = (entryKey[0] | (uint)entryKey[2] << 8) + ((uint)previous << 3);
            ushort bits = 0;
            for (int i = 0; i < count; i++)
            {
                // The state advances once every two bytes, and each step yields two bytes: at i =
                // 0 the low byte of the state's upper 16 bits, at i = 1 its high byte.
                if ((i & 1) == 0)
                {
                    state = state * (uint)(413827378 + key + mask) + (uint)((-679575154 ^ key) - mask);
                    bits = (ushort)(state >> 16);
                }
                byte low = (byte)bits;
                bits >>= 8;
                byte cipher = data[i];
                data[i] = (byte)(keyByte ^ cipher ^ 3 + previous ^ low);
                previous = cipher;
            }

            // The token mix runs when having a token and checkState's comparison disagree; each
            // token byte is rotated left by three bits and the token repeats every 8 bytes, so
            // 0x81 becomes 0x0C.
            if ((tokenBytes != null) != (checkState != (key + 785279549 ^ mask)))
            {
                for (int i = 0; i < dataLength; i++)
                {
                    byte tokenByte = tokenBytes[i & 7];
                    tokenByte = (byte)(tokenByte << 3 | tokenByte >> 5);
                    data[i] = (byte)(data[i] ^ tokenByte);
                }
            }

            int check = checkState - 12;
            int length;
            byte[] plain;
            if (!isCompressed)
            {
                length = dataLength;
                plain = data;
            }
            else
            {
                // Compressed data starts with the output length in byte order 1, 0, 3, 2 from the
                // high byte down; decompression then starts at offset 4.
                length = data[2] | data[0] << 16 | data[3] << 8 | data[1] << 24;
                plain = new byte[length];
                Decompress(data, 4, plain);
            }

            // On the single-byte path each byte becomes one character; otherwise the bytes are
            // read as UTF-16 little-endian.
            if (isAscii && check == -785275197 - key + mask)
            {
                char[] chars = new char[length];
                for (int i = 0; i < length; i++)
                {
                    chars[i] = (char)plain[i];
                }
                result = new string(chars);
            }
            else
            {
                result = Encoding.Unicode.GetString(plain, 0, plain.Length);
            }

            // Unless check reaches one expected value, the decoded text is replaced by a number
            // formatted with a one-character format string.
            check += (-685301068 ^ key ^ mask) + (check & 3) << 5;
            if (check != key + 788494929 - mask)
            {
                int number = dataLength + id ^ -785946431 - key + mask ^ check & (-685299772 ^ key) - mask;
                StringBuilder format = new StringBuilder();
                int formatChar = key + 413613453 + mask;
                format.Append((char)(byte)formatChar);
                result = number.ToString(format.ToString());
            }

            // Transient entries are decoded again on every request; others are interned and
            // cached.
            if (!isTransient & store)
            {
                result = string.Intern(result);
                cache[id] = result;
                // Reaching 51 cached entries closes the resource and drops the key and token, so
                // any later uncached id runs the first-use setup again.
                if (cache.Count == 51)
                {
                    reader.Close();
                    reader = null;
                    sharedKey = null;
                    tokenBytes = null;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// GetName can throw for some assemblies, in which case the name is parsed from FullName
    /// instead.
    /// </summary>
    private static AssemblyName GetAssemblyName(Assembly assembly)
    {
        try
        {
            return assembly.GetName();
        }
        catch
        {
            return new AssemblyName(assembly.FullName);
        }
    }

    private static byte[] GetPublicKeyToken(AssemblyName assemblyName)
    {
        byte[] token = assemblyName.GetPublicKeyToken();
        if (token != null && token.Length == 0)
        {
            token = null;
        }
        return token;
    }

    /// <summary>
    /// Expands back-reference data: one control byte covers the next eight items, where a set bit
    /// means a copy and a clear bit means a literal byte. A copy takes two bytes, for example 0x14
    /// 0x05, giving a run of (0x14 &gt;&gt; 2) + 3 = 8 and a distance of 0x1405 &amp; 1023 = 5, so
    /// eight bytes are copied from five back, repeating the pattern where the ranges overlap. A
    /// distance reaching before the start ends decoding and leaves the remaining output as zeros.
    /// </summary>
    private static void Decompress(byte[] source, int offset, byte[] target)
    {
        int written = 0;
        int controlByte = 0;
        int bit = 128;
        int length = target.Length;
        while (written < length)
        {
            // bit starts at 128, so the first shift reaches 256 and loads a control byte before
            // any item is read.
            if ((bit = bit << 1) == 256)
            {
                bit = 1;
                controlByte = source[offset++];
            }
            if ((controlByte & bit) != 0)
            {
                int run = (source[offset] >> 2) + 3;
                int distance = (source[offset] << 8 | source[offset + 1]) & 1023;
                offset += 2;
                int from = written - distance;
                if (from < 0)
                {
                    return;
                }
                // The copy also stops when the output is full, even if the run is not finished.
                while ((run = run - 1) >= 0 && written < length)
                {
                    target[written++] = target[from++];
                }
            }
            else
            {
                target[written++] = source[offset++];
            }
        }
    }

    /// <summary>
    /// Reads little-endian integers and byte blocks from the resource stream through a four-byte
    /// scratch buffer.
    /// </summary>
    private sealed class ResourceStreamReader
    {
        private Stream stream;
        private byte[] buffer;

        public ResourceStreamReader(Stream stm)
        {
            this.stream = stm;
            this.buffer = new byte[4];
        }

        public Stream GetStream() =>
            this.stream;

        public short ReadInt16()
        {
            this.Fill(2);
            return (short)(this.buffer[0] | (this.buffer[1] << 8));
        }

        public int ReadInt32()
        {
            this.Fill(4);
            return (((this.buffer[0] | (this.buffer[1] << 8)) | (this.buffer[2] << 0x10)) | (this.buffer[3] << 0x18));
        }

        private void ThrowEndOfStream() =>
            throw new EndOfStreamException();

        /// <summary>
        /// Reads exactly po bytes into the buffer, looping over short reads, and throws
        /// EndOfStreamException if the stream ends first.
        /// </summary>
        private void Fill(int po)
        {
            int count = 0;
            if (po == 1)
            {
                int num3 = this.stream.ReadByte();
                if (num3 == -1)
                {
                    this.ThrowEndOfStream();
                }
                this.buffer[0] = (byte)num3;
            }
            else
            {
                do
                {
                    int num2 = this.stream.Read(this.buffer, count, po - count);
                    if (num2 == 0)
                    {
                        this.ThrowEndOfStream();
                    }
                    count += num2;
                }
                while (count < po);
            }
        }

        /// <summary>
        /// Clears the fields before closing, so a second Close finds a null stream and does
        /// nothing.
        /// </summary>
        public void Close()
        {
            Stream current = this.stream;
            this.stream = null;
            if (current != null)
            {
                current.Close();
            }
            this.buffer = null;
        }

        /// <summary>
        /// At the end of the stream this returns a shorter array instead of throwing; only a
        /// negative length throws.
        /// </summary>
        public byte[] ReadBytes(int po)
        {
            if (po < 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            byte[] destinationArray = new byte[po];
            int count = 0;
            do
            {
                int num2 = this.stream.Read(destinationArray, count, po);
                if (num2 == 0)
                {
                    break;
                }
                count += num2;
                po -= num2;
            }
            while (po > 0);
            if (count != destinationArray.Length)
            {
                byte[] sourceArray = new byte[count];
                Buffer.BlockCopy(destinationArray, 0, sourceArray, 0, count);
                destinationArray = sourceArray;
            }
            return destinationArray;
        }
    }
}
