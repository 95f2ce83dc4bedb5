/*
 * Cheat buttons of a contest row; the value is the cheat index ContestViewModel's
 * CheatSelectedContestInResult handles (0 enter, 1 vote, 2 finish, 3 reset voting, 4 reset top ten).
 */
public enum ContestDebugActionType
{
    EnterCurrentContest,
    VoteAllContestCurrent,
    FinishCurrentContest,
    ResetVoting,
    ResetLastContesttop,
}
