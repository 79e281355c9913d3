/*
 * A key provider that also carries a SortOrder from System.Data.SqlClient.
 */
using System.Data.SqlClient;

namespace QuadaVan.Common.Grouping
{
  public interface ISortingKeyProvider<T>:IKeyProvider<T>
  {
    SortOrder Order { get; set; }
  }
}
