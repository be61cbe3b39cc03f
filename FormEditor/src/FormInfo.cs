namespace FormEditor
{
    /// <summary>
    /// The form the page edits, as the host page hands it over.
    /// </summary>
    public class FormInfo
    {
        public FormInfo(uint id, byte[] xml, string name, string revision)
        {
            Id = id;
            Xml = xml;
            Name = name;
            Revision = revision;
        }

        public uint Id { get; private set; }
        public byte[] Xml { get; private set; }
        public string Name { get; private set; }
        public string Revision { get; private set; }
    }

    /// <summary>
    /// A field set of the repository (AvailableFieldset).
    /// </summary>
    public class FieldSet
    {
        public uint Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Project { get; set; }
        public Field[] Fields { get; set; }
    }

    public class Field
    {
        public uint Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// A view with its text blocks (ViewWithTextblocks).
    /// </summary>
    public class View
    {
        public uint Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Project { get; set; }
        public string Path { get; set; }
        public TextBlock[] TextBlocks { get; set; }
    }

    public class TextBlock
    {
        public uint Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Project { get; set; }
    }
}
