/*
 * Holds the raw palette as 0xRRGGBB uints without alpha, meant for conversion through
 * GarvoraTheme.ToColor, along with corner radii and the key names of the brand color families.
 * ThemePairs names each family's base key with its light and dark keys; the Brand, Delivery and
 * Kitchen classes hold plain values, Brand split into light and dark members, Kitchen as a single
 * set.
 */
namespace Garvora.UI.Theme;

/// <summary>
/// Сырые токены палитры.
/// </summary>
public static class GarvoraTokens
{
    /// <summary>Семейства цветов с парами light/dark.</summary>
    public static readonly (string Base, string Light, string Dark)[] ThemePairs = new[] {
        ("Garvora.Brand.Brand", "Garvora.Brand.BrandLight", "Garvora.Brand.BrandDark"),
        ("Garvora.Brand.Info", "Garvora.Brand.InfoLight", "Garvora.Brand.InfoDark"),
        ("Garvora.Brand.Bg", "Garvora.Brand.BgLight", "Garvora.Brand.BgDark"),
        ("Garvora.Brand.Surface", "Garvora.Brand.SurfaceLight", "Garvora.Brand.SurfaceDark"),
        ("Garvora.Brand.SurfaceAlt", "Garvora.Brand.SurfaceAltLight", "Garvora.Brand.SurfaceAltDark"),
        ("Garvora.Brand.Border", "Garvora.Brand.BorderLight", "Garvora.Brand.BorderDark"),
        ("Garvora.Brand.TextPrimary", "Garvora.Brand.TextPrimaryLight", "Garvora.Brand.TextPrimaryDark"),
        ("Garvora.Brand.TextMuted", "Garvora.Brand.TextMutedLight", "Garvora.Brand.TextMutedDark"),
        ("Garvora.Brand.TextFaint", "Garvora.Brand.TextFaintLight", "Garvora.Brand.TextFaintDark")
    };

    /// <summary>Основная палитра.</summary>
    public static class Brand
    {
        /// <summary>
        /// BrandDeep has no light/dark pairing and no entry in ThemePairs.
        /// </summary>
        public const uint BrandLight = 0x059669, BrandDark = 0x10B981, BrandDeep = 0x047857;
        public const uint InfoLight = 0x2563EB, InfoDark = 0x60A5FA;

        public const uint BgLight = 0xF9FAFB, SurfaceLight = 0xFFFFFF, SurfaceAltLight = 0xF1F5F9, BorderLight = 0xE2E8F0;
        public const uint TextPrimaryLight = 0x111827, TextMutedLight = 0x64748B, TextFaintLight = 0x94A3B8;

        public const uint BgDark = 0x0F172A, SurfaceDark = 0x1F2937, SurfaceAltDark = 0x27272A, BorderDark = 0x3F3F46;
        public const uint TextPrimaryDark = 0xE5E7EB, TextMutedDark = 0xA1A1AA, TextFaintDark = 0x71717A;

        /// <summary>
        /// Success holds the same value as BrandLight.
        /// </summary>
        public const uint Success = 0x059669, SuccessSoft = 0xD1FAE5;
        public const uint Warning = 0xD97706, WarningSoft = 0xFEF3C7;
        /// <summary>
        /// Danger is the color ApplyAccent uses for the three danger button brushes.
        /// </summary>
        public const uint Danger = 0xDC2626, DangerSoft = 0xFEE2E2;
        public const uint Info = 0x0284C7, InfoSoft = 0xE0F2FE;
        public const uint Accent = 0x7C3AED, AccentSoft = 0xEDE9FE;
    }

    /// <summary>Цвета статусов доставки.</summary>
    public static class Delivery
    {
        /// <summary>
        /// Late holds the same value as Brand.Danger.
        /// </summary>
        public const uint Delivering = 0x0D9488;
        public const uint AwaitingPickup = 0x4F46E5;
        public const uint Delivered = 0x16A34A;
        public const uint Warn = 0xB45309;
        public const uint Late = 0xDC2626;
        public const uint Online = 0x22C55E;
        public const uint Offline = 0x9CA3AF;
    }
    /// <summary>Тёмная палитра кухни.</summary>
    public static class Kitchen
    {
        /// <summary>
        /// Single values with no light/dark split, in line with GarvoraTheme forcing the dark
        /// variant for the Kitchen palette; SurfaceAlt, Border, TextMuted and TextFaint equal the
        /// Brand dark values.
        /// </summary>
        public const uint Bg = 0x09090B;
        public const uint Surface = 0x18181B;
        public const uint SurfaceAlt = 0x27272A;
        public const uint Border = 0x3F3F46;
        public const uint TextPrimary = 0xF4F4F5;
        public const uint TextMuted = 0xA1A1AA;
        public const uint TextFaint = 0x71717A;
        public const uint Fresh = 0x047857;
        public const uint Warn = 0xD97706;
        public const uint Late = 0xB91C1C;
        public const uint Emerald = 0x059669;
        public const uint Amber = 0xF59E0B;
        public const uint AmberDim = 0x2A1F05;
        public const uint Sky = 0x38BDF8;
        public const uint Violet = 0xC4B5FD;
        public const uint Red = 0xEF4444;
        public const uint NoteBg = 0x2A2305;
        public const uint NoteText = 0xFDE68A;
    }

    /// <summary>Радиусы скругления.</summary>
    public static class Radius
    {
        /// <summary>
        /// Stored as double, the numeric type Avalonia uses for layout values such as CornerRadius.
        /// </summary>
        public const double ExtraSmall = 6, Small = 10, Medium = 14, Large = 20, ExtraLarge = 28;
    }
}
