/*
 * Deterministic pseudo-random generator over a 56-slot int table in which slot 0 is unused, so one
 * seed always reproduces the same sequence. SetSeed fills slots 1 to 55, stirs the table three
 * times and sets count to 55. The first Random call therefore stirs once more before reading. Each
 * later call returns the next slot, and the table is stirred again after every 55 reads.
 */
using System;

namespace LorbeTra.WebApi.Utils
{
    public class KsRandom
    {
        private const int MBIG = 2147483647;
        private const int MSEED = 55;
        private int seed;
        private int[] _array;
        private int count;

        public KsRandom()
        {
            this.seed = 0;
            this.count = 0;
            this._array = new int[56];
            // Seeding with 0 makes the generator usable at once; KeyMaker reseeds it before
            // drawing any values.
            this.SetSeed(this.seed);
        }

        public double Random()
        {
            int num = this._NextInternal();
            // The slot value times the constant is rounded to 14 decimal places.
            return Math.Round(4.656612875245797E-10 * Convert.ToDouble(num), 14);
        }

        public void SetSeed(int value)
        {
            this.seed = value;
            int num = this.seed;
            this._array[55] = num;
            int num2 = 1;
            for (int i = 1; i < 55; i++)
            {
                // Since 21 and 55 share no factor, i = 1 to 54 reaches each of slots 1 to 54
                // exactly once; slot 55 was set above.
                int num3 = 21 * i % 55;
                this._array[num3] = num2;
                // A negative difference is brought back by adding int.MaxValue.
                num2 = num - num2;
                if (num2 < 0)
                {
                    num2 += int.MaxValue;
                }
                num = this._array[num3];
            }
            this.SetSeedSub();
            this.SetSeedSub();
            this.SetSeedSub();
            // With count at 55, the next _NextInternal call stirs the table before reading slot 1.
            this.count = 55;
        }

        private void SetSeedSub()
        {
            int num = 0;
            for (int i = 1; i <= 55; i++)
            {
                // For i below 25 the partner slot is i + 31, from 32 to 55; from i = 25 on it is i
                // - 24, starting at slot 1, so indexes stay within 1 to 55.
                if (i < 25)
                {
                    num = Convert.ToInt32(this._array[i] - this._array[i + 31]);
                }
                else
                {
                    num = Convert.ToInt32(this._array[i] - this._array[i - 24]);
                }
                if (num < 0)
                {
                    num += int.MaxValue;
                }
                this._array[i] = num;
            }
        }

        private int _NextInternal()
        {
            this.count++;
            // count runs from 1 to 55 and then wraps.
            if (this.count > 55)
            {
                this.SetSeedSub();
                this.count = 1;
            }
            return this._array[this.count];
        }
    }
}
