namespace QuadaVan.Common.Model
{
    /// <summary>
    /// Id and display name of a pick-list item.
    /// </summary>
    public class DisplayModel
    {
        public DisplayModel(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; set; }

        public string Name { get; set; }
    }
}
