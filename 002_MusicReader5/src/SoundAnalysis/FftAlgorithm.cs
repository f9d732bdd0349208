/*
 * Computes a radix-2 decimation-in-time FFT of a real sample array and returns N real values.
 * AbsPower2 reduces each complex bin to one of them. The samples are placed at bit-reversed
 * indices of a complex array whose length N is a power of two, then combined in place stage by
 * stage.
 */
using System;

namespace SoundAnalysis
{
    public static class FftAlgorithm
    {
        public static double[] Calculate(double[] x)
        {
            int N;  // data length
            int M;  // logN
            if (IsPowerOfTwo(x.Length))
            {
                N = x.Length;
                // Log2 counts bits, which for a power of two is one more than the exponent: length
                // 8 (1000b) gives 4, so M is 3.
                M = Log2(N) - 1;
            }
            else
            {
                // For other lengths the bit count is the next exponent up: length 5 gives M = 3
                // and N = 8, and length 1 gives N = 2.
                M = Log2(x.Length);
                N = 1 << M;   // or 2 ^ logN
            }
            var input = new ComplexNumber[N];
            for (int i = 0; i < x.Length; i++)
            {
                // With M = 3, sample 1 goes to index 4 and sample 6 to index 3, which lets the
                // butterflies below work in place.
                int j = ReverseBits(i, M);   // bit inversion
                input[j] = new ComplexNumber(x[i]);   // copy
            }

            // decimation in time
            for (int s = 0; s < M; s++)
            {
                int nPowerOfTwo = 1 << s;   // 2 pow s
                int nPowerOfTwoTimesTwo = nPowerOfTwo * 2;
                double alpha = -2.0 * Math.PI / nPowerOfTwoTimesTwo;
                for (int k = 0; k < nPowerOfTwo; ++k)
                {
                    var complexPower = new ComplexNumber(0, alpha * k).PoweredE();
                    for (int j = k; j < N; j += nPowerOfTwoTimesTwo)
                    {
                        // The old input[j] is kept because input[j] is overwritten before input[j
                        // + nPowerOfTwo] is computed from it.
                        var butterfly = input[j];
                        var t = complexPower * input[j + nPowerOfTwo];
                        input[j] = butterfly + t;
                        input[j + nPowerOfTwo] = butterfly - t;
                    }
                }
            }

            var y = new double[N];
            for (int i = 0; i < y.Length; i++)
            {
                y[i] = input[i].AbsPower2();
            }
            return y;
        }

        private static int Log2(int n)
        {
            int log = 0;
            while (n > 0)
            {
                ++log;
                n >>= 1;
            }
            return log;
        }

        private static int ReverseBits(int n, int bitsCount)
        {
            int reversedN = 0;
            for (int i = 0; i < bitsCount; ++i)
            {
                int bit = n & 1;
                n = n >> 1;

                reversedN = reversedN << 1;
                reversedN = reversedN | bit;
            }
            return reversedN;
        }

        private static bool IsPowerOfTwo(int n)
        {
            return (n > 1) && ((n & (n - 1)) == 0);
        }
    }
}
