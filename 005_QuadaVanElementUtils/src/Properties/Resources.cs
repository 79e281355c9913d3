namespace QuadaVan.ElementUtils.Properties
{
    /// <summary>
    /// The localized names of the width, height and length parameters, ';'-separated, in the order they are tried.
    /// </summary>
    internal static class Resources
    {
        internal static string mlWidth => "Width;width;Breite;Bredde;Largeur;Larghezza;Ancho;Breedte;Szerokość";

        internal static string mlHeight => "Height;height;Höhe;Hoehe;Høyde;Hauteur;Altezza;Alto;Hoogte;Wysokość";

        internal static string mlLength => "Length;length;Cut Length;Länge;Laenge;Lengde;Longueur;Lunghezza;Longitud;Lengte;Długość";
    }
}
