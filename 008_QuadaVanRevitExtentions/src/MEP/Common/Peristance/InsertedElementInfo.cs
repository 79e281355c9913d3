/*
 * Holds what is known about an inserted hanger: its vertical and horizontal attachments, the rule
 * that placed it, the rule instance GUID and a snapshot of the host's geometry. PersistOn writes
 * the whole object as XML into the extensible storage map. GetPersisted reads it back, and
 * GetPersistedOrNew falls back to a new instance tagged with the given rule GUID. Update
 * re-attaches an existing hanger to its host through HangersManager for each recorded attachment,
 * and NewAttachment records what a hanger was attached to. Errors are swallowed throughout, so
 * failures show up only as null results or unchanged elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using QuadaVan.Revit.Extentions.Utilities;
using QuadaVan.Revit.Extentions.InsertElements.ByCategory.RulesConfiguration;
using QuadaVan.ElementUtils;
using QuadaVan.ElementUtils.GeometryUtils;
using QuadaVan.ElementUtils.StorageClasses;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using QuadaVan.Utilities.SerializationUtils;

namespace QuadaVan.Revit.Extentions.MEP.Common.Peristance
{
    /// <summary>
    /// Class that holds inserted element parameters
    /// </summary>
    public class InsertedElementInfo
    {
        /// <summary>
        /// ctor
        /// </summary>
        public InsertedElementInfo()
        { }
        /// <summary>
        /// vertical attachment
        /// </summary>
        public AttachedToInfo AttachedTo { get; set; }
        /// <summary>
        /// horizontal attachment
        /// </summary>
        public AttachedToInfo AttachedToHorizontally { get; set; }
        /// <summary>
        /// rule
        /// </summary>
        public RulesConfigurationItem Rule { get; set; }
        /// <summary>
        /// guid
        /// </summary>
        public String RuleInsatnceGUID { get; set; }
        /// <summary>
        /// host geometry info
        /// </summary>
        public InsertedElementHostInfo HostInfo { get; set; }

        /// <summary>
        /// persist data on element
        /// </summary>
        /// <param name="element"></param>
        public void PersistOn(Element element)
        {
            // Exceptions are swallowed, so a failed write is not reported to the caller.
            try
            {
                if (element != null)
                {
                    // GetOrCreateSchema is used here so that the first write registers the schema;
                    // the read path only looks it up.
                    Schema sch = InsertedElementDataPersistance.GetOrCreateSchema();
                    if (sch != null)
                    {
                        Entity entity = new Entity(sch);
                        // GetEntity returns an invalid entity rather than null when the element
                        // has no data for this schema, which is why IsValid decides whether to
                        // reuse it.
                        Entity existingEntity = element.GetEntity(sch);
                        IDictionary<String, String> mapVal = new Dictionary<string, string>();
                        Field fld = sch.GetField(InsertedElementDataPersistance.FieldName);
                        // The existing map is reused, so any other keys already stored in it are
                        // kept and only this object's entry is replaced.
                        if (existingEntity.IsValid())
                        {
                            entity = existingEntity;
                            mapVal = entity.Get<IDictionary<String, String>>(fld);
                        }

                        if (mapVal.ContainsKey(InsertedElementDataPersistance.FieldName))
                        {
                            // The value is this whole object serialized to XML, including Rule,
                            // the attachments and HostInfo.
                            mapVal[InsertedElementDataPersistance.FieldName] = Serializer.SerializeXml(this);
                        }
                        else
                        {
                            mapVal.Add(InsertedElementDataPersistance.FieldName, Serializer.SerializeXml(this));
                        }

                        entity.Set<IDictionary<String, String>>(fld, mapVal);

                        // Writing the entity changes the document, so this call needs an open
                        // Revit transaction.
                        element.SetEntity(entity);
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// get persisted element info from element
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        static public InsertedElementInfo GetPersisted(Element element)
        {
            InsertedElementInfo ieInfo = null;
            try
            {
                if (element != null)
                {
                    // GetSchema never creates the schema, so in a session where it was never
                    // registered this returns null and the result is null.
                    Schema sch = InsertedElementDataPersistance.GetSchema();
                    if (sch != null)
                    {
                        Entity entity = element.GetEntity(sch);
                        if (entity != null && entity.IsValid())
                        {
                            // The field is read by name; if the map lacks the key, the indexer
                            // below throws and the inner catch leaves the result null.
                            IDictionary<String, String> mapVal = entity.Get<IDictionary<String, String>>(InsertedElementDataPersistance.FieldName);
                            try
                            {
                                // Deserialization has its own catch, so XML that cannot be read
                                // gives null instead of an exception.
                                ieInfo = QuadaVan.Utilities.SerializationUtils.Serializer.DeserializeXml(mapVal[InsertedElementDataPersistance.FieldName], typeof(InsertedElementInfo)) as InsertedElementInfo;
                            }
                            catch
                            { }
                        }
                    }
                }
            }
            catch
            { }
            return ieInfo;
        }

        /// <summary>
        /// get of create
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        static public InsertedElementInfo GetPersistedOrNew(Element element, String ruleInstanceGUID)
        {
            // Stored data takes priority: the ruleInstanceGUID argument is applied only when
            // nothing is stored, so an existing record keeps its own GUID.
            InsertedElementInfo persistedInfo = InsertedElementInfo.GetPersisted(element);
            if (persistedInfo == null)
            {
                persistedInfo = new InsertedElementInfo();
                persistedInfo.RuleInsatnceGUID = ruleInstanceGUID;
            }
            return persistedInfo;
        }

        /// <summary>
        /// update hanger
        /// </summary>
        /// <param name="hanger"></param>
        /// <param name="hangerManager"></param>
        public void Update(FamilyInstance hanger, HangersManager hangerManager)
        {
            try
            {
                if (hanger != null)
                {
                    // If the hanger has no host, or the host has no recalculated location curve,
                    // Update changes nothing.
                    Element host = HostUtils.GetHost(hanger);
                    if (host != null)
                    {
                        Curve oCurve = host.GetLocationCurveCurveRecalculated();
                        if (oCurve != null)
                        {
                            // Parameters of the PG_ELECTRICAL group are copied from the host's
                            // connections to the hanger before any re-attachment.
                            host.CopyParametersFromConnectsToInsertedElement(hanger, BuiltInParameterGroup.PG_ELECTRICAL, true, true);
                            // Vertical first, then horizontal; each call does nothing when its
                            // attachment is null or has no UID.
                            UpdateAttachment(this.AttachedTo, hanger, hangerManager, host, oCurve);
                            UpdateAttachment(this.AttachedToHorizontally, hanger, hangerManager, host, oCurve);
                        }
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// update attachment
        /// </summary>
        /// <param name="attachment"></param>
        /// <param name="hanger"></param>
        /// <param name="hangerManager"></param>
        /// <param name="host"></param>
        private void UpdateAttachment(AttachedToInfo attachment, FamilyInstance hanger, HangersManager hangerManager, Element host, Curve oCurve)
        {
            //update attachment if uid available only
            if (attachment != null && !String.IsNullOrWhiteSpace(attachment.UID) )
            {
                Element oConnectTo;
                Boolean sameConnectionType = false;
                try
                {
                    // If Rule is null or the rule parameter is missing, the exception is caught
                    // and sameConnectionType stays false, so the recorded-attachment path below is
                    // taken.
                    if (this.Rule.RuleParameters.GetRuleParameter(HangersManager.ConnectionType_RuleParameterName).ValueString == attachment.ConnectionType)
                    {
                        sameConnectionType = true;
                    }
                }
                catch
                { }
                List<PointAndElement> placesList;
                if (!sameConnectionType)
                {
                    // When the connection type differs from the rule's, intersections are computed
                    // from the recorded attachment.
                    placesList = hangerManager.GetIntersection(hanger, attachment, oCurve, out oConnectTo);
                    hangerManager.AttachHanger(hanger, host, attachment.ConnectionType, placesList, true);
                }
                else
                {
                    // When the connection type matches the rule's, intersections are recomputed
                    // from the rule itself instead of the recorded host.
                    placesList = hangerManager.GetIntersectionsByRule(hanger, this.Rule);
                    hangerManager.AttachHanger(hanger, host, attachment.ConnectionType, placesList, true);
                }
            }
        }

        /// <summary>
        /// create new attachment
        /// </summary>
        /// <param name="hanger"></param>
        /// <param name="connectTo"></param>
        /// <param name="connectionType"></param>
        internal void NewAttachment(FamilyInstance hanger, Element connectTo, String connectionType)
        {
            try
            {
                // "V" selects the vertical attachment; any other value, including null, goes to
                // the horizontal one.
                if (connectionType == "V")
                {
                    // Each call replaces the earlier record for that direction. With a null
                    // connectTo, the new record has only a connection type and no UID, so
                    // UpdateAttachment will skip it.
                    AttachedTo = new AttachedToInfo();
                    if (connectTo != null)
                    {
                        AttachedTo.UID = connectTo.UniqueId;
                        AttachedTo.InLinkedDocuments = connectTo.IsElementLinked(hanger.Document);
                        // The category is stored as the integer value of its id, cast to
                        // BuiltInCategory.
                        AttachedTo.Bic = (BuiltInCategory)connectTo.Category.Id.IntegerValue;
                    }
                    AttachedTo.ConnectionType = connectionType;
                }
                else
                {
                    AttachedToHorizontally = new AttachedToInfo();
                    if (connectTo != null)
                    {
                        AttachedToHorizontally.UID = connectTo.UniqueId;
                        AttachedToHorizontally.InLinkedDocuments = connectTo.IsElementLinked(hanger.Document);
                        AttachedToHorizontally.Bic = (BuiltInCategory)connectTo.Category.Id.IntegerValue;
                    }
                    AttachedToHorizontally.ConnectionType = connectionType;
                }
            }
            catch
            { }
        }

        internal Boolean IsReinsertNeeded(Element host)
        {
            Boolean shapeChanged = false;
            return this.IsReinsertNeeded(host, out shapeChanged);
        }

        internal Boolean IsReinsertNeeded(Element host,out Boolean shapeChanged)
        {
            shapeChanged = false;
            // Without a HostInfo snapshot, no reinsert is reported and shapeChanged stays false.
            if (this.HostInfo != null)
            {
                return this.HostInfo.IsReinsertNeeded(host, out shapeChanged);
            }
            return false;
        }

    }
}
