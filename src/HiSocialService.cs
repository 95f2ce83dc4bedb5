/// <summary>
/// The social back end's names for the player's club state, as ClubService.ClubStatus values.
/// </summary>
public class HiSocialService
{
    public static class MyClubStatus
    {
        public const ClubStatus HasClub = ClubStatus.HASCLUB;
    }
}
