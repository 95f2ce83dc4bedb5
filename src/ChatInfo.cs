using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One club chat message as it travels on a channel: who sent it (UserId, Name, UserLevel), where
/// (Channel, ClubId), what kind (MessageType) and its payload: text, a shared outfit (item ids,
/// pose, zoom, background) or a shared boutique snapshot. Texts are sent escaped;
/// UnescapeDataString gives the copy to display.
/// </summary>
public class ChatInfo
{
    /// <summary>Name and level of a sender whose profile is unknown; such a sender is not shown.</summary>
    public static readonly string DefalutName = "none";
    public static readonly string DefalutUserLevel = "0";

    public ChatType MessageType;

    public string MessageId = string.Empty;

    public string Channel = string.Empty;

    public string ClubId = string.Empty;

    public string UserId = string.Empty;

    public string Name = DefalutName;

    public string UserLevel = DefalutUserLevel;

    public string Message = string.Empty;

    /// <summary>True on an UPDATE_CLUB sent to a requester whose join request was turned down.</summary>
    public bool IsRejectJoinClub;

    /// <summary>User ids of the players who like this message.</summary>
    public List<string> LikeList = new List<string>();

    public string CharacterId = string.Empty;

    /// <summary>Item ids of a shared outfit, or a single image URL.</summary>
    public List<string> OutfitList = new List<string>();

    public string FaceAnimationId = string.Empty;

    public string BodyAnimationId = string.Empty;

    public int ZoomLevel;

    public string OutfitBackgroundImage = string.Empty;

    public string BoutiqueImage = string.Empty;

    /// <summary>Whether the player is in LikeList.</summary>
    public bool IsLiked
    {
        get { return LikeList.Contains(DynamoDBService.MyUserProfile.user_id); }
    }

    /// <summary>A copy whose name and text are unescaped for display.</summary>
    public ChatInfo UnescapeDataString()
    {
        ChatInfo info = (ChatInfo)MemberwiseClone();
        info.Name = Uri.UnescapeDataString(Name);
        info.Message = Uri.UnescapeDataString(Message);
        return info;
    }

    public void Print()
    {
        Debug.Log(string.Format("ChatInfo {0} id:{1} channel:{2} club:{3} user:{4} name:{5} level:{6} message:{7}",
            MessageType, MessageId, Channel, ClubId, UserId, Name, UserLevel, Message));
    }
}
