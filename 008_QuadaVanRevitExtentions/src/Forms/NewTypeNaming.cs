namespace QuadaVan.Revit.Extentions.Forms
{
    /// <summary>
    /// How new opening types are named: a name, a separator, then a running symbol.
    /// </summary>
    public class NewTypeNaming
    {
        public NewTypeNaming()
        {
        }

        public NewTypeNaming(string name, string separator)
        {
            Name = name;
            Separator = separator;
        }

        public string Name { get; set; }

        public string Separator { get; set; }
    }
}
