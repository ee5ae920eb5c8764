using ColorTools;
using SkiaSharp;
using Xunit;

namespace Tests;

public class ColorToolsTests
{
    [Fact]
    public void ColorHeight_RunsBlueCyanGreenYellowRedAndWhiteOutsideTheRange()
    {
        // The five stops of the palette over 0..100, and a point halfway from blue to cyan
        // (G = 0.125 * 4 * 255 = 127.5, cut to 127).
        Assert.Equal(new SKColor(0, 0, 255), ToolBox.ColorHeight(100, 0, 0));
        Assert.Equal(new SKColor(0, 127, 255), ToolBox.ColorHeight(100, 0, 12.5));
        Assert.Equal(new SKColor(0, 255, 255), ToolBox.ColorHeight(100, 0, 25));
        Assert.Equal(new SKColor(0, 255, 0), ToolBox.ColorHeight(100, 0, 50));
        Assert.Equal(new SKColor(255, 255, 0), ToolBox.ColorHeight(100, 0, 75));
        Assert.Equal(new SKColor(255, 0, 0), ToolBox.ColorHeight(100, 0, 100));

        // Values outside Min..Max, and an empty range, are white.
        Assert.Equal(SKColors.White, ToolBox.ColorHeight(100, 0, -1));
        Assert.Equal(SKColors.White, ToolBox.ColorHeight(100, 0, 101));
        Assert.Equal(SKColors.White, ToolBox.ColorHeight(5, 5, 5));
    }

    [Fact]
    public void GradationHeight_BlendsEveryChannelLinearly()
    {
        // A quarter of the way from Min to Max; channels rise (R, A), fall (G) and stay (B):
        // R 0 + 0.25 * 200 = 50, G 200 - 0.25 * 200 = 150, B 100, A 55 + 0.25 * 200 = 105.
        var max = new SKColor(200, 0, 100, 255);
        var min = new SKColor(0, 200, 100, 55);
        Assert.Equal(new SKColor(50, 150, 100, 105), ToolBox.GradationHeight(max, 10, min, 0, 2.5));
    }

    [Fact]
    public void RGBtoHSV_AndBackGivesTheSameColour()
    {
        // (colour, H, S, V) worked out by hand: H = 60 * (difference of the other two) / (max - min)
        // + 0, 120 or 240 by the largest channel, wrapped into 0..360; S = (max - min) / max * 255.
        (SKColor rgb, int h, int s, int v)[] cases =
        [
            (new SKColor(255, 204, 51), 45, 204, 255),  // max R: 60 * 153 / 204
            (new SKColor(0, 255, 255), 180, 255, 255),  // max G: 60 * 255 / 255 + 120
            (new SKColor(51, 0, 204), 255, 255, 204),   // max B: 60 * 51 / 204 + 240
            (new SKColor(255, 0, 102), 336, 255, 255),  // max R: 60 * -102 / 255 = -24, + 360
            (new SKColor(128, 128, 128), 0, 0, 128),    // grey: no hue, no saturation
        ];
        foreach (var (rgb, h, s, v) in cases)
        {
            HSV hsv = ToolBox.RGBtoHSV(rgb);
            Assert.Equal((h, s, v), (hsv.H, hsv.S, hsv.V));
            Assert.Equal(rgb, ToolBox.HSVtoRGB(hsv));
        }
    }
}
