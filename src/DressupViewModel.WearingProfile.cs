using System.Linq;
using SellaZo.Models.DB;
using SellaZo.Services;

/*
 * DressupViewModel's social member: after the player has dressed their own character, the
 * outfit and pose go to the player's social profile.
 */
public partial class DressupViewModel
{
    /// <summary>
    /// Copies what the player's character (character 1) wears into MyUserProfile: the worn item
    /// ids and the animation paths of the equipped expression and pose (ids 0 and the idle body
    /// when none is equipped, as a shared outfit does), then sends the profile.
    /// </summary>
    private void UpdateUserWearingProfile()
    {
        UserCharacter userCharacter = UserDataService.GetUserCharacterByCharacterId(1);
        Pose pose = UserDataService.GetUserCharacterEquippedPose(userCharacter);
        Expression expression = UserDataService.GetUserCharacterEquippedExpression(userCharacter);
        UserProfile profile = DynamoDBService.MyUserProfile;
        profile.wearing_list = UserDataService.GetUserCharacterWornItemList(userCharacter).Select(x => x.ItemId.ToString()).ToList();
        profile.face_animation_asset_path = AssetEfaService.GetAnimationPath(expression != null ? expression.FaceAnimationAssetId : 0);
        profile.body_animation_asset_path = AssetEfaService.GetAnimationPath(pose != null ? pose.BodyAnimationAssetId : DialogCharacter.IdleBodyAnimationAssetId);
        DynamoDBService.UpdateUserProfile();
    }
}
