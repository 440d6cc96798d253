using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using Microsoft.DirectX.DirectSound;

using Filter;
using Render;
using RootData;
using Utils;

namespace CwDecoderLogic
{
    /// <summary>
    /// The main window: captures the sound, hands each frame to the renderers and the decoder,
    /// and shows the decoded text.
    /// </summary>
    public partial class BaseForm : Form
    {
        const int SampleRate = 44100;
        // The mixed-down tone is low-passed to 40 Hz and its envelope read every 44 samples, about
        // once a millisecond.
        const int FirTaps = 4096;
        const int FirCutoff = 40;
        const int EnvelopeStep = 44;
        // Steps that an envelope waits for the AGC to see the top of the edge it lies on; longer
        // than a frame, so that the decoder is idle for the frame after a retune.
        const int AgcLead = 100;
        // A mark starts only at this part of the AGC level; most peaks of noise stay below it.
        const float PressLevel = 0.3f;

        public Data _data = new Data(4096);
        public CwDecoder _cwDecoder = new CwDecoder();
        public double _firPhase;
        public float agc_peak;
        public int _spectrumLevel;
        public int _waterflowContrast;
        public bool formResizing;
        public bool process_active;
        public bool mouse_move;
        public int mouseX;

        internal Input _input;
        internal Spectrum _spectrum;
        internal WaterFlow _waterFlow;
        internal Tips _tips;

        readonly float[] _fir = FirLowPass();
        readonly float[] _firI = new float[FirTaps];
        readonly float[] _firQ = new float[FirTaps];
        int _firPos, _envelopeCount;
        readonly float[] _envelopes = new float[AgcLead];
        int _envelopePos;
        bool _keyDown;
        readonly Nouse _nouse = new Nouse();

        CaptureBuffer _captureBuffer;
        Thread _captureThread, _outputThread;

        public BaseForm()
        {
            InitializeComponent();
            _spectrumLevel = (int)numericLevel.Value;
            _input = new Input(this);
            _spectrum = new Spectrum(this);
            _waterFlow = new WaterFlow(this);
            _tips = new Tips(this);
            richTextBox1.MouseMove += _tips.MouseMove;
            CreateBitmaps();
        }

        /// <summary>
        /// Makes the renderers' bitmaps, their Graphics and the spectrum's points for the panels'
        /// present sizes, then draws the still parts.
        /// </summary>
        void CreateBitmaps()
        {
            _input._bitmapInput = new Bitmap(panelInput.Width, panelInput.Height);
            _input._GFXInput = Graphics.FromImage(_input._bitmapInput);
            _input._PanelInputGFX = panelInput.CreateGraphics();
            _input.CreatGradiant();

            _spectrum._bitmapSpectrum = new Bitmap(panelSpectrum.Width, panelSpectrum.Height);
            _spectrum._GFXSpectrum = Graphics.FromImage(_spectrum._bitmapSpectrum);
            _spectrum._PanelSpectrumGFX = panelSpectrum.CreateGraphics();
            _spectrum._bitmapLevelScale = new Bitmap(pictureBox6.Width, pictureBox6.Height);
            _spectrum._GFXLevelScale = Graphics.FromImage(_spectrum._bitmapLevelScale);
            _spectrum._bitmapFrequencyScale = new Bitmap(pictureBox7.Width, pictureBox7.Height);
            _spectrum._GFXFrequencyScale = Graphics.FromImage(_spectrum._bitmapFrequencyScale);
            _spectrum._spectrumPoints = new PointF[panelSpectrum.Width + 1];

            _waterFlow._bitmapWater = new Bitmap(panelWaterFlow.Width, panelWaterFlow.Height, PixelFormat.Format32bppArgb);
            _waterFlow._GFXWater = Graphics.FromImage(_waterFlow._bitmapWater);
            _waterFlow._GFXWater.Clear(Color.Black);
            _waterFlow._PanelWaterGFX = panelWaterFlow.CreateGraphics();

            _input.PaintInputText();
            _spectrum.PaintSpectrumText();
            _spectrum.PaintSpectrumGrid();
        }

        void BaseForm_Resize(object sender, EventArgs e)
        {
            // Resize comes during InitializeComponent too, before the renderers exist.
            if (_spectrum == null || WindowState == FormWindowState.Minimized)
                return;
            formResizing = true;
            while (_input._bitmapInputBussy || _spectrum._bitmapSpectrumBussy || _waterFlow._bitmapWaterBussy)
                Thread.Sleep(1);
            CreateBitmaps();
            formResizing = false;
        }

        void panelSpectrum_MouseMove(object sender, MouseEventArgs e)
        {
            mouseX = e.X;
            mouse_move = true;
        }

        void panelSpectrum_MouseLeave(object sender, EventArgs e)
        {
            mouse_move = false;
        }

        void numericLevel_ValueChanged(object sender, EventArgs e)
        {
            _spectrumLevel = (int)numericLevel.Value;
            if (_spectrum != null)
                _spectrum.PaintSpectrumText();
        }

        void numericContrast_ValueChanged(object sender, EventArgs e)
        {
            _waterflowContrast = (int)numericContrast.Value;
        }

        // Tips.MouseMove shows a new tip only while the timer is off.
        void ToolTipsTimer_Tick(object sender, EventArgs e)
        {
            ToolTipsTimer.Enabled = false;
        }

        /// <summary>
        /// Opens the default capture device, 44100 Hz, 16-bit stereo, and starts the capture and
        /// output threads.
        /// </summary>
        void BaseForm_Load(object sender, EventArgs e)
        {
            WaveFormat format = new WaveFormat();
            format.FormatTag = WaveFormatTag.Pcm;
            format.SamplesPerSecond = SampleRate;
            format.BitsPerSample = 16;
            format.Channels = 2;
            format.BlockAlign = 4;
            format.AverageBytesPerSecond = SampleRate * 4;
            CaptureBufferDescription description = new CaptureBufferDescription();
            description.Format = format;
            description.BufferBytes = _data.fft_size * 4 * 4;
            _captureBuffer = new CaptureBuffer(description, new Capture());
            _captureBuffer.Start(true);

            process_active = true;
            _captureThread = new Thread(CaptureLoop);
            _outputThread = new Thread(OutputLoop);
            _captureThread.Start();
            _outputThread.Start();
        }

        void BaseForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            process_active = false;
            _captureThread.Join();
            _outputThread.Join();
            _captureBuffer.Stop();
        }

        /// <summary>
        /// Reads the looping capture buffer, four frames long, a frame at a time once the capture
        /// position has passed it.
        /// </summary>
        void CaptureLoop()
        {
            int frameBytes = _data.fft_size * 4;
            int bufferBytes = frameBytes * 4;
            int next = 0;
            while (process_active)
            {
                int capturePosition, readPosition;
                _captureBuffer.GetCurrentPosition(out capturePosition, out readPosition);
                if ((readPosition - next + bufferBytes) % bufferBytes < frameBytes)
                {
                    Thread.Sleep(5);
                    continue;
                }
                ProcessFrame((byte[])_captureBuffer.Read(next, typeof(byte), LockFlag.None, frameBytes));
                next = (next + frameBytes) % bufferBytes;
            }
        }

        void OutputLoop()
        {
            while (process_active)
            {
                if (!_data.spectrumBuffReady)
                {
                    Thread.Sleep(5);
                    continue;
                }
                _data.spectrumBuffReady = false;
                PaintFrame();
            }
        }

        /// <summary>
        /// The capture thread's step for one frame of 16-bit stereo sample pairs: spectrum, tuning,
        /// then decoding.
        /// </summary>
        public unsafe void ProcessFrame(byte[] frame)
        {
            Complex[] c = new Complex[_data.fft_size];
            for (int i = 0; i < _data.fft_size; i++)
            {
                _data.stereo_buf[i].left = BitConverter.ToInt16(frame, i * 4);
                _data.stereo_buf[i].right = BitConverter.ToInt16(frame, i * 4 + 2);
                _data.mono_data[i] = (_data.stereo_buf[i].left + _data.stereo_buf[i].right) / 2;
                c[i].Real = _data.mono_data[i];
            }

            _data._spectrumBufferBussy = true;
            fixed (Complex* p = c)
                _spectrum.SpectrumCalc(p, _data.fft_size);
            _data._spectrumBufferBussy = false;
            _data.spectrumBuffReady = true;

            _spectrum.SearchSpectrumPeak();

            string text = DecodeFrame();
            if (text == "")
                return;
            if (InvokeRequired)
                BeginInvoke(new Action<string>(ShowDecoded), text);
            else
                ShowDecoded(text);
        }

        /// <summary>
        /// The output thread's step: draws the newest frame.
        /// </summary>
        public void PaintFrame()
        {
            _input.PaintInput();
            _spectrum.PaintSpectrum();
            _waterFlow.ShiftWaterflow();
            _waterFlow.PaintWaterflow();
        }

        void ShowDecoded(string text)
        {
            richTextBox1.AppendText(text);
            // TextEditor needs the loaded tips list.
            if (_tips._tips_loadet)
                _tips.TextEditor();
        }

        /// <summary>
        /// Mixes the tuned tone down to 0 Hz, low-passes it and takes its envelope once a
        /// millisecond; over its AGC level and past the noise tracker it keys the decoder.
        /// </summary>
        string DecodeFrame()
        {
            string text = "";
            // agc_peak is 0 on a new tone: no envelope of the old one counts.
            if (agc_peak == 0)
                Array.Clear(_envelopes, 0, AgcLead);
            double step = 2 * Math.PI * _spectrum.lockedPeak.freq / SampleRate;
            for (int i = 0; i < _data.fft_size; i++)
            {
                _firI[_firPos] = (float)(_data.mono_data[i] * Math.Cos(_firPhase));
                _firQ[_firPos] = (float)(_data.mono_data[i] * Math.Sin(_firPhase));
                _firPos = (_firPos + 1) % FirTaps;
                _firPhase = (_firPhase + step) % (2 * Math.PI);
                if (++_envelopeCount < EnvelopeStep)
                    continue;
                _envelopeCount = 0;

                float sumI = 0, sumQ = 0;
                for (int k = 0; k < FirTaps; k++)
                {
                    int j = (_firPos + k) % FirTaps;
                    sumI += _fir[k] * _firI[j];
                    sumQ += _fir[k] * _firQ[j];
                }
                // The squared envelope: against Nouse's low threshold it keys at about a quarter of
                // the tone's amplitude, where the filter's ringing in short gaps stays below.
                float envelope = sumI * sumI + sumQ * sumQ;
                // The AGC level follows the envelope's peaks and halves in about 1.4 s.
                agc_peak = Math.Max(envelope, agc_peak * 0.9995f);
                // Each envelope is weighed AgcLead steps late, so that the first mark of a new
                // tone does not start early, while its rising edge alone sets the AGC level.
                float late = _envelopes[_envelopePos];
                _envelopes[_envelopePos] = envelope;
                _envelopePos = (_envelopePos + 1) % AgcLead;
                float level = agc_peak > 0 ? late / agc_peak : 0;
                // Nouse's output above zero holds the key down once a mark has started.
                _keyDown = _nouse.Process(level) > 0 && (_keyDown || level > PressLevel);
                text += _cwDecoder.Process(_keyDown);
            }
            return text;
        }

        /// <summary>
        /// Windowed-sinc low-pass of FirTaps points, cut off at FirCutoff Hz.
        /// </summary>
        static float[] FirLowPass()
        {
            float[] taps = FilterBuilder.MakeWindow(WindowType.HannPoisson, FirTaps);
            for (int i = 0; i < FirTaps; i++)
            {
                // An even length puts the centre between two taps, so x is never 0.
                double x = 2 * Math.PI * FirCutoff / SampleRate * (i - (FirTaps - 1) / 2.0);
                taps[i] *= (float)(Math.Sin(x) / x);
            }
            return taps;
        }
    }
}
