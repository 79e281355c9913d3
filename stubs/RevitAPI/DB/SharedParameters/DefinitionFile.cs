// Stand-in for Autodesk.Revit.DB.DefinitionFile, DefinitionGroups, DefinitionGroup, Definitions and
// ExternalDefinitionCreationOptions (Revit cannot be had here): a shared-parameter file is a text file of tab-separated
// lines, a GROUP line (id, name) per group and a PARAM line (guid, name, data type, group id, visible) per parameter.
// The file is read when it is opened and written again each time a group or a parameter is created.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class DefinitionFile
    {
        internal DefinitionFile(string filename)
        {
            Filename = filename;
            Groups = new DefinitionGroups(this);
        }

        public string Filename { get; }

        public DefinitionGroups Groups { get; }

        internal static DefinitionFile Read(string filename)
        {
            var file = new DefinitionFile(filename);
            var groups = new Dictionary<string, DefinitionGroup>();
            foreach (var fields in File.ReadAllLines(filename).Select(l => l.Split('\t')))
            {
                if (fields[0] == "GROUP" && fields.Length >= 3)
                {
                    groups[fields[1]] = file.Groups.Add(fields[2]);
                }
                else if (fields[0] == "PARAM" && fields.Length >= 6 && groups.TryGetValue(fields[4], out var group))
                {
                    group.Definitions.Add(new ExternalDefinition(fields[2], new Guid(fields[1]))
                    {
                        ParameterType = (ParameterType)Enum.Parse(typeof(ParameterType), fields[3]),
                        Visible = fields[5] == "1",
                    });
                }
            }
            return file;
        }

        internal void Write()
        {
            // Revit's own shared-parameter files also carry a META version line and, in PARAM
            // lines, a DATACATEGORY column before GROUP plus DESCRIPTION and USERMODIFIABLE after
            // VISIBLE. This stub writes none of these, and it numbers groups by their position, so
            // group ids restart at 1 on every write.
            var lines = new List<string> { "# Shared parameters (Revit API stand-in)", "*GROUP\tID\tNAME" };
            var groups = Groups.ToList();
            lines.AddRange(groups.Select((g, i) => "GROUP\t" + (i + 1) + "\t" + g.Name));
            lines.Add("*PARAM\tGUID\tNAME\tDATATYPE\tGROUP\tVISIBLE");
            lines.AddRange(groups.SelectMany((g, i) => g.Definitions.OfType<ExternalDefinition>().Select(d =>
                "PARAM\t" + d.GUID + "\t" + d.Name + "\t" + d.ParameterType + "\t" + (i + 1) + "\t" + (d.Visible ? 1 : 0))));
            File.WriteAllLines(Filename, lines);
        }
    }

    public partial class DefinitionGroups : IEnumerable<DefinitionGroup>
    {
        private readonly DefinitionFile file;
        private readonly List<DefinitionGroup> groups = new List<DefinitionGroup>();

        internal DefinitionGroups(DefinitionFile file)
        {
            this.file = file;
        }

        public DefinitionGroup get_Item(string name) => groups.FirstOrDefault(g => g.Name == name);

        public DefinitionGroup Create(string name)
        {
            if (get_Item(name) != null)
            {
                throw new ArgumentException("The group " + name + " already exists.");
            }
            var group = Add(name);
            file.Write();
            return group;
        }

        internal DefinitionGroup Add(string name)
        {
            var group = new DefinitionGroup(file, name);
            groups.Add(group);
            return group;
        }

        public IEnumerator<DefinitionGroup> GetEnumerator() => groups.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class DefinitionGroup
    {
        internal DefinitionGroup(DefinitionFile file, string name)
        {
            Name = name;
            Definitions = new Definitions(file, this);
        }

        public string Name { get; }

        public Definitions Definitions { get; }
    }

    public partial class Definitions : IEnumerable<Definition>
    {
        private readonly DefinitionFile file;
        private readonly DefinitionGroup group;
        private readonly List<Definition> definitions = new List<Definition>();

        internal Definitions(DefinitionFile file, DefinitionGroup group)
        {
            this.file = file;
            this.group = group;
        }

        public Definition Create(ExternalDefinitionCreationOptions options)
        {
            if (string.IsNullOrWhiteSpace(options.Name) || file.Groups.SelectMany(g => g.Definitions).Any(d => d.Name == options.Name))
            {
                throw new ArgumentException("The name " + options.Name + " is empty or already in the file.");
            }
            // Revit's ExternalDefinitionCreationOptions can also carry a GUID and a description,
            // but this stub's options have neither, so each created definition gets a fresh random
            // GUID.
            var definition = Add(new ExternalDefinition(options.Name, Guid.NewGuid()) { ParameterType = options.Type, Visible = options.Visible });
            file.Write();
            return definition;
        }

        internal ExternalDefinition Add(ExternalDefinition definition)
        {
            definition.OwnerGroup = group;
            definitions.Add(definition);
            return definition;
        }

        public IEnumerator<Definition> GetEnumerator() => definitions.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class ExternalDefinitionCreationOptions
    {
        public ExternalDefinitionCreationOptions(string name, ParameterType type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; set; }

        public ParameterType Type { get; set; }

        public bool Visible { get; set; } = true;
    }
}
