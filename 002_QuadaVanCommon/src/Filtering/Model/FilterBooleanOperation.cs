/*
 * Names the two boolean operations, And and Or, for filters.
 */
namespace QuadaVan.Common.Filtering.Model
{
  public enum FilterBooleanOperation
  {
    And,
    Or
  }
}
