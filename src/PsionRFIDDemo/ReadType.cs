namespace PsionRFIDDemo
{
    /// <summary>
    /// Which read an action makes: the tag's ID, or its custom data.
    /// </summary>
    public enum ReadType
    {
        ID,
        CUSTOM
    }
}
