/*
 * Keeps a list of cut-out records, each tying a UID and an element Id to an element pair, and
 * moves that list between memory and storage. PelreLia_CutOuts holds the list and a non-serialized
 * OpeningsProjectInfoPersistence. The DeserializeSchema methods load from that store, drop entries
 * whose element is gone and write the result back. Add and Remove update the store before the
 * list. A second path reads and writes the whole list as an XML string in the project-information
 * parameter named by PelreLia_Openings_ParameterName. Many methods swallow exceptions and report
 * failure as null or by doing nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QuadaVan.Utilities.SerializationUtils;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Revit.Extentions.Common.Openings.Serialization;
using QuadaVan.Revit.Extentions.Utilities;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.Extentions.Common.StorageClasses;

namespace QuadaVan.Revit.Extentions.Common.Openings.Serialization
{
    /// <summary>
    /// One stored cut-out. UID is the key used with the persistence store, and Id is the Revit
    /// element id that RemoveNotExistingCutOuts checks. changedInSession and changeType start as
    /// false and None.
    /// </summary>
    public class PelreLia_CutOut
    {

        public string UID;
        public int Id;
        public PelreLiaElementPair ElementPair;
        public bool changedInSession = false;
        public ElementChangeType changeType = ElementChangeType.None;

        public PelreLia_CutOut()
        {

        }

        public PelreLia_CutOut(string uid, int id, PelreLiaElementPair elementPair)
        {
            this.UID = uid;
            this.Id = id;
            this.ElementPair = elementPair;
        }
    }

    /// <summary>
    /// Pairs a list of existing cut-out records (Old) with a list of element pairs (New). The
    /// constructor creates both lists so the Add methods never see null.
    /// </summary>
    public class CO_CutOutCheck
    {
        public List<PelreLia_CutOut> Old;
        public List<PelreLiaElementPair> New;
        public CO_CutOutCheck()
        {
            this.Old = new List<PelreLia_CutOut>();
            this.New = new List<PelreLiaElementPair>();
        }
        public void AddOld(PelreLia_CutOut o) { this.Old.Add(o); }
        public void AddNew(PelreLiaElementPair o) { this.New.Add(o); }
    }

    public class PelreLia_CutOuts
    {
        /// <summary>
        /// Null after the parameterless constructor, which XmlSerializer uses. Add and Remove do
        /// nothing until it is set.
        /// </summary>
        public List<PelreLia_CutOut> CutOuts;

        /// <summary>
        /// Not serialized, so a deserialized or cloned instance has no store until a loader assigns
        /// one.
        /// </summary>
        [XmlIgnore]
        public OpeningsProjectInfoPersistence _openingsPersistance;

        public static string PelreLia_Openings_ParameterName = "PelreLia_Openings";

        public PelreLia_CutOuts()
        {
        }

        /// <summary>
        /// Pass true to start with an empty list; false leaves CutOuts null.
        /// </summary>
        public PelreLia_CutOuts(bool initUids)
        {
            if (initUids)
            {
                CutOuts = new List<PelreLia_CutOut>();
            }
        }

        /// <summary>
        /// Finds the first entry with a matching UID, removes it from the store, saves the store,
        /// then drops it from the list. The method returns right after the removal, so the loop
        /// never continues over the changed list. Store errors are swallowed and the list entry is
        /// removed anyway.
        /// </summary>
        public void RemoveCutOut(string uid)
        {
            if (string.IsNullOrEmpty(uid) || CutOuts == null)
            {
                return;
            }
            foreach (PelreLia_CutOut co in CutOuts)
            {
                if (co.UID == uid)
                {
                    try
                    {
                        if (_openingsPersistance != null)
                        {
                            _openingsPersistance.RemoveCutOut(co);
                            _openingsPersistance.Serialize(false);
                        }
                    }
                    catch
                    {
                    }
                    CutOuts.Remove(co);
                    return;
                }
            }
        }

        /// <summary>
        /// Writes the cut-out to the store under its UID and saves before adding it to the list. A
        /// cut-out whose UID is already listed is still added again. Nothing happens while CutOuts
        /// is null.
        /// </summary>
        public void AddCutOut(PelreLia_CutOut cutOut)
        {
            if (this.CutOuts != null)
            {
                try
                {
                    if (_openingsPersistance != null)
                    {
                        _openingsPersistance.SetCutOut(cutOut.UID, cutOut);
                        _openingsPersistance.Serialize(false);
                    }
                }
                catch
                {
                }

                this.CutOuts.Add(cutOut);
            }
        }

        /// <summary>
        /// Same steps as RemoveCutOut.
        /// </summary>
        public void DeleteCutOut(string uid)
        {
            if (string.IsNullOrEmpty(uid) || CutOuts == null)
            {
                return;
            }
            foreach (PelreLia_CutOut co in this.CutOuts)
            {
                if (co.UID == uid)
                {
                    try
                    {
                        if (this._openingsPersistance != null)
                        {
                            this._openingsPersistance.RemoveCutOut(co);
                            this._openingsPersistance.Serialize(false);
                        }
                    }
                    catch
                    {
                    }
                    this.CutOuts.Remove(co);
                    return;
                }
            }
        }

        /// <summary>
        /// Reads the parameter's string and XML-deserializes it. A null parameter, an empty string
        /// or a parse failure gives null, and the result has no store attached.
        /// </summary>
        public static PelreLia_CutOuts Deserialize(Parameter parameter)
        {
            if (parameter == null)
            {
                return null;
            }
            string base64 = parameter.AsString();
            if (string.IsNullOrEmpty(base64))
            {
                return null;
            }
            if (string.IsNullOrEmpty(base64))
            {
                return null;
            }
            try
            {
                return QuadaVan.Utilities.SerializationUtils.Serializer.DeserializeXml(base64, typeof(PelreLia_CutOuts)) as PelreLia_CutOuts;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Works like the parameter overload, but first finds the parameter on the active
        /// document's ProjectInformation by PelreLia_Openings_ParameterName.
        /// </summary>
        public static PelreLia_CutOuts Deserialize(UIApplication uiApp)
        {
            try
            {
                Parameter p = ParameterUtils.GetParameter(uiApp.ActiveUIDocument.Document.ProjectInformation, PelreLia_Openings_ParameterName);
                if (p == null)
                {
                    return null;
                }
                string base64 = p.AsString();
                if (base64 == null)
                {
                    return null;
                }
                if ("" == base64)
                {
                    return null;
                }
                return QuadaVan.Utilities.SerializationUtils.Serializer.DeserializeXml(base64, typeof(PelreLia_CutOuts)) as PelreLia_CutOuts;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Loads the active document's stored list, attaches the store and drops entries whose
        /// element is missing. It then writes the result back through SerializeShema, which may
        /// open its own transaction. Any failure returns null.
        /// </summary>
        public static PelreLia_CutOuts DeserializeSchema(UIApplication uiApp)
        {
            try
            {
                OpeningsProjectInfoPersistence _openingsPersistance = OpeningsProjectInfoPersistence.Init(uiApp.ActiveUIDocument.Document, true);
                PelreLia_CutOuts cutOuts = _openingsPersistance.GetCutOuts();

                if (cutOuts != null)
                {
                    cutOuts._openingsPersistance = _openingsPersistance;
                    RemoveNotExistingCutOuts(cutOuts, uiApp);
                    cutOuts.SerializeShema(uiApp);
                }

                return cutOuts;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Resets changeType to None on every non-null entry.
        /// </summary>
        private static void RemoveChangeTypes(PelreLia_CutOuts co)
        {
            foreach (PelreLia_CutOut item in co.CutOuts)
            {
                if (item != null)
                {
                    item.changeType = ElementChangeType.None;
                }
            }
        }

        /// <summary>
        /// Searches the documents from DocumentUtils.GetAllDocuments in order and returns the first
        /// store holding at least one cut-out. That list is pruned against its own document but not
        /// written back. fromLinked becomes true when that document's PathName differs from the
        /// active document's.
        /// </summary>
        public static PelreLia_CutOuts DeserializeSchemaLocalOrLinked(UIApplication uiApp, ref bool fromLinked)
        {
            try
            {
                List<Document> allDocs = DocumentUtils.GetAllDocuments(uiApp.ActiveUIDocument.Document, true);
                fromLinked = false;
                foreach (Document doc in allDocs)
                {
                    OpeningsProjectInfoPersistence _openingsPersistance = OpeningsProjectInfoPersistence.InitIfExists(doc);
                    if (_openingsPersistance != null)
                    {
                        PelreLia_CutOuts cutOuts = _openingsPersistance.GetCutOuts();
                        if (cutOuts != null && cutOuts.CutOuts != null && cutOuts.CutOuts.Count > 0)
                        {
                            cutOuts._openingsPersistance = _openingsPersistance;
                            RemoveNotExistingCutOuts(cutOuts, doc);
                            if (doc.PathName != uiApp.ActiveUIDocument.Document.PathName)
                            {
                                fromLinked = true;
                            }
                            return cutOuts;
                        }
                    }
                }
            }
            catch
            {
                return null;
            }
            //check local
            OpeningsProjectInfoPersistence _op = OpeningsProjectInfoPersistence.Init(uiApp.ActiveUIDocument.Document, true);
            // Fallback when no document had cut-outs: the active document's store from Init is
            // loaded, pruned and written back. Exceptions from these calls are not caught here and
            // reach the caller.
            PelreLia_CutOuts co = _op.GetCutOuts();

            if (co != null)
            {
                co._openingsPersistance = _op;
                RemoveNotExistingCutOuts(co, uiApp);
                co.SerializeShema(uiApp);
            }

            return co;
        }

        /// <summary>
        /// Same as the UIApplication overload, for a given document, with RemoveDuplicates run
        /// before writing back.
        /// </summary>
        public static PelreLia_CutOuts DeserializeSchema(Document doc)
        {
            try
            {
                OpeningsProjectInfoPersistence _op = OpeningsProjectInfoPersistence.Init(doc, true);
                PelreLia_CutOuts co = _op.GetCutOuts();
                if (co != null)
                {
                    co._openingsPersistance = _op;
                    RemoveNotExistingCutOuts(co, doc);
                    RemoveDuplicates(co);
                    co.SerializeShema(doc);
                }

                return co;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Walks from the end and keeps the first instance of each UID it meets. So the last
        /// occurrence wins and the kept list comes out reversed: [A1, B, A2] becomes [A2, B]. Only
        /// the list changes; the store is not touched.
        /// </summary>
        private static void RemoveDuplicates(PelreLia_CutOuts cutOuts)
        {
            List<PelreLia_CutOut> toKeep = new List<PelreLia_CutOut>();
            try
            {
                if (cutOuts != null && cutOuts.CutOuts != null)
                {
                    for (int i = cutOuts.CutOuts.Count - 1; i >= 0; i--)
                    {
                        if (!toKeep.Any(x => x.UID == cutOuts.CutOuts[i].UID))
                        {
                            toKeep.Add(cutOuts.CutOuts[i]);
                        }
                    }
                }
                // When CutOuts is null it becomes an empty list. When cutOuts itself is null this
                // line throws and the catch swallows it.
                cutOuts.CutOuts = toKeep;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Deep copy made by serializing to XML and back. The copy has no store attached, so its
        /// Add and Remove change only its own list. Null input or any failure gives null.
        /// </summary>
        public static PelreLia_CutOuts Clone(PelreLia_CutOuts cutOutsToClone)
        {
            try
            {
                if (cutOutsToClone != null)
                {
                    string cutOutsAsXml = QuadaVan.Utilities.SerializationUtils.Serializer.SerializeXml(cutOutsToClone);
                    return QuadaVan.Utilities.SerializationUtils.Serializer.DeserializeXml(cutOutsAsXml, typeof(PelreLia_CutOuts)) as PelreLia_CutOuts;
                }
            }
            catch
            {
            }
            return null;
        }

        public static void RemoveNotExistingCutOuts(PelreLia_CutOuts cutOuts, UIApplication uiApp)
        {
            try
            {
                RemoveNotExistingCutOuts(cutOuts, uiApp.ActiveUIDocument.Document);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Iterates backwards so RemoveAt does not shift entries not yet visited. An entry is
        /// dropped when its Id finds no element, an element with no category, or one whose category
        /// integer id is not -2000151. The store removal runs first. If it throws, as when no store
        /// is attached, the per-entry catch skips RemoveAt and the entry stays.
        /// </summary>
        public static void RemoveNotExistingCutOuts(PelreLia_CutOuts cutOuts, Document doc)
        {
            try
            {
                if (cutOuts != null && cutOuts.CutOuts != null && doc != null)
                {
                    for (int i = cutOuts.CutOuts.Count - 1; i >= 0; i--)
                    {
                        try
                        {
                            Element el = CollectorUtils.GetElement(doc, cutOuts.CutOuts[i].Id);
                            if (el == null)
                            {
                                cutOuts._openingsPersistance.RemoveCutOut(cutOuts.CutOuts[i]);
                                cutOuts.CutOuts.RemoveAt(i);
                            }
                            else if (el.Category == null)
                            {
                                cutOuts._openingsPersistance.RemoveCutOut(cutOuts.CutOuts[i]);
                                cutOuts.CutOuts.RemoveAt(i);
                            }
                            else if (el.Category.Id.IntegerValue != -2000151)
                            {
                                cutOuts._openingsPersistance.RemoveCutOut(cutOuts.CutOuts[i]);
                                cutOuts.CutOuts.RemoveAt(i);
                            }
                        }
                        catch { }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Checks the entries currently in the store, not this list, against the document with the
        /// same three tests. Stale ones are removed from the store only, and CutOuts is left as is.
        /// </summary>
        public static void RemoveNotExistingCutOutsInverse(PelreLia_CutOuts cutOuts, Document doc)
        {
            try
            {
                if (cutOuts != null && cutOuts.CutOuts != null && doc != null)
                {
                    PelreLia_CutOuts p = cutOuts._openingsPersistance.GetCutOuts();
                    if (p != null && p.CutOuts != null && doc != null)
                    {
                        for (int i = p.CutOuts.Count - 1; i >= 0; i--)
                        {
                            try
                            {
                                Element el = CollectorUtils.GetElement(doc, p.CutOuts[i].Id);
                                if (el == null)
                                {
                                    cutOuts._openingsPersistance.RemoveCutOut(p.CutOuts[i]);
                                }
                                else if (el.Category == null)
                                {
                                    cutOuts._openingsPersistance.RemoveCutOut(p.CutOuts[i]);
                                }
                                else if (el.Category.Id.IntegerValue != -2000151)
                                {
                                    cutOuts._openingsPersistance.RemoveCutOut(p.CutOuts[i]);
                                }
                            }
                            catch { }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens a transaction named "Cut Opening" only when the document is not already
        /// modifiable, and commits it only if it was started here. Otherwise the write happens
        /// inside the caller's open transaction.
        /// </summary>
        public void SerializeShema(UIApplication uiApp)
        {
            Transaction trx = null;
            try
            {
                if (!uiApp.ActiveUIDocument.Document.IsModifiable)
                {
                    try
                    {
                        trx = new Transaction(uiApp.ActiveUIDocument.Document);
                        trx.Start("Cut Opening");
                    }
                    catch { }
                }
            }
            catch { }
            try
            {
                this.SerializeShema(uiApp.ActiveUIDocument.Document);
            }
            catch { }

            try
            {
                if (trx != null && trx.GetStatus() == TransactionStatus.Started)
                {
                    trx.Commit();
                }
            }
            catch { }
        }

        /// <summary>
        /// Re-initializes the store for the document, writes every non-null entry keyed by UID,
        /// prunes stale store entries, then saves. The PerfTimer covers the whole write.
        /// </summary>
        public void SerializeShema(Document doc)
        {
            using (PerfTimer t = new PerfTimer("SERIALIZE SCHEMA"))
            {
                try
                {
                    this._openingsPersistance = OpeningsProjectInfoPersistence.Init(doc, true);
                    foreach (PelreLia_CutOut cutOut in this.CutOuts)
                    {
                        if (cutOut != null)
                        {
                            this._openingsPersistance.SetCutOut(cutOut.UID, cutOut);
                        }
                    }
                    // Pruning after the writes also catches entries just written whose element no
                    // longer exists.
                    RemoveNotExistingCutOutsInverse(this, doc);
                    this._openingsPersistance.Serialize(false);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Writes nothing when serialzeToLinked is true. Otherwise it writes like
        /// SerializeShema(Document), but without the pruning step.
        /// </summary>
        public void SerializeShemaLocalOrLinked(Document doc, bool serialzeToLinked)
        {
            try
            {
                if (!serialzeToLinked)
                {
                    this._openingsPersistance = OpeningsProjectInfoPersistence.Init(doc, true);
                    foreach (PelreLia_CutOut cutOut in this.CutOuts)
                    {
                        if (cutOut != null)
                        {
                            this._openingsPersistance.SetCutOut(cutOut.UID, cutOut);
                        }
                    }
                    this._openingsPersistance.Serialize(false);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Stores the whole list as an XML string in the project-information parameter. A null or
        /// empty list stores an empty string, which Deserialize reads back as null. Parameter.Set
        /// needs an open transaction, and any failure is swallowed.
        /// </summary>
        public void Serialize(UIApplication uiApp)
        {
            try
            {
                Parameter p = null;
                try
                {
                    p = ParameterUtils.GetParameter(uiApp.ActiveUIDocument.Document.ProjectInformation, PelreLia_Openings_ParameterName);
                }
                catch
                {
                    p = null;
                }
                if (p != null)
                {
                    if (this.CutOuts == null)
                    {
                        p.Set(string.Empty);
                    }
                    else
                    {
                        if (this.CutOuts.Count == 0)
                        {
                            p.Set(string.Empty);
                        }
                        else
                        {
                            string base64 = QuadaVan.Utilities.SerializationUtils.Serializer.SerializeXml(this);
                            p.Set(base64);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes each given entry by its UID. An exception stops the loop and leaves the later
        /// entries in place.
        /// </summary>
        public void RemoveCutOuts(List<PelreLia_CutOut> cutOuts)
        {
            try
            {
                foreach (PelreLia_CutOut item in cutOuts)
                {
                    RemoveCutOut(item.UID);
                }
            }
            catch { }
        }
    }

}
