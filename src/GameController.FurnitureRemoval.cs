/*
 * GameController's setting whether removing a piece of furniture that still holds stock asks
 * first (the settings' RemoveFurnitureWithStock toggle), kept in the user config.
 */
public partial class GameController
{
    public bool RemoveFurnitureWithStock
    {
        get { return UserConfigService.Instance.GetBool(UserConfigKey.RemoveFurnitureWithStock); }
        set { UserConfigService.Instance.SetBool(UserConfigKey.RemoveFurnitureWithStock, value); }
    }
}
