/*
 * Holds the guid pair and the criteria text of one saved filter, and joins them into an
 * identifying uid string.
 */
using QuadaVan.Common.Filtering.Model;

namespace QuadaVan.CommonControls.Filtering.Implementations.Persistance
{
	public class PersistedFilter
	{
		public string FilterByGuid { get; set; }
		public string FilterCriteriaGuid { get; set; }

		private string _criteriaApi;

		public string CriteriaApi
		{
			get => _criteriaApi;
			set => _criteriaApi = value;
		}

		public string Criteria { get; set; }

		public PersistedFilter()
		{
		}

		/// <summary>
		/// The API form takes priority. With guids "A" and "B" and CriteriaApi "5", this gives
		/// "A-B-5". An empty CriteriaApi is not null, so it still wins over Criteria.
		/// </summary>
		public virtual string GetUid()
		{
			if (CriteriaApi != null)
			{
				return $"{FilterByGuid}-{FilterCriteriaGuid}-{CriteriaApi}";
			}
			return $"{FilterByGuid}-{FilterCriteriaGuid}-{Criteria}";
		}
	}
}
