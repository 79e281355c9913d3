// Stand-in for Autodesk.Revit.DB.FamilyParameter (Revit cannot be had here): a parameter of a family document,
// kept by its FamilyManager, with the element parameters that are associated with it.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public partial class FamilyParameter
    {
        internal readonly List<Parameter> associated = new List<Parameter>();

        internal FamilyParameter(Definition definition, ParameterType parameterType, bool isInstance)
        {
            Definition = definition;
            ParameterKind = parameterType;
            IsInstance = isInstance;
        }

        /// <summary>Stand-in only: the parameter type the parameter was added with.</summary>
        internal ParameterType ParameterKind { get; }

        public Definition Definition { get; }

        public bool IsInstance { get; }

        public Guid GUID => (Definition as ExternalDefinition)?.GUID ?? throw new InvalidOperationException("The parameter is not shared.");

        public DisplayUnitType DisplayUnitType { get; set; } = DisplayUnitType.DUT_MILLIMETERS;

        public StorageType StorageType => StorageTypeOf(ParameterKind);

        internal static StorageType StorageTypeOf(ParameterType parameterType)
        {
            switch (parameterType)
            {
                case ParameterType.Text:
                case ParameterType.URL:
                    return StorageType.String;
                case ParameterType.YesNo:
                case ParameterType.Integer:
                case ParameterType.NumberOfPoles:
                    return StorageType.Integer;
                case ParameterType.FamilyType:
                case ParameterType.Material:
                case ParameterType.Image:
                case ParameterType.LoadClassification:
                    return StorageType.ElementId;
                default:
                    return StorageType.Double;
            }
        }
    }
}
