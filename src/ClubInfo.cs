/// <summary>
/// A fashion club as the social server describes it. CancelJoinClub marks a club whose join
/// request the player has cancelled (ClubService.CanRequestJoinClub clears it after the wait).
/// </summary>
public class ClubInfo
{
    public string ClubId = string.Empty;

    public string ClubDisplayName = string.Empty;

    public string ClubDescription = string.Empty;

    public bool CancelJoinClub;
}
