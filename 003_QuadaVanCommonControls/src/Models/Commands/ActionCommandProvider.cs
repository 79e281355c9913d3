/*
 * Keeps an ordered list of menu command entries. Each entry pairs a name, caption, tooltip and
 * optional icon with a callback that takes a Revit UIDocument. Separators and the
 * isolate-frame-host entry are plain items with a marker Name, empty texts and a null callback.
 */
using System;
using System.Collections.Generic;
using System.Security.RightsManagement;
using Autodesk.Revit.UI;
using System.Windows.Controls;

namespace QuadaVan.CommonControls.Models.Commands
{
    public class ActionCommandProvider
    {
        public bool ShowOtherMenus = true;  // по умолчанию отображаются остальные менюшки
        
        public List<ActionCommandItem> Commands
        {
            get { return _commands; }
            // The setter replaces the whole list; if it is set to null, later AddCommand calls
            // throw NullReferenceException.
            set { _commands = value; }

        }

        public void AddCommand(string name, string displayName, string tooltip, Action<UIDocument> callback)
        {
            // Passes a null icon to the five-argument overload.
            AddCommand(name, displayName, tooltip, null, callback);
        }

        public void AddCommand(string name, string displayName, string tooltip, Image icon, Action<UIDocument> callback)
        {
            _commands.Add(new ActionCommandItem
            {
                Name = name,
                DisplayName = displayName,
                CommandActionCallback = callback,
                Tooltip = tooltip,
                Icon = icon
            });
        }
        public void AddSeparator()
        {
            AddCommand("--Separator--", "", "", null);
        }

        public void AddIsolateFrameHostCommands()
        {
            AddCommand("--IsolateFrameHost--", "", "", null);
        }

        private List<ActionCommandItem> _commands = new List<ActionCommandItem>();

    }
}
