/*
 * Holds one parameter selection: a name, a value and a Revit built-in parameter. They sit in
 * private fields behind public read/write properties, and XmlSerializer persists them through
 * those properties.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace QuadaVan.Revit.Extentions.Common.Openings.Serialization
      {
public class CORvtSelectedGroupParameters
{
    string parameterName = "";
    string parameterValue = "";
        Autodesk.Revit.DB.BuiltInParameter builtInParameter; 
    
            
     
    public Autodesk.Revit.DB.BuiltInParameter oBuiltInParameter
      {
          get { return builtInParameter; }
          set { builtInParameter = value; }
      }
public string ParameterName
{
    get{return parameterName; }
    set {parameterName = value; }
    
    
}
public string ParameterValue
{
    get {return parameterValue; }
    set { parameterValue = value;}
}

/// <summary>
/// Overwrites all three fields and returns a new two-item list holding the name and then the value.
/// The built-in parameter is stored but is not in the list.
/// </summary>
public List<string> setParameters(string parameterName, string parameterValue, Autodesk.Revit.DB.BuiltInParameter builtInParameter)
{
    List<string> ListOfSetParameters = new List<string>();
      this.builtInParameter = builtInParameter;
    this.parameterName = parameterName;
    this.parameterValue = parameterValue;
    ListOfSetParameters.Add(parameterName);
    ListOfSetParameters.Add(parameterValue);
    return ListOfSetParameters;
}
}
}
