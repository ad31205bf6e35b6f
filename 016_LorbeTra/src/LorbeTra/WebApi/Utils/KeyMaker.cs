/*
 * Derives three numeric key codes for a 12-character seed from a table fixed by a hex id. The
 * constructor fills the 112-entry table once: the first four entries are the id's hex byte pairs,
 * and the rest come from a KsRandom seeded from the id, so the same id always rebuilds the same
 * table. GetKeyCode then picks six table entries using the seed's character codes and joins them
 * in pairs into three values.
 */
using System;

namespace LorbeTra.WebApi.Utils
{
    public class KeyMaker
    {
        private const int SEED_LENGTH = 112;
        private double[] seedCodes;

        public KeyMaker(string id)
        {
            // The size matches SEED_LENGTH, and KeyCode reads it through num - 1, which gives
            // indexes 0 to 111.
            this.seedCodes = new double[112];
            this.Key(id);
        }

        private void Key(string s)
        {
            var ksRandom = new KsRandom();
            // The id is parsed as hex and 2 * 0x01000000 (33554432) is added, so id "00000001"
            // seeds the generator with 33554433; non-hex text throws here.
            ksRandom.SetSeed(Convert.ToInt32(s, 16) + 2 * Convert.ToInt32("01000000", 16));
            // The id needs at least eight characters, or these Substring calls throw.
            this.seedCodes[0] = (double)Convert.ToInt32(s.Substring(0, 2), 16);
            this.seedCodes[1] = (double)Convert.ToInt32(s.Substring(2, 2), 16);
            this.seedCodes[2] = (double)Convert.ToInt32(s.Substring(4, 2), 16);
            this.seedCodes[3] = (double)Convert.ToInt32(s.Substring(6, 2), 16);
            for (int i = 4; i < 112; i++)
            {
                // Each generated value is scaled by 255 and rounded to a whole number.
                this.seedCodes[i] = Math.Round(ksRandom.Random() * 255d);
            }
        }

        public double[] GetKeyCode(string seed)
        {
            return this.KeyCode(seed);
        }

        private double[] KeyCode(string seed)
        {
            var array = new double[3];
            var array2 = new string[]
            {
                "",
                "",
                "",
                "",
                "",
                ""
            };

            // シード情報は12文字
            if (seed.Length != 12)
                return array;

            // Step i pairs seed[5 - i] with seed[6 + i], so the first half is read backwards
            // against the second half.
            for (int i = 0; i < 6; i++)
            {
                // For the seed "ABCDEFGHIJKL" at i = 0, 'F' (70) + 'G' (71) + 0 = 141, which the
                // loop below reduces to 29, so table index 28 is used.
                int num = (int)(Convert.ToChar(seed.Substring(5 - i, 1)) + Convert.ToChar(seed.Substring(i + 6, 1))) + i * 26;
                // The loop subtracts 112 until num is at most 112.
                for (; num > 112; num -= 112){}

                array2[i] = Convert.ToString(this.seedCodes[num - 1]);
            }

            for (int j = 0; j < 3; j++)
            {
                // Each pair becomes high * 256 + low, so the entries 18 and 52 give 4660.
                array[j] = Convert.ToDouble(array2[j * 2]) * 256.0 + Convert.ToDouble(array2[j * 2 + 1]);
            }

            return array;
        }
    }
}
