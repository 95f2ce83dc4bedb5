using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Managed ETC1 encoder. Each 4x4 block is stored in individual mode: two sub-blocks (side by
/// side or stacked, whichever fits better), each with a 4-bit base colour and the modifier table
/// that gives the least error. Width and height must be multiples of 4.
/// </summary>
public static class ETC1Encoder
{
    private static readonly int[,] Modifiers =
    {
        { 2, 8 }, { 5, 17 }, { 9, 29 }, { 13, 42 }, { 18, 60 }, { 24, 80 }, { 33, 106 }, { 47, 183 }
    };

    /// <summary>An ETC_RGB4 texture holding the texture's first mip level.</summary>
    public static Texture2D Encode(Texture2D texture)
    {
        byte[] data = EncodeETC1(texture.GetPixels32(0), texture.width, texture.height);
        var result = new Texture2D(texture.width, texture.height, TextureFormat.ETC_RGB4, false);
        result.LoadRawTextureData(data);
        result.Apply(false, true);
        return result;
    }

    /// <summary>8 bytes per 4x4 block, blocks row by row.</summary>
    public static byte[] EncodeETC1(Color32[] argb, int width, int height)
    {
        if (width % 4 != 0 || height % 4 != 0)
            throw new ArgumentException("ETC1 needs sizes that are multiples of 4");

        var output = new byte[width / 4 * (height / 4) * 8];
        var block = new Color32[16];
        int offset = 0;
        for (int by = 0; by < height; by += 4)
        {
            for (int bx = 0; bx < width; bx += 4)
            {
                for (int y = 0; y < 4; y++)
                    for (int x = 0; x < 4; x++)
                        block[x * 4 + y] = argb[(by + y) * width + bx + x];

                ulong side, stacked;
                long sideError = EncodeBlock(block, false, out side);
                long stackedError = EncodeBlock(block, true, out stacked);
                ulong word = stackedError < sideError ? stacked : side;
                for (int i = 0; i < 8; i++)
                    output[offset++] = (byte)(word >> (56 - i * 8));
            }
        }
        return output;
    }

    /// <summary>
    /// Keeps the top-left block of every 2x2 group of blocks: the image at half width and half
    /// height, with no re-encoding.
    /// </summary>
    public static byte[] HalfScaleETC1(byte[] etc1blocks, int width, int height)
    {
        int wInBlocks = width / 4;
        int hInBlocks = height / 4;
        using (var writer = new MemoryStream())
        {
            for (int y = 0; y < hInBlocks; y += 2)
                for (int x = 0; x < wInBlocks; x += 2)
                    writer.Write(etc1blocks, (y * wInBlocks + x) * 8, 8);
            return writer.ToArray();
        }
    }

    // Pixel i of the block is (x = i / 4, y = i % 4), the order of ETC1's index bits.
    private static long EncodeBlock(Color32[] block, bool flip, out ulong word)
    {
        word = flip ? 1UL << 32 : 0UL;
        long error = 0;
        for (int sub = 0; sub < 2; sub++)
        {
            int r = 0, g = 0, b = 0;
            for (int i = 0; i < 16; i++)
            {
                if (SubBlockOf(i, flip) != sub) continue;
                r += block[i].r; g += block[i].g; b += block[i].b;
            }
            int r4 = (r / 8 * 15 + 127) / 255, g4 = (g / 8 * 15 + 127) / 255, b4 = (b / 8 * 15 + 127) / 255;
            int baseR = r4 * 17, baseG = g4 * 17, baseB = b4 * 17;

            long bestError = long.MaxValue;
            int bestTable = 0;
            ulong bestIndices = 0;
            for (int table = 0; table < 8; table++)
            {
                long tableError = 0;
                ulong indices = 0;
                for (int i = 0; i < 16; i++)
                {
                    if (SubBlockOf(i, flip) != sub) continue;
                    long pixelBest = long.MaxValue;
                    int pixelIndex = 0;
                    for (int index = 0; index < 4; index++)
                    {
                        int modifier = Modifiers[table, index & 1] * ((index & 2) != 0 ? -1 : 1);
                        long e = Square(Clamp(baseR + modifier) - block[i].r)
                            + Square(Clamp(baseG + modifier) - block[i].g)
                            + Square(Clamp(baseB + modifier) - block[i].b);
                        if (e < pixelBest) { pixelBest = e; pixelIndex = index; }
                    }
                    tableError += pixelBest;
                    indices |= (ulong)(pixelIndex >> 1) << (16 + i) | (ulong)(pixelIndex & 1) << i;
                }
                if (tableError < bestError) { bestError = tableError; bestTable = table; bestIndices = indices; }
            }

            error += bestError;
            int shift = sub == 0 ? 4 : 0;
            word |= (ulong)r4 << (56 + shift) | (ulong)g4 << (48 + shift) | (ulong)b4 << (40 + shift);
            word |= (ulong)bestTable << (sub == 0 ? 37 : 34);
            word |= bestIndices;
        }
        return error;
    }

    private static int SubBlockOf(int pixel, bool flip)
    {
        return flip ? (pixel % 4 < 2 ? 0 : 1) : (pixel / 4 < 2 ? 0 : 1);
    }

    private static int Clamp(int value)
    {
        return value < 0 ? 0 : value > 255 ? 255 : value;
    }

    private static long Square(int value)
    {
        return (long)value * value;
    }
}
