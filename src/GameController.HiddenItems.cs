/*
 * Decides which unlock route applies to a locked pose, expression, furniture, wallpaper or floor
 * tile, and shows the matching alert; it also loads shop scene prefabs from asset bundles. Each
 * ShowPopupWhen…IsHidden method checks the routes in a fixed order: reward deal set (poses and
 * expressions only), mystery set, special deal bundle, then VIP. It returns true as soon as one
 * alert is shown and false when no route applies. Alert callbacks and 0.5 second Delay calls hold
 * back panel navigation until the alert is dismissed or the state change has been made. The shop
 * loaders block on their load enumerators, keep the PrefabLoader and instances in GameController
 * fields, and fall back from a level-specific shop prefab to the base one.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Cirrious.CrossCore;
using EvdaFen.Diagnostics;
using EvdaFen.IO;
using EvdaFen.Loader;
using EvdaFen.Simulation;
using SellaZo.Models.DB;
using SellaZo.Services;
using AssetBundleLoadingController = EvdaFen.Loader.AssetBundleLoadingController;
using LoadingInstance = EvdaFen.Loader.LoadingInstance;

public partial class GameController : MonoBehaviour {

	#region Check IsHide and ShowCommingSoon

	/// <summary>
	/// Shows the popup when pose is hidden.
	/// </summary>
	/// <returns><c>true</c>, if popup when pose is hidden was shown, <c>false</c> otherwise.</returns>
	/// <param name="pose">Pose.</param>
	/// <param name="showSpecialDeal">Show special deal while user item is locked.</param>
	public bool ShowPopupWhenPoseIsHidden(Pose pose, bool showSpecialDeal = true) {
		// The reward deal set route is tried first. When the pose belongs to one, the normal state
		// is restored and the alert's callback opens the deal collector panel half a second after
		// dismissal. Unlike the furniture, wallpaper and floor tile variants, there is no null or
		// already-unlocked check here, so pose must not be null.
		RewardDealSet pRewardDealSet =  MainMenuViewModel.UserDataService.GetRewardDealSet(UnlockTypeEnum.Pose, pose.PoseId);
        if (pRewardDealSet != null)
        {
            StateService.Instance.GoToNormalState();
            var pAction = new Action(() =>
            {
                Delay(0.5f, () => MainMenuViewModel.ShowDealCollectorPanelCommand.Execute());
            });
            MainMenuViewModel.ShowAlert(AlertFactory.CreateRewardDealItemLockedAlert(pose.Name, pRewardDealSet.DisplayName), pAction);
            return true;
        }

        MysterySet pMysterySet =  MysteryService.GetMysterySet(UnlockTypeEnum.Pose, pose.PoseId);
        if (pMysterySet != null) {

            StateService.Instance.GoToNormalState();

            // The action runs only when the alert callback fires, so the unlocked lookup reflects
            // UnlockedMysterySet at that moment, not at this call. The panel gets the set id when
            // the set is among the unlocked keys and 0 otherwise. For example, unlocked set 7
            // opens ShowMysteryPanel(7), and a still-locked set opens ShowMysteryPanel(0).
            var pAction = new System.Action(delegate() {
                MysterySet unlockedSetInBox = this.MysteryService.UnlockedMysterySet.Where(x => x.Key.MysterySetId == pMysterySet.MysterySetId).Select(x => x.Key).FirstOrDefault();
                Delay(0.5f, () => {
                    // Normal state is entered again after the delay, on top of the reset before
                    // the alert. The furniture, wallpaper and floor tile paths skip this second
                    // reset.
                    StateService.Instance.GoToNormalState();
                    MainMenuViewModel.ShowMysteryPanel((unlockedSetInBox != null) ? pMysterySet.MysterySetId : 0);
                });
            });

			// Only reward items of the set get pAction as their callback. Other items get a popup
			// with no callback, so no mystery panel opens for them.
			if (MysteryService.IsRewardItem(UnlockTypeEnum.Pose, pose.PoseId)) {
				MainMenuViewModel.ShowAlert(AlertFactory.CreateCollectionRewardLockedAlert(pose.Name, pMysterySet.DisplayName), pAction);
            } else {
				MainMenuViewModel.ShowAlert(AlertFactory.CreateCollectionItemLockedPopup(pose.Name, pMysterySet.DisplayName));
            }
            return true;
        }

        // Special deal content is either a bundle or a VIP tier, and this one lookup result drives
        // both of the next two checks.
        SpecialDealContent specialDealContent =  UserDataService.GetSpecialDealContent(UnlockTypeEnum.Pose, pose.PoseId);
        if (specialDealContent != null && specialDealContent.DealContentType == SpecialDealContent.ContentType.SpecialDealBundle) {
            SpecialDeal specialDeal =  UserDataService.GetSpecialDeal(specialDealContent.ContentDealId);
            // A bundle whose deal cannot be found ends the search with false, and the VIP route is
            // not tried. That route could not match a bundle type anyway.
            if (specialDeal == null)
                return false;
			// Unlike the other routes, no state change happens before this alert; everything runs
			// in the dismissal callback. When showSpecialDeal is false, dismissing does nothing.
			// Otherwise moveActiveDealToTop's result decides whether the special deal popup is
			// queued and the popup state entered, and normal state is restored either way.
			MainMenuViewModel.ShowAlert(AlertFactory.CreateBundleItemLockedAlert(pose.Name, specialDeal.DealName), () => {
				if (showSpecialDeal) {
					bool shouldGotoPopup = Instance.SpecialDealService.moveActiveDealToTop(specialDeal);
					StateService.Instance.GoToNormalState();
					if(shouldGotoPopup) {
						QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.SpecialDeal);
						StateService.Instance.GoToPopupState();
					}
				}
			}, null);
            return true;
        }
        
        if (specialDealContent != null && specialDealContent.DealContentType == SpecialDealContent.ContentType.VIP) {
            // Normal state is entered at once. After 0.5 seconds the VIP panel opens for the tier
            // named by ContentDealId, and then the locked alert is shown over it, in that order.
            StateService.Instance.GoToNormalState();
            VIPLevelConfig vip =  UserDataService.GetVIPLevelConfig(specialDealContent.ContentDealId);
			Delay(0.5f, () => {
                StatusBarViewModel.ShowVIPPanel(vip);
				MainMenuViewModel.ShowAlert(AlertFactory.CreateVIPItemLockedAlert(pose.Name, vip.BundleName, vip.VipLevel));
			});
            return true;
        }
        
        // No route matched, so the caller gets false and no alert was shown.
        return false;
    }

    /// <summary>
    /// Shows the popup when expression is hidden.
    /// </summary>
    /// <returns><c>true</c>, if popup when expression is hidden was shown, <c>false</c> otherwise.</returns>
    /// <param name="expression">Expression.</param>
    /// <param name="showSpecialDeal">Show special deal while user item is locked.</param>
    public bool ShowPopupWhenExpressionIsHidden(Expression expression, bool showSpecialDeal = true) {
        // Follows the same route order and callbacks as the pose method, keyed by ExpressionId
        // under UnlockTypeEnum.Expression. No null check comes first, so expression must not be
        // null.
        RewardDealSet pRewardDealSet =  MainMenuViewModel.UserDataService.GetRewardDealSet(UnlockTypeEnum.Expression, expression.ExpressionId);
        if (pRewardDealSet != null) {
            StateService.Instance.GoToNormalState();
            Action pAction = () => Delay(0.5f, () => MainMenuViewModel.ShowDealCollectorPanelCommand.Execute());
            MainMenuViewModel.ShowAlert(AlertFactory.CreateRewardDealItemLockedAlert(expression.Name, pRewardDealSet.DisplayName), pAction);
            return true;
        }

		MysterySet pMysterySet =  MysteryService.GetMysterySet(UnlockTypeEnum.Expression, expression.ExpressionId);
        if (pMysterySet != null) {

            StateService.Instance.GoToNormalState();

            var pAction = new System.Action(delegate() {
                MysterySet unlockedSetInBox = this.MysteryService.UnlockedMysterySet.Where(x => x.Key.MysterySetId == pMysterySet.MysterySetId).Select(x => x.Key).FirstOrDefault();
                Delay(0.5f, () => {
                    StateService.Instance.GoToNormalState();
                    MainMenuViewModel.ShowMysteryPanel((unlockedSetInBox != null) ? pMysterySet.MysterySetId : 0);
                });
            });

			if (MysteryService.IsRewardItem(UnlockTypeEnum.Expression, expression.ExpressionId)) {
				MainMenuViewModel.ShowAlert(AlertFactory.CreateCollectionRewardLockedAlert(expression.Name, pMysterySet.DisplayName), pAction);
            } else {
				// As on the pose path, non-reward collection items get no callback.
				MainMenuViewModel.ShowAlert(AlertFactory.CreateCollectionItemLockedPopup(expression.Name, pMysterySet.DisplayName));
            }
            return true;
        }

		SpecialDealContent pSpecialDealContent =  UserDataService.GetSpecialDealContent(UnlockTypeEnum.Expression, expression.ExpressionId);
        if (pSpecialDealContent != null && pSpecialDealContent.DealContentType == SpecialDealContent.ContentType.SpecialDealBundle) {
            var pSpecialDeal =  UserDataService.GetSpecialDeal(pSpecialDealContent.ContentDealId);
            if (pSpecialDeal == null)
                return false;
            MainMenuViewModel.ShowAlert(AlertFactory.CreateBundleItemLockedAlert(expression.Name, pSpecialDeal.DealName), () => {

				if (showSpecialDeal) {
					bool shouldGotoPopup = Instance.SpecialDealService.moveActiveDealToTop(pSpecialDeal);
					StateService.Instance.GoToNormalState();
					if(shouldGotoPopup) {
						QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.SpecialDeal);
						StateService.Instance.GoToPopupState();
					}
				}
			}, null);		
				
            return true;
        }
        
        if (pSpecialDealContent != null && pSpecialDealContent.DealContentType == SpecialDealContent.ContentType.VIP) {
            StateService.Instance.GoToNormalState();
            VIPLevelConfig vip =  UserDataService.GetVIPLevelConfig(pSpecialDealContent.ContentDealId);
            Delay(0.5f, () => {
                StatusBarViewModel.ShowVIPPanel(vip);
                MainMenuViewModel.ShowAlert(AlertFactory.CreateVIPItemLockedAlert(expression.Name, vip.BundleName, vip.VipLevel));
            });
            return true;
        }
        
        return false;
    }

		/// <summary>
		/// Shows the popup when furniture is hidden.
		/// </summary>
		/// <returns><c>true</c>, if popup when furniture is hidden was shown, <c>false</c> otherwise.</returns>
		/// <param name="p">Furniture.</param>
		/// <param name="showSpecialDeal">Show special deal while user item is locked.</param>
		public bool ShowPopupWhenFurnitureIsHidden(Furniture p, bool showSpecialDeal = true) {
			// Null input and items the user has already unlocked return false before any lookup,
			// so nothing is shown for them. This family has no reward deal set route, so the
			// mystery set is checked first.
			if (p == null)
				return false;
			if (UserDataService.HasUserUnlockItem(p))
				return false;

			MysterySet pMysterySet =  MysteryService.GetMysterySet(UnlockTypeEnum.Furniture, p.FurnitureId);
				
			if (pMysterySet != null) {

				StateService.Instance.GoToNormalState();

				// Uses the same deferred lookup as the pose path, passing the set id or 0. It does
				// not call GoToNormalState a second time after the delay.
				var pAction = new System.Action(delegate() {
					MysterySet unlockedSetInBox = this.MysteryService.UnlockedMysterySet.Where(x => x.Key.MysterySetId == pMysterySet.MysterySetId).Select(x => x.Key).FirstOrDefault();

					Delay(0.5f, () => {
						MainMenuViewModel.ShowMysteryPanel((unlockedSetInBox != null) ? pMysterySet.MysterySetId : 0);
					});
				});
				
				if (MysteryService.IsRewardItem(UnlockTypeEnum.Furniture, p.FurnitureId)) {
					MainMenuViewModel.ShowAlert(AlertFactory.CreateCollectionRewardLockedAlert(p.DisplayName, pMysterySet.DisplayName), pAction);
				} else {
					// Here non-reward collection items also get pAction, so both branches can open
					// the mystery panel; only the alert text differs.
					MainMenuViewModel.ShowAlert(AlertFactory.CreateCollectionItemLockedAlert(p.DisplayName, pMysterySet.DisplayName), pAction);
				}
				return true;
			}

			//判斷是不是Vip
			SpecialDealContent dContent =  UserDataService.GetSpecialDealContent(UnlockTypeEnum.Furniture, p.FurnitureId);
			// The deal is fetched whenever content exists, whatever its type, but only the bundle
			// check uses it.
			SpecialDeal special = null;
			if (dContent != null) {
				special =  UserDataService.GetSpecialDeal(dContent.ContentDealId);
			}
			
			// A bundle whose deal is missing falls through to the VIP check, which fails on type.
			// The result is false, the same as in the pose method.
			if (dContent != null && special != null && dContent.DealContentType == SpecialDealContent.ContentType.SpecialDealBundle) {
				MainMenuViewModel.ShowAlert(AlertFactory.CreateBundleItemLockedAlert(p.DisplayName, special.DealName), () => {
					if (showSpecialDeal) {
						bool shouldGotoPopup = Instance.SpecialDealService.moveActiveDealToTop(special);
						StateService.Instance.GoToNormalState();
						if(shouldGotoPopup) {
							QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.SpecialDeal);
							StateService.Instance.GoToPopupState();
						}
                    }
                }, null);
                return true;
            }
            
            // Follows the same immediate state reset, then the delayed VIP panel and alert, as the
            // pose route.
            if (dContent != null && dContent.DealContentType == SpecialDealContent.ContentType.VIP) {
				StateService.Instance.GoToNormalState();
				VIPLevelConfig vip =  UserDataService.GetVIPLevelConfig(dContent.ContentDealId);
				Delay(0.5f, () => {
					StatusBarViewModel.ShowVIPPanel(vip);
					MainMenuViewModel.ShowAlert(AlertFactory.CreateVIPItemLockedAlert(p.DisplayName, vip.BundleName, vip.VipLevel));
                });
				return true;
			}
        
		return false;
    }
	
	/// <summary>
	/// Runs the same guards and routes as the furniture method, using WallpaperId under
	/// UnlockTypeEnum.Wallpaper.
	/// </summary>
	public bool ShowPopupWhenWallpaperIsHidden(Wallpaper w, bool showSpecialDeal = true) {
		if (w == null)
			return false;
		
		if (UserDataService.HasUserUnlockItem(w))
			return false;		

		MysterySet pMysterySet =  MysteryService.GetMysterySet(UnlockTypeEnum.Wallpaper, w.WallpaperId);
		if (pMysterySet != null) {
			StateService.Instance.GoToNormalState();

			var pAction = new System.Action(delegate() {
				MysterySet unlockedSetInBox = this.MysteryService.UnlockedMysterySet.Where(x => x.Key.MysterySetId == pMysterySet.MysterySetId).Select(x => x.Key).FirstOrDefault();

				Delay(0.5f, () => {
					MainMenuViewModel.ShowMysteryPanel((unlockedSetInBox != null) ? pMysterySet.MysterySetId : 0);
				});
			});
			
			if (MysteryService.IsRewardItem(UnlockTypeEnum.Wallpaper, w.WallpaperId)) {
				MainMenuViewModel.ShowAlert(AlertFactory.CreateCollectionRewardLockedAlert(w.DisplayName, pMysterySet.DisplayName), pAction);
			} else {
				MainMenuViewModel.ShowAlert(AlertFactory.CreateCollectionItemLockedAlert(w.DisplayName, pMysterySet.DisplayName), pAction);
			}
			return true;
		}
		
		//判斷是不是Vip
		SpecialDealContent dContent =  UserDataService.GetSpecialDealContent(UnlockTypeEnum.Wallpaper, w.WallpaperId);
        SpecialDeal special = null;
        if (dContent != null) {
            special =  UserDataService.GetSpecialDeal(dContent.ContentDealId);
        }
        
        if (dContent != null && special != null && dContent.DealContentType == SpecialDealContent.ContentType.SpecialDealBundle) {
            MainMenuViewModel.ShowAlert(AlertFactory.CreateBundleItemLockedAlert(w.DisplayName, special.DealName), () => {

				if (showSpecialDeal) {
					bool shouldGotoPopup = Instance.SpecialDealService.moveActiveDealToTop(special);
					StateService.Instance.GoToNormalState();
					if(shouldGotoPopup) {
						QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.SpecialDeal);
						StateService.Instance.GoToPopupState();
					}
                }
            }, null);
            return true;
        }
        
        if (dContent != null && dContent.DealContentType == SpecialDealContent.ContentType.VIP) {
			StateService.Instance.GoToNormalState();
			VIPLevelConfig vip =  UserDataService.GetVIPLevelConfig(dContent.ContentDealId);
            Delay(0.5f, () => {
                StatusBarViewModel.ShowVIPPanel(vip);
				MainMenuViewModel.ShowAlert(AlertFactory.CreateVIPItemLockedAlert(w.DisplayName, vip.BundleName, vip.VipLevel));
            });
		
			return true;
		}
        
		return false;
    }

		/// <summary>
		/// Shows the popup when floor tile is hidden.
		/// </summary>
		/// <returns><c>true</c>, if popup when floor tile is hidden was shown, <c>false</c> otherwise.</returns>
		/// <param name="ft">Ft.</param>
		/// <param name="showSpecialDeal">Show special deal while user item is locked.</param>
		public bool ShowPopupWhenFloorTileIsHidden(FloorTile ft, bool showSpecialDeal = true) {
			// Mirrors the furniture and wallpaper methods for floor tiles, keyed by FloorTileId
			// under UnlockTypeEnum.FloorTile.
			if (ft == null)
				return false;
			if (UserDataService.HasUserUnlockItem(ft))
				return false;
			
			//mysteryset
			MysterySet pMysterySet =  MysteryService.GetMysterySet(UnlockTypeEnum.FloorTile, ft.FloorTileId);
			if (pMysterySet != null) {
				StateService.Instance.GoToNormalState();
				
				var pAction = new System.Action(delegate() {
					MysterySet unlockedSetInBox = this.MysteryService.UnlockedMysterySet.Where(x => x.Key.MysterySetId == pMysterySet.MysterySetId).Select(x => x.Key).FirstOrDefault();

					Delay(0.5f, () => {
						MainMenuViewModel.ShowMysteryPanel((unlockedSetInBox != null) ? pMysterySet.MysterySetId : 0);
					});
				});		

				if (MysteryService.IsRewardItem(UnlockTypeEnum.FloorTile, ft.FloorTileId)) {
					MainMenuViewModel.ShowAlert(AlertFactory.CreateCollectionRewardLockedAlert(ft.DisplayName, pMysterySet.DisplayName), pAction);
				} else {
					MainMenuViewModel.ShowAlert(AlertFactory.CreateCollectionItemLockedAlert(ft.DisplayName, pMysterySet.DisplayName), pAction);
				}
				return true;
			}
			
			//判斷是不是Vip
			SpecialDealContent dContent =  UserDataService.GetSpecialDealContent(UnlockTypeEnum.FloorTile, ft.FloorTileId);
            SpecialDeal special = null;
            if (dContent != null) {
                special =  UserDataService.GetSpecialDeal(dContent.ContentDealId);
            }

            if (dContent != null && special != null && dContent.DealContentType == SpecialDealContent.ContentType.SpecialDealBundle) {
                MainMenuViewModel.ShowAlert(AlertFactory.CreateBundleItemLockedAlert(ft.DisplayName, special.DealName), () => {

					if (showSpecialDeal) {
						bool shouldGotoPopup = Instance.SpecialDealService.moveActiveDealToTop(special);
						StateService.Instance.GoToNormalState();
						if(shouldGotoPopup) {
							QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.SpecialDeal);
							StateService.Instance.GoToPopupState();
						}
                    }
                }, null);
                return true;
            }

            if (dContent != null && dContent.DealContentType == SpecialDealContent.ContentType.VIP) {
				StateService.Instance.GoToNormalState();
				VIPLevelConfig vip =  UserDataService.GetVIPLevelConfig(dContent.ContentDealId);
                Delay(0.5f, () => {
                    StatusBarViewModel.ShowVIPPanel(vip);
					MainMenuViewModel.ShowAlert(AlertFactory.CreateVIPItemLockedAlert(ft.DisplayName, vip.BundleName, vip.VipLevel));
                });
				return true;
            }

			return false;
		}
	#endregion

	/// <summary>
	/// Enters normal state, opens the VIP panel with a null tier, and shows the VIP0 alert right
	/// away. It skips the 0.5 second delay that the VIP routes above use.
	/// </summary>
	public void ShowPopupWhenNoItemInVIP() {
		StateService.Instance.GoToNormalState();
		StatusBarViewModel.ShowVIPPanel(null);
		MainMenuViewModel.ShowAlert(AlertFactory.CreateVIP0Alert());
	}
	/// <summary>
	/// Loads the shop environment.
	/// </summary>
	/// <param name="boutiqueId">Boutique identifier.</param>
	public void LoadShopEnvironment(int boutiqueId) {
		// Without ExpandBoutiqueFeature nothing is loaded, and neither the environment fields nor
		// the snow effect are touched.
		if (!ExpandBoutiqueFeature) {
			return; //它是被包括在shop裡
		}
		// {0:00} pads the id to at least two digits. Boutique 5 gives identifier Shop05 and asset
		// Project/AssetBundles/Shop05/Shop05_Environment, while 123 stays Shop123. The identifier
		// string is the same one LoadShop builds for its loader.
		string identifier = string.Format("Shop{0:00}", boutiqueId);
		string gglAssetName = string.Format("Project/AssetBundles/Shop{0:00}/Shop{0:00}_Environment", boutiqueId);
		this.ShopEnvironmentLoader = PrefabLoader.GetOrCreate(identifier, gglAssetName);
		IEnumerator it = this.ShopEnvironmentLoader.Load(true);
		// The load enumerator is drained on the calling thread, so this call blocks until loading
		// ends and Prefab can be read right after. Yielded values are ignored.
		while (it.MoveNext()) {
			// Waiting loading
		}
		// Unity's object-to-bool conversion makes this false for a missing or destroyed prefab.
		// EventEnvironment is looked up by name in the scene only after the instance is created.
		if (this.ShopEnvironmentLoader.Prefab) {
			this.ShopEnvironmentInstance = Instantiate(this.ShopEnvironmentLoader.Prefab);
			EventEnvironment = GameObject.Find ("EventEnvironment");
		}
		
		// The check reads the field, so the error is logged only when ShopEnvironmentInstance
		// holds no live object.
		if (!this.ShopEnvironmentInstance) {
			Debug.LogError("Cannot load " + this.ShopEnvironmentLoader.Identifier);
		}

		// This is set on every call with the feature on, so loading any other boutique turns off a
		// snow effect that was enabled before.
		bool bEnableSnowEffect = (boutiqueId == Boutique2018XmasId);
		if (SnowEffect != null)
			SnowEffect.gameObject.SetActive (bEnableSnowEffect);
	}

	/// <summary>
	/// Sets the child found at seasonalEnvironment under root to match EnableOlympic. A null root
	/// or a missing child leaves everything unchanged. Transform.Find also accepts a
	/// slash-separated path.
	/// </summary>
	void EnableSeasonalEnvironment(GameObject root, string seasonalEnvironment){
		if (root == null)
			return;

		var Xmas_Environment  = root.transform.Find (seasonalEnvironment);
		if (Xmas_Environment != null) {
			Xmas_Environment.gameObject.SetActive (EnableOlympic);
		}
	}

	public GameObject LoadShop(int boutiqueId, int boutiqueLevel, bool preview=false) {
		GameObject shopPrefabInstance = null;
		
		// The breadcrumb is written before any loading, so a crash trace records which id and
		// level were requested.
		EvdaFenCrashReporter.StaticLogBreadCrumbs(string.Format("boutique id:{0},boutique level:{1}", boutiqueId, boutiqueLevel));

		string identifier = string.Format("Shop{0:00}", boutiqueId);
		// With the feature on, the level-specific prefab is tried first; for example, id 5 at
		// level 2 loads Project/AssetBundles/Shop05/Shop05_L02. If that yields no prefab, the
		// loader is unloaded and cleared so the base prefab below is used instead.
		if(this.ExpandBoutiqueFeature) {
			string gglAssetName = string.Format("Project/AssetBundles/Shop{0:00}/Shop{0:00}_L{1:00}", boutiqueId, boutiqueLevel);
			this.ShopLoader = PrefabLoader.GetOrCreate(identifier, gglAssetName);
			IEnumerator it = this.ShopLoader.Load(false);
			while (it.MoveNext()) {
				// Waiting loading
			}
			if (!this.ShopLoader.Prefab) {
				this.ShopLoader.Unload();
				this.ShopLoader = null;
				EvdaFenCrashReporter.StaticLogBreadCrumbs("ExpandBoutiqueFeature::ShopLoader = null");
			}
		}
		// The base prefab is loaded only when ShopLoader is null. With the feature off, this
		// depends on the field's value from earlier calls: a non-null loader is reused as is.
		if (this.ShopLoader == null) {
			string gglAssetName = string.Format("Project/AssetBundles/Shop{0:00}/Shop{0:00}", boutiqueId);
			Debug.LogFormat("<color=yellow>Loading {0}</color>", gglAssetName);
			this.ShopLoader = PrefabLoader.GetOrCreate(identifier, gglAssetName);
			EvdaFenCrashReporter.StaticLogBreadCrumbs("ShopLoader = null and load shop again");
			IEnumerator it = this.ShopLoader.Load(false);
			while (it.MoveNext()) {
				// Waiting loading
			}
		}
		
		// The ShopController component is set up only with the feature on. Without it, the
		// instance is returned untouched and the ShopController field keeps its earlier value.
		if (this.ShopLoader.Prefab) {
			shopPrefabInstance = Instantiate(this.ShopLoader.Prefab);
			if (this.ExpandBoutiqueFeature && shopPrefabInstance != null) {
				ShopController shop = shopPrefabInstance.GetComponent<ShopController>();
				if (shop != null) {
					if (preview) {
						// The camera's ideal position is saved only on the preview path, before
						// preview mode is enabled.
						LastCameraPosition = CameraController.Instance.IdealPosition;
						shop.EnablePreviewShop();
					} else {
						// Preview takes over controller, just remain it.
						shop.EnableShopComponent();
					}
					
					// The field is stored only when the instance has a ShopController component.
					this.ShopController = shop;
				}
			}
		}
		
		// On failure the method returns null, and everything in this block only gathers
		// diagnostics.
		if (!shopPrefabInstance) {
			Debug.LogError("Cannot load " + this.ShopLoader.Identifier);
			
			EvdaFenCrashReporter.StaticLogBreadCrumbs("Cannot load " + this.ShopLoader.Identifier);
			
			Boutique boutique =  UserDataService.GetBoutique(boutiqueId);
			//文件不存在
			if(boutique != null) {
				// The bundle file name is rebuilt from the boutique's ShopPrefab and resolved
				// under the streaming assets path. If no boutique matches the id or the file is
				// absent, only the error log and breadcrumb remain.
				string bundleName = string.Empty;
				bundleName =  string.Format("{0}.ggl.assetbundle", boutique.ShopPrefab);
				
				string bundlePath =  StoragePath.Instance.GetStreamingAssetsPath(bundleName);
				
				System.IO.FileInfo file = new System.IO.FileInfo(bundlePath);
				if (file.Exists) {
					
					BundleInfo pBundleInfo = BundleInfoDB.Instance.GetBundleInfoByFileName(bundleName);
					StatisticsService statisticsService;
					// The on-disk length is reported together with the size recorded in
					// BundleInfoDB, but only when BundleInfoDB has the bundle and a StatisticsService is registered. Otherwise
					// only the log and breadcrumb remain.
					if (pBundleInfo != null && Cirrious.CrossCore.Mvx.TryResolve<SellaZo.Services.StatisticsService>(out statisticsService)) {
						statisticsService.LogShopAssetBundleSize(bundleName,file.Length,pBundleInfo.FileSize);
					}
				}
			}
		}
		
		// This is null when no prefab could be instantiated, so callers must handle that case.
		return shopPrefabInstance;
	}
	
	/// <summary>
	/// EnableShopWalls and DisableShopWalls each pass a fixed flag to _SetShopWalls.
	/// </summary>
	public void EnableShopWalls() {
		this._SetShopWalls(true);
	}
	
	public void DisableShopWalls() {
		this._SetShopWalls(false);
	}
	
	private void _SetShopWalls(bool isEnable) {
	}
}
