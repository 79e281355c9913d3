/*
 * Turns parsed importer data into model objects for an air handling unit and its sections, air
 * connections and pipe connections. It then writes those values into a Revit family's parameters
 * and connectors. MapToAhu takes the first AHU object for unit-level values and then maps every
 * section and connection object in the list. Each mapper reads typed property items through
 * GetPropertyData, which converts unit-bearing numbers to Revit internal units, and ends with
 * MapToBase for name, direction and position. The ...ToFamily methods run later against a family
 * document and rely on the key order of each connection's GetParameterNamesWithValues.
 */
using QuadaVan.VentmasterImporter.Model;
using QuadaVan.VentmasterImporter.Service.DataService;
using QuadaVan.VentmasterImporter.Service.ParameterService;
using QuadaVan.VentmasterImporter.Utilities;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.UnitUtilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace QuadaVan.VentmasterImporter.Service.MapperService
{
    /// <summary>
    /// Only one instance exists. It is exposed through Service and passed into the model objects it
    /// creates.
    /// </summary>
    public class AhuMapperService : IAhuMapperService
    {
        private static AhuMapperService _service;

        private AhuMapperService() { }

        static AhuMapperService()
        {
            _service = new AhuMapperService();
        }

        public static AhuMapperService Service
        {
            get
            {
                return _service;
            }
        }

        /// <summary>
        /// Direction and StringPosition keep the raw file numbers. Position is converted from
        /// millimetres to Revit internal units, so a PositionX of 1000 becomes about 3.2808
        /// internal feet.
        /// </summary>
        private void MapToBase(AhuObjectBase ahu, AhuObjectData ahuObjectData)
        {
            ahu.Direction = new XYZ(ahuObjectData.DirectionX, ahuObjectData.DirectionY, ahuObjectData.DirectionZ);
            ahu.StringPosition = new XYZ(ahuObjectData.PositionX, ahuObjectData.PositionY, ahuObjectData.PositionZ);

            var positionX = MyUnit.CovertToAPI(ahuObjectData.PositionX, DisplayUnitType.DUT_MILLIMETERS);
            var positionY = MyUnit.CovertToAPI(ahuObjectData.PositionY, DisplayUnitType.DUT_MILLIMETERS);
            var positionZ = MyUnit.CovertToAPI(ahuObjectData.PositionZ, DisplayUnitType.DUT_MILLIMETERS);
            ahu.Position = new XYZ(positionX, positionY, positionZ);

            ahu.Name = ahuObjectData.Name;
        }

        /// <summary>
        /// Returns the first item of type T in propData.Items, or default when there is none. When
        /// T has a Value property and a u property typed DisplayUnitType, a double Value is
        /// converted from unit u to internal units. The converted value is written back into the
        /// item itself. Each call on the same item therefore converts again, and the mappers read
        /// each property type once per object.
        /// </summary>
        private T GetPropertyData<T>(AhuObjectPropertiesData propData)
        {
            var item = propData.Items.OfType<T>().FirstOrDefault();
            PropertyInfo valueInfo = typeof(T).GetProperty("Value");
            PropertyInfo unitInfo = typeof(T).GetProperty("u");
            if (valueInfo != null && unitInfo != null && unitInfo.PropertyType.Equals(typeof(DisplayUnitType)))
            {
                DisplayUnitType unit = (DisplayUnitType)unitInfo.GetValue(item);
                var value = valueInfo.GetValue(item);
                // Only numeric values are converted; text values such as names or prices pass
                // through unchanged.
                if (value is Double)
                {
                    valueInfo.SetValue(item, MyUnit.CovertToAPI((double)value, unit));
                }
            }

            return item;
        }

        /// <summary>
        /// Splits text on the separator and parses each piece with the current culture. For
        /// example, "63 60 58" gives [63, 60, 58]. Any piece that fails to parse makes the whole
        /// result null, including the empty piece that two adjacent separators produce.
        /// </summary>
        private List<Double> MapStringToNumList(string text, char seperator)
        {
            List<double> numList = new List<double>();
            var textSeprated = text.Split(seperator);
            foreach (string str in textSeprated)
            {
                double num = 0;
                if (Double.TryParse(str, out num))
                {
                    numList.Add(num);
                }
                else
                {
                    return null;
                }
            }

            return numList;
        }

        public AirHandlingUnit MapToAhu(AhuData ahuData)
        {
            // First throws if the data holds no AHU object; the unit-level properties all come
            // from this one object.
            var ahuObjectData = ahuData.ObjectType.First(o => o.ObjectType == Model.Enums.ObjectType.AHU);
            var propData = ahuObjectData.AHUPropData;

            // Height is read first because its unit u becomes the unit's DimensionUnit. By the
            // time it is used, its Value has already been converted.
            Height height = GetPropertyData<Height>(propData);
            // Several properties keep the whole property item rather than its Value. Boolean.Parse
            // accepts only true/false text, in any letter case.
            var ahu = new AirHandlingUnit(Service, ImporterFileDataService.Service, AhuParameterCreationService.Service)
            {
                ProductType = GetPropertyData<AhuType>(propData).Value,
                ProductName = GetPropertyData<Name>(propData).Value,
                EnergyClass = GetPropertyData<EnergyClass>(propData),
                Weight = GetPropertyData<Weight>(propData).Value,
                Sfp = GetPropertyData<AhuSfp>(propData),
                DimensionUnit = height.u,
                EcoDesign2016 = Boolean.Parse(GetPropertyData<Ecodesign2016>(propData).Value),
                EcoDesign2018 = Boolean.Parse(GetPropertyData<Ecodesign2018>(propData).Value),
                SumCurrent = GetPropertyData<SumCurrent>(propData),
                ExhaustAirFlow = GetPropertyData<ExhaustAirFlow>(propData),
                ExhaustPressure = GetPropertyData<ExhaustPressure>(propData),
                OfferNumber = GetPropertyData<OfferNumber>(propData),
                SoundGeneration = MapStringToNumList(GetPropertyData<SoundGenerationDB>(propData).Value, ' '),
                SumPower = GetPropertyData<SumPower>(propData),
                SupplyAirFlow = GetPropertyData<SupplyAirFlow>(propData),
                SupplyPressure = GetPropertyData<SupplyPressure>(propData)
            };
            // A price that does not parse leaves price at 0.
            double.TryParse(GetPropertyData<Price>(propData).Value, out double price);
            ahu.Price = price;
            ahu.Height = height.Value;
            ahu.Length = GetPropertyData<Length>(propData).Value;
            ahu.Width = GetPropertyData<Width>(propData).Value;
            ahu.DxfFullName = ahuData.DxfName;
            ahu.SupportFrameHeight = GetPropertyData<SupportFrameHeight>(propData).Value;

            MapToBase(ahu, ahuObjectData);

            // Walks every object, including the AHU object itself, which matches no case. Types
            // other than sections, air connections and pipe connections are ignored.
            foreach (var aObject in ahuData.ObjectType)
            {
                switch (aObject.ObjectType)
                {
                    case Model.Enums.ObjectType.AhuSection:
                        ahu.Sections.Add(MapToAhuSection(aObject));
                        break;
                    case Model.Enums.ObjectType.AirConnection:
                        ahu.AirConnections.Add(MapToAirConnection(aObject));
                        break;
                    case Model.Enums.ObjectType.PipeConnection:
                        ahu.PipeConnections.Add(MapToPipeConnection(aObject));
                        break;
                }
            }
            return ahu;
        }

        /// <summary>
        /// Maps one section object. Its dimensions take their unit from the section's own Height
        /// item.
        /// </summary>
        public AhuSection MapToAhuSection(AhuObjectData ahuObjectData)
        {
            var propData = ahuObjectData.AHUPropData;
            Height height = GetPropertyData<Height>(propData);

            var ahuSection = new AhuSection
            {
                Weight = GetPropertyData<Weight>(propData),
                Height = height.Value,
                Width = GetPropertyData<Width>(propData).Value,
                Length = GetPropertyData<Length>(propData).Value,
                DimensionUnit = height.u
            };

            MapToBase(ahuSection, ahuObjectData);

            return ahuSection;
        }

        public AirConnection MapToAirConnection(AhuObjectData ahuObjectData)
        {
            var propData = ahuObjectData.AHUPropData;
            Model.Enums.AirConnectionType connectionType = Model.Enums.AirConnectionType.unknown;
            // The SystemType text is parsed by enum member name. MapAirConnectionInfoToFamily
            // skips connections whose type is unknown.
            Enum.TryParse(GetPropertyData<SystemType>(propData).Value, out connectionType);
            Height height = GetPropertyData<Height>(propData);
            var connection = new AirConnection(Service)
            {
                SystemType = connectionType,
                Diameter = GetPropertyData<Diameter>(propData).Value,
                Height = height.Value,
                Width = GetPropertyData<Width>(propData).Value,
                DimensionUnit = height.u,
                AirFlow = GetPropertyData<AirFlow>(propData),
                PressureLoss = GetPropertyData<PressureLoss>(propData),
                SoundGeneration = MapStringToNumList(GetPropertyData<SoundGenerationDB>(propData).Value, ' '),
            };

            MapToBase(connection, ahuObjectData);

            return connection;
        }

        public PipeConnection MapToPipeConnection(AhuObjectData ahuObjectData)
        {
            var propData = ahuObjectData.AHUPropData;
            // The pipe diameter's unit, not a height, sets DimensionUnit for pipe connections.
            Diameter diameter = GetPropertyData<Diameter>(propData);

            var connection = new PipeConnection(Service)
            {
                PipeName = GetPropertyData<Name>(propData).Value,
                FlowDirection = GetPropertyData<Direction>(propData).Value,
                Diameter = diameter.Value,
                DimensionUnit = diameter.u,
                PressureLoss = GetPropertyData<PressureLoss>(propData),
                Flow = GetPropertyData<Flow>(propData),
            };

            MapToBase(connection, ahuObjectData);
            return connection;
        }

        /// <summary>
        /// Writes unit-level values to family parameters by their display names. Every property
        /// item read through .Value here must have been present in the file.
        /// </summary>
        public void MapAhuInfoToFamily(FamilyManager familyManager, AirHandlingUnit ahu)
        {
            ParameterUtils.SetParameterValue(familyManager, "Product Type", ahu.ProductType);
            ParameterUtils.SetParameterValue(familyManager, "Product Name", ahu.ProductName);
            ParameterUtils.SetParameterValue(familyManager, "VentMaster File Path", ahu.VentmasterFilePath);
            ParameterUtils.SetParameterValue(familyManager, "AHU Width", ahu.Width);
            ParameterUtils.SetParameterValue(familyManager, "AHU Height", ahu.Height);
            ParameterUtils.SetParameterValue(familyManager, "AHU Length", ahu.Length);
            ParameterUtils.SetParameterValue(familyManager, "AHU Supply Air Flow", ahu.SupplyAirFlow.Value);
            ParameterUtils.SetParameterValue(familyManager, "AHU Exhaust Air Flow", ahu.ExhaustAirFlow.Value);
            ParameterUtils.SetParameterValue(familyManager, "AHU Supply Static Pressure", ahu.SupplyPressure.Value);
            ParameterUtils.SetParameterValue(familyManager, "AHU Exhaust Static Pressure", ahu.ExhaustPressure.Value);
            ParameterUtils.SetParameterValue(familyManager, "Total Power", ahu.SumPower.Value);
            ParameterUtils.SetParameterValue(familyManager, "Total Current", ahu.SumCurrent.Value);
            ParameterUtils.SetParameterValue(familyManager, "AHU Sound Generation dB", ahu.SoundGenerationString);
            ParameterUtils.SetParameterValue(familyManager, "Cost", ahu.Price);
            ParameterUtils.SetParameterValue(familyManager, "Offer Number", ahu.OfferNumber.Value);
            // The Ecodesign flags are stored as integers, so true becomes 1 and false becomes 0.
            ParameterUtils.SetParameterValue(familyManager, "Ecodesign 2016", Convert.ToInt32(ahu.EcoDesign2016));
            ParameterUtils.SetParameterValue(familyManager, "Ecodesign 2018", Convert.ToInt32(ahu.EcoDesign2018));
            ParameterUtils.SetParameterValue(familyManager, "AHU Specific Fan Power", ahu.Sfp.Value);
            ParameterUtils.SetParameterValue(familyManager, "Product Weight", ahu.Weight);
            ParameterUtils.SetParameterValue(familyManager, "Energy Class", ahu.EnergyClass.Value);
        }

        public void MapAirConnectionInfoToFamily(FamilyManager familyManager, AirConnection airConnection)
        {
            // Connections of unknown type get nothing written, not even their connector
            // description.
            if (airConnection.SystemType == Model.Enums.AirConnectionType.unknown) { return; }

            // The key order of this collection matters below: index 0 is diameter, 1 width, 2
            // height, 3 air flow and 4 pressure drop. At least five entries are needed.
            var parameterNamesAndValues = airConnection.GetParameterNamesWithValues();
            ParameterUtils.SetParameterValue(airConnection.Connector, BuiltInParameter.RBS_CONNECTOR_DESCRIPTION, airConnection.GetDesicription());
            foreach (var param in parameterNamesAndValues)
            {
                ParameterUtils.SetParameterValue(familyManager, param.Key, param.Value);
            }

            // Round connectors link only the diameter and rectangular connectors link width and
            // height. Any other shape gets no size parameter linked.
            switch (airConnection.Connector.Shape)
            {
                case ConnectorProfileType.Round:
                    // Diameter
                    ParameterUtils.AssociateFamilyParameter(familyManager, parameterNamesAndValues.Keys.ElementAt(0), airConnection.Connector, BuiltInParameter.CONNECTOR_DIAMETER);
                    break;
                case ConnectorProfileType.Rectangular:
                    // Width
                    ParameterUtils.AssociateFamilyParameter(familyManager, parameterNamesAndValues.Keys.ElementAt(1), airConnection.Connector, BuiltInParameter.CONNECTOR_WIDTH);
                    // Height
                    ParameterUtils.AssociateFamilyParameter(familyManager, parameterNamesAndValues.Keys.ElementAt(2), airConnection.Connector, BuiltInParameter.CONNECTOR_HEIGHT);
                    break;
            }

            // Domain
            ParameterUtils.SetParameterValue(airConnection.Connector, BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM, 4);
            // Air flow
            ParameterUtils.AssociateFamilyParameter(familyManager, parameterNamesAndValues.Keys.ElementAt(3), airConnection.Connector, BuiltInParameter.CONNECTOR_FLOW);
            // Pressure drop
            ParameterUtils.AssociateFamilyParameter(familyManager, parameterNamesAndValues.Keys.ElementAt(4), airConnection.Connector, BuiltInParameter.RBS_PRESSURE_DROP);
        }

        public void MapPipeConnectionInfoToFamily(FamilyManager familyManager, PipeConnection pipeConnection)
        {
            // The key order matters below: index 0 is diameter, 1 pressure loss and 2 flow.
            var parameterNamesAndValues = pipeConnection.GetParameterNamesWithValues();
            ParameterUtils.SetParameterValue(pipeConnection.Connector, BuiltInParameter.RBS_CONNECTOR_DESCRIPTION, pipeConnection.PipeName);
            // System Classification
            ParameterUtils.SetParameterValue(pipeConnection.Connector, BuiltInParameter.RBS_PIPE_SYSTEM_TYPE_PARAM, 4);
            // Flow Direction
            ParameterUtils.SetParameterValue(pipeConnection.Connector, BuiltInParameter.RBS_PIPE_FLOW_DIRECTION_PARAM, (double)pipeConnection.GetFlowDirecton());
            foreach (var param in parameterNamesAndValues)
            {
                ParameterUtils.SetParameterValue(familyManager, param.Key, param.Value);
            }

            // This block must come after the system type write above, because a drain connection
            // overwrites that value with 0 and also sets the flow connection parameter to 1.
            if (pipeConnection.FlowDirection == Model.Enums.FlowDirection.Drain)
            {
                ParameterUtils.SetParameterValue(pipeConnection.Connector, BuiltInParameter.RBS_PIPE_FLOW_CONNECTION_ENABLE_PARAM, 1);
                ParameterUtils.SetParameterValue(pipeConnection.Connector, BuiltInParameter.RBS_PIPE_SYSTEM_TYPE_PARAM, 0);
            }

            // Diameter
            ParameterUtils.AssociateFamilyParameter(familyManager, parameterNamesAndValues.Keys.ElementAt(0), pipeConnection.Connector, BuiltInParameter.CONNECTOR_DIAMETER);
            // Pressure Loss
            ParameterUtils.AssociateFamilyParameter(familyManager, parameterNamesAndValues.Keys.ElementAt(1), pipeConnection.Connector, BuiltInParameter.RBS_FLOW_CONNECTOR_PRESSURE_DROP_PARAM);
            // Flow
            ParameterUtils.AssociateFamilyParameter(familyManager, parameterNamesAndValues.Keys.ElementAt(2), pipeConnection.Connector, BuiltInParameter.RBS_CSTY_FLOW_PARAM);
        }
    }
}
