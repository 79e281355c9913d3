/*
 * Declares one parameterless call that ends a data refresh.
 */
namespace QuadaVan.Revit.Extentions.Common.Interfaces
{
	public interface IExitCodes
	{
		void CloseDataRefresh();
	}
}
