namespace ElsaNor.ViewParameters
{
    /// <summary>
    /// Marks the page parameters a deep link can carry to the page it opens.
    /// </summary>
    public interface IPageParams
    {
    }
}
