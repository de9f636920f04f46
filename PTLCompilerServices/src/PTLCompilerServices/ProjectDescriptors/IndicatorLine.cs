/*
 * Describes one drawable indicator line: its color, style, width, name, symbol and visibility. The
 * static constructor builds Empty with default values, and the name-only constructor copies
 * Empty's color, style, width and symbol.
 */
using System;
using System.Drawing;
using PTLCompilerServices.Languages;
using PTLRuntime.Shared;

namespace PTLCompilerServices.ProjectDescriptors {
  /// <summary>Линия (график) индикатора </summary>
  public class IndicatorLine {
    public Color Color;
    public Int32 Style;
    public Int32 Width;
    public string Name;
    public Int32 Symbol;
    public bool Visible;

    /// <summary>Линия с набором параметров по умолчанию</summary>
    public static readonly IndicatorLine Empty;

    static IndicatorLine(){
      Empty=new IndicatorLine("Line 1", Color.Blue, 0, 1, 217);
    }

    public IndicatorLine(string name) :
      this(name, Empty.Color, Empty.Style, Empty.Width, Empty.Symbol){
    }

    public IndicatorLine(string name, Color color, int style, int width, int symbol){
      Name = name;
      Color = color;
      Style = style;
      Width = width;
      Symbol = symbol;
      // A new line always starts visible; no constructor parameter sets this.
      Visible=true;
    }
  }
}
