/*
 * Loads and saves named collections of rule parameter sets as XML in application data, then
 * rebinds what the XML cannot carry. After deserialization, each set gets its ResourceManager back
 * by base name from the supplied list. Each rule parameter restores its data type and unit value
 * text, and its DataSource table is attached from the given DataSet by table name.
 * RuleParameterSetResourceManager serializes the resource key and base name, holds the live
 * ResourceManager only at run time and reads images from it.
 */
using QuadaVan.ElementExtentions.StorageClasses;
using QuadaVan.Revit.Extentions.Common.Normatives;
using QuadaVan.Revit.Extentions.Utilities;
using QuadaVan.Utilities.AppDomainUtils;
using QuadaVan.Utilities.SerializationUtils;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace QuadaVan.Revit.Extentions.Common.Serializations.RuleParameters
{
    public class RuleParameterSetResourceManager
    {
        /// <summary>
        /// Not serialized; Deserialize reattaches it by matching BaseName.
        /// </summary>
        [XmlIgnore]
        public ResourceManager Resource;
        
        public string Value;
        
        public string BaseName;
        
        public RuleParameterSetResourceManager()
        {
        }
        
        public RuleParameterSetResourceManager(string Value, ResourceManager Resource)
        {
            this.Value = Value;
            this.BaseName = Resource.BaseName;
            this.Resource = Resource;
        }
        
        /// <summary>
        /// Walks the resource set for the current UI culture, creating it and falling back to
        /// parent cultures. Returns the first entry keyed by Value that is an Image, or null when
        /// there is none, when any error occurs, or when Resource was never attached.
        /// </summary>
        public Image GetImageDefault()
        {
            try
            {
                foreach (System.Collections.DictionaryEntry o in this.Resource.GetResourceSet(System.Globalization.CultureInfo.CurrentCulture, true, true))
                {
                    if (o.Key.ToString() == Value)
                    {
                        var image = o.Value as Image;
                        if (image != null)
                            return image;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            
            return null;
        }
        
        /// <summary>
        /// Same lookup, keyed by the given name instead of Value.
        /// </summary>
        public Image GetImageDefault(string name)
        {
            try
            {
                foreach (System.Collections.DictionaryEntry o in this.Resource.GetResourceSet(System.Globalization.CultureInfo.CurrentCulture, true, true))
                {
                    if (o.Key.ToString() == name)
                    {
                        var image = o.Value as Image;
                        if (image != null)
                            return image;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            
            return null;
        }
    }
    
    public class RuleParameterSetSet
    {
        public List<RuleParameterSet> Items;
        
        public string Name;
        
        public string ConfigurationPrefix;
        
        public string Caption;
        
        public RuleParameterSetSet()
        {
        }
        
        /// <summary>
        /// Returns the first set with an exactly equal name, or null when none matches or Items is
        /// null.
        /// </summary>
        public RuleParameterSet GetRuleParameterSet(string name)
        {
            try
            {
                foreach (RuleParameterSet rps in this.Items)
                {
                    if (rps.Name == name)
                        return rps;
                }
            }
            catch
            {
            }
            return null;
        }
        
        /// <summary>
        /// Uses rps when one is given; otherwise it reads serializationName plus .xml from
        /// application data, so the name Rules reads Rules.xml. A set's resource is rebound only
        /// when both its key and base name are present and the list holds a matching manager. A
        /// parameter's table is attached only if the DataSet holds a table of that name. A failure
        /// on one table is skipped, but any other exception discards the whole result and returns
        /// null.
        /// </summary>
        public static RuleParameterSetSet Deserialize(string serializationName, List<ResourceManager> listResourceManager, DataSet dataTables, Document document, RuleParameterSetSet rps = null)
        {
            try
            {
                var rpi = rps != null ? rps : (RuleParameterSetSet)ApplicationData.DeserializeXml(typeof(RuleParameterSetSet), serializationName + ".xml");
                if (rpi == null)
                    return null;
                
                foreach (RuleParameterSet p in rpi.Items)
                {
                    if (p.Resource != null)
                    {
                        if (!string.IsNullOrEmpty(p.Resource.Value) && !string.IsNullOrEmpty(p.Resource.BaseName))
                        {
                            System.Resources.ResourceManager rm = listResourceManager.GetResourceManager(p.Resource.BaseName);
                            if (rm != null)
                            {
                                p.Resource.Resource = rm;
                            }   
                        }
                    }
                    
                    foreach (RuleParameter rp in p.RuleParameters)
                    {
                        
                        // Runs before the table is attached, so DataType and the unit value text
                        // are restored even for parameters without a data source.
                        rp.SetDataFromSerialization(document);
                        if (rp.DataSource != null)
                        {
                            
                            DataTable dt = null;
                            
                            try
                            {
                                dt = dataTables.Tables[rp.DataSource.DataTableName];
                                if (dt != null)
                                    rp.DataSource.SetData(dt, RuleParameterSet.Selected_TableName);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                return rpi;
            }
            catch (Exception ex)
            {
            }
            
            return null;
        }
        
        /// <summary>
        /// Writes to serializationName plus .xml in application data; errors are absorbed, so a
        /// failed save gives no signal.
        /// </summary>
        public void Serialize(string serializationName)
        {
            try
            {
                ApplicationData.SerializeXml(this, serializationName + ".xml");
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Deserializes from s through Serializer.DeserializeXml and returns null on any error.
        /// Resources and tables are not rebound here, but the result can be passed as rps to the
        /// other overload, which rebinds them.
        /// </summary>
        public static RuleParameterSetSet Deserialize(string s)
        {
            try
            {
                return Serializer.DeserializeXml(s, typeof (RuleParameterSetSet)) as RuleParameterSetSet;
            }
            catch (System.Exception e)
            {
            }
            return null;
        }
    }
}
