using System;
using System.Collections.Generic;

using QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.Config;

namespace QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.ElementData
{
    /// <summary>
    /// Mark template: its parts are joined in order.
    /// </summary>
    [Serializable]
    public class SMMark : List<SMMarkPart>
    {
    }

    /// <summary>
    /// One part of a mark: the value of a parameter between a prefix and a suffix. Numbers can be written as
    /// letters (1 = A), padded with zeros to Spaces digits, and counted from StartNr.
    /// </summary>
    [Serializable]
    public class SMMarkPart
    {
        public SMParameter Parameter { get; set; }

        public string Prefix { get; set; } = "";

        public string Suffix { get; set; } = "";

        public bool Letters { get; set; }

        public int Spaces { get; set; }

        public int StartNr { get; set; } = 1;
    }
}
