/*
 * Finds the palette entry closest to a colour by comparing the red, green and blue bytes of packed
 * colour values and keeping the first entry whose summed squared difference is smallest.
 */
namespace Valsano.Drawing
{
    /// <summary>
    /// 描画に関する計算
    /// </summary>
    public static class MathDrawing
    {
        /// <summary>
        /// パレットの中から指定色に最も近い色のインデックス (0 から) を返します。
        /// 距離は R, G, B 各成分の差の二乗和。同じ距離の色が複数あれば前の方を返します。
        /// </summary>
        /// <param name="palette">0x00BBGGRR 形式の色の配列</param>
        /// <param name="rgbColor">0x00BBGGRR 形式の色</param>
        /// <returns>最も近い色のインデックス。パレットが空なら -1</returns>
        public static int GetNearColorPalleteIndex(uint[] palette, uint rgbColor)
        {
            int result = -1;
            long minDistance = long.MaxValue;
            for (int i = 0; i < palette.Length; i++)
            {
                long distance = 0;
                // shift takes 0, 8 and 16, so only the three low bytes are compared and the top
                // byte is ignored; for example 0x000010 against 0x000013 adds 3*3 = 9.
                for (int shift = 0; shift <= 16; shift += 8)
                {
                    // Each byte is widened to long before subtracting, so a smaller palette byte
                    // gives a negative difference instead of a wrapped unsigned value.
                    long d = (long)((palette[i] >> shift) & 0xFF) - (long)((rgbColor >> shift) & 0xFF);
                    distance += d * d;
                }
                if (distance < minDistance)
                {
                    minDistance = distance;
                    result = i;
                }
            }
            return result;
        }
    }
}
