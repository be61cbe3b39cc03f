namespace Dorvivio.ALMELIX.Repository
{
    using System;

    /// <summary>
    /// A repository object that knows its own id; ObjectRefClass takes the class from the name of
    /// the implementing type.
    /// </summary>
    public interface IObjectId
    {
        String Id { get; }
    }
}
