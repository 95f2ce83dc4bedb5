/// <summary>
/// Where the player stands with the fashion clubs: in a club, in none, or unknown because the
/// social service is not connected.
/// </summary>
public enum ClubStatus
{
    HASCLUB,
    NOCLUB,
    DISCONNECTED,
}
