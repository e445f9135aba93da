/*
 * Holds every plane's shop figures in one static list and sums their prices. Other code finds an
 * entry with First by planeName, so each name needs exactly one entry. The list is public and not
 * readonly, so any code can change it at run time.
 */
using System.Collections.Generic;

/// <summary>
/// Shop data of every plane, one entry per PlaneName in its order.
/// </summary>
public static class PlanesCharacteristics
{
    /// <summary>
    /// Arguments run price, top speed, range, weight and seats. For example, the Fokker costs
    /// 50,000, flies at 520 km/h and has a range of 2,000,000 m. Only the B2Bomber passes
    /// forSubscription as true.
    /// </summary>
    public static List<PlaneCharacteristic> planesCharacteristics = new List<PlaneCharacteristic>
    {
        new PlaneCharacteristic(PlaneName.Fokker, 50000, 520, 2000000, 29, 50),
        new PlaneCharacteristic(PlaneName.Bombardier, 100000, 860, 3000000, 37, 90),
        new PlaneCharacteristic(PlaneName.Embraer195, 150000, 870, 4000000, 52, 120),
        new PlaneCharacteristic(PlaneName.SupermarineSpitfire, 200000, 600, 1100000, 3, 1),
        new PlaneCharacteristic(PlaneName.AirbusA350, 250000, 945, 15000000, 280, 350),
        new PlaneCharacteristic(PlaneName.Boeing777, 300000, 950, 14000000, 300, 400),
        new PlaneCharacteristic(PlaneName.Antonov, 350000, 850, 15000000, 285, 6),
        new PlaneCharacteristic(PlaneName.Boeing747, 400000, 988, 13000000, 290, 450),
        new PlaneCharacteristic(PlaneName.AirbusA380, 450000, 1020, 15000000, 300, 600),
        new PlaneCharacteristic(PlaneName.Concorde, 500000, 2180, 7200000, 185, 120),
        new PlaneCharacteristic(PlaneName.MIG29, 550000, 2400, 1400000, 18, 1),
        new PlaneCharacteristic(PlaneName.EurofighterTyphoon, 600000, 2495, 2900000, 23, 1),
        new PlaneCharacteristic(PlaneName.F22Raptor, 650000, 2410, 3000000, 38, 1),
        new PlaneCharacteristic(PlaneName.BlackBird, 700000, 2500, 5400000, 78, 2),
        new PlaneCharacteristic(PlaneName.B2Bomber, 750000, 1010, 11000000, 170, 2, true),
        new PlaneCharacteristic(PlaneName.BoeingB52Stratofortress, 800000, 1000, 14000000, 220, 5)
    };

    /// <summary>
    /// The sum of all plane prices.
    /// </summary>
    public static int GetAllPlanesValue()
    {
        // For the sixteen entries, 50,000 + 100,000 + … + 800,000 = 6,800,000, which fits in an
        // int. Purchaser uses this total as the value of the buy-all-planes product.
        int total = 0;
        foreach (PlaneCharacteristic plane in planesCharacteristics)
        {
            total += plane.price;
        }
        return total;
    }
}
