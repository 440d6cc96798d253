// Stand-in for Managed DirectX's DirectSound capture (namespace Microsoft.DirectX.DirectSound),
// which exists only on Windows and needs a sound card. It holds only the members that the
// decoder's capture code calls. Instead of a microphone or a radio it "captures" the 16-bit PCM
// WAV file (44100 Hz, mono or stereo) named by the environment variable DIRECTSOUND_WAV, at the
// pace a real card would, and silence when no file is named or the file has ended.
using System;
using System.Diagnostics;
using System.IO;

namespace Microsoft.DirectX.DirectSound
{
    public enum WaveFormatTag { Pcm = 1 }

    public enum LockFlag { None }

    public struct WaveFormat
    {
        public WaveFormatTag FormatTag;
        public short Channels;
        public int SamplesPerSecond;
        public int AverageBytesPerSecond;
        public short BlockAlign;
        public short BitsPerSample;
    }

    public class CaptureBufferDescription
    {
        public WaveFormat Format;
        public int BufferBytes;
    }

    /// <summary>
    /// The default capture device; the stand-in has no other.
    /// </summary>
    public class Capture
    {
    }

    /// <summary>
    /// A looping capture buffer, filled from the WAV file as time passes since Start.
    /// </summary>
    public class CaptureBuffer
    {
        readonly byte[] ring;
        readonly int bytesPerSecond;
        short[] samples = new short[0];   // the file as interleaved left and right samples
        long filled;                      // bytes written into the ring since Start
        readonly Stopwatch clock = new Stopwatch();

        public CaptureBuffer(CaptureBufferDescription desc, Capture capture)
        {
            ring = new byte[desc.BufferBytes];
            bytesPerSecond = desc.Format.AverageBytesPerSecond;
            string file = Environment.GetEnvironmentVariable("DIRECTSOUND_WAV");
            if (!string.IsNullOrEmpty(file))
                LoadWav(file);
        }

        public void Start(bool looping)
        {
            clock.Start();
        }

        public void Stop()
        {
            clock.Stop();
        }

        public void GetCurrentPosition(out int capturePosition, out int readPosition)
        {
            Fill();
            capturePosition = readPosition = (int)(filled % ring.Length);
        }

        public Array Read(int bufferStartingLocation, Type returnedDataType, LockFlag flag, params int[] ranks)
        {
            Fill();
            byte[] data = new byte[ranks[0]];
            for (int i = 0; i < data.Length; i++)
                data[i] = ring[(bufferStartingLocation + i) % ring.Length];
            return data;
        }

        // Writes what a card would have captured by now, whole sample pairs of 4 bytes.
        void Fill()
        {
            long due = (long)(clock.Elapsed.TotalSeconds * bytesPerSecond) / 4 * 4;
            for (; filled < due; filled += 2)
            {
                long s = filled / 2;
                short v = s < samples.Length ? samples[s] : (short)0;
                ring[filled % ring.Length] = (byte)v;
                ring[(filled + 1) % ring.Length] = (byte)(v >> 8);
            }
        }

        void LoadWav(string file)
        {
            using (BinaryReader r = new BinaryReader(File.OpenRead(file)))
            {
                r.ReadBytes(12);   // "RIFF", its size, "WAVE"
                int channels = 2;
                while (true)
                {
                    string id = new string(r.ReadChars(4));
                    int size = r.ReadInt32();
                    if (id == "data")
                    {
                        samples = new short[size / 2 / channels * 2];
                        for (int i = 0; i < samples.Length; i += 2)
                        {
                            samples[i] = r.ReadInt16();
                            samples[i + 1] = channels == 2 ? r.ReadInt16() : samples[i];
                        }
                        return;
                    }
                    if (id == "fmt ")
                    {
                        r.ReadInt16();
                        channels = r.ReadInt16();
                        size -= 4;
                    }
                    r.ReadBytes(size + (size & 1));
                }
            }
        }
    }
}
