/*
 * Draws a scrolling spectrum waterfall on a form panel. ShiftWaterflow moves the bitmap up one
 * row, and PaintWaterflow then fills the bottom row with gradient colours picked by spectrum level
 * and draws the whole bitmap to the panel. Both methods wait while the form is resizing and raise
 * _bitmapWaterBussy while the bitmap is locked. The constructor builds the colour gradient, and
 * _bitmapWater must be assigned from outside before either method runs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Threading;
using CwDecoderLogic;

namespace Render
{
  class WaterFlow
  {
    /// <summary>
    /// True only while ShiftWaterflow or PaintWaterflow holds the waterfall bitmap locked.
    /// </summary>
    public bool _bitmapWaterBussy;
    
    public Bitmap _bitmapWater;
    
    public Bitmap gradiant_bitmap;
    
    public Graphics _GFXWater;
    
    public Graphics _GFXGradiant;
    
    public Graphics _PanelWaterGFX;

    BaseForm _mainForm ;

    public WaterFlow(BaseForm form)
    {
      _mainForm = form;
      _PanelWaterGFX = _mainForm.panelWaterFlow.CreateGraphics();
      CreateGradiant();
      
    }

    /// <summary>
    /// Moves every row up one line by copying each row from the one below it, 8 bytes at a time
    /// and a last 4 when the byte count is not a multiple of 8; the bottom row is left as it was,
    /// ready for PaintWaterflow to overwrite.
    /// </summary>
    public unsafe void ShiftWaterflow() 
    { 
      while (_mainForm.formResizing == true) { Thread.Sleep(1); }
      
      _bitmapWaterBussy = true;
      
      BitmapData waterData = _bitmapWater.LockBits(new System.Drawing.Rectangle(0, 0, _bitmapWater.Width, _bitmapWater.Height), ImageLockMode.ReadWrite, _bitmapWater.PixelFormat);
      
      UInt64 firstRow = (UInt64)waterData.Scan0;
      UInt64 secondRow = (UInt64)waterData.Scan0 + (UInt64)waterData.Stride;


      // Covers every row but the last; for example, height 200 and stride 1600 give 199 * 1600 =
      // 318400 bytes.
      long byteCount = ((long)_bitmapWater.Height - 1) * Math.Abs((long)waterData.Stride);
      
      unsafe
      {
        UInt64* source = (UInt64*)secondRow;
        UInt64* target = (UInt64*)firstRow;
        
        // A forward copy is correct here because the source always stays one stride ahead of the
        // target, so no byte is read after it has been overwritten.
        for (Int64 i = 0; i + 8 <= byteCount; i = i + 8)
        {
          *target++ = *source++;
        }
        if (byteCount % 8 != 0) { *(UInt32*)target = *(UInt32*)source; }
      }
      
      _bitmapWater.UnlockBits(waterData);
      
      _bitmapWaterBussy =false;

      
      
    }

    public unsafe void PaintWaterflow()
    {
      int x;

      
      // The wait on the spectrum buffer stops once processing is no longer active, so painting
      // cannot block forever after processing stops.
      while (_mainForm._data._spectrumBufferBussy == true)
      {
        if (_mainForm.process_active == true) { Thread.Sleep(1); }
        else {break;}
      }
      while (_mainForm.formResizing == true) { Thread.Sleep(1); }
      
      _bitmapWaterBussy = true;
      
      int waterflowheight = _bitmapWater.Height;
      int waterflowwidth = _bitmapWater.Width;

      BitmapData waterData = _bitmapWater.LockBits(new System.Drawing.Rectangle(0, 0, waterflowwidth, waterflowheight), ImageLockMode.ReadWrite, _bitmapWater.PixelFormat);
      
      BitmapData gradientData = gradiant_bitmap.LockBits(new System.Drawing.Rectangle(0, 0, gradiant_bitmap.Width, gradiant_bitmap.Height), ImageLockMode.ReadOnly, gradiant_bitmap.PixelFormat);
      
      UInt64 bottomRow = (UInt64)((long)waterData.Scan0 + ((long)(waterflowheight - 1) * Math.Abs((long)waterData.Stride)));
      // Row 1 of the gradient bitmap is read, which is the row CreateGradiant draws at y = 1.
      UInt64 gradientRow = (UInt64)gradientData.Scan0 + (UInt64)Math.Abs((long)gradientData.Stride);

      int line;
      
      double spectr_line_value;
      
      // Sets a brightness offset; for example, level 5 gives 5 * 10 - 20 = 30.
      line = _mainForm._spectrumLevel * 10 - 20 ;

      double contrast;
      contrast = ((100 + _mainForm._waterflowContrast) / 100.0);
      contrast = Math.Pow(contrast,2);
      // Maps each pixel column onto spectrum indexes from 0 up to just below 279.
      double factor = (double)279 / waterflowwidth;
      
      unsafe
      {
        Int32* gradient = (Int32*)gradientRow;
        Int32* target = (Int32*)bottomRow;
        double spectrumvalue;
        for (x = 0; x < waterflowwidth; x++)
        {
          // Example with contrast 0: a spectrum value of 10 becomes 30, then 900 after squaring,
          // then 900 / 150 + 30 = 36, so gradient pixel 36 is used.
          spectrumvalue = _mainForm._data.spectrum[(int)(x * factor)] + 20;
          if (spectrumvalue < 0) {spectrumvalue = 0;}
          spectr_line_value = Math.Pow(spectrumvalue, 2);
          
          spectr_line_value = (spectr_line_value / 150) + line;
          // Stretches the value about the midpoint 50; contrast 20 gives 1.2² = 1.44, so 36
          // becomes 29.84, which the cast later truncates to 29.
          spectr_line_value = (((spectr_line_value / 100) - 0.5) * contrast + 0.5) * 100;

          // Clamping to the range 1 to 99 keeps the index inside the 100-pixel gradient row.
          if (spectr_line_value > 99) { spectr_line_value = 99; }
          if (spectr_line_value < 1) { spectr_line_value = 1; }
          
          *target++ = *(gradient + (int)spectr_line_value);
          
        }
        
      }

      _bitmapWater.UnlockBits(waterData);
      gradiant_bitmap.UnlockBits(gradientData);
      
      _PanelWaterGFX.DrawImage(_bitmapWater, 0, 0);
      
      _bitmapWaterBussy =false;
      
    }

    private void CreateGradiant()
    {
      gradiant_bitmap = new System.Drawing.Bitmap(100, 2);

      _GFXGradiant = Graphics.FromImage(gradiant_bitmap);
      Point startPoint = new Point(1, 1);
      Point endPoint = new Point(100, 1);
      // The colours run from dark blue through blue, white and yellow to red and dark red, so
      // higher indexes show stronger signals.
      Color[] colors = { Color.FromArgb(0, 0, 35),
                         Color.FromArgb(0, 90, 255),
                         Color.FromArgb(255,255,255),
                         Color.FromArgb(255,255,0),
                         Color.FromArgb(190,0,0),
                         Color.FromArgb(74,0,0)
                       };
      float[] positions = { 0.0f, 0.3f, 0.45f, .5f, .65f, 1f };
      ColorBlend blend = new ColorBlend();
      blend.Colors = colors;
      blend.Positions = positions;
      LinearGradientBrush brush = new LinearGradientBrush(startPoint, endPoint, Color.Green, Color.Red);
      brush.InterpolationColors = blend;


      Pen pn = new Pen(brush);
      _GFXGradiant.DrawLine (pn, 0, 1, 100, 1);
      _GFXGradiant.DrawLine (pn, 0, 2, 100, 2);
    }

  }
}
