/*
 * Drives the orthographic camera that renders the dressed-up character, switching its viewport
 * rect, depth, position and orthographic size between dialog, share-outfit, dress-up and snapshot
 * layouts. SetupDressupSnapshotCamera saves the culling mask, depth and character x into private
 * fields that RevertDressupSnapshotCamera restores, so the two must be called as a pair, in that
 * order. Snapshots are rendered off-screen twice, once on black and once on white, and returned
 * through callbacks. SetZoom and SetPan tween a child of CharacterRoot with DOTween and share one
 * sequence, so starting either one finishes the other's running tween first.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class OrthographicCameraSetup : MonoBehaviour {

    public Camera Camera;
    public Transform CharacterRoot;
	/// <summary>
	/// Uniform character scale applied while the snapshot camera is set up.
	/// </summary>
	public const float ContestCameraScale = 1.03f;
	public const float DressupCameraScale = 1f;
	private int _oldMask;
	private Vector3 _oldCamPos;
	private float _oldCamDepth = 0;
	private Vector3 _oldCharPos;
	private Vector3 _oldCharScale;
	private Quaternion _oldRotation;
	/// <summary>
	/// Holds CharacterRoot's local x, not a height, saved by the snapshot setup; zero means there
	/// is nothing to restore.
	/// </summary>
	private float _CacheCharacterHeight;
    public void Start()
    {
    }	

    public void ChangeToDialogMode()
    {
        Camera.transform.localPosition = new Vector3(0.58f, 0.42f, 0);
        Camera.orthographicSize = 0.65f;
        Camera.rect = new Rect(0f, 0f, 1, 1);
        // Depth 4 draws this camera after lower-depth cameras, above the depth-2 dress-up layout.
        Camera.depth = 4f;
    }

    public void ChangeToShareOutfitMode()
    {
        // The rect is centred horizontally, since 0.325 + 0.35/2 = 0.5, and covers 9% to 99% of
        // the screen height.
        Camera.rect = new Rect(0.325f, 0.09f, 0.35f, 0.9f);
        Camera.depth = 4f;
    }

	public void ResetCameraSettings()
	{
		Camera.depth = 2f;
        // The viewport stops at 90% of the screen height, so this camera leaves the top tenth of
        // the screen uncovered.
        Camera.rect = new Rect(0, 0, 1, 0.9f);
        Camera.orthographicSize = 1f;
		Camera.transform.localPosition = Vector3.zero;
		CharacterRoot.transform.localScale =  new Vector3(0.95f, 0.95f, 0.95f);
	}

	public void AvatarZoomToFace(bool isHeel)
	{
		// Goes through the camera registered on GameController rather than this component's field;
		// isHeel puts the camera 0.05 higher.
		GameController.Instance.OrthographicCameraSetup.Camera.orthographicSize = 0.25f;
		if (isHeel)
		{
			GameController.Instance.OrthographicCameraSetup.Camera.transform.localPosition = new Vector3(0.27f, 0.75f, 0);
		}
		else
		{
			GameController.Instance.OrthographicCameraSetup.Camera.transform.localPosition = new Vector3(0.27f, 0.7f, 0);
		}
	}
	public void AvatarResetZoom()
	{
		GameController.Instance.OrthographicCameraSetup.Camera.orthographicSize = 1.0f;
		// SetupDressupCamera then resets character scale, rect, depth and the camera x for the
		// current aspect ratio.
		SetupDressupCamera();
	}

    public void SetupDressupCamera(Transform anchorUI = null)
    {
		CharacterRoot.transform.localScale =  new Vector3(1f, 1f, 1f);
        Camera.rect = new Rect(0, 0, 1, 1);

        // Camera y is always 0 in the aspect branches below.
        float tabOffset = 0f;

        Camera.depth = 2f;
        // With an anchor, the character is moved to line up horizontally with that UI element and
        // the camera position is left alone; without one, camera x is chosen from the main
        // camera's aspect ratio.
        if (anchorUI != null)
        {
            Camera cameraForOrthoCamera = NGUITools.FindCameraForLayer(CharacterRoot.gameObject.layer);
            Camera cameraForUI = NGUITools.FindCameraForLayer(anchorUI.gameObject.layer);

            if (cameraForOrthoCamera != null && cameraForUI != null)
            {
                Vector3 relativeAnchorPosition = anchorUI.position;

                // Maps the anchor from UI world space to viewport coordinates, then out through
                // the camera that draws the character's layer, then into the local space of
                // CharacterRoot's parent; only x is applied, so height and depth are kept.
                relativeAnchorPosition = cameraForUI.WorldToViewportPoint(relativeAnchorPosition);
                relativeAnchorPosition = cameraForOrthoCamera.ViewportToWorldPoint(relativeAnchorPosition);

                Transform charParent = CharacterRoot.parent;
                if (charParent != null)
                {
                    relativeAnchorPosition = charParent.InverseTransformPoint(relativeAnchorPosition);
                }

                CharacterRoot.localPosition = new Vector3(relativeAnchorPosition.x, CharacterRoot.localPosition.y, CharacterRoot.localPosition.z);
            }
            
        }
        else if (Camera.main.aspect > (1.49f) && Camera.main.aspect < (1.51f))
            Camera.transform.localPosition = new Vector3(0.90f, tabOffset, 0);
        else if (Camera.main.aspect > (1.77f) && Camera.main.aspect < (1.78f))
            Camera.transform.localPosition = new Vector3(0.90f, tabOffset, 0);
        else if (Camera.main.aspect > (1.30f) && Camera.main.aspect < (1.34f))
            Camera.transform.localPosition = new Vector3(0.90f, tabOffset, 0);
        else if (Camera.main.aspect > (1.58f) && Camera.main.aspect < (1.61f))
            Camera.transform.localPosition = new Vector3(0.95f, tabOffset, 0);
        else
            Camera.transform.localPosition = new Vector3(1.06f, tabOffset, 0);
    }

	public void SetupDressupSnapshotCamera()
	{
		// Mask and depth are saved from the camera registered on GameController, and
		// RevertDressupSnapshotCamera restores them the same way.
		_oldMask = GameController.Instance.OrthographicCameraSetup.Camera.cullingMask;
		_oldCamDepth = GameController.Instance.OrthographicCameraSetup.Camera.depth;
		CharacterRoot.transform.localScale =  new Vector3(ContestCameraScale, ContestCameraScale, ContestCameraScale);
		_CacheCharacterHeight = CharacterRoot.localPosition.x;
		// Centres the character horizontally for the shot; the previous x is kept for the revert.
		CharacterRoot.localPosition = new Vector3(0, CharacterRoot.localPosition.y, CharacterRoot.localPosition.z);
		// Only the Dialog and UI layers are drawn during the snapshot.
		Camera.cullingMask = 1 << LayerMask.NameToLayer("Dialog") | 1 << LayerMask.NameToLayer("UI");
		Camera.depth = 3f;
		Camera.transform.localPosition = Vector3.zero;
		Camera.rect = new Rect(0, 0, 1.0f, 1.0f);
	}

	public void RevertDressupSnapshotCamera()
	{
		GameController.Instance.OrthographicCameraSetup.Camera.cullingMask = _oldMask;
		GameController.Instance.OrthographicCameraSetup.Camera.depth = _oldCamDepth;
        // The rect and scale are set to fixed values, not restored from saved ones.
        Camera.rect = new Rect(0, 0, 1, 0.9f);
		CharacterRoot.transform.localScale =  new Vector3(1f, 1f, 1f);
		// A saved x of zero counts as nothing saved, so such a character stays at x 0
		// after the revert.
		if (_CacheCharacterHeight != 0)
		{
			CharacterRoot.localPosition = new Vector3(_CacheCharacterHeight, CharacterRoot.localPosition.y, CharacterRoot.localPosition.z);
			_CacheCharacterHeight = 0;
		}
	}

	public void TakeSnapShotWith2Textures(int width, int height, Action<Texture2D, Texture2D> onCaptured = null, Action onCaptureFailed = null)
	{
		// Runs the capture as a coroutine on this component, so the GameObject must be active.
		StartCoroutine(TakeSnapShotWithTextures(width, height, onCaptured, onCaptureFailed));
	}


	public IEnumerator TakeSnapShotWithTextures(int width, int height, Action<Texture2D, Texture2D> onCaptured = null, Action onCaptureFailed = null)
	{
		// Two end-of-frame waits start the capture at least one full frame after the call.
		yield return new WaitForEndOfFrame();

		yield return new WaitForEndOfFrame();
		
		try
		{
			//Store old clear flags, and set it to color only rendering
			CameraClearFlags oldClearFlags = Camera.clearFlags;
			Camera.clearFlags = CameraClearFlags.SolidColor;
			try
			{
                
				// Temporary ARGB32 target with a 24-bit depth buffer, given back with
				// ReleaseTemporary once both images are read.
				RenderTexture rt = RenderTexture.GetTemporary(width, height, 24, RenderTextureFormat.ARGB32);
				if (rt != null)
				{

					//Setup the camera to render onto a texture
					RenderTexture tempRT = Camera.targetTexture;
					Camera.targetTexture = rt;
					Camera.targetTexture.antiAliasing = 8;
					RenderTexture oldRT = RenderTexture.active;
					// ReadPixels copies from RenderTexture.active, so the target must be made
					// active before reading.
					RenderTexture.active = Camera.targetTexture;

					//Render the texture with pure black background
					Camera.backgroundColor = Color.black;
					Camera.Render();

					//Copy the texture to a Texture2D object
					Texture2D t1 = null;
					t1 = new Texture2D(width, height, TextureFormat.ARGB32, false);
					t1.ReadPixels(new Rect(0, 0, t1.width, t1.height), 0, 0);
					t1.Apply();
					Texture2D result1 = t1;

					//Render the texture with pure white background
					Camera.backgroundColor = Color.white;
					Camera.Render();

					//Copy the texture to a Texture2D object
					Texture2D t2 = null;
					t2 = new Texture2D(width, height, TextureFormat.ARGB32, false);
					t2.ReadPixels(new Rect(0, 0, t2.width, t2.height), 0, 0);
					t2.Apply();
					Texture2D result2 = t2;

					
					//Restore the camera to its original state
					Camera.targetTexture = tempRT;
					RenderTexture.ReleaseTemporary(rt);
					RenderTexture.active = oldRT;
					Camera.clearFlags = oldClearFlags;

					//Call the success callback
					if (onCaptured != null)
					{
						// The white-background image is passed first and the black-background one
						// second.
						onCaptured(result2, result1);
					}




				}
			}
			catch (Exception e)
			{
				// Both catch blocks log and report failure in the same way; the inner one covers
				// the render-texture work, the outer one the clear-flag change.
				Debug.LogError("Capture error:" + e.Message);
				if ( onCaptureFailed != null)
				{
					onCaptureFailed();
				}
			}
		}
		catch (Exception e)
		{
			Debug.LogError("Capture error:" + e.Message);
			if ( onCaptureFailed != null) 
			{
				onCaptureFailed();
			}
		}
	}

    protected DG.Tweening.Sequence _sequence;
	/// <summary>
	/// Lowest y the body reaches; zoom level 1 and pan level 0 both move it here.
	/// </summary>
	private const float _maxPanY = -2.15f;
	private Transform _body;

	/// <summary>
	/// index 0 zooms the first child of CharacterRoot, and any other value the last child. Level 0
	/// returns to the origin at scale 1, level 1 goes to y -2.15 at scale 2.2, level 2 to y -5.3 at
	/// scale 4; an unknown level uses the level-0 values.
	/// </summary>
	public void SetZoom(int zoomLevel, Action cb, int index = 0)
	{
		if(index == 0)
		{
			_body = CharacterRoot.GetChild(index);
		}
		else
		{
			_body = CharacterRoot.GetChild(CharacterRoot.childCount-1);
		}

		if(_body == null)
		{
			return;
		}

		if(_sequence != null)
		{
			// Kill(true) completes the running sequence before killing it, so the body snaps to
			// the old target and the new tween starts from there.
			_sequence.Kill(true);
		}

		Vector3 endPos = Vector3.zero;
		Vector3 endScale = Vector3.one;
		switch(zoomLevel)
		{

		case 0:
			endPos = Vector3.zero;
			endScale = Vector3.one;
			break;
		case 1:
			endPos = new Vector3(0,_maxPanY,0);
			endScale = new Vector3(2.2f,2.2f,2.2f);
			break;	
		case 2:
			endPos = new Vector3(0,-5.3f,0);
			endScale = new Vector3(4,4,4);
			break;	
		}
		_sequence = DOTween.Sequence();
		
		// Position and scale tweens are both inserted at time 0, so they run together for 0.5 s;
		// the appended callback fires after both finish.
		Transform body = _body;
		_sequence.Insert(0, DOTween.To( ()=>{ return body.transform.localPosition;}, (Vector3 x)=>{body.transform.localPosition = x;}, endPos, 0.5f ));
		_sequence.Insert(0, DOTween.To( ()=>{ return body.transform.localScale;}, (Vector3 x)=>{body.transform.localScale = x;}, endScale, 0.5f ));
		_sequence.AppendCallback(()=>{if (cb != null){cb();}});
		_sequence.Play();
	}

	public void SetPan(int zoomLevel, int panLevel, Action cb)
	{
		// Panning applies only at zoom level 1 and always to the first child. Pan 2 moves to y 0,
		// pan 1 to -1.075 (half of -2.15), pan 0 to -2.15; other values go to y 0, and scale is
		// untouched.
		if(zoomLevel != 1)
		{
			return;
		}

		_body = CharacterRoot.GetChild(0);

		if(_body == null)
		{
			return;
		}

		if(_sequence != null)
		{
			_sequence.Kill(true);
		}
		
		Vector3 endPos = Vector3.zero;
		switch(panLevel)
		{
		case 2:
			endPos = new Vector3(0, 0, 0);
			break;	
		case 1:
			endPos = new Vector3(0, -1.075f, 0);
			break;	
		case 0:
			endPos = new Vector3(0,_maxPanY,0);
			break;
		}
		_sequence = DOTween.Sequence();

		Transform body = _body;
		_sequence.Insert(0, DOTween.To( ()=>{ return body.transform.localPosition;}, (Vector3 x)=>{body.transform.localPosition = x;}, endPos, 0.5f ));
		_sequence.AppendCallback(()=>{if (cb != null){cb();}});
		_sequence.Play();
	}

	public void KillAnimations()
	{
		if(_sequence != null)
		{
			// Kill(false) stops the sequence where it is, leaving the body mid-tween without
			// running the appended callback.
			_sequence.Kill(false);
		}
	}

	[ContextMenu ("Test Snapshpot")]
	public void DoSnapshot()
	{
		// No callbacks are passed, so the captured textures are not handed on anywhere.
		TakeSnapShotWith2Textures(256, 256);
	}
}
