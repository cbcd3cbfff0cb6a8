namespace iCareFone.Logic.MapLocate.Base
{
    /// <summary>
    /// Values of MapLocationInfo.Final: a final region has no children and ends the search.
    /// </summary>
    public enum MapLocationFinalType
    {
        False = 0,
        True = 1
    }
}
