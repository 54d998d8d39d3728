/*
 * Groups the font, font colour, link colour and background colour used for issuer information.
 */
namespace GUI
{
    using System.Drawing;

    internal interface IIssuerInfoSettings
    {
        Color IssuerInfoFontColor { get; set; }

        Font IssuerInfoFont { get; set; }

        Color LinkColor { get; set; }

        Color BackgroundColor { get; set; }
    }
}
