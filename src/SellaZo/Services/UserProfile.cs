/*
 * The player's social profile as the game server keeps it (DynamoDBService.MyUserProfile). The
 * level is held as text, the way the server stores it.
 */
using System.Collections.Generic;

namespace SellaZo.Services
{
    public class UserProfile
    {
        /// <summary>"none" until the server has given the player an id.</summary>
        public string user_id = "none";

        public string user_level = "0";

        /// <summary>The outfit the profile shows, as asset names.</summary>
        public List<string> wearing_list = new List<string>();

        /// <summary>Animation assets of the profile's pose; "none" when not set.</summary>
        public string face_animation_asset_path = "none";
        public string body_animation_asset_path = "none";

        public string user_display_name = string.Empty;
        public string status_message = string.Empty;
        public string contact_info = string.Empty;

        /// <summary>How the server last saw the player (shown on other players' profiles).</summary>
        public string OnlineStatus = string.Empty;

        /// <summary>The player's club; "none" when in no club.</summary>
        public string club_id = "none";

        /// <summary>"Leader" for the club's leader, "member" for the others.</summary>
        public string club_position = "member";

        /// <summary>Clubs the player has asked to join; "none" entries stand for no club.</summary>
        public List<string> request_club_ids = new List<string>();

        public bool HasClub
        {
            get { return !string.IsNullOrEmpty(club_id) && club_id != "none"; }
        }

        public bool IsLeader
        {
            get { return club_position == "Leader"; }
        }
    }
}
