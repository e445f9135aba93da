using System.Linq;

/// <summary>
/// Pay for a job: dollars per unit of distance, more for a dearer plane.
/// </summary>
public static class PrizeManager
{
    private const float BasePerDistance = 10f;
    private const float PlanePriceStep = 20000f;

    /// <summary>
    /// For example 1,000 with a 100,000 plane: 1,000 * (10 + 5) = 15,000.
    /// </summary>
    public static int GetPrize(float distance, PlaneName plane)
    {
        int price = PlanesCharacteristics.planesCharacteristics.First(p => p.planeName == plane).price;
        return (int)(distance * (BasePerDistance + price / PlanePriceStep));
    }
}
