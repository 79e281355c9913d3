namespace QuadaVan.ElementExtentions.StorageClasses
{
    /// <summary>
    /// a string key and its value (XML-serialisable)
    /// </summary>
    public class KeyValue
    {
        public string Key { get; set; }

        public string Value { get; set; }

        public KeyValue()
        {
        }

        public KeyValue(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }
}
