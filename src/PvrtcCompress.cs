/*
 * Encodes in two passes over the block grid. The first pass reduces each 4x4 block to two endpoint
 * colours cut to the format's bit widths: 5:5:4 for A and 5:5:5 for B. The second pass picks a
 * 2-bit modulation index for each pixel and packs both words. The second pass needs every block's
 * endpoints first, because Blend reads the four block centres around each pixel and wraps at the
 * texture edges.
 */
using System;
using UnityEngine;

/// <summary>
/// Managed PVRTC 4bpp encoder for square power-of-two textures, opaque colours only. Each 4x4
/// block gets colour A from the darkest and colour B from the brightest corner of its colour box;
/// each pixel then takes the modulation (0, 3/8, 5/8 or 1 of the way from A to B) closest to it,
/// measured against A and B blended between neighbouring blocks as the decoder blends them.
/// Blocks are stored in Morton order, 8 bytes each: modulation word, then colour word.
/// </summary>
public class PvrtcCompress
{
    /// <summary>
    /// The position in this array is the 2-bit value stored for each pixel, so the entries must
    /// stay in this order: index 2 means 5 eighths of the way from A to B.
    /// </summary>
    private static readonly int[] Weights = { 0, 3, 5, 8 };

    public byte[] EncodeRgb4Bpp(Texture2D texture)
    {
        int size = texture.width;
        // A 256x128 texture fails the square test, 96 fails the power-of-two test (96 & 95 = 64,
        // not 0), and 4 fails the minimum.
        if (size != texture.height || size < 8 || (size & (size - 1)) != 0)
            throw new ArgumentException("PVRTC needs a square power-of-two texture of at least 8x8");

        // Both passes index this row-major array as row * size + column.
        Color32[] pixels = texture.GetPixels32();
        // For example, a 64-pixel side gives 16 blocks per side, 256 blocks and 2048 output bytes.
        int blocks = size / 4;
        var colourA = new int[blocks * blocks, 3];
        var colourB = new int[blocks * blocks, 3];
        for (int by = 0; by < blocks; by++)
        {
            for (int bx = 0; bx < blocks; bx++)
            {
                // The minimum starts at 255 and the maximum at 0, so the first pixel sets both.
                int[] min = { 255, 255, 255 }, max = { 0, 0, 0 };
                for (int y = 0; y < 4; y++)
                    for (int x = 0; x < 4; x++)
                    {
                        var p = pixels[(by * 4 + y) * size + bx * 4 + x];
                        int[] c = { p.r, p.g, p.b };
                        for (int k = 0; k < 3; k++) { min[k] = Math.Min(min[k], c[k]); max[k] = Math.Max(max[k], c[k]); }
                    }
                int i = by * blocks + bx;
                // Red and green keep their top 5 bits and A's blue keeps 4; a minimum red of 200
                // is stored as 25 and read back by Expand as 206.
                colourA[i, 0] = min[0] >> 3; colourA[i, 1] = min[1] >> 3; colourA[i, 2] = min[2] >> 4;
                colourB[i, 0] = max[0] >> 3; colourB[i, 1] = max[1] >> 3; colourB[i, 2] = max[2] >> 3;
            }
        }

        var output = new byte[blocks * blocks * 8];
        for (int by = 0; by < blocks; by++)
        {
            for (int bx = 0; bx < blocks; bx++)
            {
                uint modulation = 0;
                for (int y = 0; y < 4; y++)
                    for (int x = 0; x < 4; x++)
                    {
                        int px = bx * 4 + x, py = by * 4 + y;
                        // The lost-bit counts must match the shifts above, or the expanded
                        // endpoints differ from what a decoder rebuilds from the stored bits.
                        var a = Blend(colourA, blocks, px, py, new[] { 3, 3, 4 });
                        var b = Blend(colourB, blocks, px, py, new[] { 3, 3, 3 });
                        var p = pixels[py * size + px];
                        int[] c = { p.r, p.g, p.b };
                        // The comparison is strict, so on a tie the lower index wins.
                        long best = long.MaxValue;
                        int bestIndex = 0;
                        for (int m = 0; m < 4; m++)
                        {
                            long e = 0;
                            for (int k = 0; k < 3; k++)
                            {
                                // Integer division truncates: with a = 0, b = 255 and m = 1 this
                                // gives 765 / 8 = 95.
                                int d = (a[k] * (8 - Weights[m]) + b[k] * Weights[m]) / 8 - c[k];
                                e += d * d;
                            }
                            if (e < best) { best = e; bestIndex = m; }
                        }
                        // Pixel (x, y) takes bits 2*(y*4+x), so pixel (3, 3) fills bits 30 and 31.
                        modulation |= (uint)bestIndex << ((y * 4 + x) * 2);
                    }

                int i = by * blocks + bx;
                // Bits 31 and 15 are the opaque flags of B and A. Bit 0, left clear, selects the
                // standard modulation mode. A fills bits 1 to 14 and B fills bits 16 to 30.
                uint colour = 0x80008000u
                    | (uint)colourB[i, 0] << 26 | (uint)colourB[i, 1] << 21 | (uint)colourB[i, 2] << 16
                    | (uint)colourA[i, 0] << 10 | (uint)colourA[i, 1] << 5 | (uint)colourA[i, 2] << 1;
                // Because the grid is square with a power-of-two side, every Morton index falls
                // below blocks * blocks.
                int offset = Morton(bx, by) * 8;
                // BitConverter writes in the platform's byte order, which puts the low byte first
                // on little-endian machines.
                BitConverter.GetBytes(modulation).CopyTo(output, offset);
                BitConverter.GetBytes(colour).CopyTo(output, offset + 4);
            }
        }
        return output;
    }

    // The colour the decoder sees at a pixel: the four nearest block centres blended, wrapping.
    private static int[] Blend(int[,] colours, int blocks, int px, int py, int[] lostBits)
    {
        // Block centres sit 2 pixels into each block. The shift floors even for negative values:
        // px = 0 gives x0 = -1 and fx = 2, so the last and first block columns are weighted half
        // each.
        int x0 = (px - 2) >> 2, y0 = (py - 2) >> 2;
        int fx = (px - 2) & 3, fy = (py - 2) & 3;
        var result = new int[3];
        for (int k = 0; k < 3; k++)
        {
            int c00 = Expand(colours[Wrap(y0, blocks) * blocks + Wrap(x0, blocks), k], lostBits[k]);
            int c10 = Expand(colours[Wrap(y0, blocks) * blocks + Wrap(x0 + 1, blocks), k], lostBits[k]);
            int c01 = Expand(colours[Wrap(y0 + 1, blocks) * blocks + Wrap(x0, blocks), k], lostBits[k]);
            int c11 = Expand(colours[Wrap(y0 + 1, blocks) * blocks + Wrap(x0 + 1, blocks), k], lostBits[k]);
            // The four weights always add up to 16; for fx = 1 and fy = 0 this is (3*c00 + c10) *
            // 4 / 16.
            result[k] = ((c00 * (4 - fx) + c10 * fx) * (4 - fy) + (c01 * (4 - fx) + c11 * fx) * fy) / 16;
        }
        return result;
    }

    private static int Expand(int value, int lostBits)
    {
        // The top bits are copied into the emptied low bits so the full range comes back: 5-bit 31
        // becomes 248 | 7 = 255, 4-bit 15 becomes 255, and 0 stays 0.
        int v = value << lostBits;
        return v | (v >> (8 - lostBits));
    }

    private static int Wrap(int value, int blocks)
    {
        // C# % keeps the dividend's sign, so -1 % 16 is -1; adding blocks and taking % again gives
        // 15.
        return ((value % blocks) + blocks) % blocks;
    }

    private static int Morton(int x, int y)
    {
        int index = 0;
        // The bits of y go to even positions and the bits of x to odd ones. The loop stops once 1
        // << bit passes the larger coordinate: x = 1, y = 2 gives 2 | 4 = 6.
        for (int bit = 0; (1 << bit) <= Math.Max(x, y); bit++)
            index |= ((y >> bit) & 1) << (2 * bit) | ((x >> bit) & 1) << (2 * bit + 1);
        return index;
    }
}
