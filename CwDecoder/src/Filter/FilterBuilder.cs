using System;

namespace Filter
{
    /// <summary>
    /// Builds the window shapes named in WindowType.
    /// </summary>
    public static class FilterBuilder
    {
        /// <summary>
        /// Returns a window of the given shape and length; only HannPoisson is built.
        /// </summary>
        public static float[] MakeWindow(WindowType type, int size)
        {
            if (type != WindowType.HannPoisson)
                throw new NotSupportedException(type.ToString());

            float[] window = new float[size];
            // Alpha 2: the Poisson decay falls to e^-2 at the edges, the Hann taper to zero.
            const double alpha = 2.0;
            for (int i = 0; i < size; i++)
            {
                double hann = 0.5 * (1 - Math.Cos(2 * Math.PI * i / (size - 1)));
                double poisson = Math.Exp(-alpha * Math.Abs(size - 1 - 2 * i) / (size - 1));
                window[i] = (float)(hann * poisson);
            }
            return window;
        }
    }
}
