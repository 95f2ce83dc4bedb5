/// <summary>
/// The status bar's club box: whether the player has a club, and the text shown when not (the
/// join intro or the "no longer in" notice).
/// </summary>
public class ClubContainer
{
    public bool HasClub;

    public string Text = string.Empty;
}
