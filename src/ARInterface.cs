/// <summary>
/// Augmented-reality screen; startLocation records where AR was entered from.
/// </summary>
public class ARInterface : GenericInterfaceController
{
    public static StartLocation startLocation;
}
