namespace RootData
{
    /// <summary>
    /// Shared buffers for one FFT frame; all three arrays are sized to fft_size, so index ranges in
    /// the renderers depend on it.
    /// </summary>
    public class Data
    {
        public int fft_size;               // FFT size in points 

        public int[] mono_data;            // input signal mono data
        public float[] spectrum;           // spectrum data

        public bool spectrumBuffReady;     // output thread ready flag
        public bool _spectrumBufferBussy;

        public Data(int fft_point)
        {
            fft_size = fft_point;

            stereo_buf = new buf[this.fft_size];

            mono_data = new int[this.fft_size];
            spectrum = new float[this.fft_size];
        }


        /// <summary>
        /// One stereo sample pair as read from the capture buffer.
        /// </summary>
        public struct buf
        {
            public int left; public int right;
        };

        public buf[] stereo_buf;
    }
}
