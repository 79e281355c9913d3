using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.ElementUtils;

namespace QuadaVan.ElementExtentions
{
    /// <summary>
    /// a column of the element browser: a parameter and the value shown for it
    /// </summary>
    public class ParameterInfo : ParameterInfoBase
    {
        public string Value { get; set; }

        public ParameterInfo()
        {
        }

        public ParameterInfo(string name, StorageType storageType)
        {
            Name = name;
            StorageType = storageType;
        }

        public ParameterInfo(Parameter parameter, bool getValue)
        {
            Name = parameter.Definition.Name;
            StorageType = parameter.StorageType;
            ParameterId = parameter.Id.IntegerValue;
            BuiltinParam = (parameter.Definition as InternalDefinition)?.BuiltInParameter ?? BuiltInParameter.INVALID;
            ParameterGroup = parameter.Definition.ParameterGroup;
            Group = LabelUtils.GetLabelFor(ParameterGroup);
            if (getValue)
            {
                Value = parameter.GetParameterValueString();
            }
        }

        /// <summary>
        /// true when both name the same parameter
        /// </summary>
        public bool IsEqual(ParameterInfo other)
        {
            return other != null && Name == other.Name && ParameterId == other.ParameterId && BuiltinParam == other.BuiltinParam && StorageType == other.StorageType;
        }

        /// <summary>
        /// copies this info into the other one
        /// </summary>
        public void ClonePi(ParameterInfo other)
        {
            other.Name = Name;
            other.Value = Value;
            other.ParameterId = ParameterId;
            other.BuiltinParam = BuiltinParam;
            other.ParameterGroup = ParameterGroup;
            other.Group = Group;
            other.StorageType = StorageType;
        }

        public static Parameter GetParameter(Element element, ParameterInfo info)
        {
            return ParameterInfoBase.GetParameter(element, info);
        }

        /// <summary>
        /// the storage type of the parameter on the first of the elements that has it; a string when none has
        /// </summary>
        public static StorageType GetStorageType(List<ElementInfoCS> elements, ParameterInfoBase info)
        {
            Parameter parameter = elements?.Select(x => ParameterInfoBase.GetParameter(x.Element, info)).FirstOrDefault(x => x != null);
            return parameter?.StorageType ?? StorageType.String;
        }

        public static ParameterInfo GetMarkParameterInfo()
        {
            return new ParameterInfo(LabelUtils.GetLabelFor(BuiltInParameter.ALL_MODEL_MARK), StorageType.String)
            {
                ParameterId = (int)BuiltInParameter.ALL_MODEL_MARK,
                BuiltinParam = BuiltInParameter.ALL_MODEL_MARK
            };
        }
    }
}
