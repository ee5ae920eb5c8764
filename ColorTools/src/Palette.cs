/*
 * Maps numbers and colors onto SkiaSharp SKColor values. ColorHeight places a value within a range
 * on a blue-cyan-green-yellow-red heat ramp. GradationHeight instead blends two given colors in
 * proportion to where the value sits between Min and Max. RGBtoHSV and HSVtoRGB convert between
 * SKColor and the serializable HSV struct, with hue in degrees and saturation and value on a 0–255
 * scale. All methods are static and share no state.
 */
using SkiaSharp;
using System;
using System.Runtime.Serialization;

namespace ColorTools
{
    public enum Mode
    {
        HSV,
        RGB,
        None
    };

    /// <summary>
    /// Holds the integer scales RGBtoHSV produces: H in degrees from 0 up to 359, S and V from 0 to
    /// 255. DataMember marks each field for data contract serialization.
    /// </summary>
    [DataContract]
    public struct HSV
    {
        [DataMember]
        public int H;

        [DataMember]
        public int S;

        [DataMember]
        public int V;

        public HSV(int h, int s, int v)
        {
            H = h;
            S = s;
            V = v;
        }
    }

    public static class ToolBox
    {

        /// <summary>
        /// 色の計算
        /// </summary>
        /// <param name="Max">最大値</param>
        /// <param name="Min">最小値</param>
        /// <param name="Value">現在値</param>
        /// <returns>現在値の色</returns>
        public static SKColor ColorHeight(double Max, double Min, double Value)
        {
            // Values outside Min..Max return white. So does NaN, whose comparisons all fail, and
            // so does any value when Min exceeds Max.
            if (Min <= Value && Value <= Max)
            {
                if (Max != Min)
                {
                    // ratio is 0 at Min and 1 at Max. Each quarter of it sweeps one channel across
                    // 0–255 while the others stay fixed. For example, ratio 0.1 gives G =
                    // (byte)(0.1*255*4) = 102, so the color is (0,102,255).
                    double ratio = (Value - Min) / (Max - Min);

                    SKColor returnColor;
                    byte tentativeColor;
                    if (ratio >= 0 && ratio < 0.25)
                    {
                        //inputPara = 0
                        //outputR = 0
                        //outputG = 0;255
                        //outputB = 255
                        tentativeColor = ((byte)(ratio * 255 * 4));
                        // The byte casts truncate, so a ratio just under a boundary, such as
                        // 0.2499, yields 254 rather than 255.
                        returnColor = new SKColor(0, tentativeColor, 255);
                    }
                    else if (ratio >= 0.25 && ratio < 0.5)
                    {
                        //inputPara = 0.25
                        //outputR = 0
                        //outputG = 255
                        //outputB = 255;0
                        tentativeColor = ((byte)(255 * (1 - ((ratio - 0.25) * 4))));
                        returnColor = new SKColor(0, 255, tentativeColor);
                    }
                    else if (ratio >= 0.5 && ratio < 0.75)
                    {
                        //inputPara = 0.5
                        //outputR = 0;255
                        //outputG = 255
                        //outputB = 0
                        tentativeColor = ((byte)(255 * (ratio - 0.5) * 4));
                        returnColor = new SKColor(tentativeColor, 255, 0);
                    }
                    else
                    {
                        //inputPara = 0.75
                        //outputR = 255
                        //outputG = 255;0
                        //outputB = 0
                        tentativeColor = ((byte)(255 * (1 - ((ratio - 0.75) * 4))));
                        // Value equal to Max lands here, giving G = 255*(1-1) = 0, which is pure
                        // red.
                        returnColor = new SKColor(255, tentativeColor, 0);
                    }
                    return returnColor;
                }
                else
                {
                    // Equal Max and Min would divide by zero in the ratio, so a zero-width range
                    // returns white.
                    return SKColors.White;
                }
            }
            else
            {
                return SKColors.White;
            }
        }

        /// <summary>
        /// グラデーションの計算
        /// </summary>
        /// <param name="MaxColor">最大色</param>
        /// <param name="Max">最大値</param>
        /// <param name="MinColor">最小色</param>
        /// <param name="Min">最小値</param>
        /// <param name="Value">現在値</param>
        /// <returns>現在値の色</returns>
        public static SKColor GradationHeight(SKColor MaxColor, double Max, SKColor MinColor, double Min, double Value)
        {
            // 各項の変数定義
            // 各色の強さを引っ張り出す
            byte MaxColorA = MaxColor.Alpha;
            byte MaxColorR = MaxColor.Red;
            byte MaxColorG = MaxColor.Green;
            byte MaxColorB = MaxColor.Blue;
            byte MinColorA = MinColor.Alpha;
            byte MinColorR = MinColor.Red;
            byte MinColorG = MinColor.Green;
            byte MinColorB = MinColor.Blue;

            // 制限値の色を計算し、塗りつぶしに適用
            byte AlphaOutput = ((byte)((((Value - Min) / (Max - Min)) * (MaxColorA - MinColorA)) + MinColorA));
            byte RedOutput = ((byte)((((Value - Min) / (Max - Min)) * (MaxColorR - MinColorR)) + MinColorR));
            byte GreenOutput = ((byte)((((Value - Min) / (Max - Min)) * (MaxColorG - MinColorG)) + MinColorG));
            byte BlueOutput = ((byte)((((Value - Min) / (Max - Min)) * (MaxColorB - MinColorB)) + MinColorB));
            return new SKColor(RedOutput, GreenOutput, BlueOutput, AlphaOutput);
        }

        /// <summary>
        /// RGBをHSVに変換
        /// </summary>
        /// <returns>
        /// HSV.H・・・色の大分類(0～360)、色の種類(固定値)
        /// HSV.S・・・色の濃さ(0～255)、0が無色
        /// HSV.V・・・色の明るさ(0～255)、0が黒
        /// </returns>
        public static HSV RGBtoHSV(SKColor col)
        {
            HSV hsv = new HSV();

            double max = Math.Max(col.Red, col.Green);
            max = Math.Max(col.Blue, max);

            double min = Math.Min(col.Red, col.Green);
            min = Math.Min(col.Blue, min);

            // Gray, including black and white, has no hue and gets 0. Otherwise the largest
            // channel picks a base of 0, 120 or 240 degrees and the other two set the offset. Ties
            // with red take the red branch.
            if (col.Red == col.Green && col.Red == col.Blue)
                hsv.H = 0;
            else if (max == col.Red)
                hsv.H = (int)(60.0 * (col.Green - col.Blue) / (max - min));
            else if (max == col.Green)
                hsv.H = (int)(60.0 * (col.Blue - col.Red) / (max - min) + 120);
            else
                hsv.H = (int)(60.0 * (col.Red - col.Green) / (max - min) + 240);
            // Only the red branch can go negative. For example, (255,0,128) gives
            // (int)(60*-128/255) = -30, which wraps to 330; the cast truncates toward zero before
            // wrapping.
            while (hsv.H < 0)
            {
                hsv.H += 360;
            }
            while (360 < hsv.H)
            {
                hsv.H -= 360;
            }
            // Black gets S = 255, because (max - min) / max cannot be computed when max is 0.
            if (max == 0)
                hsv.S = 255;
            else
                hsv.S = (int)((max - min) / max * 255);

            // V is the largest channel; the alpha of col is not carried into the result.
            hsv.V = (int)max;
            return hsv;
        }

        /// <summary>
        /// HSVをRGBに変換
        /// </summary>
        /// <returns>
        /// 不透明のRGB色(各成分0～255)
        /// </returns>
        public static SKColor HSVtoRGB(HSV hsv)
        {
            double Vmax = hsv.V;
            // Vmin is the smallest output channel, V scaled down by saturation: S 255 gives 0, and
            // S 0 gives V, so every channel is equal.
            double Vmin = Vmax - hsv.S / 255.0 * Vmax;
            double Red, Green, Blue;
            // Each 60-degree sector holds one channel at Vmax and one at Vmin, and ramps the third
            // between them. For example, H 90, S 255, V 200 gives Vmin 0 and Red (30/60)*200 =
            // 100, so (100,200,0), which RGBtoHSV maps back to 90.
            if (0 <= hsv.H && hsv.H < 60)
            {
                Red = Vmax;
                Green = hsv.H / 60.0 * (Vmax - Vmin) + Vmin;
                Blue = Vmin;
            }
            else if (60 <= hsv.H && hsv.H < 120)
            {
                Red = ((120 - (hsv.H)) / 60.0) * (Vmax - Vmin) + Vmin;
                Green = Vmax;
                Blue = Vmin;
            }
            else if (120 <= hsv.H && hsv.H < 180)
            {
                Red = Vmin;
                Green = Vmax;
                Blue = ((hsv.H - 120) / 60.0) * (Vmax - Vmin) + Vmin;
            }
            else if (180 <= hsv.H && hsv.H < 240)
            {
                Red = Vmin;
                Green = ((240 - hsv.H) / 60.0) * (Vmax - Vmin) + Vmin;
                Blue = Vmax;
            }
            else if (240 <= hsv.H && hsv.H < 300)
            {
                Red = (hsv.H - 240) / 60.0 * (Vmax - Vmin) + Vmin;
                Green = Vmin;
                Blue = Vmax;
            }
            else
            {
                // Hues from 300 up, and any hue below 0, land in this sector, where blue falls
                // from Vmax at 300 toward Vmin at 360.
                Red = Vmax;
                Green = Vmin;
                Blue = ((360 - hsv.H) / 60.0) * (Vmax - Vmin) + Vmin;
            }
            // The casts truncate fractional channels, and alpha is fixed at 255, so the result is
            // opaque.
            return new SKColor((byte)Red, (byte)Green, (byte)Blue, 255);
        }
    }
}
