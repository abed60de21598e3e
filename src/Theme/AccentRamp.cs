namespace Garvora.UI.Theme;

/// <summary>A palette accent turned into its ramp: three lighter steps mixed towards white,
/// the two darker steps given per palette, and a third dark step mixed towards black.</summary>
public sealed record AccentRamp(uint Accent, uint Light1, uint Light2, uint Light3,
    uint Dark1, uint Dark2, uint Dark3)
{
    /// <summary>
    /// Light steps mix the accent 25%, 50% and 70% towards white. Dark3 is Dark2 mixed 30% towards
    /// black.
    /// </summary>
    public static AccentRamp Brand { get; } = From(GarvoraTokens.Brand.BrandDark, GarvoraTokens.Brand.BrandLight, GarvoraTokens.Brand.BrandDeep);

    public static AccentRamp For(GarvoraPalette palette) => palette switch
    {
        GarvoraPalette.Kitchen => Kitchen,
        _ => Brand,
    };

    /// <summary>
    /// The kitchen accent is the same value as its own first dark step.
    /// </summary>
    public static AccentRamp Kitchen { get; } = From(GarvoraTokens.Kitchen.Emerald, GarvoraTokens.Kitchen.Emerald, GarvoraTokens.Kitchen.Fresh);

    private static AccentRamp From(uint accent, uint dark1, uint dark2) => new(
        accent,
        Light1: Mix(accent, 0xFFFFFF, 0.25),
        Light2: Mix(accent, 0xFFFFFF, 0.5),
        Light3: Mix(accent, 0xFFFFFF, 0.7),
        Dark1: dark1,
        Dark2: dark2,
        Dark3: Mix(dark2, 0x000000, 0.3));

    /// <summary>Straight sRGB channel mix of <paramref name="a"/> towards <paramref name="b"/>:
    /// t = 0 gives a, t = 1 gives b.</summary>
    public static uint Mix(uint a, uint b, double t)
    {
        static uint Ch(uint c, int shift) => (c >> shift) & 0xFF;

        // Each channel uses Math.Round's default round-half-to-even. Black to white at t = 0.5
        // gives 127.5, which rounds to 128, so the result is 0x808080.
        uint Blend(int shift) => (uint)Math.Round(Ch(a, shift) + ((double)Ch(b, shift) - Ch(a, shift)) * t);

        return (Blend(16) << 16) | (Blend(8) << 8) | Blend(0);
    }

    /// <summary>WCAG relative luminance of an 0xRRGGBB.</summary>
    public static double Luminance(uint rgb)
    {
        static double Lin(uint c)
        {
            var v = c / 255.0;
            return v <= 0.03928 ? v / 12.92 : Math.Pow((v + 0.055) / 1.055, 2.4);
        }

        return 0.2126 * Lin((rgb >> 16) & 0xFF) + 0.7152 * Lin((rgb >> 8) & 0xFF) + 0.0722 * Lin(rgb & 0xFF);
    }

    /// <summary>
    /// The ratio does not depend on argument order. It runs from 1 for equal colours to 21 for
    /// black on white (1.05 / 0.05).
    /// </summary>
    public static double Contrast(uint a, uint b)
    {
        var la = Luminance(a);
        var lb = Luminance(b);
        var light = Math.Max(la, lb);
        var dark = Math.Min(la, lb);
        return (light + 0.05) / (dark + 0.05);
    }
}
