using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

using QuadaVan.ElementExtentions;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.Extentions.Common.Openings;

namespace QuadaVan.Revit.Extentions.MepUnits.MepPiping
{
    /// <summary>
    /// Radiators under windows: the radiator type chosen for each window (its length within the window's width, its
    /// power for the heat load of the window's space), the water flow and valve pressure drops of a radiator, and the
    /// radiators already inserted for windows.
    /// Powers in W, temperatures in °C, flows in l/s, pressure drops in Pa.
    /// </summary>
    public class RadiatorParameters
    {
        public static string FactorTC_ParameterName { get { return "Factor TC"; } }
        public static string Flow_ParameterName { get { return "Flow"; } }
        public static string PressureDropR_ParameterName { get { return "Pressure Drop R"; } }
        public static string PressureDropV_ParameterName { get { return "Pressure Drop V"; } }
        public static string Power_ParameterName { get { return "Power"; } }
        public static string Length_ParameterName { get { return "Length"; } }
        public static string SupplyTemperature_ParameterName { get { return "Supply Temperature"; } }
        public static string ReturnTemperature_ParameterName { get { return "Return Temperature"; } }
        public static string RoomTemperature_ParameterName { get { return "Room Temperature"; } }
        public static string KvR_ParameterName { get { return "Kv R"; } }
        public static string KvV_ParameterName { get { return "Kv V"; } }
        public static string HeatingLoad_ParameterName { get { return "Design Heating Load"; } }

        /// <summary>
        /// Nominal temperatures of the catalogue power (EN 442: 75/65/20 °C).
        /// </summary>
        public const double NominalSupply = 75, NominalReturn = 65, NominalRoom = 20, Exponent = 1.3;

        private readonly Document _document;
        private readonly FamilyInstance _radiator;

        public double MinimalRadiatorWidthPercent { get; set; } = 0.5;
        public List<DocumentInfo> LinkedDocumentInformationData { get; set; }
        public InsertedRadiatorDataPersistence InsertedRadiatorDataPersistenceData { get; set; }

        public RadiatorParameters(Document document)
        {
            _document = document;
        }

        public RadiatorParameters(FamilyInstance radiator, bool readType)
        {
            _radiator = radiator;
            _document = radiator?.Document;
        }

        /// <summary>
        /// One radiator to insert (or found inserted) under a window.
        /// </summary>
        public class InserRadiatorData
        {
            public FamilySymbol FamilySymbol { get; set; }
            public FamilyInstance RelatedElement { get; set; }
            public double FactorTC { get; set; }
            public double RecalculatedPower { get; set; }
            public string FoundRadiatorUid { get; set; }
        }

        public static void AddWindow(ref List<Element> windows, FamilyInstance window)
        {
            if (window != null && windows.All(w => w.UniqueId != window.UniqueId))
                windows.Add(window);
        }

        private static double GetDouble(Element element, string name, double defaultValue)
        {
            Parameter parameter = element?.LookupParameter(name);
            if (parameter == null || !parameter.HasValue || parameter.StorageType != StorageType.Double)
                return defaultValue;
            return parameter.AsDouble();
        }

        private double GetRadiatorValue(string name, double defaultValue)
        {
            double value = GetDouble(_radiator, name, double.NaN);
            if (double.IsNaN(value))
                value = GetDouble(_radiator?.Symbol, name, defaultValue);
            return value;
        }

        /// <summary>
        /// Ratio of the power at the design temperatures to the catalogue power (logarithmic mean temperature difference).
        /// </summary>
        public static double GetFactorTC(double supply, double ret, double room)
        {
            if (supply <= ret || ret <= room)
                return 1;
            double design = (supply - ret) / Math.Log((supply - room) / (ret - room));
            double nominal = (NominalSupply - NominalReturn) / Math.Log((NominalSupply - NominalRoom) / (NominalReturn - NominalRoom));
            return Math.Pow(design / nominal, Exponent);
        }

        /// <summary>
        /// The radiators for the windows: with byWindowWidth the type of the family whose length lies between the
        /// minimal share of the window's width and that width (with byPower the least powerful that covers the window's
        /// share of its space's heat load, else the longest); otherwise the given type.
        /// </summary>
        public List<InserRadiatorData> GetData(FamilySymbol symbol, List<Element> windows, bool byWindowWidth, bool byPower)
        {
            List<InserRadiatorData> result = new List<InserRadiatorData>();
            List<FamilySymbol> symbols = symbol.Family == null ? new List<FamilySymbol> { symbol }
                : symbol.Family.GetFamilySymbolIds().Select(id => symbol.Document.GetElement(id) as FamilySymbol).Where(s => s != null).ToList();
            double factorTC = GetFactorTC(GetDouble(symbol, SupplyTemperature_ParameterName, NominalSupply),
                GetDouble(symbol, ReturnTemperature_ParameterName, NominalReturn), GetDouble(symbol, RoomTemperature_ParameterName, NominalRoom));

            foreach (FamilyInstance window in windows.OfType<FamilyInstance>())
            {
                FamilySymbol chosen = symbol;
                if (byWindowWidth)
                {
                    double width = 0, height = 0;
                    CommonOpening.GetDimensionsApiUnits(window, ref width, ref height, window.Document);
                    List<FamilySymbol> fitting = symbols.Where(s =>
                    {
                        double length = GetDouble(s, Length_ParameterName, 0);
                        return length >= width * MinimalRadiatorWidthPercent && length <= width;
                    }).ToList();
                    if (fitting.Count == 0)
                        continue;
                    if (byPower)
                    {
                        double required = GetRequiredPower(window, windows);
                        chosen = fitting.Where(s => GetDouble(s, Power_ParameterName, 0) * factorTC >= required)
                                     .OrderBy(s => GetDouble(s, Power_ParameterName, 0)).FirstOrDefault()
                                 ?? fitting.OrderByDescending(s => GetDouble(s, Power_ParameterName, 0)).First();
                    }
                    else
                    {
                        chosen = fitting.OrderByDescending(s => GetDouble(s, Length_ParameterName, 0)).First();
                    }
                }
                result.Add(new InserRadiatorData
                {
                    FamilySymbol = chosen,
                    RelatedElement = window,
                    FactorTC = factorTC,
                    RecalculatedPower = GetDouble(chosen, Power_ParameterName, 0) * factorTC,
                    FoundRadiatorUid = FindInsertedRadiatorUid(window)
                });
            }
            return result;
        }

        /// <summary>
        /// The window's share of the heat load of its space (the load split evenly among the space's windows).
        /// </summary>
        private static double GetRequiredPower(FamilyInstance window, List<Element> windows)
        {
            Space space = window.GetSpace();
            if (space == null)
                return 0;
            int count = Math.Max(1, windows.Count(w => w.GetSpace()?.Id == space.Id));
            return GetDouble(space, HeatingLoad_ParameterName, 0) / count;
        }

        private string FindInsertedRadiatorUid(FamilyInstance window)
        {
            string uid = InsertedRadiatorDataPersistenceData?.GetRadiatorUid(window);
            if (string.IsNullOrEmpty(uid) || _document?.GetElement(uid) == null)
                return null;
            return uid;
        }

        public void AddInsertedRadiatorData(FamilyInstance radiator, Element window, string ruleName)
        {
            if (radiator != null && window != null)
                InsertedRadiatorDataPersistenceData?.SetRadiator(window, radiator.UniqueId);
        }

        /// <summary>
        /// Water flow (l/s) that carries the power with the radiator's temperature drop.
        /// </summary>
        public double GetFlow(double power)
        {
            double drop = GetRadiatorValue(SupplyTemperature_ParameterName, NominalSupply) - GetRadiatorValue(ReturnTemperature_ParameterName, NominalReturn);
            if (drop <= 0)
                return 0;
            return power / (4186.0 * drop);
        }

        /// <summary>
        /// Pressure drop (Pa) of the balancing valve in its modulated position at that flow (l/s).
        /// </summary>
        public double GetPressureDropR(double flow)
        {
            return GetPressureDrop(flow, GetRadiatorValue(KvR_ParameterName, 0.5));
        }

        /// <summary>
        /// Pressure drop (Pa) of the fully open valve at that flow (l/s).
        /// </summary>
        public double GetPressureDropV(double flow)
        {
            return GetPressureDrop(flow, GetRadiatorValue(KvV_ParameterName, 1.0));
        }

        private static double GetPressureDrop(double flow, double kv)
        {
            if (kv <= 0)
                throw new ArgumentOutOfRangeException(nameof(kv));
            double cubicMetersPerHour = flow * 3.6;
            return Math.Pow(cubicMetersPerHour / kv, 2) * 100000.0;
        }
    }
}
