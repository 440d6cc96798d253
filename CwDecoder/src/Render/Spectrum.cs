/*
 * Turns a block of samples into a dB power spectrum, follows the strongest tone and draws the
 * spectrum display. SpectrumCalc windows and transforms the block and writes the first 280 bins
 * into _data.spectrum. While the decoder has no active session, SearchSpectrumPeak reads those
 * bins and moves lockedPeak only when the squelch test passes, resetting the form's filter phase,
 * AGC peak and decoder. PaintSpectrum and PaintSpectrumGrid render the bins, the locked peak and
 * the mouse cursor into _bitmapSpectrum and copy it onto the panel. The bitmaps, their Graphics
 * objects and _spectrumPoints must be set before painting.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;

using Utils;
using Filter;
using CwDecoderLogic;

namespace Render
{
    class Spectrum
    {
        BaseForm _mainForm;

        public LinearGradientBrush _GradiantSpectrumBrush;

        public Graphics _GFXSpectrum;
        public Graphics _PanelSpectrumGFX;
        public Graphics _GFXLevelScale;
        public Graphics _GFXFrequencyScale;

        public Bitmap _bitmapSpectrum;
        public Bitmap _bitmapLevelScale;
        public Bitmap _bitmapFrequencyScale;

        /// <summary>
        /// One candidate tone: its level in dB, its bin index and a frequency value derived from
        /// that bin.
        /// </summary>
        public struct MaxSpectrumLev
        {
            public double max_spectr_lev;
            public int point;
            public int freq;
        }

        /// <summary>
        /// peak collects the loudest bin of the current search; lockedPeak is the tone that the
        /// markers and the squelch follow, and both start at bin 60.
        /// </summary>
        public MaxSpectrumLev peak;
        public MaxSpectrumLev lockedPeak;

        public PointF[] _spectrumPoints;
        public float[] _spectrumWindow;

        public int count;
        public bool _bitmapSpectrumBussy;

        public Spectrum(BaseForm form)
        {
            _mainForm = form;

            // The window is built once for fft_size points, so SpectrumCalc must get blocks no
            // longer than that.
            _spectrumWindow = FilterBuilder.MakeWindow(WindowType.HannPoisson, _mainForm._data.fft_size);

            _PanelSpectrumGFX = _mainForm.panelSpectrum.CreateGraphics();
            peak.max_spectr_lev = 0;
            peak.point = 60;
            peak.freq = 646;
            lockedPeak.max_spectr_lev = 0;
            lockedPeak.point = 60;
            lockedPeak.freq = 646;
            CreateGradiant();
        }

        public void CreateGradiant()
        {
            Point startGrad = new Point(0, _mainForm.panelSpectrum.Height);
            Point endGrad = new Point(0, 0);

            Color[] myColors = { Color.FromArgb(0, 0, 35), Color.FromArgb(0, 90, 255), Color.FromArgb(255, 255, 255) };
            float[] myPositions = { 0.0f, 0.3f, 1.0f };


            ColorBlend cb = new ColorBlend();
            cb.Colors = myColors;
            cb.Positions = myPositions;

            _GradiantSpectrumBrush = new LinearGradientBrush(startGrad, endGrad, Color.Green, Color.Red);
            _GradiantSpectrumBrush.InterpolationColors = cb;
        }

        public void SearchSpectrumPeak()
        {
            if (_mainForm._cwDecoder.activeSesion == false)
            {
                // Bins 3 to 278 are searched. Because peak.max_spectr_lev starts at 0 and the bins
                // are in dB, only a bin above 0 dB can become the candidate; otherwise peak.point
                // stays at the locked bin.
                for (int i = 3; i < 279; i++)
                {
                    if (peak.max_spectr_lev < _mainForm._data.spectrum[i])
                    {
                        peak.max_spectr_lev = _mainForm._data.spectrum[i];
                        peak.point = i;
                        // Example: bin 100 gives (int)(100 * 10.7666015625) = 1076.
                        peak.freq = (int)(i * 10.7666015625f);
                    }
                }

                // A move of one bin either way is ignored, so a tone wavering between neighbouring
                // bins does not keep resetting the decoder.
                if (peak.point < lockedPeak.point - 1 || peak.point > lockedPeak.point + 1)

                {
                    // lockedPeak is set to the candidate first because the squelch test reads it; the
                    // old peak is restored if it fails.
                    MaxSpectrumLev previousPeak = lockedPeak;
                    lockedPeak = peak;
                    // On a new lock the form's filter phase and AGC peak are zeroed and the
                    // decoder is reset before it reads the new tone.
                    if (SquelchPeakSearchOpen()) { _mainForm._firPhase = 0; _mainForm.agc_peak = 0; _mainForm._cwDecoder.reset(); }
                    else lockedPeak = previousPeak;
                }

                // Clearing the level and pointing peak back at the locked bin makes the next
                // search start fresh while the marker stays where it was.
                peak.max_spectr_lev = 0;
                peak.point = lockedPeak.point;
                peak.freq = lockedPeak.freq;
            }
        }

        /// <summary>
        /// Opens when the 8-bin box around lockedPeak is more than 6 dB above the 20-bin surrounding
        /// mean.
        /// </summary>
        public bool SquelchPeakSearchOpen()
        {
            double spectr_mean = 0, spectr_box = 0;
            int bottom;

            bottom = lockedPeak.point - 10;
            if (bottom < 0)
                bottom = 0;
            // Past the 280 bins that SpectrumCalc fills there is no spectrum, so the windows are
            // clipped there too.
            int top = Math.Min(lockedPeak.point + 10, 280);
            
            // Example: a lockedPeak.point of 60 averages bins 50 to 69 here and bins 56 to 63 for
            // the box below.
            for (int i = bottom; i < top; i++)
                spectr_mean = spectr_mean + _mainForm._data.spectrum[i];

            // Divides by the real bin count, which is shorter when the window was clipped at bin
            // 0 or 280.
            spectr_mean = spectr_mean / (top - bottom);

            bottom = lockedPeak.point - 4;

            if (bottom < 0)
                bottom = 0;
            top = Math.Min(lockedPeak.point + 4, 280);

            for (int i = bottom; i < top; i++)
                spectr_box = spectr_box + _mainForm._data.spectrum[i];

            spectr_box = spectr_box / (top - bottom);

            // Both averages are taken over dB values, so df compares the mean dB inside the box
            // with the mean dB around it.
            double df = spectr_box - spectr_mean;


            if (df > 6.0)
                return true;
            else 
                return false;
        }

        public unsafe void SpectrumCalc(Complex* c, int size)
        {
            int i;

            // Only the real part is windowed; the imaginary parts are left as the caller set them.
            for (i = 0; i < size; i++)
            {
                (*(c + i)).Real = (*(c + i)).Real * _spectrumWindow[i];
            }

            // The transform runs in place, so c holds the spectrum afterwards and the first 280
            // bins are read from it.
            FFT.ForwardTransform(c, size);

            for (i = 0; i < 280; i++)
            {
                _mainForm._data.spectrum[i] = c[i].ModulusSquared();
            }

            double mag = 0;
            for (i = 0; i < 280; i++)
            {
                mag = Math.Abs(_mainForm._data.spectrum[i]);
                // Power is divided by size*2 and turned into dB: a squared modulus of 8192 with
                // size 4096 gives 1, so 0 dB. Zero power is floored at 1e-8, which is -80 dB.
                mag = mag / size / 2;
                if (mag <= 0.0) mag = 0.00000001;
                mag = Math.Log10(mag) * 10;
                _mainForm._data.spectrum[i] = (float)mag;
            }
        }

        public void PaintSpectrumText()
        {
            _bitmapSpectrumBussy = true;
            SolidBrush brush = new SolidBrush(Color.White);


            // Pixels per dB over a 100 dB range, leaving 10 pixels free at the top; sp_height is
            // one 10 dB step.
            float panelSpectrumHeight = (_mainForm.panelSpectrum.Height - 10) / 100f;
            float sp_height = panelSpectrumHeight * 10;


            _GFXFrequencyScale.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            _GFXLevelScale.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            Font font = new Font("Tahoma", 8, FontStyle.Regular);
            SolidBrush brush2 = new SolidBrush(Color.White);

            // The frequency axis is split into six equal parts labelled DC to 3K, and each label
            // is pulled left by about half its width.
            float frPartW = (_mainForm.panelSpectrum.Width) / 6;

            _GFXFrequencyScale.DrawString("DC", font, brush2, 0, 10);
            _GFXFrequencyScale.DrawString("500", font, brush2, frPartW * 1 - 11, 10);
            _GFXFrequencyScale.DrawString("1K", font, brush2, frPartW * 2 - 8, 10);
            _GFXFrequencyScale.DrawString("1K5", font, brush2, frPartW * 3 - 10, 10);
            _GFXFrequencyScale.DrawString("2K", font, brush2, frPartW * 4 - 8, 10);
            _GFXFrequencyScale.DrawString("2K5", font, brush2, frPartW * 5 - 10, 10);
            _GFXFrequencyScale.DrawString("3K", font, brush2, frPartW * 6 - 8, 10);


            int[] lev = new int[6];
            string[] lev1 = new string[6];

            // The labels step down by 20 dB from -var_spr: a _spectrumLevel of 2 gives -20, -40
            // and so on down to -120.
            int var_spr = _mainForm._spectrumLevel * 10;

            lev[0] = 0 - var_spr;
            lev[1] = -20 - var_spr;
            lev[2] = -40 - var_spr;
            lev[3] = -60 - var_spr;
            lev[4] = -80 - var_spr;
            lev[5] = -100 - var_spr;

            for (int l = 0; l < 6; l++)
            {
                lev1[l] = lev[l].ToString();
            }
            // Labels are padded with leading spaces to four characters: 0 becomes three spaces and
            // then 0, while -120 is left as it is.
            for (int l = 0; l < 6; l++)
            {
                if (lev1[l].Length == 4)
                {
                    lev1[l] = "" + lev1[l];
                    continue;
                }
                if (lev1[l].Length == 3)
                {
                    lev1[l] = " " + lev1[l];
                    continue;
                }
                if (lev1[l].Length == 2)
                {
                    lev1[l] = "  " + lev1[l];
                    continue;
                }
                if (lev1[l].Length == 1)
                {
                    lev1[l] = "   " + lev1[l];
                    continue;
                }
            }
            _GFXLevelScale.Clear(Color.Black);
            this._GFXLevelScale.DrawString(lev1[0], font, brush, 7, 4 + 0 * sp_height);
            this._GFXLevelScale.DrawString(lev1[1], font, brush, 7, 4 + 2 * sp_height);
            this._GFXLevelScale.DrawString(lev1[2], font, brush, 7, 4 + 4 * sp_height);
            this._GFXLevelScale.DrawString(lev1[3], font, brush, 7, 4 + 6 * sp_height);
            this._GFXLevelScale.DrawString(lev1[4], font, brush, 7, 4 + 8 * sp_height);
            this._GFXLevelScale.DrawString(lev1[5], font, brush, 7, 4 + 10 * sp_height);
            font.Dispose();
            brush.Dispose();
            brush2.Dispose();

            _mainForm.pictureBox7.Image = _bitmapFrequencyScale;
            _mainForm.pictureBox6.Image = _bitmapLevelScale;
            
            _bitmapSpectrumBussy = false;

        }

        public void PaintSpectrum()
        {
            // Waits out a resize so that the panel size read below has settled.
            while(_mainForm.formResizing)
                Thread.Sleep(1);

            _bitmapSpectrumBussy = true;
            int axisheight = (_mainForm.panelSpectrum.Height);
            int axiswidth = (_mainForm.panelSpectrum.Width);
            
            // _spectrumPoints must hold one point per pixel column plus one; if the panel width
            // has changed since it was sized, this frame is skipped.
            if (_spectrumPoints.Length - 1 != axiswidth)
            {
                _bitmapSpectrumBussy = false; return;
            }

            _GFXSpectrum.Clear(Color.Black);

            _GFXSpectrum.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;

            Pen p3 = new Pen(Color.Blue);


            float panelSpectrumHeight = (_mainForm.panelSpectrum.Height - 10) / 100f;
            int level, wide;

            int var_spr = _mainForm._spectrumLevel * 10;
            // Pixel columns map onto bins 0 to 279: with a width of 558, binsPerPixel is 0.5 and
            // column 10 reads bin 5.
            double binsPerPixel = (279.0f / axiswidth);

            // Waits while the spectrum buffer is being written, but only while processing is
            // active, so a stopped process cannot hang the paint.
            while (_mainForm._data._spectrumBufferBussy && _mainForm.process_active)
                Thread.Sleep(1);

            for (int i = 0; i < axiswidth - 1; ++i)
            {
                // A dB value d is drawn (d + var_spr) * pixels-per-dB above the bottom: a height
                // of 210 gives 2 pixels per dB, and with _spectrumLevel 8 a value of -30 dB sits
                // 100 pixels up, at y 110.
                level = (int)((_mainForm._data.spectrum[(int)(i * binsPerPixel)] + var_spr) * (panelSpectrumHeight));
                _spectrumPoints[i + 1].X = i + 0;
                _spectrumPoints[i + 1].Y = axisheight - level;
            }

            // Point 0 and the last point sit on the bottom edge, so the curve closes into a
            // polygon that can be filled.
            _spectrumPoints[0].X = 0;
            _spectrumPoints[0].Y = axisheight;
            _spectrumPoints[axiswidth].X = _spectrumPoints[axiswidth - 1].X + 2;
            _spectrumPoints[axiswidth].Y = axisheight;

            _GFXSpectrum.FillPolygon(_GradiantSpectrumBrush, _spectrumPoints);

            p3.Dispose();
            p3 = new Pen(Color.FromArgb(150, 255, 255, 255));
            _GFXSpectrum.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            _GFXSpectrum.DrawLines(p3, _spectrumPoints);
            _GFXSpectrum.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;


            p3.Dispose();
            p3 = new Pen(Color.FromArgb(130, 255, 255, 0));


            // The markers sit 4 bins either side of the locked peak, the same half-width as the
            // squelch box, converted to pixels.
            wide = (int)(4 / binsPerPixel);
            _GFXSpectrum.DrawLine(p3, (int)(lockedPeak.point / (binsPerPixel)) - wide, 0, (int)(lockedPeak.point / (binsPerPixel)) - wide, axisheight);
            _GFXSpectrum.DrawLine(p3, (int)(lockedPeak.point / (binsPerPixel)) + wide, 0, (int)(lockedPeak.point / (binsPerPixel)) + wide, axisheight);
            // When mouse_move is set, a matching pair of markers and a centre line are drawn at
            // mouseX.
            if (_mainForm.mouse_move == true)
            {
                p3.Dispose();
                p3 = new Pen(Color.FromArgb(130, 0, 255, 255));
                _GFXSpectrum.DrawLine(p3, _mainForm.mouseX - wide, 0, _mainForm.mouseX - wide, axisheight);
                _GFXSpectrum.DrawLine(p3, _mainForm.mouseX + wide, 0, _mainForm.mouseX + wide, axisheight);

                p3.Dispose();
                p3 = new Pen(Color.FromArgb(120, 100, 100, 255));
                _GFXSpectrum.DrawLine(p3, _mainForm.mouseX, 0, _mainForm.mouseX, axisheight);
            }
            p3.Dispose();
            // The grid is drawn over the spectrum, and that call also copies the finished bitmap
            // to the panel.
            PaintSpectrumGrid();
            _bitmapSpectrumBussy = false;
        }

        public void PaintSpectrumGrid()
        {
            _bitmapSpectrumBussy = true;
            int axisheight = (_mainForm.panelSpectrum.Height);
            int axiswidth = (_mainForm.panelSpectrum.Width);

            // With processing stopped or a resize under way, the bitmap is cleared here, so only
            // the axes and the grid show.
            if (!_mainForm.process_active || _mainForm.formResizing)
                _GFXSpectrum.Clear(Color.Black);

            Pen p3 = new Pen(Color.White);

            _GFXSpectrum.DrawLine(p3, 0, axisheight - 1, axiswidth, axisheight - 1);
            _GFXSpectrum.DrawLine(p3, 0, axisheight - 1, 0, 0);

            //Vertical grid lines
            p3.Dispose();
            p3 = new Pen(Color.FromArgb(30, 255, 255, 255));

            // axiswidth / 6 is integer division, so part is a whole number of pixels before it
            // becomes a float.
            float part = axiswidth / 6;

            for (int k = 0; k < 6; k++)
                _GFXSpectrum.DrawLine(p3, (int)(k * part), axisheight, (int)(k * part), 0);


            //Horizonlal grid lines
            p3.Dispose();
            p3 = new Pen(Color.FromArgb(30, 255, 255, 255));

            // Horizontal lines are 10 dB apart, in the same pixels per dB as the curve, starting
            // 10 pixels below the top.
            part = (_mainForm.panelSpectrum.Height - 10) / 100f * 10;
            for (int k = 0; k < 10; k++)
            {
                _GFXSpectrum.DrawLine(p3, 0, (int)(k * part) + 10, _mainForm.panelSpectrum.Width, (int)(k * part) + 10);
            }
            p3.Dispose();

            _PanelSpectrumGFX.DrawImage(_bitmapSpectrum, 0, 0);

            _bitmapSpectrumBussy = false;
        }
    }
}
