using System;

namespace Utils
{
    /// <summary>
    /// Radix-2 fast Fourier transform, in place and unscaled.
    /// </summary>
    public static class FFT
    {
        /// <summary>
        /// Forward transform of size points; size must be a power of two.
        /// </summary>
        public static unsafe void ForwardTransform(Complex* c, int size)
        {
            // Bit-reversed reordering, so the butterflies can work in place.
            for (int i = 1, j = 0; i < size; i++)
            {
                int bit = size >> 1;
                for (; (j & bit) != 0; bit >>= 1)
                    j ^= bit;
                j |= bit;
                if (i < j)
                {
                    Complex t = c[i];
                    c[i] = c[j];
                    c[j] = t;
                }
            }

            for (int len = 2; len <= size; len <<= 1)
            {
                double angle = -2 * Math.PI / len;
                for (int k = 0; k < len / 2; k++)
                {
                    float wr = (float)Math.Cos(angle * k);
                    float wi = (float)Math.Sin(angle * k);
                    for (int i = k; i < size; i += len)
                    {
                        Complex* a = c + i;
                        Complex* b = c + i + len / 2;
                        float tr = b->Real * wr - b->Imaginary * wi;
                        float ti = b->Real * wi + b->Imaginary * wr;
                        b->Real = a->Real - tr;
                        b->Imaginary = a->Imaginary - ti;
                        a->Real += tr;
                        a->Imaginary += ti;
                    }
                }
            }
        }
    }
}
