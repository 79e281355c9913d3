using Autodesk.Revit.DB;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.UnitUtilities;
using QuadaVan.Repository;
using QuadaVan.Utilities;
using System;

namespace QuadaVan.Revit.Extentions.InsertElements
{
    public class ParameterSetter
    {
        /// <summary>
        /// Метод - записать в параметр экземпляра cемейства double значение в зависимости от типа записываемого юнита
        /// </summary>
        /// <param name="_fi">Экземпляр семейства</param>
        /// <param name="parameterName">Название параметра</param>
        /// <param name="dut">Тип юнита записываемого значения</param>
        /// <param name="parameterValue">Записываемое значение</param>
        /// <param name="useTransaction">Обавертывать ли запись в транзакцию</param>
        public static void WriteDoubleParameterToFamilyInstance(FamilyInstance _fi, string parameterName,
            DisplayUnitType dut, double parameterValue, bool useTransaction = true)
        {
            // Pass false when the caller already has the shared transaction open, so several
            // writes can be batched. With true, the transaction is committed and a new one is
            // started afterwards.
            if (useTransaction)
                GlobalTransaction.StartTransaction();
            if (_fi != null)
            {
                // A missing parameter or any error while setting it is skipped silently, and the
                // commit below still runs.
                try
                {
                    Parameter param = ParameterUtils.GetParameter(_fi, parameterName);
                    if (param != null)
                    {
                        // The value is read as being in dut and re-expressed in the parameter's
                        // own display unit. That value is then converted back for Set.
                        double valueAPI = MyUnit.CovertToAPI(parameterValue, dut);
                        double valueOut = MyUnit.CovertFromAPI(param.DisplayUnitType, valueAPI);
                        param.Set(MyUnit.CovertToAPI(valueOut, param.DisplayUnitType));
                    }
                }
                catch (Exception) { }
            }
            if (useTransaction)
                GlobalTransaction.CommitTransaction();
        }

        /// <summary>
        /// Метод - записать в параметр экземпляра cемейства double значение без конвертации
        /// </summary>
        /// <param name="_fi">Экземпляр семейства</param>
        /// <param name="parameterName">Название параметра</param>
        /// <param name="dut">Тип юнита записываемого значения</param>
        /// <param name="parameterValue">Записываемое значение</param>
        public static void WriteDoubleParameterToFamilyInstanceAsIs(FamilyInstance _fi, string parameterName,
            DisplayUnitType dut, double parameterValue)
        {
            // This always commits, which also commits any edits already pending in the shared
            // transaction.
            GlobalTransaction.StartTransaction();
            if (_fi != null)
            {
                try
                {
                    Parameter param = ParameterUtils.GetParameter(_fi, parameterName);
                    if (param != null)
                    {
                        // parameterValue must already be in the parameter's own display unit.
                        param.Set(MyUnit.CovertToAPI(parameterValue, param.DisplayUnitType));
                    }
                }
                catch (Exception) { }
            }
            GlobalTransaction.CommitTransaction();
        }
    }
}
