/*
 * Keeps background textures loaded only while their objects are active, and animates ZoomObject's
 * position and scale with DOTween for zoom and pan levels. Each frame, Update loads the VIP and
 * daily textures from Resources when their objects are active and unloads them when they are not.
 * It also sets canUnloadDressingRoomBg to true whenever the VIP, contest or daily background is
 * active. OnZoom and OnPan share one _sequence, and each stops the running tween before building a
 * new one. ResetScale stops the tween and snaps everything back to the position recorded in Awake.
 */
using UnityEngine;
using Cirrious.MvvmCross.Unity.Views;
using DG.Tweening;
using SellaZo;

[MvxUnityView("Views/WorldOverlay/DressupBgView")]
public class DressupBgView : BaseView<DressupViewModel>{

	public UIPanel Panel;
	public UITexture TextureContestBg; 
	public UITexture DressingRoomBg;
	public UITexture VipShopDressupBg;
	public UITexture DailyRoomBg;
	public UISprite WhiteBg;
	public static readonly string DailyRoomBgName = "dailyspecial_bg";
	public static readonly string VipShopDressupBgName = "VipShopDressingRoom";
	public bool canUnloadDressingRoomBg;
	public Transform ZoomObject;
	private Vector3 _startPosition;
	
	private Sequence _sequence;
	/// <summary>
	/// Used as the y target for zoom level 1, while _minPanY is the y target for pan level 2.
	/// </summary>
	private const float _maxPanY = -474; 
	private const float _minPanY = 390; 
	protected override void Awake ()
	{
		base.Awake();
		this.DelayBind(() => { });
		// ZoomObject must be assigned before Awake; OnZoom level 0 and ResetScale both return it
		// to this position.
		_startPosition = ZoomObject.transform.localPosition;
	}

	private void Update()
	{
		// add unload to prevent white feather and white texture
		if(VipShopDressupBg.gameObject.activeSelf)
		{
			// Loads only when nothing is assigned, so an active background is not reloaded every
			// frame.
			if(VipShopDressupBg.mainTexture == null)
				VipShopDressupBg.mainTexture = Resources.Load<Texture>(VipShopDressupBgName);

			canUnloadDressingRoomBg = true;
		}
		else
		{
			if(VipShopDressupBg.mainTexture != null)
			{
				// The texture is detached from the widget before UnloadAsset, so the widget no
				// longer refers to the released asset.
				Texture vipTexture = VipShopDressupBg.mainTexture;
				VipShopDressupBg.mainTexture = null;
				Resources.UnloadAsset(vipTexture);
			}
		}

		if(TextureContestBg.gameObject.activeSelf)
		{
			canUnloadDressingRoomBg = true;
		}

		if(DailyRoomBg.gameObject.activeSelf)
		{
			if(DailyRoomBg.mainTexture == null)
				DailyRoomBg.mainTexture = Resources.Load<Texture>(DailyRoomBgName);

			canUnloadDressingRoomBg = true;
		}
		else
		{
			if(DailyRoomBg.mainTexture != null)
			{
				Texture dailyTexture = DailyRoomBg.mainTexture;
				DailyRoomBg.mainTexture = null;
				Resources.UnloadAsset(dailyTexture);
			}
		}
	}

	protected override void Start ()
	{
	}
	
	public void OnZoom(int level, GameObject go = null, float duration = 0.5f){
		// Kill(true) completes the running tween, so newPos below starts from that tween's end
		// position.
		if(_sequence != null)
			_sequence.Kill (true);
		Vector3 newPos = ZoomObject.localPosition;
		Vector3 newScale = Vector3.one;
		
		// newPos starts from the current position, so levels 1 and 2 change only y. Any other
		// level keeps the position and tweens the scale back to one.
		switch(level){
		case 0:
			newPos = _startPosition;
			newScale = Vector3.one;
			break;
		case 1:
			newPos.y = _maxPanY;
			newScale = new Vector3 (2.2f,2.2f,2.2f);
			break;
		case 2:
			newPos.y = -1120;
			newScale = new Vector3 (4,4,4);
			break;
		default:
			break;
		}
		
		_sequence = DOTween.Sequence();
		
		// Both tweens are inserted at time 0, so the move and the scale run in parallel over
		// duration.
		_sequence.Insert( 0, DOTween.To(()=> ZoomObject.localPosition, x=> ZoomObject.localPosition = x , newPos, duration));
		_sequence.Insert( 0, DOTween.To(()=> ZoomObject.localScale, x=> ZoomObject.localScale = x , newScale, duration));
		_sequence.Play();
	}
	public void OnPan(int zoomLevel, int panLevel, GameObject go = null, float duration = 0.5f){
		
		// Panning applies only at zoom level 1; other levels return without touching the running
		// sequence.
		if(zoomLevel!= 1)
			return;
		if(_sequence != null)
			_sequence.Kill (true);
		Vector3 newPos = ZoomObject.localPosition;
		
		// Pan levels map y to -390, -40 and 390. An unknown panLevel re-tweens to the current
		// position.
		switch(panLevel){
		case 0:
			newPos.y = -390;
			break;
		case 1:
			newPos.y = -40;
			break;
		case 2:
			newPos.y = _minPanY;
			break;
		default:
			break;
		}
		
		_sequence = DOTween.Sequence();
		
		_sequence.Insert( 0, DOTween.To(()=> ZoomObject.localPosition, x=> ZoomObject.localPosition = x , newPos, duration));
		_sequence.Play();
	}
	
	public void ResetScale()
	{
		// Kill without completing stops the tween where it is, so the values set below are not
		// overwritten.
		if(_sequence != null)
			_sequence.Kill ();
		this.ZoomObject.transform.localScale = Vector3.one;
		this.DressingRoomBg.transform.localScale = Vector3.one;
		this.TextureContestBg.transform.localScale = Vector3.one;
		this.VipShopDressupBg.transform.localScale = Vector3.one;
		this.WhiteBg.transform.localScale = Vector3.one;
		ZoomObject.localPosition = _startPosition;
		DressingRoomBg.Update();
		TextureContestBg.Update();
		VipShopDressupBg.Update();
		WhiteBg.Update();
	}
}
