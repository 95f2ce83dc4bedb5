/*
 * Runs dress-up on the orthographic camera. The constructor sets the camera up with no UI anchor,
 * hides the scene characters, turns the camera on and creates an orthographic character for the
 * given id. OnClose removes that character, then stops the camera animations and turns the camera
 * off. Snapshots switch to the snapshot camera setup and then revert it.
 */
using SellaZo.Services;
using UnityEngine;

public class OthoCameraImpl : DressupCameraImpl
{
    protected DialogCharacter _DialogCharacter;

    public OthoCameraImpl(int characterId)
    {
        GameController.Instance.OrthographicCameraSetup.SetupDressupCamera(null);

        GameController.Instance.CharacterService.HideCharacters();
        TurnOnCamera();

        _DialogCharacter = GameController.Instance.CharacterService
            .CreateOthographicCharacter(characterId, DialogCharacter.DialogPosition.Dressup);
    }

    public void SetupDressupCamera(Transform anchorUI)
    {
        GameController.Instance.OrthographicCameraSetup.SetupDressupCamera(anchorUI);
    }

    public DialogCharacter GetDialogCharacter()
    {
        return _DialogCharacter;
    }

    public void TurnOnCamera()
    {
        GameController.Instance.TurnOnOrthographicCamera();
    }

    public void TurnOffCamera()
    {
        GameController.Instance.OrthographicCameraSetup.KillAnimations();
        GameController.Instance.TurnOffOrthographicCamera();
    }

    /// <summary>
    /// Zoom calls have no effect on this camera.
    /// </summary>
    public void AvatarZoomToFace()
    {
        return;
    }

    public void AvatarResetZoom()
    {
        return;
    }

    public void OnClose()
    {
        GameController.Instance.CharacterService.RemoveDialogCharacter(_DialogCharacter);
        TurnOffCamera();
    }

    public void PrepareSnapshot()
    {
        GameController.Instance.OrthographicCameraSetup.SetupDressupSnapshotCamera();
    }

    /// <summary>
    /// A fresh setup with a null anchor follows the revert, so an anchor passed earlier to
    /// SetupDressupCamera is not reapplied.
    /// </summary>
    public void RestoreAfterSnapshot()
    {
        GameController.Instance.OrthographicCameraSetup.RevertDressupSnapshotCamera();
        GameController.Instance.OrthographicCameraSetup.SetupDressupCamera(null);
    }
}
