// Stand-in for VoxelBusters Native Plugins' NPBinding: the one place the game reaches game services, notifications and billing.
using VoxelBusters.NativePlugins;

public static class NPBinding
{
    public static GameServices GameServices { get; private set; }
    public static NotificationService NotificationService { get; private set; }
    public static Billing Billing { get; private set; }

    static NPBinding() { Reset(); }

    /// <summary>Fresh services (signed-in user, no notifications, unpaid billing); tests call it between cases.</summary>
    public static void Reset()
    {
        GameServices = new GameServices();
        NotificationService = new NotificationService();
        Billing = new Billing();
    }
}
