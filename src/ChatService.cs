using System;
using System.Collections.Generic;
using Cirrious.CrossCore;
using SellaZo.Services;
using UnityEngine;

/// <summary>
/// The club chat: one channel per club, named by ClubChannelName. Connect reaches the game's
/// server (through ContestService.ServerPost); a sent text line is posted to it and, once the
/// server has taken it, comes back to the channel's subscriber as the echo.
/// </summary>
public static class ChatService
{
    /// <summary>Longest chat message the input accepts.</summary>
    public const int MSG_LIMIT = 100;

    private static readonly Dictionary<string, Action<ChatInfo>> _Channels = new Dictionary<string, Action<ChatInfo>>();

    public static bool IsConnected { get; private set; }

    /// <summary>Connection attempts made this session.</summary>
    public static int TriedConnect { get; private set; }

    /// <summary>Successful connections this session.</summary>
    public static int ConnectedCount { get; private set; }

    /// <summary>Connects to the chat server: IsConnected once it answers.</summary>
    public static void Connect()
    {
        TriedConnect++;
        ContestService.ServerPost("chat_history", new Dictionary<string, string> { { "club_id", string.Empty } }, answer =>
        {
            IsConnected = answer != null;
            if (IsConnected)
                ConnectedCount++;
        });
    }

    /// <summary>The channel of clubId, or of the player's own club when clubId is empty.</summary>
    public static string ClubChannelName(string clubId)
    {
        if (string.IsNullOrEmpty(clubId))
        {
            clubId = Mvx.Resolve<ClubService>().MyClubInfo.ClubId;
        }
        return "club_" + clubId;
    }

    public static bool IsSubscribed(string clubId)
    {
        return _Channels.ContainsKey(ClubChannelName(clubId));
    }

    public static void SubscribeChannel(string clubId, Action<ChatInfo> onMessage)
    {
        _Channels[ClubChannelName(clubId)] = onMessage;
    }

    public static void SubscribeClubChannel(Action<ChatInfo> onMessage)
    {
        SubscribeChannel(string.Empty, onMessage);
    }

    public static void UnSubscribeChannel(string clubId)
    {
        _Channels.Remove(ClubChannelName(clubId));
    }

    public static void UnSubscribeAllChannel()
    {
        _Channels.Clear();
    }

    public static ChatInfo SendMessage(UserProfile profile, string message)
    {
        ChatInfo info = CreateMessage(ChatType.TEXT_MESSAGE);
        info.UserId = profile.user_id;
        info.Name = Uri.EscapeDataString(profile.user_display_name);
        info.UserLevel = profile.user_level;
        info.Message = Uri.EscapeDataString(message);
        return Send(info);
    }

    public static ChatInfo SendShareOutFitMessage(string characterId, List<string> outfitList, string message, string faceAnimationId, string bodyAnimationId, int zoomLevel, string backgroundImage)
    {
        ChatInfo info = CreateMessage(ChatType.OUTFIT_MESSAGE);
        info.Message = Uri.EscapeDataString(message);
        info.CharacterId = characterId;
        info.OutfitList = outfitList;
        info.FaceAnimationId = faceAnimationId;
        info.BodyAnimationId = bodyAnimationId;
        info.ZoomLevel = zoomLevel;
        info.OutfitBackgroundImage = backgroundImage;
        return Send(info);
    }

    public static ChatInfo SendShareBoutiqueMessage(string groundPath, string wallPath, string scriptPath)
    {
        ChatInfo info = CreateMessage(ChatType.BOUTIQUE_MESSAGE);
        info.BoutiqueImage = groundPath;
        info.BoutiqueWallImage = wallPath;
        info.BoutiqueScript = scriptPath;
        return Send(info);
    }

    /// <summary>Sends LIKE_MESSAGE or UNLIKE_MESSAGE for info, after the caller has updated its LikeList.</summary>
    public static void SendLikeMessage(ChatInfo info)
    {
        ChatInfo like = CreateMessage(info.IsLiked ? ChatType.LIKE_MESSAGE : ChatType.UNLIKE_MESSAGE);
        like.MessageId = info.MessageId;
        like.LikeList = new List<string>(info.LikeList);
        Send(like);
    }

    public static void SendDeleteMessage(ChatInfo info)
    {
        ChatInfo delete = CreateMessage(ChatType.DELETE_MESSAGE);
        delete.MessageId = info.MessageId;
        Send(delete);
    }

    /// <summary>A new message from the player on their club's channel.</summary>
    private static ChatInfo CreateMessage(ChatType type)
    {
        UserProfile profile = DynamoDBService.MyUserProfile;
        return new ChatInfo
        {
            MessageType = type,
            MessageId = Guid.NewGuid().ToString("N"),
            ClubId = Mvx.Resolve<ClubService>().MyClubInfo.ClubId,
            Channel = ClubChannelName(string.Empty),
            UserId = profile.user_id,
            Name = Uri.EscapeDataString(profile.user_display_name),
            UserLevel = profile.user_level,
        };
    }

    private static ChatInfo Send(ChatInfo info)
    {
        if (!IsConnected || info.MessageType != ChatType.TEXT_MESSAGE)
        {
            Debug.Log("ChatService: " + info.MessageType + " " + info.MessageId + " not sent");
            return info;
        }
        ContestService.ServerPost("chat_send", new Dictionary<string, string> { { "user_id", info.UserId }, { "club_id", info.ClubId }, { "message", info.Message } }, answer =>
        {
            Action<ChatInfo> onMessage;
            if (answer != null && _Channels.TryGetValue(info.Channel, out onMessage))
                onMessage(info);
        });
        return info;
    }
}
