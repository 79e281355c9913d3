/*
 * Defines and finds the extensible storage schema that holds inserted-element data on Revit
 * elements. The schema has one map field with string keys and string values, and public read and
 * write access. GetSchema only looks the schema up by its fixed GUID and returns null when it is
 * not found or the lookup throws. GetOrCreateSchema also builds and registers the schema when the
 * lookup finds nothing, so data can be written before any schema exists.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using QuadaVan.Revit.Extentions.Utilities;

namespace QuadaVan.Revit.Extentions.MEP.Common.Peristance
{
    static public class InsertedElementDataPersistance
    {
        /// <summary>
        /// Fixed GUID that identifies the schema; both lookups search by this value, so data stored
        /// under a different GUID would not be found here.
        /// </summary>
        static private Guid _schemaGuid = new Guid("D43525CF-670E-4F88-87F5-EC4AC506DAA6");
        static private String _schemaName = "tools4Revit_InsertedElementInfo";
        static private String _documentation = "Schema for SmartHangers/InsertElements Information.";
        static private String _fieldName = "InsertedElementData";
        /// <summary>
        /// The same string names the map field and is also the key that InsertedElementInfo uses
        /// inside the map.
        /// </summary>
        static public String FieldName
        {
            get { return _fieldName; }
        }

        static private Schema CreateSchema()
        {
            SchemaBuilder builder = new SchemaBuilder(_schemaGuid);

            // Set read/write accessibility levels.
            builder.SetReadAccessLevel(AccessLevel.Public);
            builder.SetWriteAccessLevel(AccessLevel.Public);
                        
            // Set a vendor ID and a schema name.
            builder.SetVendorId("NORSATIA");
            builder.SetSchemaName(_schemaName);

            // Optionally set the documentation string for this Schema (this is supposed to act similar to a programmer comment in the code)
            if (_documentation != null)
            {
                builder.SetDocumentation(_documentation);
            }

            // Map of strings to strings; callers keep one serialized XML value under a single key.
            FieldBuilder fieldBuilder = builder.AddMapField(_fieldName, typeof(String), typeof(String));
            
            fieldBuilder.SetDocumentation(_documentation);

            // Finish building the schema.
            return builder.Finish();

        }
        
        static public Schema GetSchema()
        {
            try
            {
                // Any exception is swallowed and null is returned, the same result as when no
                // schema is registered.
                return Schema.Lookup(_schemaGuid);
            }
            catch (Exception)
            { }

            return null;
        }

        static public Schema GetOrCreateSchema()
        {
            try
            {
                Schema sch = Schema.Lookup(_schemaGuid);
                // The schema is built only when the lookup finds nothing, so a second schema with
                // the same GUID is never built here.
                if( sch == null )
                {
                    sch = CreateSchema();
                }

                return sch;
            }
            catch (Exception)
            { }

            return null;
        }

    }
}
