/*
 * Serialized configuration for the rule parameter grid: field definitions with a key field name,
 * the stored DataSet and a version number. InitFromApplicationData reads the configuration from
 * application data and returns null on any failure. FieldDataSources is excluded from XML and
 * exists only at run time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Xml.Serialization;

using QuadaVan.Utilities.AppDomainUtils;

namespace QuadaVan.Revit.Extentions.Common.Serializations.RuleParameters
{
    public class RuleParameterConfiguration
    {
        public RuleParameterConfigurationFields Fields;
        
        public DataSet Data;
        
        public int Version;
        
        [XmlIgnore]
        public DataSet FieldDataSources;
        
        public RuleParameterConfiguration()
        {
        }
        
        public static RuleParameterConfiguration InitFromApplicationData(string fileName)
        {
            try
            {
                // The stored file name gets an underscore prefix, so Rules.xml is read as
                // _Rules.xml.
                return (RuleParameterConfiguration)(ApplicationData.DeserializeXml(typeof(RuleParameterConfiguration), ("_" + fileName)));
            }
            catch (Exception ex)
            {
            }
            
            return null;
        }
    }
    
    public class RuleParameterConfigurationField
    {
        public string Name;
        
        public string Caption;
        
        public bool Hidden;
        
        public bool Serialize;
        
        public RuleParameterConfigurationFieldType FieldType;
    }
    
    public class RuleParameterConfigurationFields
    {
        public List<RuleParameterConfigurationField> Fields;
        
        public string KeyFieldName;
        
        /// <summary>
        /// Returns the first field with an exactly matching name, or null when none matches or
        /// Fields is null.
        /// </summary>
        public RuleParameterConfigurationField GetField(string fieldName)
        {
            try
            {
                foreach(RuleParameterConfigurationField f in this.Fields)
                {
                    if(f.Name == fieldName)
                        return f;
                }
            }
            catch
            {
            }
            return null;
        }
    }
}
