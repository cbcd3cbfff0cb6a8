namespace iCareFone.Logic.MapLocate.Base
{
    /// <summary>
    /// Values of MapLocationInfo.PlaceType for the place tree. PlaceType holds the depth of a place in
    /// its chain (1 country, 2 region, 3 place, 4 locality, as in MapCachePlaceType), so an
    /// administrative area is depth 2, a city depth 3, a sub-locality depth 4, and anything deeper
    /// belongs to the cluster of its parent.
    /// </summary>
    public enum MapLocationPlaceType
    {
        AdminArea = 2,
        City = 3,
        SubLocality = 4,
        OtherWithinCluster = 5
    }
}
