/*
 * Runs dress-up on the dialog camera with a full dialog character. The constructor hides the scene
 * characters, turns the dialog camera on and creates the character; OnClose removes the character
 * and turns the camera off. The zoom calls put the character at fixed face or full-view
 * transforms. PrepareSnapshot records the camera's mask, position and depth and the character's
 * transform before reframing them, and RestoreAfterSnapshot writes those records back, so the two
 * must be called as a pair in that order.
 */
using SellaZo.Services;
using SellaZo.Models.DB;
using UnityEngine;
using EvdaFen.IO;

public class DialogCameraImpl : DressupCameraImpl
{
    protected DialogCharacter _DialogCharacter;

    /// <summary>
    /// These hold the values saved by PrepareSnapshot. Until it runs they hold defaults, so a
    /// restore without a prior prepare sets the mask to 0 and zeroes the transforms.
    /// </summary>
    private int _oldMask;
    private Vector3 _oldCamPos;
    private float _oldCamDepth;
    private Vector3 _oldCharPos;
    private Vector3 _oldCharScale;
    private Quaternion _oldRotation;

    public DialogCameraImpl(int characterId)
    {
        GameController.Instance.CharacterService.HideCharacters();
        GameController.Instance.TurnOnDialogCamera();

        _DialogCharacter = GameController.Instance.CharacterService
            .CreateDialogCharacter(characterId, DialogCharacter.DialogPosition.Dressup);
    }

    public DialogCharacter GetDialogCharacter()
    {
        return _DialogCharacter;
    }

    public void TurnOnCamera()
    {
        // Just in case
        GameController.Instance.TurnOnDialogCamera();
    }

    public void TurnOffCamera()
    {
        GameController.Instance.TurnOffDialogCamera();
    }

    public void AvatarZoomToFace()
    {
        _DialogCharacter.CharacterComponent.transform.localPosition = new Vector3(-0.37F, -1.4F, 1.33F);
        _DialogCharacter.CharacterComponent.transform.localRotation = Quaternion.Euler(-5.9F, -10, 0);
    }

    /// <summary>
    /// Applies one fixed full-view transform rather than whatever the character had before zooming.
    /// </summary>
    public void AvatarResetZoom()
    {
        _DialogCharacter.CharacterComponent.transform.localPosition = new Vector3(-1, -0.94F, 3.3F);
        _DialogCharacter.CharacterComponent.transform.localRotation = Quaternion.Euler(0, -10, 0);
    }

    public void OnClose()
    {
        GameController.Instance.CharacterService.RemoveDialogCharacter(_DialogCharacter);
        TurnOffCamera();
    }

    public void PrepareSnapshot()
    {
        // Calling this twice without a restore replaces the saved values with the snapshot values.
        _oldMask = GameController.Instance.DialogCamera.cullingMask;
        _oldCamPos = GameController.Instance.DialogCamera.gameObject.transform.localPosition;
        _oldCamDepth = GameController.Instance.DialogCamera.depth;

        // Sets one bit per layer index so the camera draws only the Dialog and UI layers. Depth 3
        // decides the order in which this camera renders compared with other cameras.
        GameController.Instance.DialogCamera.cullingMask = ((1 << LayerMask.NameToLayer("Dialog")) | (1 << LayerMask.NameToLayer("UI")));
        GameController.Instance.DialogCamera.gameObject.transform.localPosition = new Vector3(0, 10.0F, -3.15F); // camera positon
        GameController.Instance.DialogCamera.depth = 3;

        _oldCharPos = _DialogCharacter.CharacterComponent.gameObject.transform.localPosition;
        _oldCharScale = _DialogCharacter.CharacterComponent.gameObject.transform.localScale;
        _oldRotation = _DialogCharacter.CharacterComponent.gameObject.transform.localRotation;

        _DialogCharacter.CharacterComponent.gameObject.transform.localPosition = new Vector3(0, -0.715F, 2.85F); // character position
        _DialogCharacter.CharacterComponent.gameObject.transform.localScale = new Vector3(0.9F, 0.9F, 1); // character scale
        _DialogCharacter.CharacterComponent.gameObject.transform.localRotation = Quaternion.identity; //rotation
    }

    public void RestoreAfterSnapshot()
    {
        _DialogCharacter.CharacterComponent.gameObject.transform.localPosition = _oldCharPos;
        _DialogCharacter.CharacterComponent.gameObject.transform.localScale = _oldCharScale;
        _DialogCharacter.CharacterComponent.gameObject.transform.localRotation = _oldRotation;

        GameController.Instance.DialogCamera.cullingMask = _oldMask;
        GameController.Instance.DialogCamera.gameObject.transform.localPosition = _oldCamPos;
        GameController.Instance.DialogCamera.depth = _oldCamDepth;
    }

    /// <summary>
    /// Like OthoCameraImpl, this uses the orthographic camera setup.
    /// </summary>
    public void SetupDressupCamera(Transform anchorUI = null)
    {
        GameController.Instance.OrthographicCameraSetup.SetupDressupCamera(anchorUI);
    }
}
