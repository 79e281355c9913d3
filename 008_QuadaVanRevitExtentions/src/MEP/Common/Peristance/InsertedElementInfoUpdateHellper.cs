using Autodesk.Revit.DB;
using QuadaVan.ElementUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using QuadaVan.Revit.Extentions.InsertElements.ByCategory.RulesConfiguration;

namespace QuadaVan.Revit.Extentions.MEP.Common.Peristance
{
    /// <summary>
    /// Structure class for hangers updating
    /// </summary>
    public class InsertedElementInfoUpdateHellper
    {
        /// <summary>
        /// Hangers groupped by host
        /// </summary>
        public List<InsertedElementInfoHostUpdateHellper> HostRules { get; set; }
        /// <summary>
        /// ctor
        /// </summary>
        public InsertedElementInfoUpdateHellper()
        {
            HostRules = new List<InsertedElementInfoHostUpdateHellper>();
        }

        /// <summary>
        /// add element to class
        /// </summary>
        /// <param name="hanger">element to add</param>
        /// <param name="ie">peristed info</param>
        public void Add(FamilyInstance hanger, InsertedElementInfo ie)
        {
            try
            {
                // Hangers without a host are skipped without notice.
                Element host = hanger.GetHost();
                if (host != null)
                {
                    InsertedElementInfoHostUpdateHellper updateInfo = FindOrCreateNew(host);
                    updateInfo.Add(hanger, ie);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// find or create new 
        /// </summary>
        /// <param name="host">host to find or create</param>
        /// <returns>rule-host element</returns>
        private InsertedElementInfoHostUpdateHellper FindOrCreateNew(Element host)
        {
            // Hosts are matched by UniqueId, so different Element objects for the same host fall
            // into one group.
            InsertedElementInfoHostUpdateHellper hRule = this.HostRules.Find(x => x.Host != null && x.Host.UniqueId == host.UniqueId);
            if (hRule == null)
            {
                hRule = new InsertedElementInfoHostUpdateHellper();
                hRule.Host = host;
                this.HostRules.Add(hRule);
            }
            return hRule;
        }

        /// <summary>
        /// update class
        /// </summary>
        /// <param name="doc">current document</param>
        public void Update(Document doc)
        {
            try
            {
                // Deletes the hangers of every rule group on every host. Nothing is reinserted
                // here.
                foreach (InsertedElementInfoHostUpdateHellper host in this.HostRules)
                {
                    foreach (InsertedElementInfoUpdateRuleHellper rule in host.UniqueRules)
                    {
                        rule.DeleteHangers(doc);
                    }
                }
                
            }
            catch
            { }
        }
    }

    /// <summary>
    /// Accepted by host hangers class
    /// </summary>
    public class InsertedElementInfoHostUpdateHellper
    {
        /// <summary>
        /// ctor
        /// </summary>
        public InsertedElementInfoHostUpdateHellper()
        {
            UniqueRules = new List<InsertedElementInfoUpdateRuleHellper>();
        }
        /// <summary>
        /// list of process element by rules
        /// </summary>
        public List<InsertedElementInfoUpdateRuleHellper> UniqueRules { get; set; }
        /// <summary>
        /// host
        /// </summary>
        public Element Host { get; set; }

        /// <summary>
        /// add element to class
        /// </summary>
        /// <param name="hanger">hanger element</param>
        /// <param name="ie">peristed data</param>
        internal void Add(FamilyInstance hanger, InsertedElementInfo ie)
        {
            try
            {
                var ruleHelper = FindOrCreateNew(ie);
                ruleHelper.Add(hanger, ie);
            }
            catch
            { }
        }

        /// <summary>
        /// find or create new element by rule
        /// </summary>
        /// <param name="ie">extension data</param>
        /// <returns>rule-by hanger element</returns>
        private InsertedElementInfoUpdateRuleHellper FindOrCreateNew(InsertedElementInfo ie)
        {
            // Groups are keyed by RuleInsatnceGUID. A new group holds "-1" until its first Add
            // copies the GUID in.
            InsertedElementInfoUpdateRuleHellper owner = this.UniqueRules.Find(x => x.RuleInstanceGUID == ie.RuleInsatnceGUID);
            if (owner == null)
            {
                owner = new InsertedElementInfoUpdateRuleHellper();
                this.UniqueRules.Add(owner);
            }
            return owner;
        }



    }

    /// <summary>
    /// Structure class system by rule
    /// </summary>
    public class InsertedElementInfoUpdateRuleHellper
    {
        /// <summary>
        /// ctor
        /// </summary>
        public InsertedElementInfoUpdateRuleHellper()
        {
            // Placeholder until the first Add. It also means an unfilled group cannot match a real
            // rule GUID.
            RuleInstanceGUID = "-1";
            Hangers = new List<HangerAndPersistance>();
        }
        /// <summary>
        /// rule unique identifier
        /// </summary>
        public String RuleInstanceGUID { get; set; }
        /// <summary>
        /// rule
        /// </summary>
        public RulesConfigurationItem Rule { get; set; }
        /// <summary>
        /// hanger info 
        /// </summary>
        public List<HangerAndPersistance> Hangers { get; set; }
        /// <summary>
        /// hanger family symbol
        /// </summary>
        public FamilySymbol HangerFramilySymbol { get; set; }

        /// <summary>
        /// add element and info
        /// </summary>
        /// <param name="hanger"></param>
        /// <param name="ie"></param>
        internal void Add(FamilyInstance hanger, InsertedElementInfo ie)
        {
            Hangers.Add(new HangerAndPersistance(hanger, ie));
            // Every Add overwrites GUID, symbol and rule, so the group carries the values of its
            // last added hanger. The GUID is the same for all hangers in a group by construction.
            this.RuleInstanceGUID = ie.RuleInsatnceGUID;
            this.HangerFramilySymbol = hanger.Symbol;
            this.Rule = ie.Rule;
        }

        /// <summary>
        /// delete hanger
        /// </summary>
        /// <param name="doc"></param>
        public void DeleteHangers(Document doc)
        {
            try
            {
                // All hangers of the group go to DeleteElements in one call.
                QuadaVan.ElementUtils.DocumentUtils.DeleteElements(this.Hangers.Select(x=> x.Hanger).ToList(), doc);
            }
            catch 
            { }
        }

        /// <summary>
        /// check if hanger is needed re-insert
        /// </summary>
        /// <param name="host"></param>
        /// <returns></returns>
        public Boolean IsReinsertNeeded(Element host)
        {
            Boolean shapeChanged = false;
            return this.IsReinsertNeeded(host,out shapeChanged);
        }
        public Boolean IsReinsertNeeded(Element host, out Boolean shapeChanged)
        {
            shapeChanged = false;
            try
            {
                // Only the first hanger's persisted info decides, since all share the group's rule
                // and host. First throws on an empty list, which is caught and gives false.
                var first = this.Hangers.First();
                if (first != null)
                {
                    InsertedElementInfo ie = first.ExtendedData;
                    if (ie != null)
                    {
                        return ie.IsReinsertNeeded(host, out shapeChanged);
                    }
                }
            }
            catch
            { }
            
            return false;
        }

    }


    /// <summary>
    /// Class that hold element and persisted data on it
    /// </summary>
    public class HangerAndPersistance
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="hanger"></param>
        /// <param name="extendedData"></param>
        public HangerAndPersistance(FamilyInstance hanger, InsertedElementInfo extendedData)
        {
            Hanger = hanger;
            ExtendedData = extendedData;
        }

        /// <summary>
        /// hanger 
        /// </summary>
        public FamilyInstance Hanger { get; set; }
        /// <summary>
        /// persisted info
        /// </summary>
        public InsertedElementInfo ExtendedData { get; set; }
    }
}
