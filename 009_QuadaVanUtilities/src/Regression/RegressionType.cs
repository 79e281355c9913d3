/*
 * Lists three regression kinds: linear, logarithmic and power.
 */
namespace QuadaVan.Utilities.Regression
{
    public enum RegressionType
    {
        Linear,
        Logarithmic,
        Power
    }
}
