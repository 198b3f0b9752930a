namespace ElsaNor
{
    /// <summary>
    /// Unit of the distances MapHelper computes.
    /// </summary>
    public enum MapHelperUnit
    {
        Kilometers,
        Miles
    }
}
