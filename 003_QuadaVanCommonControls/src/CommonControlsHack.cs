/*
 * Declares an empty public class with no members or behavior.
 */
namespace QuadaVan.CommonControls
{
    public class CommonControlsHack
    {
    }
}
