/*
 * Plain data holder for a command: its name, display text, tooltip, WPF image icon, and a callback
 * that is given a Revit UIDocument.
 */
using Autodesk.Revit.UI;
using System;
using System.Windows.Controls;

namespace QuadaVan.CommonControls.Models.Commands
{
    public class ActionCommandItem
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string Tooltip { get; set;}

        public Image Icon{ get; set; }

        public Action<UIDocument> CommandActionCallback { get; set; }
    }
}
