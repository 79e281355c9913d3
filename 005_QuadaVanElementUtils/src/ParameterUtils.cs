/*
 * Reads, converts, writes and copies Revit parameter values for elements, element types and family
 * documents, and maps strings or enum values onto parameter types and groups. Most readers find a
 * parameter with GetParameter, by name, built-in enum or definition, then pass it to
 * GetParameterValue(Parameter). That method boxes the value by storage type as a double, string,
 * ElementId, int or bool, and the typed getters convert that object. Most writers end in
 * SetParameterValue(Parameter, object), which dispatches on the value's runtime type, so the copy
 * helpers are a read from one side followed by that write. Instance-or-type variants retry on the
 * type element returned by ElementInfoUtils when the instance lookup finds nothing. Nearly every
 * method catches exceptions and returns a fallback such as null, false, 0, "" or a caller default,
 * and none of them opens a Revit transaction, so writes rely on one the caller already holds.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using DSY = Autodesk.Revit.DB;
using QuadaVan.Utilities.EnumUtils;
using QuadaVan.Revit.UnitUtilities;

namespace QuadaVan.ElementUtils

{
    public static class ParameterUtils
    {
        /// <summary>
        /// Compared with the int value of a definition's BuiltInParameter in
        /// CopyAllInstanceParameters; when exludePhase is true, a source parameter whose enum value
        /// equals this constant is not copied.
        /// </summary>
        private const int PhaseFilterParameterId = -1012110;
        /// <summary>
        /// Compared with the int value of an internal definition's BuiltInParameter in
        /// GetParameterValueString and GetParameterValueConvertedFromApi; a match makes the stored
        /// integer be read as a ViewDiscipline instead of a plain number.
        /// </summary>
        private const int ViewDisciplineParameterId = -1005163;

        /// <summary>
        /// Returns the BuiltInParameter behind p's definition, or INVALID when the definition is
        /// not an InternalDefinition, when the EnumerationExtensions check rejects the value, or
        /// when any step throws, as it does for a null p.
        /// </summary>
        public static DSY.BuiltInParameter GetBuiltInParameterEnum(DSY.Parameter p)
        {
            // INVALID is the start value and the result of every failure path, so callers can test
            // a single value to see that nothing was found.
            DSY.BuiltInParameter result = DSY.BuiltInParameter.INVALID;

            try
            {
                // For definitions other than InternalDefinition, the null-conditional cast passes
                // null into the check instead of throwing at this point.
                if (EnumerationExtensions.IsEnumDefined(typeof(DSY.BuiltInParameter), (p.Definition as DSY.InternalDefinition)?.BuiltInParameter))
                {
                    result = (p.Definition as DSY.InternalDefinition).BuiltInParameter;
                }
            }
            catch (Exception)
            {
                result = DSY.BuiltInParameter.INVALID;
            }

            // The catch only resets to INVALID, so callers never see an exception from this
            // method.
            return result;
        }

        ///<summary>
        /// Il parametro è visibile?
        /// ATTENZIONE: ll metodo funziona solo con i parametri Revit
        /// l'errore più probable è ritenere un parametro visibile
        /// perchè l'oggetto API lavora in memoria e quindi non
        /// verifica se il parametro è condiviso e/o aggiivo dopo la
        /// prima invocazione
        /// </summary>
        public static bool IsVisible(this DSY.Parameter p)
        {
            // Visibility is decided in one of two ways. If the owning element reports any
            // parameters, p counts as visible only when one of them matches it on name,
            // ParameterType, ParameterGroup and StorageType. If that set is empty, the Visible
            // flag of the internal or external definition decides. A null p, no match or any
            // exception gives false.
            try
            {
                //I parametri condivisi esterni ad un oggetto non sonoa visibili
                //controllo se il parametro è contenuto nella raccolta
                //alla prima chiamata risulta visibile perchè si basa su dati in memoria
                //alla seconda caiamata per via del salvataggio si esegue il confronto
                //tra dati aggiornati con quelli in memoria
                if (p != null)
                {
                    // ParametersSet returns an empty set instead of null when the element cannot
                    // be read, so that case takes the definition-flag branch below and does not
                    // end in false here.
                    DSY.ParameterSet ps = ParameterUtils.ParametersSet(p.Element);
                    if (ps != null && ps.Size > 0)
                    {
                        foreach (DSY.Parameter item in ps)
                        {
                            // Matching compares definition properties, not object identity.
                            // Another parameter on the element with the same name, type, group and
                            // storage also makes p count as visible.
                            if (p.Definition.Name == item.Definition.Name
                                && p.Definition.ParameterType == item.Definition.ParameterType
                                && p.Definition.ParameterGroup == item.Definition.ParameterGroup
                                && p.StorageType == item.StorageType)
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        // A definition that is neither ExternalDefinition nor InternalDefinition
                        // falls through both tests and reaches the final false.
                        if (p.Definition is DSY.ExternalDefinition)
                        {
                            return (p.Definition as DSY.ExternalDefinition).Visible;
                        }
                        else if (p.Definition is DSY.InternalDefinition)
                        {
                            return (p.Definition as DSY.InternalDefinition).Visible;
                        }
                    }
                }
            }
            catch
            {
            }
            return false;
        }
        #region Get
        /// <summary>
        /// Returns every value that Enum.GetValues yields for ParameterType, in that order. The
        /// result fits the availableParameterTypes argument of FindParameterType.
        /// </summary>
        public static List<DSY.ParameterType> GetParameterTypesList()
        {
            // A new list on each call, so callers may change it freely.
            List<DSY.ParameterType> parameterTypes = new List<DSY.ParameterType>();

            foreach (object paramTypeEnum in
              Enum.GetValues(typeof(DSY.ParameterType)))
            {
                parameterTypes.Add((DSY.ParameterType)paramTypeEnum);
            }
            return parameterTypes;
        }
        /// <summary>
        /// The same enumeration as GetParameterTypesList, applied to BuiltInParameterGroup.
        /// GetStandartGroupes builds its dictionary from this list.
        /// </summary>
        public static List<DSY.BuiltInParameterGroup> GetListOfStandardGroupes()
        {
            List<DSY.BuiltInParameterGroup> parameterTypes = new List<DSY.BuiltInParameterGroup>();

            foreach (object paramGroupEnum in
              Enum.GetValues(typeof(DSY.BuiltInParameterGroup)))
            {
                parameterTypes.Add((DSY.BuiltInParameterGroup)paramGroupEnum);
            }
            return parameterTypes;
        }
        /// <summary> 
        /// Popola un Dictionary<string, DSY.BuiltInParameterGroup>
        /// con le coppie Chiave => Describe 
        /// </summary>
        public static Dictionary<string, DSY.BuiltInParameterGroup> GetStandartGroupes()
        {
            // Keys are the display labels that LabelUtils gives each group, and values are the
            // groups themselves, so a UI can show labels and get the enum back.
            Dictionary<string, DSY.BuiltInParameterGroup> oStndGroupsDictionary = new Dictionary<string, DSY.BuiltInParameterGroup>();
            try
            {
                foreach (DSY.BuiltInParameterGroup paramStndGrp in
                            ParameterUtils.GetListOfStandardGroupes())
                {
                    // When two groups share a label, the later one is stored under the label plus
                    // its enum name in brackets: a second group labelled X named PG_Y gets the key
                    // "X (PG_Y)". If that composite key is also taken, Add throws, the catch ends
                    // the loop, and only the entries added so far are kept.
                    if (!oStndGroupsDictionary.ContainsKey(DSY.LabelUtils.GetLabelFor(paramStndGrp)))
                    {
                        oStndGroupsDictionary.Add(DSY.LabelUtils.GetLabelFor(paramStndGrp), paramStndGrp);
                    }
                    else
                    {
                        oStndGroupsDictionary.Add(DSY.LabelUtils.GetLabelFor(paramStndGrp) + " (" + paramStndGrp.ToString() + ")", paramStndGrp);
                    }
                }
            }
            catch
            {
            }
            //ordino il dizionario per chiave
            if (oStndGroupsDictionary != null && oStndGroupsDictionary.Count > 0)
            {
                try
                {
                    // Rebuilds the dictionary from its pairs sorted by key with the alphanumeric
                    // comparer. If the sort throws, the unsorted dictionary from the loop is
                    // returned as it is.
                    oStndGroupsDictionary = oStndGroupsDictionary.OrderBy(x => x.Key, new Utilities.Comparers.AlphanumComparatorIvariantCultureInfo<string>()).ToDictionary(k => k.Key, kv => kv.Value);
                }
                catch
                {
                }
            }
            // An empty dictionary comes back when LabelUtils fails on the first group; the method
            // does not return null.
            return oStndGroupsDictionary;
        }

        /// <summary>
        /// Every UnitType value from Enum.GetValues, in enumeration order, in a new list.
        /// </summary>
        public static List<DSY.UnitType> GetUniyTypesList()
        {
            List<DSY.UnitType> unitTypes = new List<DSY.UnitType>();

            foreach (object unitType in
              Enum.GetValues(typeof(DSY.UnitType)))
            {
                unitTypes.Add((DSY.UnitType)unitType);
            }
            return unitTypes;
        }

        /// <summary>
        /// Turns a string read from outside, such as a header cell, into a ParameterType, with Text
        /// as the fallback. A digit string is first compared with the int values of
        /// availableParameterTypes. Other strings are tried as an exact enum name, then as a
        /// case-insensitive name among the available types. A string that matches nothing also ends
        /// as Text.
        /// </summary>
        public static DSY.ParameterType FindParameterType(List<DSY.ParameterType> availableParameterTypes, string prameterTypeString)
        {
            // Text is the result whenever no branch below assigns a value, including when the
            // string names a type missing from availableParameterTypes.
            DSY.ParameterType paramType = DSY.ParameterType.Text;
            try
            {
                int dataTypeID = -1;
                // Enum.IsDefined with a string argument compares member names, so a numeric string
                // that reaches the name checks in this branch does not pass them. Example: "7",
                // when no available type has int value 7, goes through both name checks without a
                // match and paramType stays Text.
                if (int.TryParse(prameterTypeString, out dataTypeID))
                {
                    //verifica se l'identificativo del datatype è io interno di Revit
                    if (availableParameterTypes.Any<DSY.ParameterType>(x => (int)x == dataTypeID))
                    {
                        //lo ho, utilizzo il datatype dell'header
                        var selectedDataType = from x
                                               in availableParameterTypes
                                               where (int)x == dataTypeID
                                               select x;
                        // The query filters the same list that Any already tested; FirstOrDefault
                        // keeps the first match when the list holds a value twice.
                        if (selectedDataType != null && selectedDataType.Count<DSY.ParameterType>() > 0)
                        {
                            paramType = selectedDataType.FirstOrDefault<DSY.ParameterType>();
                        }
                    }
                    // nun ho il "dataTypeID" nella collezione dei dataType
                    // verifico la possibilità che possa essere la sequenza dell'enum associata al datatype
                    else if (Enum.IsDefined(typeof(DSY.ParameterType), prameterTypeString))
                    {
                        // Enum.IsDefined is case-sensitive, so this path accepts an exact member
                        // name such as "Length", and TryParse then returns that member.
                        if (!Enum.TryParse<DSY.ParameterType>(prameterTypeString, out paramType))
                        {
                            //defaullt enum ParameterType.Text
                            paramType = DSY.ParameterType.Text;
                        }
                    }
                    else if (availableParameterTypes.Any<DSY.ParameterType>(x => x.ToString().ToLower() == prameterTypeString.ToLower()))
                    {
                        // Case-insensitive fallback: "length" fails the exact test above but
                        // matches Length here through the lower-cased ToString of each available
                        // type. Only types present in availableParameterTypes can be picked on
                        // this path.
                        var selectedDataType = from x
                                               in availableParameterTypes
                                               where x.ToString().ToLower() == prameterTypeString.ToLower()
                                               select x;
                        if (selectedDataType != null && selectedDataType.Count<DSY.ParameterType>() > 0)
                        {
                            paramType = selectedDataType.FirstOrDefault<DSY.ParameterType>();
                        }
                    }
                }
                else if (Enum.IsDefined(typeof(DSY.ParameterType), prameterTypeString))
                {
                    // Non-numeric strings skip the id comparison and go straight to the exact-name
                    // test. A null string makes Enum.IsDefined throw, and the catch returns Text.
                    if (!Enum.TryParse<DSY.ParameterType>(prameterTypeString, out paramType))
                    {
                        //defaullt enum ParameterType.Text
                        paramType = DSY.ParameterType.Text;
                    }
                }
                else if (availableParameterTypes.Any<DSY.ParameterType>(x => x.ToString().ToLower() == prameterTypeString.ToLower()))
                {
                    // Same case-insensitive name match as in the numeric branch, restricted to
                    // availableParameterTypes.
                    var selectedDataType = from x
                                           in availableParameterTypes
                                           where x.ToString().ToLower() == prameterTypeString.ToLower()
                                           select x;
                    if (selectedDataType != null && selectedDataType.Count<DSY.ParameterType>() > 0)
                    {
                        paramType = selectedDataType.FirstOrDefault<DSY.ParameterType>();
                    }
                }
            }
            catch
            {
                // Any exception, including one from a null list or a null string, resets the
                // result to Text.
                paramType = DSY.ParameterType.Text;
            }
            return paramType;
        }
        /// <summary>
        /// Resolves a parameter group from a string in the same three steps as FindParameterType:
        /// numeric id among availableGroups, exact enum name, then case-insensitive name among
        /// availableGroups. Null, empty or whitespace input, a string that matches nothing and any
        /// exception all return defaultGroup. A TryParse failure after IsDefined has passed sets
        /// PG_DATA, not defaultGroup.
        /// </summary>
        public static DSY.BuiltInParameterGroup FindParameterBuiltInGroup(List<DSY.BuiltInParameterGroup> availableGroups, string parameterGroupString, DSY.BuiltInParameterGroup defaultGroup)
        {
            // defaultGroup is kept unless a branch assigns a match, so a caller-chosen group
            // serves as the fallback for unrecognised text.
            DSY.BuiltInParameterGroup paramGroup = defaultGroup;
            try
            {
                // Whitespace-only strings are rejected before parsing, so "   " returns
                // defaultGroup without any lookup.
                if (!string.IsNullOrWhiteSpace(parameterGroupString))
                {
                    int groupID = -1;
                    //provo a convertire la stringa in un id
                    if (int.TryParse(parameterGroupString, out groupID))
                    {
                        //verifica se l'identificativo del parameterGroup è io interno di Revit
                        if (availableGroups.Any<DSY.BuiltInParameterGroup>(x => (int)x == groupID))
                        {
                            //lo ho, utilizzo il datatype dell'header
                            var selectedGroup = from x
                                                   in availableGroups
                                                where (int)x == groupID
                                                   select x;
                            if (selectedGroup != null && selectedGroup.Count<DSY.BuiltInParameterGroup>() > 0)
                            {
                                paramGroup = selectedGroup.FirstOrDefault<DSY.BuiltInParameterGroup>();
                            }
                        }
                        // nun ho il "groupID" nella collezione dei dataType
                        // verifico la possibilità che possa essere la sequenza dell'enum associata al datatype
                        else if (Enum.IsDefined(typeof(DSY.BuiltInParameterGroup), parameterGroupString))
                        {
                            if (!Enum.TryParse<DSY.BuiltInParameterGroup>(parameterGroupString, out paramGroup))
                            {
                                //defaullt enum ParameterGroup
                                paramGroup = DSY.BuiltInParameterGroup.PG_DATA;
                            }
                        }
                        else if (availableGroups.Any<DSY.BuiltInParameterGroup>(x => x.ToString().ToLower() == parameterGroupString.ToLower()))
                        {
                            var selectedGroup = from x
                                                   in availableGroups
                                                where x.ToString().ToLower() == parameterGroupString.ToLower()
                                                   select x;
                            if (selectedGroup != null && selectedGroup.Count<DSY.BuiltInParameterGroup>() > 0)
                            {
                                paramGroup = selectedGroup.FirstOrDefault<DSY.BuiltInParameterGroup>();
                            }
                        }
                    }
                    // verifico se la stringa è un valore utilizzabile su Enum
                    //p.e. PG_GEOMETRY
                    else if (Enum.IsDefined(typeof(DSY.BuiltInParameterGroup), parameterGroupString))
                    {
                        // Example: "PG_GEOMETRY" is a defined member name, parses, and is returned
                        // at once without the list being consulted.
                        if (Enum.TryParse<DSY.BuiltInParameterGroup>(parameterGroupString, out paramGroup))
                        {
                            return paramGroup;
                        }
                        else
                        {
                            //defaullt enum ParameterGroup
                            paramGroup = DSY.BuiltInParameterGroup.PG_DATA;
                        }
                    }
                    else if (availableGroups.Any<DSY.BuiltInParameterGroup>(x => x.ToString().ToLower() == parameterGroupString.ToLower()))
                    {
                        // Example: "pg_geometry" fails the case-sensitive IsDefined test but
                        // matches here, provided PG_GEOMETRY is in availableGroups.
                        var selectedGroup = from x
                                               in availableGroups
                                            where x.ToString().ToLower() == parameterGroupString.ToLower()
                                               select x;
                        if (selectedGroup != null && selectedGroup.Count<DSY.BuiltInParameterGroup>() > 0)
                        {
                            paramGroup = selectedGroup.FirstOrDefault<DSY.BuiltInParameterGroup>();
                        }
                    }
                }
            }
            catch
            {
                // An exception, for instance from a null availableGroups in the Any call, falls
                // back to the caller's defaultGroup.
                paramGroup = defaultGroup;
            }
            return paramGroup;
        }
        ///<summary>
        ///Fornisce l'id del Guid del parametro condiviso. 
        ///Restituisce -1 se fallisce
        ///Per i parametri non condivisi mediante Revit fornisce l'id
        /// BuiltInParametr
        /// Restituisce -1 se fallisce
        /// in ultima ipotesi restituisce l'id revit del parametro
        ///</summary>
        public static string GetParameterSpecificId(DSY.Parameter p)
        {
            // Picks an identifier string by kind of parameter. Shared parameters give their GUID.
            // Other internal definitions give the BuiltInParameter as an integer string, or the
            // parameter's element id when the enum is INVALID. External definitions give their
            // GUID, or the element id when the GUID is Guid.Empty. A null p, a definition of
            // another kind or any exception gives "-1".
            try
            {
                if (p != null)
                {
                    if (p.IsShared)
                    {
                        Guid iD = p.GUID;
                        // Guid.ToString uses the default hyphenated format, so the same shared
                        // parameter yields the same text on every element.
                        return iD.ToString();
                    }
                    else
                    {
                        //no condiviso
                        try
                        {
                            if (p.Definition is DSY.InternalDefinition)
                            {
                                DSY.InternalDefinition one = p.Definition as DSY.InternalDefinition;
                                if (one.BuiltInParameter != DSY.BuiltInParameter.INVALID)
                                {
                                    // Example: a built-in parameter whose enum value is n returns
                                    // n.ToString(); the id belongs to the enum, not to the
                                    // element.
                                    return ((int)one.BuiltInParameter).ToString();
                                }
                                else
                                {
                                    // Project parameters without a built-in enum fall back to the
                                    // parameter element's own id.
                                    return p.Id.IntegerValue.ToString();
                                }
                            }
                            else if (p.Definition is DSY.ExternalDefinition)
                            {
                                DSY.ExternalDefinition two = p.Definition as DSY.ExternalDefinition;
                                // An empty GUID is not treated as an identity, so the element id
                                // is used instead.
                                if (two.GUID != Guid.Empty)
                                {
                                    Guid iD = two.GUID;
                                    return iD.ToString();
                                }
                                else
                                {
                                    return p.Id.IntegerValue.ToString();
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
            // "-1" is the shared failure marker for null input, an unknown definition kind and
            // exceptions.
            return "-1";
        }
        /// <summary> 
        /// Restituisce true se un parametro rielabora nel model
        /// il valore secondo le regole indicate nell'istanza
        /// DisplayUnitType
        /// </summary>
        public static bool HasDisplayUnitType(DSY.Parameter parameter)
        {
            // Classifies by the definition's ParameterType. The listed measured types, Number
            // included, return true and the listed plain types return false. Any other type
            // returns true only when its int value is greater than 100. A null parameter or an
            // exception while reading the definition returns true.
            try
            {
                if (parameter != null)
                {
                    // The inner braces after this line only form a block and add no condition.
                    var pt = parameter.Definition.ParameterType;
                    {
                        switch (pt)
                        {
                            case DSY.ParameterType.Number:
                            case DSY.ParameterType.Length:
                            case DSY.ParameterType.Area:
                            case DSY.ParameterType.Volume:
                            case DSY.ParameterType.Angle:
                            case DSY.ParameterType.Force:
                            case DSY.ParameterType.LinearForce:
                            case DSY.ParameterType.AreaForce:
                            case DSY.ParameterType.Moment:
                                return true;
                            case DSY.ParameterType.Invalid:
                            case DSY.ParameterType.Text:
                            case DSY.ParameterType.Integer:
                            case DSY.ParameterType.URL:
                            case DSY.ParameterType.Material:
                            case DSY.ParameterType.YesNo:
                            case DSY.ParameterType.NumberOfPoles:
                            case DSY.ParameterType.FixtureUnit:
                            case DSY.ParameterType.FamilyType:
                            case DSY.ParameterType.LoadClassification:
                            case DSY.ParameterType.Image:
                                return false;
                            default:
                                // Example: an unlisted ParameterType with int value 150 returns
                                // true; one with int value 50 returns false.
                                if (100 < (int)pt)
                                {
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }
                        }
                    }
                }
            }
            catch
            {
            }
            // Reached only for a null parameter or a thrown exception, which are therefore treated
            // as having a display unit.
            return true;
        }
        /// <summary> 
        /// Restituisce true se un parametro rielabora nel model
        /// il valore secondo le regole indicate nell'istanza
        /// DisplayUnitType
        /// </summary>
        public static bool HasDisplayUnitType(DSY.ParameterType parameterType)
        {
            // Differs from the Parameter overload: Number returns false here, and an unlisted type
            // returns true unless its int value equals 172, with no threshold.
            // GetParameterValueAsString uses this overload to decide whether a double needs unit
            // formatting.
            try
            {
                switch (parameterType)
                {
                    case DSY.ParameterType.Length:
                    case DSY.ParameterType.Area:
                    case DSY.ParameterType.Volume:
                    case DSY.ParameterType.Angle:
                    case DSY.ParameterType.Force:
                    case DSY.ParameterType.LinearForce:
                    case DSY.ParameterType.AreaForce:
                    case DSY.ParameterType.Moment:
                        return true;
                    case DSY.ParameterType.Invalid:
                    case DSY.ParameterType.Text:
                    case DSY.ParameterType.Integer:
                    case DSY.ParameterType.Number:
                    case DSY.ParameterType.URL:
                    case DSY.ParameterType.Material:
                    case DSY.ParameterType.YesNo:
                    case DSY.ParameterType.NumberOfPoles:
                    case DSY.ParameterType.FixtureUnit:
                    case DSY.ParameterType.FamilyType:
                    case DSY.ParameterType.LoadClassification:
                    case DSY.ParameterType.Image:
                        return false;
                    default:
                        if ((int)parameterType == 172)
                        {
                            return false;
                        }
                        break;
                }
            }
            catch
            {
            }
            // Reached for unlisted types other than 172 and after an exception, both giving true.
            return true;
        }

        /// <summary>
        /// Delegates to the Definition overload; a null parameter throws when Definition is read,
        /// and the catch reports it as hidden.
        /// </summary>
        public static bool IsParameterHidden(DSY.Parameter parameter)
        {
            try
            {
                return IsParameterHidden(parameter.Definition);
            }
            catch
            {
                return true;
            }
        }
        public static bool IsParameterHidden(DSY.Definition parameterDefinition)
        {
            // A definition is hidden when its Visible flag is false. Definitions that are neither
            // internal nor external, a null definition included, count as visible, and exceptions
            // count as hidden.
            try
            {
                if (parameterDefinition is DSY.InternalDefinition)
                {
                    if (((DSY.InternalDefinition)parameterDefinition).Visible)
                    {
                        return false;
                    }
                }
                else if (parameterDefinition is DSY.ExternalDefinition)
                {
                    if (((DSY.ExternalDefinition)parameterDefinition).Visible)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }

            }
            catch
            {
            }
            return true;
        }
        /// <summary>
        /// Valid means non-null and writable; the value itself and the storage type are not
        /// checked.
        /// </summary>
        public static bool IsParameterValid(DSY.Parameter oParameter)
        {
            if (oParameter != null)
            {
                if (!oParameter.IsReadOnly)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Built-in lookup through get_Parameter. A null element or a throwing call returns null,
        /// so callers need only a null check.
        /// </summary>
        public static DSY.Parameter GetParameter(this DSY.Element element, DSY.BuiltInParameter oBuiltInParameter)
        {
            DSY.Parameter oParameter = null;
            try
            {
                if (element != null)
                {
                    oParameter = element.get_Parameter(oBuiltInParameter);
                }
            }
            catch
            {
            }
            return oParameter;
        }
        /// <summary>
        /// Tries name first and alternativeName only when the first lookup returns null. Both go
        /// through the name overload, so a null element yields null without throwing.
        /// </summary>
        public static DSY.Parameter GetParameter(this DSY.Element elem, string name
                                                    , string alternativeName)
        {
            DSY.Parameter p = null;

            p = GetParameter(elem, name);
            if (p == null)
            {
                p = GetParameter(elem, alternativeName);
            }

            return p;
        }
        /// <summary>
        /// Looks up parameterName on the element's type and never on the instance. A missing type,
        /// a missing parameter or an exception returns null.
        /// </summary>
        public static DSY.Parameter GetTypeParameter(DSY.Element element, string parameterName)
        {
            try
            {
                DSY.Element typeElement = ElementInfoUtils.GetObjectTypeAsElement(element);
                if (typeElement != null)
                {
                    DSY.Parameter param = GetParameter(typeElement, parameterName);
                    if (param != null)
                    {
                        return param;
                    }
                }
            }
            catch (Exception)
            {
            }

            return null;
        }
        /// <summary>
        /// Name lookup through LookupParameter; most name-based helpers here end in this call, so
        /// name matching follows Revit's own rules. A null element returns null.
        /// </summary>
        public static DSY.Parameter GetParameter(this DSY.Element element, string parameterName)
        {
            if (element != null)
            {
                return element.LookupParameter(parameterName);
            }
            return null;
        }
        ///<summary>
        /// Restituisce un parametro in base al nome
        /// Il tipo può essere localizzato o condiviso
        ///</summary>
        public static DSY.Parameter GetParameterProjectOrShared(this DSY.Element element, string parameterName, bool isShared)
        {
            // GetParameters can return several parameters with the same name; the first whose
            // IsShared equals isShared is returned, so the same name can resolve to either a
            // shared or a non-shared parameter. Null when none matches or on error.
            try
            {
                if (element != null)
                {
                    IList<DSY.Parameter> parameters = element.GetParameters(parameterName);

                    if (parameters != null)
                    {
                        return parameters.FirstOrDefault(x => x.IsShared == isShared);
                    }
                }
            }
            catch
            {
            }
            return null;
        }
        /// <summary> 
        /// Restituisce un parametro di istanza se non lo trova prende
        /// il tipo e cerca il parametro in esso
        /// </summary>
        public static DSY.Parameter GetParameter_InstanceOrType(this DSY.Element element, DSY.BuiltInParameter builtInParameter)
        {
            // Instance first, then the element's type from ElementInfoUtils. The type is searched
            // only when the instance has no such built-in parameter.
            try
            {
                DSY.Parameter p = GetParameter(element, builtInParameter);
                if (p == null)
                {
                    DSY.Element typeElement = ElementInfoUtils.GetObjectTypeAsElement(element);
                    if (typeElement != null)
                    {
                        p = GetParameter(typeElement, builtInParameter);
                    }
                }

                return p;
            }
            catch (Exception)
            {

            }
            return null;
        }
        public static DSY.Parameter GetParameter_InstanceOrType(this DSY.Element element, string parameterName)
        {
            // Wrapper around the ref overload that discards the isType flag.
            bool isType = false;
            return GetParameter_InstanceOrType(element, parameterName, ref isType);
        }
        public static DSY.Parameter GetParameter_InstanceOrType(this DSY.Element element, string parameterName, ref bool isType)
        {
            // isType is written only when a parameter is found: false for the instance, true for
            // the type. On a null return it keeps whatever value the caller passed in.
            try
            {
                DSY.Parameter p = GetParameter(element, parameterName);
                if (p != null)
                {
                    isType = false;
                    return p;
                }

                // The type element is looked up only after the instance search fails, so an
                // instance parameter always wins over a type parameter of the same name.
                DSY.Element typeElement = ElementInfoUtils.GetObjectTypeAsElement(element);
                if (typeElement != null)
                {
                    p = GetParameter(typeElement, parameterName);
                    if (p != null)
                    {
                        isType = true;
                        return p;
                    }
                }
            }
            catch
            {
            }

            return null;
        }
        public static DSY.Parameter GetParameter_InstanceOrType(this DSY.Element element, DSY.BuiltInParameter bic, ref bool isType)
        {
            // Built-in counterpart of the name-based overload above, with the same rule for
            // isType.
            try
            {
                DSY.Parameter p = GetParameter(element, bic);
                if (p != null)
                {
                    isType = false;
                    return p;
                }

                DSY.Element typeElement = ElementInfoUtils.GetObjectTypeAsElement(element);
                if (typeElement != null)
                {
                    p = GetParameter(typeElement, bic);
                    if (p != null)
                    {
                        isType = true;
                        return p;
                    }
                }
            }
            catch
            {
            }

            return null;
        }
        public static object GetParameterValue(this DSY.Element element, DSY.BuiltInParameter builtInParameter)
        {
            // INVALID is rejected before the lookup, so get_Parameter is not called for it. A
            // missing parameter gives null; otherwise the boxed value from
            // GetParameterValue(Parameter) is returned.
            if (element != null && builtInParameter != DSY.BuiltInParameter.INVALID)
            {
                DSY.Parameter oParameter = element.get_Parameter(builtInParameter);
                if (oParameter == null)
                {
                    return null;
                }
                return ParameterUtils.GetParameterValue(oParameter);
            }
            return null;
        }
        public static object GetParameterValue(this DSY.Element element, DSY.BuiltInParameter builtInParameter, out bool parameterExists)
        {
            // parameterExists turns true as soon as the parameter is found, even when its value
            // then comes back null, so callers can tell an absent parameter from an empty one.
            parameterExists = false;
            if (element != null && builtInParameter != DSY.BuiltInParameter.INVALID)
            {
                DSY.Parameter oParameter = element.get_Parameter(builtInParameter);
                if (oParameter == null)
                {
                    return null;
                }
                parameterExists = true;
                object value = ParameterUtils.GetParameterValue(oParameter);
                return value;
            }
            return null;
        }
        /// <summary> 
        /// ATTENZIONE i parametri bool di storageType Intger alcuni scritti e letti 
        /// con questo metodo restituiscono int, p.e. Ispezionabile
        /// mentre i parametri che hanno un valore YesNo, come il parametro di un filtro
        /// Abilitato il valore api viene restituito come bool
        /// </summary>
        public static object GetParameterValue(this DSY.Parameter p)
        {
            // Boxes by StorageType: Double as double, String as string (possibly null), ElementId
            // as ElementId, and Integer as int, except YesNo parameters, which become bool. Any
            // other storage type, a null p or an exception returns null.
            try
            {
                if (p != null)
                {
                    switch (p.StorageType)
                    {
                        case DSY.StorageType.Double:
                            return p.AsDouble();
                        case DSY.StorageType.String:
                            return p.AsString();
                        case DSY.StorageType.ElementId:
                            return p.AsElementId();
                        case DSY.StorageType.Integer:
                            // Example: a YesNo parameter storing 1 returns true and one storing 0
                            // returns false; a plain Integer parameter storing 1 returns the int
                            // 1.
                            if (p.Definition.ParameterType == DSY.ParameterType.YesNo)
                            {
                                if (p.AsInteger() == 1)
                                {
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            return p.AsInteger();
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Reads an ElementId-valued built-in parameter and resolves it in the element's own
        /// document through the Document overload.
        /// </summary>
        public static DSY.Element GetParameterValueAsElement(this DSY.Element element, DSY.BuiltInParameter oBuiltInParameter)
        {
            DSY.Parameter oParameter = element.get_Parameter(oBuiltInParameter);
            return ParameterUtils.GetParameterValueAsElement(element.Document, oParameter);
        }
        public static DSY.Element GetParameterValueAsElement(this DSY.Document doc, DSY.Parameter p)
        {
            // A value that is not an ElementId fails the as cast and gives null, as does
            // InvalidElementId; any other id is resolved in doc by CollectorUtils.
            if (p == null)
            {
                return null;
            }
            object value = GetParameterValue(p);
            DSY.ElementId elementId = value as DSY.ElementId;
            if (elementId != null && elementId != DSY.ElementId.InvalidElementId)
            {
                return CollectorUtils.GetElement(doc, elementId);
            }
            return null;
        }

        public static DSY.Element GetParameterValueAsElement(this DSY.Element element, string parameterName)
        {
            // Name-based variant; element.Document supplies the document used to resolve the id.
            DSY.Parameter oParameter = GetParameter(element, parameterName);
            return ParameterUtils.GetParameterValueAsElement(element.Document, oParameter);
        }
        /// <summary>
        /// Restituisce l'ID di un oggetto associato ad un paramentro di un elemento.
        /// E' il caso di nomi parametri del tipo "NomeParametro_ID"
        /// </summary>
        public static DSY.ElementId GetParameterValueAsElementId(this DSY.Element element, DSY.BuiltInParameter oBuiltInParameter)
        {
            // Returns InvalidElementId for a null element, a value that is not an ElementId or an
            // exception, but null when the element lacks the parameter, so callers must test for
            // both.
            try
            {
                if (element == null)
                {
                    return DSY.ElementId.InvalidElementId;
                }

                DSY.Parameter oParameter = element.get_Parameter(oBuiltInParameter);
                if (oParameter == null)
                {
                    return null;
                }

                // The as cast leaves eid null for values of other storage types, which then fall
                // to the InvalidElementId return.
                DSY.ElementId eid = GetParameterValue(oParameter) as DSY.ElementId;
                if (null != eid)
                {
                    return eid;
                }
            }
            catch (Exception)
            {
            }
            return DSY.ElementId.InvalidElementId;
        }
        
        /// <summary>
        /// Name lookup followed by the Parameter overload; a missing parameter reaches that
        /// overload as null and returns defaultValue.
        /// </summary>
        public static int GetParameterValueAsInteger(this DSY.Element element, string parameterName , int defaultValue)
        {
            try
            {
                return GetParameterValueAsInteger(GetParameter(element, parameterName), defaultValue);
            }
            catch
            {
            }
            return defaultValue;
        }
        ///<summary>
        /// Restituisce il valore del parametro come integer
        ///</summary>
        public static int GetParameterValueAsInteger(this DSY.Parameter p, int defaultValue)
        {
            // YesNo values come back from GetParameterValue as bool and map to 1 or 0. Other
            // values are unboxed as int, so a double, string or ElementId value throws and
            // defaultValue is returned. Example: a Length parameter returns defaultValue, not its
            // length.
            try
            {
                if (p != null)
                {
                    if (p.Definition.ParameterType == DSY.ParameterType.YesNo)
                    {
                        return (Boolean)GetParameterValue(p) ? 1 : 0;
                    }
                    // Unboxing needs the exact boxed type, so only Integer storage passes this
                    // cast.
                    return (int)GetParameterValue(p);
                }
            }
            catch
            {
            }
            return defaultValue;
        }
        ///<summary>
        /// Restituisce il valore del parametro come stringa
        /// se è nullo ritorna defaultValue
        ///</summary>
        public static string GetParameterValueAsStringNotNullable(this DSY.Parameter p, string defaultValue)
        {
            // A null p returns string.Empty, not defaultValue; defaultValue is used when AsString
            // gives null or throws.
            try
            {
                if (p == null)
                {
                    return string.Empty;
                }
                string value = p.AsString();
                // An empty string from AsString is returned as it is; only null is replaced by
                // defaultValue.
                return value != null ? value : defaultValue;
            }
            catch
            {
            }
            return defaultValue;
        }

        ///<summary>
        /// Restituisce il valore del parametro come stringa "value"
        /// se è nullo ritorna defaultValue
        ///</summary>
        public static string GetParameterValueAsValueStringNotNullable(DSY.Parameter p, string defaultValue)
        {
            // Same shape as the method above, using AsValueString, the text Revit formats for
            // display.
            try
            {
                if (p == null)
                {
                    return string.Empty;
                }
                string value = p.AsValueString();
                return value != null ? value : defaultValue;
            }
            catch
            {
            }
            return defaultValue;
        }

        public static double GetParameterValueAsDouble(DSY.Element element, string parameterName, double defaultValue)
        {
            // Unboxes the value as double, so only Double-storage parameters succeed. An Integer
            // parameter's boxed int fails the cast and returns defaultValue.
            try
            {
                DSY.Parameter p = GetParameter(element, parameterName);
                if (p != null)
                {
                    return (double)GetParameterValue(p);
                }
            }
            catch
            {
            }
            return defaultValue;
        }
        public static double GetParameterValueAsDouble(DSY.Element element, DSY.BuiltInParameter  parameterName, double defaultValue)
        {
            // A missing parameter makes GetParameterValue return null, and unboxing null throws,
            // so defaultValue covers both a missing parameter and a value that is not a double.
            try
            {
                return (double)GetParameterValue(GetParameter(element, parameterName));
            }
            catch
            {
            }
            return defaultValue;
        }
        public static double GetParameterValueAsDoubleNotNullable(this DSY.Element oElement, DSY.BuiltInParameter paramName)
        {
            try
            {
                object oParamValue = GetParameterValue(oElement, paramName);
                if (oParamValue == null)
                {
                    
                    return 0;
                }
                return Convert.ToDouble(oParamValue);
            }
            catch (Exception)
            {
            }
            return 0;
        }
        public static int GetParameterValueAsInteger(this DSY.Element element, DSY.BuiltInParameter builtInParameter, int defaultValue)
        {
            // Built-in lookup followed by the Parameter overload; a null element throws inside the
            // try and returns defaultValue.
            try
            {
                return GetParameterValueAsInteger(element.get_Parameter(builtInParameter), defaultValue);
            }
            catch
            {
            }
            return defaultValue;
        }
        public static bool GetParameterValueAsBooleanNotNullable(this DSY.Element oElement, string name)
        {
            // Turns the nullable result into a plain bool: a missing parameter and a false value
            // both return false.
            try
            {
                bool? p = GetParameterValueAsBooleanNullable(oElement, name);

                if (p == null)
                {
                    return false;
                }
                return p.Value;
            }
            catch (Exception)
            {
            }
            return false;
        }
        public static bool GetParameterValueAsBooleanNotNullableInstanceOrType(DSY.Element oElement, string name)
        {
            // Same collapse over the instance-or-type reader, so a value found only on the type
            // also counts.
            try
            {
                bool? p = GetParameterValueAsBooleanNullableInstanceOrType(oElement, name);

                if (p == null)
                {
                    return false;
                }
                return p.Value;
            }
            catch (Exception)
            {
            }
            return false;
        }
        public static bool GetParameterValueAsBooleanNotNullable(this DSY.Element oElement, DSY.BuiltInParameter builtInParameter)
        {
            // Built-in counterpart; a missing parameter gives false.
            try
            {
                bool? p = GetParameterValueAsBooleanNullable(oElement, builtInParameter);

                if (p == null)
                {
                    return false;
                }
                return p.Value;
            }
            catch (Exception)
            {
            }
            return false;
        }
        /// <summary>
        /// Sets the bool value just in case bool can be received from parameter and if there is a need to set a new value
        /// This is to avoid unnecessary set of parameter in order to speed up the process
        /// </summary>
        public static bool SetBooleanValueIfExistingValueIsDifferent(DSY.Element element, string parameterName, bool setValue)
        {
            // Reads the current value, converts it with Convert.ToBoolean, where non-zero ints are
            // true, and writes only when it differs. Returns true only after a successful write,
            // so an unchanged value, a missing parameter, a null value or any exception all return
            // false.
            try
            {
                DSY.Parameter par = GetParameter(element, parameterName);

                if (par == null)
                {
                    return false;
                }

                object value = GetParameterValue(par);

                // A String parameter holding no text reads as null here and returns false without
                // a write.
                if (value == null)
                {
                    return false;
                }

                // A string value other than "True" or "False" in any letter case throws in
                // Convert.ToBoolean and is caught, returning false.
                bool exisitngValue = Convert.ToBoolean(value);

                if (exisitngValue != setValue)
                {
                    // setValue is a bool, which has no implicit conversion to the int or double
                    // overloads, so the object overload runs and stores 1 or 0.
                    return SetParameterValue(par, setValue);
                }
            }
            catch
            {
            }

            return false;
        }
        public static bool? GetParameterValueAsBooleanNullable(DSY.Element oElement, string name)
        {
            // null means the parameter is missing or its value is null. A value that
            // Convert.ToBoolean cannot handle, such as an ElementId or a non-boolean string,
            // throws and returns false, not null.
            try
            {
                object oParameterValue = GetParameterValue(oElement, name);
                if (oParameterValue == null)
                {
                    return null;
                }
                // Example: an Integer parameter holding 2 converts to true, and a YesNo parameter
                // already boxed as bool passes through unchanged.
                return Convert.ToBoolean(oParameterValue);
            }
            catch (Exception)
            {
            }
            return false;
        }
        public static bool? GetParameterValueAsBooleanNullableInstanceOrType(DSY.Element oElement, string name)
        {
            try
            {
                // Instance value first. The type is consulted only when the instance value is
                // null, which also covers an instance parameter that exists but holds a null
                // string. Returns null when neither gives a value.
                object oParameterValue = GetParameterValue(oElement, name);
                if (oParameterValue == null)
                {
                    DSY.Element elemType = ElementInfoUtils.GetObjectTypeAsElement(oElement);
                    if (elemType != null)
                    {
                        oParameterValue = ParameterUtils.GetParameterValue(elemType, name);
                        if (oParameterValue != null)
                        {
                            return Convert.ToBoolean(oParameterValue);
                        }
                    }
                    // Both a missing type and a type that lacks the parameter end here with null.
                    return null;
                }
                return Convert.ToBoolean(oParameterValue);
            }
            catch (Exception)
            {
            }
            return false;
        }
        public static bool? GetParameterValueAsBooleanNullable(DSY.Element oElement, DSY.BuiltInParameter builtInParameter)
        {
            try
            {
                // Built-in counterpart of the name-based nullable reader, with the same
                // false-on-exception rule.
                object oParameterValue = GetParameterValue(oElement, builtInParameter);
                if (oParameterValue == null)
                {
                    return null;
                }
                return Convert.ToBoolean(oParameterValue);
            }
            catch (Exception)
            {
            }
            return false;
        }
        /// <summary> 
        /// Fornisce il valore del parametro restituendo null 
        /// in caso di errori (es. se il parametro non è
        /// presente nell'oggetto fornito
        /// </summary>
        public static object GetParameterValue(this DSY.Element element, string parameterName)
        {
            // Exceptions are swallowed and reported as null, the same as a missing parameter.
            try
            {
                DSY.Parameter oParameter = GetParameter(element, parameterName);
                if (oParameter == null)
                {
                    return null;
                }

                return ParameterUtils.GetParameterValue(oParameter);
            }
            catch
            {
            }
            return null;
        }

        public static object GetParameterValue(this DSY.Element element, string parameterName, out bool parameterExists)
        {
            // parameterExists turns true as soon as the lookup succeeds, before the value is read.
            parameterExists = false;
            try
            {
                DSY.Parameter oParameter = GetParameter(element, parameterName);
                if (oParameter == null)
                {
                    return null;
                }
                parameterExists = true;
                return ParameterUtils.GetParameterValue(oParameter);
            }
            catch
            {
            }
            return null;
        }

        public static double? GetParameterValueAsDoubleNullable(DSY.Element oElement, DSY.BuiltInParameter param)
        {
            try
            {
                object oParameterValue = GetParameterValue(oElement, param);
                if (oParameterValue == null)
                {
                    return null;
                }
                return Convert.ToDouble(oParameterValue);
            }
            catch (Exception)
            {
            }
            return null;
        }
        public static double? GetParameterValueAsDoubleNullable(DSY.Element oElement, string paramName)
        {
            // Name-based variant with the same conversion and null rules.
            try
            {
                object oParameterValue = GetParameterValue(oElement, paramName);
                if (oParameterValue == null)
                {
                    return null;
                }
                return Convert.ToDouble(oParameterValue);
            }
            catch (Exception)
            {
            }
            return null;
        }
        public static double? GetParameterValueAsDoubleNullable(DSY.Parameter parameter)
        {
            // Parameter variant; a null parameter gives null through GetParameterValue.
            try
            {
                object oParameterValue = GetParameterValue(parameter);
                if (oParameterValue == null)
                {
                    return null;
                }
                return Convert.ToDouble(oParameterValue);
            }
            catch (Exception)
            {
            }
            return null;
        }
        public static List<DSY.Parameter> GetElementParameters(DSY.Element element, DSY.ParameterType parameterType)
        {
            // Filters the element's ordered parameter set by definition ParameterType. Returns an
            // empty list when nothing matches and null only when an exception is thrown.
            try
            {
                List<DSY.Parameter> foundParameters = new List<DSY.Parameter>();
                // ParametersSet never returns null here, so an unreadable element yields an empty
                // list, not null.
                DSY.ParameterSet ps = ParameterUtils.ParametersSet(element);
                foreach (DSY.Parameter item in ps)
                {
                    {
                        if (item.Definition.ParameterType == parameterType)
                        {
                            foundParameters.Add(item);
                        }
                    }
                }
                return foundParameters;
            }
            catch (Exception)
            {

            }
            return null;
        }
        public static DSY.Parameter GetMultiLanguageParameter(this DSY.Element element, string parameterTranslations)
        {
            // parameterTranslations is a ';'-separated list of names, each trimmed and tried in
            // order; the first one found wins. Example: "Length; Lunghezza" tries "Length" and
            // then "Lunghezza". When none is found, null from the last lookup is returned; a null
            // argument throws on Split and returns null.
            try
            {
                string[] sAllParameterNames = parameterTranslations.Split(';');
                DSY.Parameter p = null;

                foreach (string sParameterName in sAllParameterNames)
                {
                    p = GetParameter(element, sParameterName.Trim());
                    if (p != null)
                    {
                        return p;
                    }
                }
                return p;
            }
            catch
            {
                return null;
            }
        }
        public static DSY.Parameter GetMultiLanguageSharedParameter(this DSY.Element element, string parameterTranslations)
        {
            try
            {
                // Names here are not trimmed, matching is exact on Definition.Name, and only
                // shared parameters from GetOrderedParameters are considered. Example: "A; B"
                // looks for "A" and for " B" with its leading space.
                string[] sAllParameterNames = parameterTranslations.Split(';');
                DSY.Parameter p = null;
                List<DSY.Parameter> parameters = element.GetOrderedParameters().ToList();
                foreach (string sParameterName in sAllParameterNames)
                {
                    // Find returns the first shared parameter with that name in the ordered list;
                    // the null check skips empty slots.
                    p = parameters.Find(x => x != null && x.IsShared == true && x.Definition.Name == sParameterName);
                    if (p != null)
                    {
                        break;
                    }
                }
                return p;
            }
            catch
            {
            }
            return null;
        }
        public static DSY.FamilyParameter GetMultiLanguageParameter(this DSY.FamilyManager familyManager, string parameterTranslations)
        {
            try
            {
                // Same trimmed, first-match rule, searching the family manager's parameters by
                // name.
                string[] sAllParameterNames = parameterTranslations.Split(';');
                DSY.FamilyParameter p = null;

                foreach (string sParameterName in sAllParameterNames)
                {
                    p = GetParameter(familyManager, sParameterName.Trim());
                    if (p != null)
                    {
                        return p;
                    }
                }
                return p;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Tries every name on the instance before any name on the type, so an instance match on a
        /// later name beats a type match on the first name. The type comes from
        /// CollectorUtils.GetObjectType, not from ElementInfoUtils.
        /// </summary>
        public static DSY.Parameter GetParameter(this DSY.Element oBeam, List<string> parameterNames)
        {
            try
            {
                if (oBeam != null)
                {
                    DSY.Parameter p;
                    foreach (string sParameterName in parameterNames)
                    {
                        p = GetParameter(oBeam, sParameterName);
                        if (p != null)
                        {
                            return p;
                        }
                    }
                    DSY.ElementType elementType = CollectorUtils.GetObjectType(oBeam);
                    if (elementType != null)
                    {
                        foreach (string sParameterName in parameterNames)
                        {
                            p = GetParameter(elementType, sParameterName);
                            if (p != null)
                            {
                                return p;
                            }
                        }

                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
        #endregion Get

        #region Set

        /// <summary> 
        /// Imposta il valore di un parametro Revit associato ad un elemento
        /// a partire da una stringa
        /// </summary>
        public static bool SetParameterValue(this DSY.Parameter p, string value)
        {
            // Writes only when the parameter is writable and returns Revit's Set result; a
            // read-only parameter returns false. A null p throws on IsReadOnly and also returns
            // false.
            try
            {
                if (!p.IsReadOnly)
                {
                    return p.Set(value);
                }
            }
            catch
            {
            }
            return false;
        }
        /// <summary> 
        /// Imposta il valore di un parametro Revit associato ad un elemento
        /// a partire da un intero
        /// </summary>
        public static bool SetParameterValue(this DSY.Parameter p, int value)
        {
            // Integer write with the same read-only guard; Revit decides whether the int fits the
            // parameter's storage.
            try
            {
                if (!p.IsReadOnly)
                {
                    return p.Set(value);
                }
            }
            catch
            {
            }
            return false;
        }
        /// <summary> 
        /// Imposta il valore di un parametro Revit associato ad un elemento
        /// a partire da un'ID
        /// </summary>
        public static bool SetParameterValue(this DSY.Parameter p, DSY.ElementId value)
        {
            // ElementId write with the same guard and the same false on error.
            try
            {
                if (!p.IsReadOnly)
                {
                    return p.Set(value);
                }
            }
            catch
            {
            }
            return false;
        }
        /// <summary> 
        /// Imposta il valore di un parametro Revit associato ad un elemento
        /// a partire da un doppio reale
        /// </summary>
        public static bool SetParameterValue(this DSY.Parameter p, double value)
        {
            // The double is written as given, in Revit's internal units, with no display-unit
            // conversion; SetParameterValueNonApi does that conversion.
            try
            {
                if (!p.IsReadOnly)
                {
                    return p.Set(value);
                }
            }
            catch
            {
            }
            return false;
        }
        /// <summary> 
        /// Imposta il valore di un parametro Revit associato ad un elemento
        /// a partire da un oggetto dinamico
        /// </summary>
        public static bool SetParameterValue(this DSY.Parameter p, object value)
        {
            // Dispatch order matters: string, double and decimal, which is converted to double,
            // come first, then Element, whose Id is written, then ElementId, int and bool, stored
            // as 1 or 0. Other runtime types such as float or long match no branch and return
            // false.
            try
            {
                if (p == null)
                {
                    return false;
                }

                // A read-only parameter with a non-null value skips both blocks and returns false.
                if (!(value is DBNull) && value != null && !p.IsReadOnly)
                {
                    if (value is string)
                    {
                        string sParameterValue = value.ToString();
                        return p.Set(sParameterValue);
                    }
                    else if (value is Double)
                    {
                        double d = (Double)value;
                        return p.Set(d);
                    }
                    else if (value is Decimal)
                    {
                        double d = Convert.ToDouble(value);
                        return p.Set(d);
                    }
                    // An Element value is written through its Id, so a reference parameter can be
                    // set from either the element or its id.
                    if (value is DSY.Element)
                    {
                        DSY.ElementId id = (value as DSY.Element).Id;
                        return p.Set(id);
                    }
                    else if (value is DSY.ElementId)
                    {
                        DSY.ElementId id = value as DSY.ElementId;
                        return p.Set(id);
                    }
                    else if (value is int)
                    {
                        int i = (int)value;
                        return p.Set(i);
                    }
                    else if (value is bool)
                    {
                        bool b = (bool)value;
                        int i = 0;
                        if(b)
                        {
                            i = 1;
                        }
                        return p.Set(i);
                    }
                }
                // Null or DBNull resets the parameter to the zero value of its storage: 0.0,
                // InvalidElementId, an empty string or 0. Copy helpers that pass a null source
                // value therefore clear the destination.
                if (value is DBNull || value == null)
                {
                    switch (p.StorageType)
                    {
                        case DSY.StorageType.Double:
                            return p.Set(0.0);
                        case DSY.StorageType.ElementId:
                            return p.Set(DSY.ElementId.InvalidElementId);
                        case DSY.StorageType.String:
                            return p.Set(string.Empty);
                        case DSY.StorageType.Integer:
                            return p.Set(0);
                    }
                }
            }
            catch
            {
            }
            return false;
        }
        public static bool SetParameterValueNonApi(DSY.Document doc, DSY.Parameter p, object value)
        {
            // Only Double-storage parameters with a non-null value get unit handling; everything
            // else goes to SetParameterValue(Parameter, object). A string that DoubleUtilities can
            // parse is taken as a value in the parameter's display units and converted to internal
            // units before the write.
            try
            {
                if (!(value is DBNull) && value != null && p.StorageType == DSY.StorageType.Double)
                {
                    if (value is string)
                    {
                        double valNumberDouble = (double)0;
                        // Example: "1000" on a length shown in millimetres is parsed as 1000 and
                        // converted to Revit's internal length unit, feet, before it is written.
                        if (QuadaVan.Utilities.DoubleUtilities.TryParse((string)value, ref valNumberDouble))
                        {
                            valNumberDouble = DSY.UnitUtils.ConvertToInternalUnits(valNumberDouble, p.DisplayUnitType);
                            return p.Set(valNumberDouble);
                        }
                        else
                        {
                            doc.GetUnits();
                            // Text that DoubleUtilities rejects, for example with a unit suffix,
                            // is parsed by UnitFormatUtils with the document's units and unit
                            // type, which already gives an internal value, so no further
                            // conversion is applied. Unparsable text writes nothing and returns
                            // false.
                            if (DSY.UnitFormatUtils.TryParse(doc.GetUnits(), p.Definition.UnitType, (string)value, out valNumberDouble))
                            {
                                return p.Set(valNumberDouble);
                            }
                        }
                    }
                    else
                    {
                        // Non-string values are unboxed as double, so an int or decimal throws and
                        // the method returns false; a boxed double is converted from display to
                        // internal units.
                        double newValue = DSY.UnitUtils.ConvertToInternalUnits((double)value, p.DisplayUnitType);
                        return p.Set(newValue);
                    }
                }
                else
                {
                    // Non-double storage and null values use the plain object setter, so null
                    // still clears the parameter.
                    return SetParameterValue(p, value);
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary> 
        /// Imposta il valore di un parametro Revit
        /// a partire da una stringa,
        /// fornendo l'id dell'elemento e l'enumerazione
        /// riferita al nome del parametro
        /// </summary>
        public static bool SetParameterValue(this DSY.Element element, DSY.BuiltInParameter builtInParameter, string value)
        {
            // element must not be null: the built-in setters read get_Parameter outside any try.
            // The result is the typed setter's result, or false when the parameter is missing.
            DSY.Parameter p = element.get_Parameter(builtInParameter);
            return p != null && SetParameterValue(p, value);
        }

        public static bool SetParameterValue(this DSY.Element element, DSY.BuiltInParameter builtInParameter, double value)
        {
            DSY.Parameter p = element.get_Parameter(builtInParameter);
            return p != null && SetParameterValue(p, value);
        }
        public static bool SetParameterValue(this DSY.Element element, DSY.BuiltInParameter builtInParameter, bool value)
        {
            // A bool has no matching typed Parameter overload, so this calls the object overload,
            // which writes 1 or 0.
            DSY.Parameter p = element.get_Parameter(builtInParameter);
            return p != null && SetParameterValue(p, value);
        }

        public static bool SetParameterValue(this DSY.Element element, DSY.BuiltInParameter builtInParameter, int value)
        {
            DSY.Parameter p = element.get_Parameter(builtInParameter);
            return p != null && SetParameterValue(p, value);
        }

        public static bool SetParameterValue(this DSY.Element element, DSY.BuiltInParameter builtInParameter, DSY.ElementId value)
        {
            DSY.Parameter p = element.get_Parameter(builtInParameter);
            return p != null && SetParameterValue(p, value);
        }
        public static bool SetParameterValue(this DSY.Element element, string parameterName, string value)
        {
            // Only this name-based overload tests for a null element first; the others rely on
            // GetParameter returning null for a null element, which gives false too.
            if (element == null)
            {
                return false;
            }

            DSY.Parameter p = GetParameter(element, parameterName);
            return p != null && SetParameterValue(p, value);
        }
        /// <summary>
        /// Double variant; the value is written in internal units with no conversion.
        /// </summary>
        public static bool SetParameterValue(this DSY.Element element, string parameterName, double value)
        {
            DSY.Parameter p = GetParameter(element, parameterName);
            return p != null && SetParameterValue(p, value);
        }
        public static bool SetParameterValue(this DSY.Element element, string parameterName, int value)
        {
            DSY.Parameter p = GetParameter(element, parameterName);
            return p != null && SetParameterValue(p, value);
        }
        /// <summary>
        /// Object variant; null or DBNull clears an existing parameter through the object setter.
        /// </summary>
        public static bool SetParameterValue(this DSY.Element element, string parameterName, object value)
        {
            DSY.Parameter p = GetParameter(element, parameterName);
            return p != null && SetParameterValue(p, value);
        }
        /// <summary> 
        /// Imposta il valore di un parametro Revit di un tipo
        /// di famiglia a partire da un doubl
        /// </summary>
        public static bool SetParameterValue(this DSY.FamilyManager familyManager, string parameterName, double value)
        {
            // Looks up the family parameter by name and writes through Set(FamilyManager,
            // FamilyParameter, double); a missing parameter returns false.
            DSY.FamilyParameter p = GetParameter(familyManager, parameterName);
            return p != null && Set(familyManager, p, value);
        }
        /// <summary> 
        /// Imposta il valore di un parametro Revit di un tipo
        /// di famiglia a partire da una stringa
        /// </summary>
        public static bool SetParameterValue(this DSY.FamilyManager familyManager, string parameterName, string value)
        {
            // String variant through the FamilyManager string setter, with the same false for a
            // missing parameter.
            DSY.FamilyParameter p = GetParameter(familyManager, parameterName);
            return p != null && Set(familyManager, p, value);
        }

        /// <summary> 
        /// Imposta il valore di un parametro Revit di famiglia
        /// a partire da un oggetto dinamico
        /// </summary>
        public static bool SetParameterValue(this DSY.FamilyManager familyManager, string parameterName, object value)
        {
            // Only double and string values are supported; an int, bool or null value returns
            // false without touching the family.
            if (value is double)
            {
                return SetParameterValue(familyManager, parameterName, (double)value);
            }
            else if (value is string)
            {
                return SetParameterValue(familyManager, parameterName, (string)value);
            }
            return false;
        }
        /// <summary> 
        /// Imposta il valore di un parametro Revit
        /// a partire da un oggetto dinamico, fornendo l'id 
        /// dell'elemento e l'enumerazione
        /// riferita al nome del parametro
        /// </summary>
        public static bool SetParameterValue(this DSY.Element element, DSY.BuiltInParameter bic, object value)
        {
            // Built-in lookup with the object setter; element must not be null.
            DSY.Parameter p = element.get_Parameter(bic);
            return p != null && SetParameterValue(p, value);
        }
        /// <summary> 
        /// Copia parametro con nome esatto da a a
        /// </summary>
        public static bool CopyParameterValue(DSY.Element from, DSY.Element to, DSY.BuiltInParameter bic)
        {
            // Reads from and writes to the same built-in parameter on two elements. A source
            // without the parameter yields null, which through the object setter clears the
            // destination parameter.
            try
            {
                if (from != null && to != null)
                {
                    return SetParameterValue(to, bic, ParameterUtils.GetParameterValue(from, bic));
                }
            }
            catch
            {
            }
            return false;
        }
        /// <summary>
        /// Copia parametro con nome esatto da a a
        /// </summary>
        public static bool CopyParameterValue(DSY.Element from, DSY.Element to, string parameterName)
        {
            // Same copy by exact name; the same null-clears rule applies when the source lacks the
            // parameter.
            try
            {
                if (from != null && to != null)
                {
                    return SetParameterValue(to, parameterName, ParameterUtils.GetParameterValue(from, parameterName));
                }
            }
            catch
            {
            }
            return false;
        }
        /// <summary>
        /// Il passaggio della variabile esternalValue è 
        /// necessario se il valore passato è convertibile in
        /// una stringa valida alla conversione, altrimenti,
        /// se passo parameterValue.GetType() che non ho tentazioni
        /// restituisce un sistema non valido
        /// </summary>
        public static bool SetParameterValue(this DSY.Element element, string parameterName, object value, Type type)
        {
            // Convert.ChangeType shapes the value before dispatch. Example: value "12" with
            // typeof(int) becomes the int 12 and is written through the int branch; "abc" with
            // typeof(int) throws and returns false.
            DSY.Parameter p = GetParameter(element, parameterName);
            if (p != null)
            {
                try
                {
                    // The converted value must be one of the runtime types the object setter
                    // handles; a change to float, for example, returns false.
                    object newCastedValue = Convert.ChangeType(value, type);
                    return SetParameterValue(p, newCastedValue);
                }
                catch
                {
                }
            }
            return false;
        }

        public static bool SetParameterValueInstanceOrType(DSY.Element element, string parameterName, object value)
        {
            // When the instance has the parameter, the result of that write is returned even if it
            // fails, and the type is not tried. The type is written only when the instance lacks
            // the parameter.
            DSY.Parameter p = GetParameter(element, parameterName);
            if (p != null)
            {
                return SetParameterValue(p, value);
            }
            else
            {
                // A write here changes the type element, not this instance.
                DSY.Element typeElement = ElementInfoUtils.GetObjectTypeAsElement(element);
                if (typeElement != null)
                {
                    p = GetParameter(typeElement, parameterName);
                    if (p != null)
                    {
                        return SetParameterValue(p, value);
                    }
                }
            }
            return false;
        }

        public static bool SetParameterSingleValue1(DSY.Element element, string value)
        {
            // Writes value only when the element has exactly one writable parameter in its ordered
            // set; zero or several writable parameters return false. value is a string, so the
            // string setter runs.
            DSY.ParameterSet ps = ParameterUtils.ParametersSet(element);
            List<DSY.Parameter> writableAttributedParameters = new List<DSY.Parameter>();
            foreach (DSY.Parameter p in ps)
            {
                {
                    if (!p.IsReadOnly)
                    {
                        writableAttributedParameters.Add(p);
                    }
                }
            }
            // Example: an element with two writable parameters returns false without writing
            // either.
            if (writableAttributedParameters.Count == 1)
            {
                return SetParameterValue(writableAttributedParameters[0], value);
            }
            return false;
        }

        /// <summary>
        /// Permette di copiare il valore 
        /// di un parametro in un altro
        /// a condizione che siano dello stesso
        /// tipo di memorizzazione (int string
        /// id, double)
        /// </summary>
        public static void SetParameterValue(this DSY.Parameter parameterFrom,
                                                DSY.Parameter parameterTo)
        {
            // Copies between two parameters and returns nothing, so failures are silent. Nothing
            // happens when either side is null or when neither side has a value.
            if (parameterTo == null || parameterFrom == null)
            {
                return;
            }

            // The copy is skipped only when both sides lack a value, so a source without a value
            // is still copied over a destination that has one.
            if (!parameterFrom.HasValue && !parameterTo.HasValue)
            {
                return;
            }
            //copia parametro double -> double
            if (parameterTo.StorageType == DSY.StorageType.Double)
            {
                // The Double, Integer and String branches copy only when source and destination
                // share the storage type. The source is read before that check, and a mismatch
                // simply writes nothing.
                double Value = parameterFrom.AsDouble();
                if (parameterFrom.StorageType == DSY.StorageType.Double)
                {
                    try
                    {
                        if (!parameterTo.IsReadOnly)
                        {
                            parameterTo.Set(Value);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            //copia parametro id -> id
            else if (parameterTo.StorageType == DSY.StorageType.ElementId)
            {
                DSY.ElementId value = parameterFrom.AsElementId();
                try
                {
                    if (!parameterTo.IsReadOnly)
                    {
                        parameterTo.Set(value);
                    }
                }
                catch
                {
                }
            }
            //copia parametro intero -> intero
            else if (parameterTo.StorageType == DSY.StorageType.Integer)
            {
                int Value = parameterFrom.AsInteger();
                if (parameterFrom.StorageType == DSY.StorageType.Integer)
                {
                    try
                    {
                        if (!parameterTo.IsReadOnly)
                        {
                            parameterTo.Set(Value);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            //copia parametro stringa -> stringa
            else if (parameterTo.StorageType == DSY.StorageType.String)
            {
                string Value = parameterFrom.AsString();
                if (parameterFrom.StorageType == DSY.StorageType.String)
                {
                    try
                    {
                        if (!parameterTo.IsReadOnly)
                        {
                            parameterTo.Set(Value);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
        public static string GetParameterSingleValueAsString1(DSY.Element element)
        {
            // Read counterpart of SetParameterSingleValue1: formats the only writable parameter
            // with GetParameterValueString, or returns "" when there are zero or several.
            try
            {
                DSY.ParameterSet ps = ParameterUtils.ParametersSet(element);
                List<DSY.Parameter> writableAttributedParameters = new List<DSY.Parameter>();
                foreach (DSY.Parameter p in ps)
                {
                    {
                        if (!p.IsReadOnly)
                        {
                            writableAttributedParameters.Add(p);
                        }
                    }
                }
                if (writableAttributedParameters.Count == 1)
                {
                    return ParameterUtils.GetParameterValueString(writableAttributedParameters[0]);
                }
            }
            catch
            {
            }
            return "";
        }

        public static void CopyAllInstanceParameters(DSY.Element source
                                                        , DSY.Element destination
                                                        , bool exludePhase = false
                                                        , bool excludeMark = false)
        {

            // Walks the source's ordered parameters and copies each value into the matching
            // writable destination parameter. Parameters with a real built-in enum are matched on
            // the destination by that enum, others by definition name. Each value goes through
            // GetParameterValue and the object setter, so a null source value clears the
            // destination; an error skips only that parameter.
            foreach (DSY.Parameter parI in ParameterUtils.ParametersSet(source))
            {
                try
                {
                    DSY.Parameter parDest = null;
                    // A BuiltInParameter of INVALID means a project or shared parameter, which has
                    // to be matched by name.
                    if (parI.Definition is DSY.InternalDefinition && (parI.Definition as DSY.InternalDefinition).BuiltInParameter != DSY.BuiltInParameter.INVALID)
                    {
                        // With exludePhase set, the created phase, the demolished phase and the
                        // parameter whose enum value equals PhaseFilterParameterId are not copied.
                        if (exludePhase)
                        {
                            if ((parI.Definition as DSY.InternalDefinition).BuiltInParameter == DSY.BuiltInParameter.PHASE_CREATED)//ID_PARAM_PHASE_CREATED per le famiglie annotative
                            {
                                continue;
                            }
                            if ((parI.Definition as DSY.InternalDefinition).BuiltInParameter == DSY.BuiltInParameter.PHASE_DEMOLISHED)//ID_PARAM_PHASE_DEMOLISHED per le famiglie annotative
                            {
                                continue;
                            }
                            if ((int)(parI.Definition as DSY.InternalDefinition).BuiltInParameter == PhaseFilterParameterId)//ID_PARAM_PHASE_FILTER" per le famiglie annotative
                            {
                                continue;
                            }

                        }
                        // With excludeMark set, ALL_MODEL_MARK is not copied, so the destination
                        // keeps its own mark.
                        if (excludeMark && (parI.Definition as DSY.InternalDefinition).BuiltInParameter == DSY.BuiltInParameter.ALL_MODEL_MARK)
                        {
                            continue;
                        }

                        parDest = GetParameter(destination, (parI.Definition as DSY.InternalDefinition).BuiltInParameter);
                    }
                    else
                    {
                        parDest = GetParameter(destination, parI.Definition.Name);
                    }

                    // Read-only destinations are skipped before the source value is read.
                    if (parDest != null && !parDest.IsReadOnly)
                    {
                        var value = ParameterUtils.GetParameterValue(parI);
                        ParameterUtils.SetParameterValue(parDest, value);
                    }
                }
                catch
                {
                }
            }
        }
        public static void CopyAllInstanceOrTypeParameters(DSY.Element source
                                                        , DSY.Element destination)
        {
            // The destination drives the copy: each writable destination parameter is filled from
            // the source's same-named parameter, taken from the instance or, when that value is
            // null, from the type. Null values are skipped, so unlike CopyAllInstanceParameters
            // nothing is cleared.
            foreach (DSY.Parameter parI in ParameterUtils.ParametersSet(destination))
            {
                try
                {
                    if (parI != null && !parI.IsReadOnly)
                    {
                        // The lookup is by name only, so built-in parameters match when their
                        // names agree on both elements.
                        var value = ParameterUtils.GetParameterValueInstaceOrType(source, parI.Definition.Name);

                        if (value != null)
                        {
                            ParameterUtils.SetParameterValue(parI, value);
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Più comodo come invocazione
        /// </summary>
        public static object GetParameterValueInstaceOrType(DSY.Element _element, string ParameterName)
        {
            // Wrapper over the ref overload that discards which parameter supplied the value.
            DSY.Parameter _p = null;
            return GetParameterValueInstaceOrType(_element, ParameterName, ref _p);
        }
        public static string GetParameterValueInstaceOrTypeAsStringNotNullable(DSY.Element _element, string ParameterName)
        {
            // Returns the value only when it is a string; numbers, ids and booleans give
            // string.Empty, not their text.
            try
            {
                object value = GetParameterValueInstaceOrType(_element, ParameterName);
                if (value != null && value is string)
                {
                    return value.ToString();
                }
            }
            catch
            {
            }
            return string.Empty;
        }
        public static double GetParameterValueInstaceOrTypeDoubleNotNulable(this DSY.Element _element, string ParameterName)
        {
            // Unboxes as double, so an int or bool value throws and 0 is returned; a missing
            // parameter also gives 0.
            double value = 0;
            try
            {
                DSY.Parameter _p = null;
                object valueObj = GetParameterValueInstaceOrType(_element, ParameterName, ref _p);
                if (valueObj != null)
                {
                    value = (double)valueObj;
                }
            }
            catch
            {
            }
            return value;
        }
        public static bool GetParameterValueInstaceOrTypeBooleanNotNulable(DSY.Element _element, string ParameterName)
        {
            // bool.TryParse on ToString accepts "True" and "False", which YesNo values print as. A
            // plain integer such as 1 prints as "1", fails the parse and gives false.
            try
            {
                DSY.Parameter _p = null;
                object valueObj = GetParameterValueInstaceOrType(_element, ParameterName, ref _p);
                bool value = false;
                if (valueObj != null && bool.TryParse(valueObj.ToString(), out value))
                {
                    return value;
                }
            }
            catch
            {
            }
            return false;
        }
        public static object GetParameterValueInstaceOrType(DSY.Element _element, string parameterName, ref DSY.Parameter p)
        {
            // p ends as the parameter that supplied the value: the instance parameter, or the
            // type's when the instance parameter is missing or its value is null. If a type exists
            // but lacks the name, null is returned and p is null. If there is no type, p keeps the
            // instance parameter, possibly with a null value.
            try
            {
                object oRes = null;
                p = GetParameter(_element, parameterName);
                if (p != null)
                {
                    oRes = GetParameterValue(p);
                }
                //Ricerca valore parametro type se non era su Instance
                if (oRes == null)
                {
                    // Example: an instance String parameter holding null moves the search to the
                    // type, and a non-null type value is returned in its place.
                    DSY.Element elemType = ElementInfoUtils.GetObjectTypeAsElement(_element);
                    if (elemType != null)
                    {
                        p = GetParameter(elemType, parameterName);
                        if (p == null)
                        { 
                            return null; 
                        }
                        oRes = GetParameterValue(p);
                    }
                }
                return oRes;
            }
            catch (Exception)
            {
            }
            return null;

        }

        public static string GetParameterValueString(this DSY.Parameter p
                                                      , bool returnApiValueAsString = false)
        {
            // Formats for display by default; returnApiValueAsString asks for raw values instead.
            // Doubles give AsValueString, or the raw internal double through Convert.ToString in
            // the current culture. ElementIds give the referenced element's name, or the integer
            // id. Strings give AsString. A null p or any exception gives "".
            try
            {
                // p?.StorageType is null only when p is null, so this line is the null guard.
                if (p?.StorageType != null)
                {
                    switch (p.StorageType)
                    {
                        case DSY.StorageType.Double:
                            if (!returnApiValueAsString)
                            {
                                return p.AsValueString() ?? "";
                            }
                            // A Double parameter without a value gives "" in raw mode, not "0".
                            return p.HasValue ? Convert.ToString(p.AsDouble()) : "";
                        case DSY.StorageType.String:
                            return p.AsString() ?? "";
                        case DSY.StorageType.ElementId:
                            if (!returnApiValueAsString)
                            {
                                // A new ElementId is built from the integer value before
                                // CollectorUtils resolves it in the parameter's own document; an
                                // id that resolves to nothing gives "".
                                DSY.Element e = CollectorUtils.GetElement(p.Element.Document, new DSY.ElementId(p.AsElementId().IntegerValue));
                                return e?.Name ?? "";
                            }
                            return p.AsElementId().IntegerValue.ToString();
                        case DSY.StorageType.Integer:
                            // The parameter matched by ViewDisciplineParameterId stores an integer
                            // shown as the ViewDiscipline member name when that value is defined,
                            // and as the number otherwise.
                            if ((int)(p.Definition as DSY.InternalDefinition).BuiltInParameter == ViewDisciplineParameterId)
                            {
                                int icategory = p.AsInteger();
                                if (Enum.IsDefined(typeof(DSY.ViewDiscipline), icategory))
                                {
                                    DSY.ViewDiscipline vdcateg = (DSY.ViewDiscipline)icategory;
                                    return vdcateg.ToString();
                                }
                                else
                                {
                                    return icategory.ToString();
                                }
                            }
                            //Compare to Boolean Value i I/O
                            if (p.Definition.ParameterType == DSY.ParameterType.YesNo)
                            {
                                // YesNo values are rendered with Convert.ToString(bool), giving
                                // "True" or "False", text that bool.TryParse reads back.
                                if (p.AsInteger() == 1)
                                {
                                    return Convert.ToString(true);
                                }
                                return Convert.ToString(false);
                            }
                            string valueString = "";
                            try
                            {
                                // Other integers use Revit's formatted text first; an exception or
                                // blank text falls back to the plain integer.
                                valueString = p.AsValueString();
                            }
                            catch { }

                            if (!string.IsNullOrWhiteSpace(valueString))
                            {
                                return valueString;
                            }
                            return Convert.ToString(p.AsInteger());
                    }
                }
            }
            catch (Exception)
            {
            }
            return "";
        }

        public static string GetParameterValueString(this DSY.Element element
                                                        , string parameterName)
        {
            // Name lookup followed by display formatting; a null element, a missing parameter or
            // an error gives "".
            try
            {
                if (element != null)
                {
                    DSY.Parameter p = GetParameter(element, parameterName);
                    if (p == null)
                    {
                        return "";
                    }
                    return GetParameterValueString(p, false);
                }
            }
            catch
            {
            }
            return "";
        }
        ///<summary> 
        /// Restituisce il valore del parametro in forma stringa
        /// di un tipo di una famiglia
        ///</summary>
        public static string GetTypeParameterValueString(DSY.Element element
                                                                , string parameterName)
        {
            // Reads from the element's type only; a missing type reaches GetParameter as null,
            // which returns null, so the result is "".
            try
            {
                if (element != null)
                {
                    DSY.Parameter p = GetParameter(ElementInfoUtils.GetObjectTypeAsElement(element), parameterName);
                    if (p == null)
                    {
                        return "";
                    }
                    return GetParameterValueString(p, false);
                }
            }
            catch
            {
            }
            return "";
        }
        public static string GetParameterValueString(this DSY.Element element, DSY.BuiltInParameter builtInParameter)
        {
            try
            {
                // The null-conditional call lets a null element give "" without entering the
                // catch.
                DSY.Parameter p = element?.get_Parameter(builtInParameter);
                if (p == null)
                {
                    return "";
                }
                return GetParameterValueString(p, false);
            }
            catch
            {
            }
            return "";
        }
        public static void CopyAllInstanceParameters(DSY.Element source
                                                       , DSY.Element destination
                                                       , int[] exeptions)
        {

            // Matches destination parameters by name only and skips those whose parameter element
            // id appears in exeptions. When the destination lacks the name, reading parDest.Id
            // throws and the catch moves on to the next parameter.
            foreach (DSY.Parameter parI in ParameterUtils.ParametersSet(source))
            {
                try
                {
                    DSY.Parameter parDest = GetParameter(destination, parI.Definition.Name);
                    // exeptions holds parameter element ids, so a built-in parameter is listed by
                    // its id value.
                    if (exeptions.Contains(parDest.Id.IntegerValue))
                    {
                        continue;
                    }
                    if (parDest != null && !parDest.IsReadOnly)
                    {
                        var value = ParameterUtils.GetParameterValue(parI);
                        ParameterUtils.SetParameterValue(parDest, value);
                    }
                }
                catch
                {
                }
            }
        }
        ///<summary>
        /// Restituisce il valore di un parametro in base al nome
        ///</summary>
        public static object GetValue(DSY.Element elem, string name
                                                    , string alternativeName)
        {
            // name first, alternativeName as fallback, then GetParameterValue(Parameter); null
            // when neither exists.
            DSY.Parameter p = GetParameter(elem, name, alternativeName);
            if (p != null)
            {
                return ParameterUtils.GetParameterValue(p);
            }
            return null;
        }
        ///<summary>
        /// Fornisce il valore del parametro
        /// come double restituendo 0 (zerop) 
        /// in caso di errori (es. se il parametro non è
        /// presente nell'oggetto fornito
        ///</summary>
        public static double GetParameterValueAsDoubleNotNullable(this DSY.Element oElement, string paramName)
        {
            try
            {
                if (oElement == null)
                {
                    return 0;
                }
                object oParamValue = GetParameterValue(oElement, paramName);
                if (oParamValue == null)
                {
                    return 0;
                }
                return Convert.ToDouble(oParamValue);
            }
            catch (Exception)
            {
            }
            return 0;
        }
        public static double GetParameterValueAsDoubleNotNullable(this DSY.Parameter param)
        {
            // Goes through ToString and double.TryParse, so an int converts while a bool, which
            // prints as "True", gives 0. Both steps use the current culture.
            try
            {
                object oParamValue = GetParameterValue(param);
                if (oParamValue == null)
                {
                    return 0;
                }
                double value = 0;
                // Example: a Double value of 2.5 prints as "2,5" under a culture with a decimal
                // comma and parses back under the same culture, so the round trip keeps 2.5.
                if (!double.TryParse(oParamValue.ToString(), out value))
                {
                    value = 0;
                }
                return value;
            }
            catch (Exception)
            {
            }
            return 0;
        }

        public static void SetParameterValues(this DSY.Element element, Dictionary<string, object> parameters)
        {
            // Each key is a parameter name. Missing names are skipped and the results of the
            // writes are ignored; a null dictionary throws, since there is no catch.
            foreach (KeyValuePair<string, object> pair in parameters)
            {
                DSY.Parameter _p = GetParameter(element, pair.Key);
                if (_p != null)
                {
                    ParameterUtils.SetParameterValue(_p, pair.Value);
                }
            }
        }
        public static bool SetParameterValueString(DSY.Parameter p, string value)
        {
            // SetValueString parses text the way a user would type it, in display units; failures
            // and exceptions return false.
            try
            {
                return p.SetValueString(value);
            }
            catch
            {
            }
            return false;
        }
        public static bool SetParameterValueString(DSY.Element element, string parameterName, string value)
        {
            try
            {
                // String storage is set verbatim; other storage types have the text parsed by
                // SetValueString.
                DSY.Parameter p = GetParameter(element, parameterName);

                if (p != null)
                {
                    if (p.StorageType == DSY.StorageType.String)
                    {
                        return p.Set(value);
                    }
                    else
                    {
                        return SetParameterValueString(p, value);
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        public static bool ValidateValue(DSY.Document doc,
                                            bool isDouble,
                                            DSY.StorageType storageType,
                                            DSY.ParameterType parameterType,
                                            DSY.UnitType ut,
                                            string value)
        {
            // Checks whether text could be written to a parameter of the described kind, without
            // writing anything. Doubles pass when the MyUnit conversion sets isDoubleToApi or,
            // failing that, when double.TryParse accepts the text. YesNo integers must be "true"
            // or "false" in any letter case, other integers must parse as int, and all other
            // storage types pass.
            if (isDouble)
            {
                bool isDoubleToApi = false;

                // UT_Undefined skips the unit-aware conversion, leaving only the plain number
                // check.
                if (ut != DSY.UnitType.UT_Undefined)
                {
                    MyUnit.ConvertToApiFromVisibleStringValue(value, doc, ut, ref isDoubleToApi);
                }

                if (!isDoubleToApi)
                {
                    double temp = 0;
                    if (!double.TryParse(value, out temp))
                    {
                        return false;
                    }
                }
            }
            else if (storageType == DSY.StorageType.Integer)
            {
                // Example: "1" is rejected for a YesNo parameter even though 1 is the stored form
                // of true; "TRUE" is accepted.
                if (parameterType == DSY.ParameterType.YesNo)
                {
                    if (!value.ToLower().Equals("true") &&
                        !value.ToLower().Equals("false"))
                    {
                        return false;
                    }
                }
                else
                {
                    int temp = 0;
                    if (!int.TryParse(value, out temp))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public static double GetLengthByName(DSY.Element element)
        {
            try
            {
                // 0 when no length parameter is found, which callers cannot tell apart from a real
                // zero length; GetLengthByNameNullable keeps that difference.
                var len = GetLengthByNameNullable(element);
                if (!len.HasValue)
                {
                    return 0;
                }
                return len.Value;
            }
            catch (Exception)
            {
            }
            return 0;
        }
        public static double? GetLengthByNameNullable(DSY.Element element)
        {
            try
            {
                // The candidate names come from the mlLength resource, ';'-separated and tried in
                // order. The first one with Double storage wins, so a parameter of the same name
                // with another storage is passed over.
                string[] sAllParameterNames = QuadaVan.ElementUtils.Properties.Resources.mlLength.Split(';');
                DSY.Parameter p = null;

                foreach (string sParameterName in sAllParameterNames)
                {
                    p = GetParameter(element, sParameterName);
                    if (p != null && p.StorageType == DSY.StorageType.Double)
                    {
                        return p.AsDouble();
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }


        /// <summary> 
        /// Restituisce il parametro o nullo se non lo trova
        /// </summary>
        public static DSY.Parameter GetParameter(this DSY.Element element, DSY.Definition definition)
        {
            // Lookup by definition through get_Parameter; an exception becomes null.
            DSY.Parameter oParameter = null;
            try
            {
                oParameter = element.get_Parameter(definition);
            }
            catch
            {
            }
            return oParameter;
        }
        /// <summary> 
        /// Restituisce il parametro o nullo se non lo trova
        /// </summary>
        public static DSY.Parameter GetParameter(this DSY.FamilySymbol element, DSY.Definition definition)
        {
            // Separate overload for FamilySymbol with the same null-on-error behaviour.
            DSY.Parameter oParameter = null;
            try
            {
                oParameter = element.get_Parameter(definition);
            }
            catch
            {
            }
            return oParameter;
        }
        /// <summary>
        /// Restituisce il parametro o nullo se non lo trova
        /// </summary>
        public static DSY.Parameter GetParameter(this DSY.FamilyInstance element, DSY.Definition definition)
        {
            // Separate overload for FamilyInstance with the same null-on-error behaviour.
            DSY.Parameter oParameter = null;
            try
            {
                oParameter = element.get_Parameter(definition);
            }
            catch
            {
            }
            return oParameter;
        }

        /// <summary> 
        /// Restituisce il parametro per nome o nullo se non lo trova
        /// </summary>
        public static DSY.FamilyParameter GetParameter(this DSY.FamilyManager familyManager, string name)
        {
            // Name lookup on the family manager; an exception becomes null.
            DSY.FamilyParameter p = null;
            try
            {
                p = familyManager.get_Parameter(name);
            }
            catch
            {
            }
            return p;
        }
        /// <summary> 
        /// Restituisce il parametro o nullo se non lo trova
        /// </summary>
        public static DSY.FamilyParameter GetParameter(this DSY.FamilyManager familyManager, DSY.BuiltInParameter builtInParameter)
        {
            // Built-in lookup on the family manager; an exception becomes null.
            DSY.FamilyParameter p = null;
            try
            {
                p = familyManager.get_Parameter(builtInParameter);
            }
            catch
            {
            }
            return p;
        }
        /// <summary> 
        /// Aggiunge il parametro specificato
        /// </summary>
        public static DSY.FamilyParameter AddParameter(DSY.FamilyManager familyManager,
                                                        string name,
                                                        DSY.BuiltInParameterGroup builtInParameterGroup,
                                                        DSY.ParameterType parameterType,
                                                        bool instance)
        {
            // Adds the parameter through FamilyManager.AddParameter; any failure returns null, so
            // the caller checks the result instead of catching.
            DSY.FamilyParameter p = null;
            try
            {
                p = familyManager.AddParameter(name, builtInParameterGroup, parameterType, instance);
            }
            catch
            {
                p = null;
            }
            return p;
        }
        /// <summary>
        /// Quando si deve specificare un long mi sono trovato in difficoltà perchè
        /// imposta + 0.00001mm che poi leggo come double 1E-05 aparte che anche revit 
        /// interagendo con il programma lo imposta + 0.00001mm
        /// Pertanto in questi casi specifico un parametro BuiltIn del change value
        /// che è quello che risponde correttamente ad un invio double: cambio valore
        ///  e + 0.00001mm dopo AddLevel level.Name = "G";
        /// </summary>
        public static bool SetNonApi(DSY.Document familyDoc, DSY.FamilyParameter parameter, object value)
        {
            // Family-document counterpart of SetParameterValueNonApi, writing through
            // familyDoc.FamilyManager. Non-double parameters and null values are written as text:
            // value.ToString(), or an empty string when that throws. success only reports whether
            // an exception escaped, so a string neither parser accepts leaves the parameter
            // unchanged and still returns true.
            bool success = true;
            try
            {
                if (!(value is DBNull) && value != null && parameter.StorageType == DSY.StorageType.Double)
                {
                    if (value is string)
                    {
                        double valNumberDouble = (double)0;

                        if (QuadaVan.Utilities.DoubleUtilities.TryParse((string)value, ref valNumberDouble))
                        {
                            // Parsed numbers are taken as display units and converted before the
                            // write; example: "2500" on a length shown in millimetres becomes its
                            // internal-unit value.
                            valNumberDouble = DSY.UnitUtils.ConvertToInternalUnits(valNumberDouble, parameter.DisplayUnitType);
                            familyDoc.FamilyManager.Set(parameter, valNumberDouble);
                        }
                        else
                        {
                            familyDoc.GetUnits();
                            // UnitFormatUtils parses text such as a value with a unit suffix using
                            // the family document's units and returns an internal value that is
                            // written without conversion.
                            if (DSY.UnitFormatUtils.TryParse(familyDoc.GetUnits(), parameter.Definition.UnitType, (string)value, out valNumberDouble))
                            {
                                familyDoc.FamilyManager.Set(parameter, valNumberDouble);
                            }
                        }
                    }
                    else
                    {
                        double newValue = DSY.UnitUtils.ConvertToInternalUnits((double)value, parameter.DisplayUnitType);
                        familyDoc.FamilyManager.Set(parameter, newValue);
                    }
                }
                else
                {
                    // Text is used for every non-double parameter type, so an Integer parameter
                    // receives the int's string form.
                    string strVal = "";
                    try
                    {
                        strVal = value.ToString();
                    }
                    catch { }
                    familyDoc.FamilyManager.Set(parameter, strVal);
                }
            }
            catch
            {
                success = false;
            }
            return success;
        }
        public static bool Set(DSY.FamilyManager familyManager, DSY.FamilyParameter parameter, string value)
        {
            // true unless FamilyManager.Set throws.
            bool success = true;
            try
            {
                familyManager.Set(parameter, value);
            }
            catch
            {
                success = false;
            }
            return success;
        }
        /// <summary>
        /// Quando si deve specificare un long mi sono trovato in difficoltà perchè
        /// imposta + 0.00001mm che poi leggo come double 1E-05 aparte che anche revit 
        /// interagendo con il programma lo imposta + 0.00001mm
        /// Pertanto in questi casi specifico un parametro BuiltIn del change value
        /// che è quello che risponde correttamente ad un invio double: cambio valore
        ///  e + 0.00001mm dopo AddLevel level.Name = "G";
        /// </summary>
        public static bool Set(DSY.FamilyManager familyManager, DSY.FamilyParameter parameter, double value)
        {
            // value is written as given, in internal units, with no conversion; true unless the
            // call throws.
            bool success = true;
            try
            {
                familyManager.Set(parameter, value);
            }
            catch
            {
                success = false;
            }
            return success;
        }
        public static bool SetValueString(DSY.FamilyManager familyManager, DSY.FamilyParameter parameter, string value)
        {
            // SetValueString parses value as display text; true unless the call throws.
            bool success = true;
            try
            {
                familyManager.SetValueString(parameter, value);
            }
            catch
            {
                success = false;
            }
            return success;
        }

        public static string GetParameterValueAsString(DSY.Document familyDocument
                                                        , DSY.FamilyType familyType
                                                        , DSY.FamilyParameter familyParameter)
        {

            // Reads a family parameter's value for familyType as text. Doubles use AsValueString,
            // strings are returned as stored, ElementIds become the referenced element's name in
            // familyDocument, YesNo values become "True" or "False", and other integers become
            // digits. Unhandled storage types and exceptions give string.Empty.
            try
            {
                DSY.StorageType pst = familyParameter.StorageType;
                switch (pst)
                {
                    case DSY.StorageType.Double:
                        return familyType.AsValueString(familyParameter);
                    case DSY.StorageType.String:
                        return familyType.AsString(familyParameter);
                    case DSY.StorageType.ElementId:
                        // An id that resolves to no element gives string.Empty rather than the
                        // number.
                        DSY.ElementId eid = familyType.AsElementId(familyParameter);

                        DSY.Element tmpElement = CollectorUtils.GetElement(familyDocument, eid);

                        if (tmpElement != null)
                        {
                            return tmpElement.Name;
                        }
                        else
                        {
                            return string.Empty;
                        }
                    case DSY.StorageType.Integer:
                        if (familyParameter.Definition.ParameterType == DSY.ParameterType.YesNo)
                        {
                            if (familyType.AsInteger(familyParameter) == 1)
                            {
                                return Convert.ToString(true);
                            }
                            else
                            {
                                return Convert.ToString(false);
                            }
                        }
                        else
                        {
                            return familyType.AsInteger(familyParameter).ToString();
                        }
                    default:
                        break;
                }
            }
            catch
            {
                return string.Empty;
            }
            return string.Empty;
        }
        /// <summary>
        /// Rende variabile il parametro tra gruppi 
        /// </summary>
        public static List<DSY.ElementId> SetAllowVaryBetweenGroups(DSY.Document doc
                                                                           , DSY.Parameter p
                                                                           , bool varies)
        {
            // The definition is cast to InternalDefinition; for other definitions the cast gives
            // null, the call in the next overload throws, and an empty list is returned.
            return SetAllowVaryBetweenGroups(doc, p.Definition as DSY.InternalDefinition, varies);
        }
        /// <summary>
        /// Rende variabile il parametro tra gruppi 
        /// </summary>
        public static List<DSY.ElementId> SetAllowVaryBetweenGroups(DSY.Document doc
                                                                            , DSY.InternalDefinition parameterInternalDef
                                                                            , bool varies)
        {
            List<DSY.ElementId> res = new List<DSY.ElementId>();
            try
            {
                // Returns the ids Revit reports from SetAllowVaryBetweenGroups, or an empty list
                // when the call fails.
                res = parameterInternalDef.SetAllowVaryBetweenGroups(doc, varies).ToList();
            }
            catch
            {
            }
            return res;
        }
        public static List<DSY.ElementId> SetAllowVaryBetweenGroupsIfNot(DSY.Document doc
                                                                            , DSY.Parameter p)
        {
            try
            {
                // Changes only internal definitions that do not vary yet. Returns null when
                // nothing was attempted or on error, otherwise the ids from
                // SetAllowVaryBetweenGroups.
                DSY.InternalDefinition id = p.Definition as DSY.InternalDefinition;
                if (id != null && !id.VariesAcrossGroups)
                {
                    return ParameterUtils.SetAllowVaryBetweenGroups(doc, id, true);
                }
            }
            catch
            {
            }
            return null;
        }
        public static void SetVariesAcrossGroups(DSY.Document doc
                                                    , ref List<int> parameterIdsSetForGroupsAsVariance
                                                    , ref DSY.Parameter p)
        {
            // parameterIdsSetForGroupsAsVariance remembers parameter ids already switched, so
            // repeated calls over many elements skip both the check and the Revit call. An id is
            // added only after the switch succeeds; a parameter that already varies is not added
            // and is checked again next time. p itself is never reassigned.
            if (!parameterIdsSetForGroupsAsVariance.Contains(p.Id.IntegerValue))
            {
                //rende variabile il valore tra gruppi
                try
                {
                    if (p != null && !(p.Definition as DSY.InternalDefinition).VariesAcrossGroups)
                    {
                        (p.Definition as DSY.InternalDefinition).SetAllowVaryBetweenGroups(doc, true);
                        // The id is recorded after the call, so an exception in
                        // SetAllowVaryBetweenGroups leaves it out of the list and lets a later
                        // call try again.
                        parameterIdsSetForGroupsAsVariance.Add(p.Id.IntegerValue);
                    }
                }
                catch
                {
                }
            }
        }


        /// <summary> 
        /// Copia un parametro con nome esatto da a a
        /// </summary>
        public static bool CopyParameter(DSY.Element oElement, DSY.BuiltInParameter bic, string parameterName)
        {
            try
            {
                // Copies a built-in parameter into a named parameter on the same element; a
                // missing source gives null, which through the object setter clears the target.
                return SetParameterValue(oElement, parameterName, GetParameterValue(oElement, bic));
            }
            catch
            {
            }
            return false;
        }
        /// <summary> 
        /// Copia il valore di un parametro
        /// da uno a un'altro all'interno dello
        /// stesso oggetto
        /// </summary>
        public static void CopyParameter(DSY.Element oElement, string copyFrom, string copyTo)
        {
            try
            {
                // Same-element copy by two names with no result; a missing source clears the
                // target in the same way.
                SetParameterValue(oElement, copyTo, GetParameterValue(oElement, copyFrom));
            }
            catch
            {
            }
        }
        /// <summary> 
        /// Copia il valore di un parametro
        /// da uno a un'altro all'interno dello
        /// stesso oggetto
        /// </summary>
        public static bool CopyParameterInstanceOrType(DSY.Element oElement, string copyFrom, string copyTo)
        {
            try
            {
                // Reads from the instance or its type and writes to the instance or, when the
                // instance lacks the name, to the type.
                return SetParameterValueInstanceOrType(oElement, copyTo, GetParameterValueInstaceOrType(oElement, copyFrom));
            }
            catch
            {
            }
            return false;
        }
        /// <summary> 
        /// Copia il valore di un parametro
        /// da uno ad un'altro tra due oggetti diversi
        /// passati come variabile insieme al nome del parametro
        /// </summary>
        public static bool CopyParameterInstanceOrType(DSY.Element elementTo, DSY.Element elementFrom, string parameterName)
        {
            try
            {
                // The destination comes first in the arguments, then the source.
                return SetParameterValueInstanceOrType(elementTo, parameterName, GetParameterValueInstaceOrType(elementFrom, parameterName));
            }
            catch
            {
            }
            return false;
        }
        /// <summary> 
        /// Copia il valore di un parametro
        /// da uno ad un'altro tra due oggetti diversi
        /// passati come variabile insieme al nome del parametro
        /// </summary>
        public static bool CopyParameterInstanceOrType(DSY.Element elementTo, string parameterNameTo, DSY.Element elementFrom, string parameterNameFrom)
        {
            try
            {
                // Instance-or-type copy between two elements with separate source and destination
                // names.
                return SetParameterValueInstanceOrType(elementTo, parameterNameTo, GetParameterValueInstaceOrType(elementFrom, parameterNameFrom));
            }
            catch
            {
            }
            return false;
        }
        public static bool ContainsTypeParameter(List<string> parameterNames, List<DSY.Element> elements)
        {
            //Controlla se i parametri passati esistono per parametro di tipo indipendentemente dal tipo di storage
            if (parameterNames != null && parameterNames.Count > 0 && elements != null && elements.Count > 0)
            {
                // Returns true at the first name that some element has on its type but not on its
                // instance, since the instance lookup runs first. An error on one element moves on
                // to the next.
                foreach (DSY.Element el in elements)
                {
                    try
                    {
                        foreach (string pn in parameterNames)
                        {
                            bool isType = false;
                            if (GetParameter_InstanceOrType(el, pn, ref isType) != null && isType == true)
                            {
                                return true;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            //ritorna false se nessun parametro del elenco passato esisste come parametro di tipo
            return false;
        }

        public static object GetParameterValueConvertedFromApi(DSY.Parameter p)
        {
            // Converts a value for display without catching exceptions, so errors reach the
            // caller. Doubles go through MyUnit.CovertFromApiWithRounding; the integer matched by
            // ViewDisciplineParameterId becomes a ViewDiscipline value, not its name, or the
            // number as a string; YesNo gives true for any positive integer.
            DSY.StorageType pst = p.StorageType;
            switch (pst)
            {
                case DSY.StorageType.Double:
                    return MyUnit.CovertFromApiWithRounding(p, false);
                case DSY.StorageType.String:
                    return p.AsString();
                case DSY.StorageType.Integer:
                    if ((int)(p.Definition as DSY.InternalDefinition).BuiltInParameter == ViewDisciplineParameterId)
                    {
                        int icategory = p.AsInteger();
                        if (Enum.IsDefined(typeof(DSY.ViewDiscipline), icategory))
                        {
                            DSY.ViewDiscipline vdcateg = (DSY.ViewDiscipline)icategory;
                            return vdcateg;
                        }
                        else
                        {
                            return icategory.ToString();
                        }
                    }


                    if (p.Definition.ParameterType == DSY.ParameterType.YesNo)
                    {
                        // Example: a YesNo parameter storing 1 gives true and one storing 0 gives
                        // false; other integers are returned as int.
                        return (p.AsInteger() > 0 ? true : false);
                    }
                    return p.AsInteger();
                case DSY.StorageType.ElementId:
                    DSY.ElementId eid = p.AsElementId();
                    // Non-negative ids are resolved to an element and its name returned.
                    if (eid != null && eid.IntegerValue >= 0)
                    {
                        return CollectorUtils.GetElement(p.Element.Document, eid).Name;
                    }
                    else
                    {
                        // Negative ids other than InvalidElementId are looked up as a category
                        // through CollectorUtils.GetCategory, giving its name or "".
                        if (eid != DSY.ElementId.InvalidElementId)
                        {
                            //can be category
                            try
                            {
                                DSY.Category c = CollectorUtils.GetCategory(p.Element.Document, eid.IntegerValue);
                                if (c != null)
                                {
                                    return c.Name;
                                }
                                else
                                {
                                    return "";
                                }
                            }
                            catch
                            {
                                return "";
                            }
                        }
                        return "";
                    }
                default:
                    break;
            }
            return null;
        }
        #endregion Set


        #region Has
        /// <summary> 
        ///  Verifica l'esistenza di un parametro all'interno
        /// di un oggetto
        /// </summary>
        public static bool HasParameter(this DSY.Element elem, string parameterName)
        {
            // Existence by name through GetParameter; a null element or an exception gives false.
            try
            {
                if (elem != null)
                {
                    DSY.Parameter oParameter = GetParameter(elem, parameterName);
                    if (oParameter != null)
                    {
                        return true;
                    }
                    return false;
                }
            }
            catch
            {
            }
            return false;
        }
        /// <summary> 
        /// Verifica l'esistenza di un parametro all'interno
        /// di un oggetto
        /// </summary>
        public static bool HasParameter(this DSY.Element elem, DSY.BuiltInParameter bic)
        {
            // Existence by built-in enum through GetParameter; a null element or an exception
            // gives false.
            try
            {
                if (elem != null)
                {
                    DSY.Parameter oParameter = GetParameter(elem, bic);
                    if (oParameter != null)
                    {
                        return true;
                    }
                    return false;
                }
            }
            catch
            {
            }
            return false;
        }
        #endregion Has

        public static List<string> GetParameterNamesInGroup(DSY.Element element
                                                            , DSY.BuiltInParameterGroup parameterGroup)
        {
            // Reads element.Parameters rather than ParametersSet and returns the name of each
            // parameter whose definition group equals parameterGroup, repeated when two parameters
            // share a name. An exception returns the names gathered so far.
            List<string> pNames = new List<string>();
            try
            {
                if (element != null)
                {
                    foreach (DSY.Parameter p in element.Parameters)
                    {
                        if (p.Definition.ParameterGroup == parameterGroup)
                        {
                            pNames.Add(p.Definition.Name);
                        }
                    }
                }
            }
            catch
            {
            }
            return pNames;
        }
        /// <summary>
        /// Excute parameter cpy from element to element
        /// </summary>
        public static void CopyParameterValues(DSY.Element from, DSY.Element to, List<string> parameterNames)
        {
            try
            {
                // Each name is copied with CopyParameterValue, which clears a destination whose
                // source value is null; a null list throws and the catch ends the loop.
                foreach (string pn in parameterNames)
                {
                    CopyParameterValue(from, to, pn);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Excute parameter cpy from element to element
        /// </summary>
        public static void CopyParameterValues(DSY.Element from, DSY.Element to, List<Tuple<string, string>> parameterNames)
        {
            try
            {
                // Item1 is the destination name and Item2 the source name. Null source values are
                // skipped, so nothing is cleared. Example: ("Width", "Src_Width") reads Src_Width
                // from from and writes Width on to.
                if (!Utilities.CollectionUtils.IsNullOrEmptyIList(parameterNames))
                {
                    foreach (Tuple<string, string> pn in parameterNames)
                    {
                        object value = GetParameterValue(from, pn.Item2);
                        if (value != null)
                        {
                            SetParameterValue(to, pn.Item1, value);
                        }
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Excute parameter cpy from element to element
        /// </summary>
        public static void CopyParameterValues(DSY.Element from, DSY.Element to, List<DSY.BuiltInParameter> parameters)
        {
            try
            {
                // The same built-in parameter is used on both sides, with the same skip-on-null
                // rule.
                if (!Utilities.CollectionUtils.IsNullOrEmptyIList(parameters))
                {
                    foreach (DSY.BuiltInParameter bip in parameters)
                    {
                        object value = GetParameterValue(from, bip);
                        if (value != null)
                        {
                            SetParameterValue(to, bip, value);
                        }
                    }
                }
            }
            catch
            {
            }
        }
        ///<summary> 
        ///Restituisce il valore del parametro in forma stringa
        ///di una famiglia per tipo
        ///</summary>
        public static string GetParameterValueAsString(DSY.Document familyDocument
                                                        , DSY.FamilyType familyType
                                                        , DSY.FamilyParameter familyParameter
                                                        , bool returnApi = false
                                                        , bool forTypeCatalogExport = false)
        {
            // Extends the three-argument overload. returnApi gives raw internal doubles and raw
            // integers. forTypeCatalogExport formats doubles in the parameter's units with
            // accuracy 0.001 and removes trailing zeros.
            try
            {
                DSY.StorageType pst = familyParameter.StorageType;

                switch (pst)
                {
                    case DSY.StorageType.Double:
                        string propertyValue = "";
                        // Catalog path: only parameter types that
                        // HasDisplayUnitType(ParameterType) accepts are formatted with units;
                        // other doubles use AsValueString.
                        if (forTypeCatalogExport && HasDisplayUnitType(familyParameter.Definition.ParameterType))
                        {
                            double? apiValue = familyType.AsDouble(familyParameter);
                            if (apiValue.HasValue)
                            {
                                DSY.FormatOptions formatOpt = null;
                                try
                                {
                                    // Fractional-inch display units are replaced by decimal ones,
                                    // so the text is a plain decimal number. If building
                                    // FormatOptions throws, formatOpt is passed on as it stands at
                                    // that moment.
                                    formatOpt = new DSY.FormatOptions(familyParameter.DisplayUnitType);
                                    if (familyParameter.DisplayUnitType == DSY.DisplayUnitType.DUT_FRACTIONAL_INCHES)
                                    {
                                        formatOpt.DisplayUnits = DSY.DisplayUnitType.DUT_DECIMAL_INCHES;
                                    }
                                    else if (familyParameter.DisplayUnitType == DSY.DisplayUnitType.DUT_FEET_FRACTIONAL_INCHES)
                                    {
                                        formatOpt.DisplayUnits = DSY.DisplayUnitType.DUT_DECIMAL_FEET;
                                    }
                                    formatOpt.Accuracy = 0.001;
                                }
                                catch
                                {
                                }

                                // The value is converted from internal units into the parameter's
                                // display units as text.
                                propertyValue = MyUnit.ConvertFromApiToVisibleStringValue(apiValue.Value, familyDocument, familyParameter.Definition.UnitType, false, formatOpt);
                            }
                            else
                            {
                                return "";
                            }
                        }
                        else if (HasDisplayUnitType(familyParameter.Definition.ParameterType) & returnApi)
                        {
                            // Raw mode prints the internal double with ToString in the current
                            // culture; a missing value gives "".
                            propertyValue = (familyType.AsDouble(familyParameter)).HasValue ? familyType.AsDouble(familyParameter).ToString() : "";
                        }
                        else
                        {
                            propertyValue = familyType.AsValueString(familyParameter);
                        }
                        // Trailing-zero removal applies only in catalog mode and only to non-blank
                        // text.
                        if (forTypeCatalogExport && !string.IsNullOrWhiteSpace(propertyValue))
                        {
                            //Rimuovi tutti gli zeri altrimenti diventeranno le cifre decimali del catalog
                            propertyValue = propertyValue.TrimEnd(new char[] { '0' });
                            // After trailing zeros are trimmed, a bare decimal point is removed
                            // too. Example: "12.500" becomes "12.5", and "3.000" becomes "3." and
                            // then "3".
                            if (propertyValue.EndsWith("."))
                            {
                                propertyValue = propertyValue.TrimEnd(new char[] { '.' });
                            }
                        }
                        return propertyValue;
                    case DSY.StorageType.String:
                        return familyType.AsString(familyParameter);
                    case DSY.StorageType.ElementId:
                        DSY.ElementId eid = familyType.AsElementId(familyParameter);
                        DSY.Element tmpElement = CollectorUtils.GetElement(familyDocument, eid);
                        if (tmpElement != null)
                        {
                            return tmpElement.Name;
                        }
                        else
                        {
                            return string.Empty;
                        }
                    case DSY.StorageType.Integer:
                        // returnApi gives the raw integer, so a YesNo parameter yields "1" or "0"
                        // instead of "True" or "False".
                        if (returnApi)
                        {
                            return familyType.AsInteger(familyParameter).ToString();
                        }

                        if (!returnApi)
                        {
                            if (familyParameter.Definition.ParameterType == DSY.ParameterType.YesNo)
                            {
                                if (familyType.AsInteger(familyParameter) == 1)
                                {
                                    return Convert.ToString(true);
                                }
                                else
                                {
                                    return Convert.ToString(false);
                                }
                            }
                        }
                        return familyType.AsInteger(familyParameter).ToString();
                    default:
                        break;
                }
            }
            catch
            {
                return string.Empty;
            }
            return string.Empty;
        }
        public static DSY.ParameterSet ParametersSet(this DSY.Element e)
        {
            try
            {
                // Copies GetOrderedParameters into a new ParameterSet. A null element or any
                // failure gives an empty set, so callers can iterate without a null check.
                IList<DSY.Parameter> ordParameters = e.GetOrderedParameters();
                if (ordParameters != null)
                {
                    DSY.ParameterSet ps = new DSY.ParameterSet();
                    foreach (DSY.Parameter p in ordParameters)
                    {
                        ps.Insert(p);
                    }
                    return ps;
                }
            }
            catch
            {
            }
            return new DSY.ParameterSet();
        }
        ///<summary> 
        ///Copia parametro
        ///</summary>
        public static void CopyParameter(DSY.Element to, string toName, DSY.Element from, string fromName)
        {
            try
            {
                // Cross-element copy by two names; a null source value clears the target.
                if (from != null && to != null)
                {
                    SetParameterValue(to, toName, ParameterUtils.GetParameterValue(from, fromName));
                }
            }
            catch
            {
            }
        }

        public static string GetMark(DSY.Element element)
        {
            // ALL_MODEL_MARK formatted by GetParameterValueString; "" when the element has no mark
            // parameter.
            return GetParameterValueString(element, DSY.BuiltInParameter.ALL_MODEL_MARK);
        }

        public static void SetMark(DSY.Element element, string mark)
        {
            // The result of the write is discarded; element must not be null.
            SetParameterValue(element, DSY.BuiltInParameter.ALL_MODEL_MARK, mark);
        }
        // Creates two-way association between parameters
        public static void AssociateFamilyParameter(DSY.FamilyManager familyManager, string familyParamName, DSY.Element element, DSY.BuiltInParameter elementParamName)
        {
            // Looks up the element parameter by built-in enum, then associates; a missing
            // parameter is ignored.
            DSY.Parameter elementParam = ParameterUtils.GetParameter(element, elementParamName);
            AssociateFamilyParameter(familyManager, familyParamName, elementParam);
        }
        // Creates two-way association between parameters
        public static void AssociateFamilyParameter(DSY.FamilyManager familyManager, string familyParamName, DSY.Element element, string elementParamName)
        {
            // Looks up the element parameter by name, then associates; a missing parameter is
            // ignored.
            DSY.Parameter elementParam = ParameterUtils.GetParameter(element, elementParamName);
            AssociateFamilyParameter(familyManager, familyParamName, elementParam);
        }
        // Creates two-way association between parameters
        public static void AssociateFamilyParameter(DSY.FamilyManager familyManager, string familyParamName, DSY.Parameter elementParam)
        {
            // Looks up the family parameter by name. Nothing happens when either side is null, and
            // a failure from AssociateElementParameterToFamilyParameter is swallowed.
            DSY.FamilyParameter familyParam = GetParameter(familyManager, familyParamName);
            if (familyParam != null && elementParam != null)
            {
                try
                {
                    familyManager.AssociateElementParameterToFamilyParameter(elementParam, familyParam);
                }
                catch
                {
                }
            }
        }
        ///<summary> 
        ///Copia i parametri da un elemento all'altro in base al gruppo a cui appartengono
        ///</summary>
        public static void CopyParameterValues(DSY.Element from, DSY.Element to, DSY.BuiltInParameterGroup fromParameterGroup, string startsWith)
        {
            try
            {
                // Source names are those in fromParameterGroup that start with startsWith. The
                // destination name is the source name with every occurrence of startsWith removed.
                // Example: prefix "Src_" maps "Src_Width" to "Width" and "Src_A_Src_B" to "A_B".
                List<string> pToCpy = GetParameterNamesInGroup(from, fromParameterGroup).FindAll(x => x.StartsWith(startsWith));
                if (pToCpy.Count > 0)
                {
                    List<Tuple<string, string>> parametersToCopy = new List<Tuple<string, string>>();
                    // An empty prefix makes string.Replace throw, so the catch ends the call with
                    // nothing copied.
                    pToCpy.ForEach(x => parametersToCopy.Add(new Tuple<string, string>(x.Replace(startsWith, ""), x)));
                    CopyParameterValues(from, to, parametersToCopy);
                }
            }
            catch
            {
            }
        }
        ///<summary> 
        ///Restituisce i parametri da un elemento in base al gruppo a cui appartengono
        ///</summary>
        public static List<DSY.Parameter> GetParametersInGroupWhichStartWith(DSY.Element element, DSY.BuiltInParameterGroup parameterGroup, string startsWith)
        {
            // Reads element.Parameters and keeps those in parameterGroup whose names start with
            // startsWith; an exception returns those gathered so far.
            List<DSY.Parameter> parameters = new List<DSY.Parameter>();
            try
            {
                if (element != null)
                {
                    foreach (DSY.Parameter p in element.Parameters)
                    {
                        if (p.Definition.ParameterGroup == parameterGroup && p.Definition.Name.StartsWith(startsWith))
                        {
                            parameters.Add(p);
                        }
                    }
                }
            }
            catch
            {
            }
            return parameters;
        }


    }
}
