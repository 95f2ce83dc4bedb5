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
    }
}
