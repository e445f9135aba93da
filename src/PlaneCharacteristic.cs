/// <summary>
/// A plane's shop data: price in dollars, top speed in km/h, range in metres, weight in tonnes.
/// </summary>
public class PlaneCharacteristic
{
    public PlaneName planeName;
    public int price;
    public float topSpeed;
    public float range;
    public float weight;
    public int seats;
    public bool forSubscription;

    public PlaneCharacteristic(PlaneName planeName, int price, float topSpeed, float range, float weight, int seats, bool forSubscription = false)
    {
        this.planeName = planeName;
        this.price = price;
        this.topSpeed = topSpeed;
        this.range = range;
        this.weight = weight;
        this.seats = seats;
        this.forSubscription = forSubscription;
    }
}
