/*
 * Draws a two-bar stereo input level meter in decibels. PaintInputText clears the bitmap behind
 * _GFXInput and draws the tick marks and labels. PaintInput then measures the current stereo_buf
 * block, paints both bars over that scale and copies the bitmap onto the panel through
 * _PanelInputGFX. The graphics objects, the bitmap and the brush from CreatGradiant must all be
 * set before either paint call, and _bitmapInputBussy is held true while either one draws.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using CwDecoderLogic;




namespace Render
{
    class Input
    {
        BaseForm _mainForm;

        public Graphics _GFXInput;
        public Graphics _PanelInputGFX;
        public LinearGradientBrush _GradiantInputBrush;

        public Bitmap _bitmapInput;
        public bool _bitmapInputBussy;

        public Input(BaseForm form)
        {
            _mainForm = form;
        }

        /// <summary>
        /// The gradient runs from the panel bottom (dark) to its top (white), with blue at 30% of
        /// the height, so taller bars reach brighter colours.
        /// </summary>
        public void CreatGradiant()
        {
            Point startGrad = new Point(0, _mainForm.panelInput.Height);
            Point endGrad = new Point(0, 0);

            Color[] myColors = { Color.FromArgb(0, 0, 35), Color.FromArgb(0, 90, 255), Color.FromArgb(255, 255, 255) };
            float[] myPositions = { 0.0f, 0.3f, 1.0f };


            ColorBlend cb = new ColorBlend();
            cb.Colors = myColors;
            cb.Positions = myPositions;

            _GradiantInputBrush = new LinearGradientBrush(startGrad, endGrad, Color.Green, Color.Red);
            _GradiantInputBrush.InterpolationColors = cb;
        }

        public void PaintInput()
        {
            // Busy flag is raised while _GFXInput draws into the shared bitmap, so other code can
            // see the bitmap is being written.
            _bitmapInputBussy = true;
            double inputLevelL = 0, inputLevelR = 0;
            // The extremes start at 0, so a block that never crosses zero is still measured from
            // zero.
            double maxL = 0, maxR = 0;
            double minL = 0, minR = 0;
            int valueL, valueR;

            int scr_height = _mainForm.panelInput.Height;

            
            for (int i = 0; i < _mainForm._data.fft_size; i++)
            {
                valueL = _mainForm._data.stereo_buf[i].left;
                valueR = _mainForm._data.stereo_buf[i].right;

                if (maxL < valueL)
                    maxL = valueL;
                if (maxR < valueR)
                    maxR = valueR;
                if (minL > valueL)
                    minL = valueL;
                if (minR > valueR)
                    minR = valueR;
            }

            // The level is the peak-to-peak span in dB: max 1000 and min -1000 give
            // 20*log10(2000), about 66 dB; a span below 1 becomes 0.0001, which reads -80 dB.
            inputLevelL = System.Math.Abs(maxL) + System.Math.Abs(minL);
            if (inputLevelL < 1) inputLevelL = 0.0001f;
            inputLevelL = System.Math.Log10(inputLevelL) * 20;
            
            inputLevelR = System.Math.Abs(maxR) + System.Math.Abs(minR);
            if (inputLevelR < 1) inputLevelR = 0.0001f;
            inputLevelR = System.Math.Log10(inputLevelR) * 20;

            int zeroYpos = scr_height;

            // The scale covers 90 dB; with a panel 183 pixels high pixelsPerDb is 2, and a 66 dB
            // level puts the bar top at 183 - (int)(59.7*2) = 64.
            double pixelsPerDb = (_mainForm.panelInput.Size.Height - 3) / 90.0f;
            // The gray fills wipe the previous bar in each column before the new one is drawn over
            // it.
            _GFXInput.FillRectangle(Brushes.Gray, 13, 3, 18, scr_height);
            _GFXInput.FillRectangle(Brushes.Gray, 81, 3, 18, scr_height);
            _GFXInput.FillRectangle(_GradiantInputBrush, 13, zeroYpos - (int)((inputLevelL - 6.3) * pixelsPerDb), 18, zeroYpos);
            _GFXInput.FillRectangle(_GradiantInputBrush, 81, zeroYpos - (int)((inputLevelR - 6.3) * pixelsPerDb), 18, zeroYpos);
            _PanelInputGFX.DrawImage(_bitmapInput, 0, 0);

            
            _bitmapInputBussy = false;

        }

        public void PaintInputText()
        {
            _bitmapInputBussy = true;

            int scr_height = _mainForm.panelInput.Height;


            double pixelsPerDb = scr_height / 90.0f;

            _GFXInput.Clear(Color.Black);

            _GFXInput.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            Font font = new Font("Tahoma", 8, FontStyle.Regular);
            SolidBrush brush = new SolidBrush(Color.White);

            Pen pen = new Pen(Brushes.Gray);

            _GFXInput.DrawString("0", font, brush, 50, 0);
            // Nine ticks, 10 dB apart, rise from the panel bottom on both sides of the label
            // column.
            for (int i = 0; i < 9; i++)
            {
                int db = scr_height - (int)(i * pixelsPerDb * 10);

                _GFXInput.DrawLine(pen, 32, db, 35, db);
                _GFXInput.DrawLine(pen, 78, db, 75, db);

            }


            _GFXInput.DrawString("0", font, brush, 50, 0);
            // Each label sits 7 pixels above its tick: -10 is at the eighth tick step and -80 at
            // the first.
            _GFXInput.DrawString("-10", font, brush, 46, scr_height - (int)(8 * pixelsPerDb * 10 + 7));
            _GFXInput.DrawString("-20", font, brush, 46, scr_height - (int)(7 * pixelsPerDb * 10 + 7));
            _GFXInput.DrawString("-30", font, brush, 46, scr_height - (int)(6 * pixelsPerDb * 10 + 7));
            _GFXInput.DrawString("-40", font, brush, 46, scr_height - (int)(5 * pixelsPerDb * 10 + 7));
            _GFXInput.DrawString("-50", font, brush, 46, scr_height - (int)(4 * pixelsPerDb * 10 + 7));
            _GFXInput.DrawString("-60", font, brush, 46, scr_height - (int)(3 * pixelsPerDb * 10 + 7));
            _GFXInput.DrawString("-70", font, brush, 46, scr_height - (int)(2 * pixelsPerDb * 10 + 7));
            _GFXInput.DrawString("-80", font, brush, 46, scr_height - (int)(1 * pixelsPerDb * 10 + 7));
            font.Dispose();
            brush.Dispose();
            pen.Dispose();

            _bitmapInputBussy = false;

        }

        
    }
}
