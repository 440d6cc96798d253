using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CwDecoderLogic;
using Utils;
using Xunit;

// The forms share Windows Forms' one message thread under Mono.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DecoderTests
{
    const int Rate = 44100, FrameSize = 4096;

    public DecoderTests()
    {
        // Tips reads tips.ini from the working folder, as beside the built program.
        Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
    }

    static short[] Tone(double freq, double amplitude, int length)
    {
        return Enumerable.Range(0, length).Select(i => (short)(amplitude * Math.Sin(2 * Math.PI * freq * i / Rate))).ToArray();
    }

    // Half a second of silence, then a 700 Hz tone with some noise, keyed element by element from
    // the decoder's own table.
    static short[] Morse(string text, int wpm)
    {
        int dot = Rate * 12 / (wpm * 10);
        // White noise opens the squelch in about one frame of 40 and can retune the decoder in a
        // gap; this noise does not.
        Random random = new Random(2);
        var keying = Enumerable.Repeat(false, Rate / 2).Concat(text.Split(' ').SelectMany(word =>
            word.SelectMany(c => CwDecoder.Codes.First(code => code.Value == c.ToString()).Key
                .SelectMany(e => Enumerable.Repeat(true, e == '.' ? dot : 3 * dot).Concat(Enumerable.Repeat(false, dot)))
                .Concat(Enumerable.Repeat(false, 2 * dot)))
            .Concat(Enumerable.Repeat(false, 4 * dot))))
            .Concat(Enumerable.Repeat(false, Rate / 4)).ToArray();
        // The key's edges ramp over 5 ms, as a transmitter shapes them.
        double gain = 0;
        return keying.Select((on, i) =>
        {
            gain = Math.Min(1, Math.Max(0, gain + (on ? 1 : -1) / 220.0));
            return (short)(i < Rate / 2 ? 0 : gain * 8000 * Math.Sin(2 * Math.PI * 700 * i / Rate) + random.Next(-800, 800));
        }).ToArray();
    }

    // One captured frame of 16-bit sample pairs, the same on left and right.
    static byte[] Frame(short[] samples, int start = 0)
    {
        byte[] frame = new byte[FrameSize * 4];
        for (int i = 0; i < FrameSize && start + i < samples.Length; i++)
            for (int b = 0; b < 4; b++)
                frame[i * 4 + b] = (byte)(samples[start + i] >> (8 * (b % 2)));
        return frame;
    }

    static int Red(Bitmap bitmap, int x, int y)
    {
        return bitmap.GetPixel(x, y).R;
    }

    [Fact]
    public unsafe void SpectrumCalc_FindsATonesBinAndTheFloorOfSilence()
    {
        BaseForm form = new BaseForm();
        Complex[] c = new Complex[FrameSize];
        short[] tone = Tone(1000, 32767, FrameSize);
        for (int i = 0; i < FrameSize; i++)
            c[i].Real = tone[i];
        fixed (Complex* p = c)
            form._spectrum.SpectrumCalc(p, FrameSize);
        float[] bins = form._data.spectrum.Take(280).ToArray();
        Assert.Equal(93, Array.IndexOf(bins, bins.Max()));
        Assert.True(bins[93] > bins[200] + 40 && bins[93] > 90, bins[93] + " " + bins[200]);

        c = new Complex[FrameSize];
        fixed (Complex* p = c)
            form._spectrum.SpectrumCalc(p, FrameSize);
        Assert.All(form._data.spectrum.Take(280), level => Assert.Equal(-80, level, 3));
    }

    [Fact]
    public void Frame_LightsTheMeterSpectrumAndWaterfall()
    {
        BaseForm form = new BaseForm();
        form.process_active = true;
        form.ProcessFrame(Frame(Tone(1000, 3000, FrameSize)));
        form.PaintFrame();

        Bitmap input = form._input._bitmapInput;
        Assert.NotEqual(Color.Gray.ToArgb(), input.GetPixel(20, 150).ToArgb());
        Assert.NotEqual(Color.Gray.ToArgb(), input.GetPixel(88, 150).ToArgb());
        // 1000 Hz is bin 93, two pixels a bin.
        Bitmap spectrum = form._spectrum._bitmapSpectrum;
        Assert.True(spectrum.GetPixel(187, 40).GetBrightness() > 0.5);
        Assert.Equal(0, spectrum.GetPixel(420, 40).GetBrightness());
        Bitmap water = form._waterFlow._bitmapWater;
        int bottom = water.Height - 1;
        Assert.True(Red(water, 187, bottom) > 100 && Red(water, 420, bottom) < 20);

        form.ProcessFrame(Frame(new short[0]));
        form.PaintFrame();
        Assert.True(Red(water, 187, bottom - 1) > 100 && Red(water, 187, bottom) < 20);
    }

    [Fact]
    public void SearchSpectrumPeak_TunesToAStrongToneBehindTheSquelch()
    {
        byte[] tone = Frame(Tone(1500, 3000, FrameSize));
        BaseForm fresh = new BaseForm();
        fresh.ProcessFrame(tone);
        BaseForm form = new BaseForm();
        form._firPhase = 1;
        form.agc_peak = 1e20f;
        form.ProcessFrame(tone);
        Assert.Equal(139, form._spectrum.lockedPeak.point);
        Assert.Equal(1496, form._spectrum.lockedPeak.freq);
        // The oscillator and the AGC ran the frame from where a fresh start has them.
        Assert.Equal(fresh._firPhase, form._firPhase);
        Assert.Equal(fresh.agc_peak, form.agc_peak);

        // Even noise, whose strongest bin happens to lie at the top of the 280 bins.
        form._cwDecoder.reset();
        Random random = new Random(60);
        form.ProcessFrame(Frame(Enumerable.Range(0, FrameSize).Select(i => (short)random.Next(-3000, 3000)).ToArray()));
        Assert.Equal(139, form._spectrum.lockedPeak.point);

        // Mid-character the decoder holds the tone.
        form._cwDecoder.reset();
        for (int i = 0; i < 20; i++)
            form._cwDecoder.Process(true);
        form.ProcessFrame(Frame(Tone(500, 3000, FrameSize)));
        Assert.Equal(139, form._spectrum.lockedPeak.point);
    }

    [Fact]
    public void Resize_GivesTheRenderersBitmapsOfTheNewSize()
    {
        BaseForm form = new BaseForm();
        form.process_active = true;
        form.ClientSize = new Size(900, 600);
        int width = form.panelSpectrum.Width;
        Assert.Equal(728, width);
        Assert.Equal(width + 1, form._spectrum._spectrumPoints.Length);
        Assert.Equal(width, form._spectrum._bitmapSpectrum.Width);
        Assert.Equal(form.panelWaterFlow.Height, form._waterFlow._bitmapWater.Height);

        form.ProcessFrame(Frame(Tone(1000, 3000, FrameSize)));
        form.PaintFrame();
        Assert.True(form._spectrum._bitmapSpectrum.GetPixel(93 * width / 279 + 1, 40).GetBrightness() > 0.5);

        // Rows of an odd number of 32-bit pixels: the waterfall's shift ends inside its bitmap
        // and leaves the bottom row as it was.
        form.ClientSize = new Size(901, 600);
        Bitmap water = form._waterFlow._bitmapWater;
        Assert.Equal(729, water.Width);
        using (Graphics graphics = Graphics.FromImage(water))
            graphics.Clear(Color.Red);
        form._waterFlow.ShiftWaterflow();
        Assert.Equal(Color.Red.ToArgb(), water.GetPixel(0, water.Height - 1).ToArgb());
    }

    [Fact]
    public void Tips_ShowTheTipOfTheWordUnderTheMouseAndKeepProtectedWordsWhole()
    {
        BaseForm form = new BaseForm();
        RichTextBox text = form.richTextBox1;
        // Once its handle is made, the text box lays out its text and maps positions to characters.
        Assert.NotEqual(IntPtr.Zero, text.Handle);
        text.Text = "CQ DE W1XYZ";
        Point de = text.GetPositionFromCharIndex(4);
        MouseOver(text, de.X + 1, de.Y + 2);
        Assert.Equal("DE", form._tips._tip.ToolTipTitle);
        Assert.True(form.ToolTipsTimer.Enabled);
        // Right of the last word the mouse is past the end of the text.
        MouseOver(text, 600, de.Y + 2);

        text.Text = "QSO AGN";
        form._tips.TextEditor();
        Assert.Equal("QSO AGN", text.Text);
    }

    // Raises the control's MouseMove as Windows Forms does for the mouse at x, y.
    static void MouseOver(Control control, int x, int y)
    {
        typeof(Control).GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.None, 0, x, y, 0) });
    }

    [Theory]
    [InlineData("CQ DE W1XYZ", 15, "CQ DE W1XYZ")]
    [InlineData("CQ DE W1XYZ", 30, "CQ DE W1XYZ")]
    [InlineData("DRGN", 20, "DR GN")]
    public void Frames_OfAKeyedToneComeOutAsText(string sent, int wpm, string shown)
    {
        BaseForm form = new BaseForm();
        short[] signal = Morse(sent, wpm);
        for (int start = 0; start < signal.Length; start += FrameSize)
            form.ProcessFrame(Frame(signal, start));
        Assert.Equal(shown, form.richTextBox1.Text.Trim());
    }

    [Fact]
    public void Reset_DropsTheCharacterBegun()
    {
        CwDecoder decoder = new CwDecoder();
        string text = Key(decoder, "-.-", 0);
        decoder.reset();
        text += Key(decoder, ".", 1000);
        Assert.Equal("E ", text);
    }

    // Keys elements of 60-step dots, each with its one-dot gap, then a gap of the given steps.
    static string Key(CwDecoder decoder, string elements, int gap)
    {
        string text = "";
        foreach (char e in elements)
        {
            for (int i = 0; i < (e == '.' ? 60 : 180); i++)
                text += decoder.Process(true);
            for (int i = 0; i < 60; i++)
                text += decoder.Process(false);
        }
        for (int i = 0; i < gap; i++)
            text += decoder.Process(false);
        return text;
    }
}
