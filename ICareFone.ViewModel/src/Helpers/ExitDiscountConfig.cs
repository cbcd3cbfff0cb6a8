namespace ICareFone.ViewModel.Helpers
{
    /// <summary>
    /// Ids of the exit-offer activity and of its three goods (ExitDiscountConfig.json beside the
    /// program); ExitDiscountHelper accepts the file only when all four are above 0.
    /// </summary>
    public class ExitDiscountConfig
    {
        public int ActivityId { get; set; }
        public int MonthGoodsId { get; set; }
        public int YearGoodsId { get; set; }
        public int LifetimeGoodsId { get; set; }
    }
}
