using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore;
using SellaZo.Services;
using UnityEngine;

/// <summary>
/// The club chat: one channel per club, named by ClubChannelName. Connect reaches the game's
/// server (through ContestService.ServerPost) and takes the club's history from it (the club
/// service's History); a sent message of any type is posted to it and, once the server has taken
/// it, comes back to the channel's subscriber as the echo.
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
        ClubService clubService = Mvx.Resolve<ClubService>();
        ContestService.ServerPost("chat_history", new Dictionary<string, string> { { "club_id", clubService.MyClubInfo.ClubId } }, answer =>
        {
            IsConnected = answer != null;
            if (IsConnected)
            {
                ConnectedCount++;
                clubService.History = ((ArrayList)answer).Cast<Hashtable>().Select(ToChatInfo).ToList();
            }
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

    /// <summary>The line keeps the advice text and the uploaded picture; nothing shows the thumbnail.</summary>
    public static ChatInfo SendShareBoutiqueMessage(string message, string imagePath, string thumbPath)
    {
        ChatInfo info = CreateMessage(ChatType.BOUTIQUE_MESSAGE);
        info.Message = Uri.EscapeDataString(message);
        info.BoutiqueImage = imagePath;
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
        if (!IsConnected)
        {
            Debug.Log("ChatService: " + info.MessageType + " " + info.MessageId + " not sent");
            return info;
        }
        var fields = new Dictionary<string, string>
        {
            { "message_id", info.MessageId }, { "type", info.MessageType.ToString() }, { "user_id", info.UserId }, { "club_id", info.ClubId },
            { "level", info.UserLevel }, { "message", info.Message }, { "character_id", info.CharacterId }, { "outfit", string.Join(",", info.OutfitList) },
            { "face_animation", info.FaceAnimationId }, { "body_animation", info.BodyAnimationId }, { "zoom", info.ZoomLevel.ToString() },
            { "background", info.OutfitBackgroundImage }, { "boutique_image", info.BoutiqueImage }, { "likes", string.Join(",", info.LikeList) },
        };
        ContestService.ServerPost("chat_send", fields, answer =>
        {
            Action<ChatInfo> onMessage;
            if (answer != null && _Channels.TryGetValue(info.Channel, out onMessage))
                onMessage(info);
        });
        return info;
    }

    /// <summary>A message of the server's history, its name escaped as sent.</summary>
    private static ChatInfo ToChatInfo(Hashtable line)
    {
        Func<string, string> field = key => (string)line[key];
        Func<string, List<string>> list = key => field(key).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        return new ChatInfo
        {
            MessageType = (ChatType)Enum.Parse(typeof(ChatType), field("type")),
            MessageId = field("message_id"),
            ClubId = field("club_id"),
            Channel = ClubChannelName(field("club_id")),
            UserId = field("user_id"),
            Name = Uri.EscapeDataString(field("name")),
            UserLevel = field("level"),
            Message = field("message"),
            CharacterId = field("character_id"),
            OutfitList = list("outfit"),
            FaceAnimationId = field("face_animation"),
            BodyAnimationId = field("body_animation"),
            ZoomLevel = int.Parse(field("zoom")),
            OutfitBackgroundImage = field("background"),
            BoutiqueImage = field("boutique_image"),
            LikeList = list("likes"),
        };
    }
}
