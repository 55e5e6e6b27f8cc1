namespace AMP.CDA
{
    /// <summary>
    /// The library of CDA definitions and stylesheets
    /// </summary>
    public class CdaLibrary
    {
    }
}
