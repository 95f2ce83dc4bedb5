/// <summary>
/// Kinds of club chat messages (ChatInfo.MessageType). TEXT_MESSAGE is a plain line of chat.
/// </summary>
public enum ChatType
{
    TEXT_MESSAGE,
    OUTFIT_MESSAGE,
    BOUTIQUE_MESSAGE,
    LIKE_MESSAGE,
    UNLIKE_MESSAGE,
    DELETE_MESSAGE,
    JOIN_CLUB,
    LEAVE_CLUB,
    CHANGE_LEADER,
    UPDATE_CLUB,
}
