/*
 * Lists tab header color states, numbered from Standart=1 to Set=4.
 */
namespace QuadaVan.CommonControls.UI.TreeConfiguration.Classes
{
    public enum CustomTabControlHeaderColor
    {
        Standart=1,
        Empty,
        Ready,
        Set,
    }
}
