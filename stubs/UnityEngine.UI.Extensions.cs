// Stand-in for UI Extensions' CLZF2: real LZF compression (raw LZF stream, no header), so saves and level files round-trip.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// LZF format: a control byte below 32 is followed by that many plus one literal bytes; any
    /// other control byte is a back-reference: length-2 in its top 3 bits (7 means one more length
    /// byte follows), then a 13-bit distance-1 (5 low bits of the control byte and the next byte).
    /// </summary>
    public static class CLZF2
    {
        const int HashBits = 14, MaxDistance = 8192, MaxLiteral = 32, MaxMatch = 264;

        public static byte[] Compress(byte[] inputBytes)
        {
            var input = inputBytes;
            var output = new List<byte>(input.Length / 2 + 16);
            var table = new int[1 << HashBits];
            Array.Fill(table, -1);
            int ip = 0, literalStart = 0, n = input.Length;
            while (ip + 2 < n)
            {
                int h = Hash(input, ip);
                int r = table[h];
                table[h] = ip;
                int distance = ip - r;
                if (r < 0 || distance > MaxDistance || input[r] != input[ip] || input[r + 1] != input[ip + 1] || input[r + 2] != input[ip + 2])
                {
                    ip++;
                    continue;
                }
                AddLiterals(output, input, literalStart, ip);
                int len = 3, max = Math.Min(n - ip, MaxMatch);
                while (len < max && input[r + len] == input[ip + len])
                    len++;
                int code = len - 2, off = distance - 1;
                if (code < 7)
                {
                    output.Add((byte)((code << 5) | (off >> 8)));
                }
                else
                {
                    output.Add((byte)((7 << 5) | (off >> 8)));
                    output.Add((byte)(code - 7));
                }
                output.Add((byte)off);
                for (int k = ip + 1; k < ip + len && k + 2 < n; k++)
                    table[Hash(input, k)] = k;
                ip += len;
                literalStart = ip;
            }
            AddLiterals(output, input, literalStart, n);
            return output.ToArray();
        }

        public static byte[] Decompress(byte[] inputBytes)
        {
            var input = inputBytes;
            var output = new List<byte>(input.Length * 3);
            int ip = 0;
            try
            {
                while (ip < input.Length)
                {
                    int ctrl = input[ip++];
                    if (ctrl < 32)
                    {
                        for (int end = ip + ctrl + 1; ip < end; ip++)
                            output.Add(input[ip]);
                        continue;
                    }
                    int len = ctrl >> 5;
                    if (len == 7)
                        len += input[ip++];
                    int r = output.Count - ((ctrl & 0x1f) << 8) - input[ip++] - 1;
                    if (r < 0)
                        throw new InvalidDataException("LZF back-reference before the start of the data");
                    for (int k = 0; k < len + 2; k++)
                        output.Add(output[r + k]);
                }
            }
            catch (IndexOutOfRangeException)
            {
                throw new InvalidDataException("LZF data ends in the middle of a run");
            }
            return output.ToArray();
        }

        static int Hash(byte[] d, int i)
        {
            uint v = (uint)((d[i] << 16) | (d[i + 1] << 8) | d[i + 2]);
            return (int)((v * 2654435761u) >> (32 - HashBits));
        }

        static void AddLiterals(List<byte> output, byte[] input, int from, int to)
        {
            while (from < to)
            {
                int count = Math.Min(MaxLiteral, to - from);
                output.Add((byte)(count - 1));
                for (int k = 0; k < count; k++)
                    output.Add(input[from + k]);
                from += count;
            }
        }
    }
}
