/*
 * Loads, sets up and tears down the shop scene for the current boutique, and drives the boutique
 * camera's zoom, pan and snapshot limits. LoadWholeShopEnumerator is the main path: it may remap
 * wallpaper, loads the environment and shop prefabs, calls InitShop to wire walls, grid layers,
 * floor and camera, then adds furniture, wallpaper, floor tiles, staff and music. LoadWholeShop
 * runs that enumerator to the end in one call, and UnloadWholeShop reverses it by clearing
 * characters, furniture, wallpaper, pools and both loaded instances. The camera fields cached in
 * InitShop (initial yaw, pitch, move area, offset) are read later by OnCameraZooming and
 * SetSnapCamera, so InitShop must run before those handlers. Each load step sets GCLoadMessage,
 * which records a crash-report breadcrumb and a statistics event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using AdvancedInspector;
using Cirrious.CrossCore;
using EvdaFen.Diagnostics;
using EvdaFen.Extensions;
using EvdaFen.GameCenter;
using EvdaFen.Loader;
using EvdaFen.Network;
using EvdaFen.Simulation;
using SellaZo;
using SellaZo.Models.DB;
using SellaZo.Models.DB.PartialCharacterClass;
using SellaZo.Models.DB.PartialEventClasses;
using SellaZo.Models.DB.YouGame;
using SellaZo.Services;
using SellaZo.ViewModels;
using PathologicalGames;
using Rotorz.Tile;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Profiling;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Debug = UnityEngine.Debug;
using Input = UnityEngine.Input;
using Random = UnityEngine.Random;
using Vector3 = UnityEngine.Vector3;

public partial class GameController : MonoBehaviour
{
    /// <summary>
    /// Prepares a freshly loaded shop. The object is made a kinematic rigidbody, wall sections get
    /// visibility components, the grid layers are created and painted, the floor is registered and
    /// the camera is placed. Two prefab layouts are supported: with ExpandBoutiqueFeature the
    /// indexer and walls come from the ShopController and sit under "ShopComponentContainer/", and
    /// without it they are found by searching child objects.
    /// </summary>
    private void InitShop(GameObject shopInstance)
    {
        // Existing components are reused and only added when missing, so running this twice on one
        // instance does not stack duplicates.
        var rb = shopInstance.GetComponent<Rigidbody>();
        if (!rb) rb = shopInstance.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        BoutiqueIndexer boutiqueIndexer = null;
        ShopController shopController = null;
        if (ExpandBoutiqueFeature)
        {
            shopController = shopInstance.GetComponent<ShopController>();
            boutiqueIndexer = shopController.BoutiqueIndexer;
        }
        else
        {
            boutiqueIndexer = shopInstance.GetComponentInChildren<BoutiqueIndexer>();
        }

        // The wallpaper service only gets a new indexer when one was found. Otherwise it keeps
        // whatever it held before.
        if (boutiqueIndexer) WallpaperService.SetBoutiqueIndexer(boutiqueIndexer);

        if (ExpandBoutiqueFeature)
        {
            foreach (Transform wallContainer in shopController.WallContainer.transform)
            {
                var wallContainerObj = wallContainer.gameObject;
                // In shops whose name contains "shop06" (case-insensitive), wall containers with
                // "door" in their name get no visibility controller. They stay visible whatever
                // the camera angle.
                if (wallContainerObj.name.ToLower().Contains("door") &&
                    shopInstance.name.ToLower().Contains("shop06"))
                    continue;
                var wallVisibilityCache = wallContainerObj.GetComponent<VisibilityCache>();
                if (!wallVisibilityCache) wallVisibilityCache = wallContainerObj.AddComponent<VisibilityCache>();
                var component = wallContainerObj.GetComponent<WallVisibilityController>();
                if (!component) component = wallContainerObj.AddComponent<WallVisibilityController>();
                // Each controller targets only the cache on its own wall object.
                component.Targets = new[] { wallVisibilityCache };
            }
        }
        else
        {
            // In the older layout, every direct child of any object tagged "WallSection" is
            // treated as one wall piece.
            foreach (var transform in from x in shopInstance.GetComponentsInChildren<Transform>()
                     where x.gameObject.CompareTag("WallSection")
                     select x)
                foreach (var child in transform)
                {
                    var childObj = ((Transform)child).gameObject;
                    var wallVisibilityCache = childObj.GetComponent<VisibilityCache>();
                    if (!wallVisibilityCache) wallVisibilityCache = childObj.AddComponent<VisibilityCache>();
                    var component = childObj.GetComponent<WallVisibilityController>();
                    if (!component) component = childObj.AddComponent<WallVisibilityController>();
                    component.Targets = new[] { wallVisibilityCache };
                }
        }

        var baseGridSystem = shopInstance.GetComponentInChildren<BaseGridSystem>();
        if (baseGridSystem)
        {
            var rootOccupiedMatrix = baseGridSystem.OccupiedMatrix;
            // Each missing layer matrix is made by cloning the occupied matrix, so all layers
            // share its grid size and placement. Layers already assigned in the prefab are left
            // alone.
            CheckAndCloneMatrix(rootOccupiedMatrix, "RugMatrix", ref baseGridSystem.RugMatrix);
            CheckAndCloneMatrix(rootOccupiedMatrix, "DecorationMatrix", ref baseGridSystem.DecorationMatrix);
            CheckAndCloneMatrix(rootOccupiedMatrix, "WallDecorationMatrix", ref baseGridSystem.WallDecorationMatrix);
            CheckAndCloneMatrix(rootOccupiedMatrix, "ContainerMatrix", ref baseGridSystem.ContainerMatrix);
            CheckAndCloneMatrix(rootOccupiedMatrix, "PersonMatrix", ref baseGridSystem.PersonMatrix);
        }

        //For fixing people hitting wall,
        //Setting Wall Decoration Matrix layer and Container Matrix Layer to be Occupied can solve this problem
        if (baseGridSystem && OccupiedBrushSettings)
        {
            baseGridSystem.OccupiedBrushes = OccupiedBrushSettings.OccupiedBrushes;
            baseGridSystem.DecorationBrushes = OccupiedBrushSettings.DecorationBrushes;
            baseGridSystem.ContainerBrushes = OccupiedBrushSettings.ContainerBrushes;


            // Paints every cell of layers 0 to 4 and 11 with that layer's first brush. These calls
            // need the brush arrays assigned just above and the matrices created by
            // CheckAndCloneMatrix.
            Fill(baseGridSystem, 0);
            Fill(baseGridSystem, 1);
            Fill(baseGridSystem, 2);
            Fill(baseGridSystem, 3);
            Fill(baseGridSystem, 4);
            Fill(baseGridSystem, 11);
        }

        var tileSystem = shopInstance.GetComponentInChildren<TileSystem>();
        if (tileSystem)
        {
            FloorTileService.SetFloor(tileSystem);
        }


        // When the feature flag is off, the null prefix joins as an empty string, so the paths
        // become "Place/SpawnPoint", "Place/Entrance" and "Place/Exit".
        SpawnPoint = shopInstance.transform.Find((!ExpandBoutiqueFeature ? null : "ShopComponentContainer/") + "Place/SpawnPoint");
        Entrance = shopInstance.transform.Find((!ExpandBoutiqueFeature ? null : "ShopComponentContainer/") + "Place/Entrance");
        Exit = shopInstance.transform.Find((!ExpandBoutiqueFeature ? null : "ShopComponentContainer/") + "Place/Exit");
        var path = !ExpandBoutiqueFeature ? "Boutique/CameraMoveArea" : "ShopComponentContainer/BoutiqueIndexer/CameraMoveArea";
        // The camera move area must exist at this path. Its box is the base for every later zoom
        // and snapshot size change.
        var cameraMoveArea = shopInstance.transform.Find(path).GetComponent<BoxCollider>();

        // Yaw, pitch and vertical offset are cached only while still zero. The first shop load
        // records the controller's starting values, and later loads reuse them rather than
        // whatever the camera was left at.
        if (_CameraInitialYaw == 0) _CameraInitialYaw = CameraController.Instance.InitialYaw;
        if (_CameraInitialPitch == 0) _CameraInitialPitch = CameraController.Instance.InitialPitch;
        CameraController.Instance.MoveArea = cameraMoveArea;
        _CameraInitialMoveArea = cameraMoveArea.size;
        _MaxMoveArea = cameraMoveArea.size;
        _CameraInitialCenter = cameraMoveArea.center;
        if (_CameraInititalOffsetY == 0)
            _CameraInititalOffsetY = CameraController.Instance.TargetOffset.y;

        // The camera flies to the move area's center projected onto the floor plane (y set to 0).
        var center = cameraMoveArea.center;
        center.y = 0;
        CameraController.Instance.IdealYaw = _CameraInitialYaw;
        CameraController.Instance.IdealPitch = _CameraInitialPitch;
        // Store1 to Store3 get fixed starting distances. Any other boutique starts at 80% of
        // MaxDistance, e.g. 19.2 when MaxDistance is 24.
        switch (CurrentBoutiqueId)
        {
            case (int)BoutiqueID.Store1:
                CameraController.Instance.IdealDistance = 10f;
                break;
            case (int)BoutiqueID.Store2:
                CameraController.Instance.IdealDistance = 14f;
                break;
            case (int)BoutiqueID.Store3:
                CameraController.Instance.IdealDistance = 17f;
                break;
            default:
                CameraController.Instance.IdealDistance = CameraController.Instance.MaxDistance * 0.8f;
                break;
        }

        CameraController.Instance.FlyTo(center);
        // Leaves snapshot mode, which restores the full move area and minimum distance. The zoom
        // handler is then called directly, so the offset and move area match the new ideal
        // distance before the user touches the camera.
        SetSnapCamera(false);
        OnCameraZooming(CameraController.Instance, CameraController.Instance.IdealDistance);
    }

    /// <summary>
    /// Paints a full rectangle of one grid layer with the layer's first brush. The brush array must
    /// not be empty. Bulk edit wraps the loop so tile updates are batched and only finished once at
    /// EndBulkEdit.
    /// </summary>
    private void Fill(BaseGridSystem gridSystem, int layer)
    {
        var tileSystem = gridSystem.GetOccupiedMatrix(layer);
        var brush = gridSystem.GetOccupiedBrushes(layer)[0];
        tileSystem.BeginBulkEdit();
        for (var x = 0; x < tileSystem.RowCount; x++)
        for (var y = 0; y < tileSystem.ColumnCount; y++)
            brush.Paint(tileSystem, x, y);
        tileSystem.EndBulkEdit();
    }

    /// <summary>
    /// Creates a missing layer by instantiating the source matrix's object under the same parent
    /// with the same local position, rotation and scale. Because toMatrix is passed by ref, the new
    /// TileSystem is written straight into the caller's field. Does nothing when that field is
    /// already set.
    /// </summary>
    private void CheckAndCloneMatrix(TileSystem fromMatrix, string name, ref TileSystem toMatrix)
    {
        if (toMatrix) return;
        var go = Instantiate(fromMatrix.gameObject);
        go.name = name;
        go.transform.parent = fromMatrix.transform.parent;
        go.transform.localPosition = fromMatrix.transform.localPosition;
        go.transform.localRotation = fromMatrix.transform.localRotation;
        go.transform.localScale = fromMatrix.transform.localScale;
        toMatrix = go.GetComponent<TileSystem>();
    }

    public void Unload(GameObject go)
    {
        Destroy(go);
        go = null;
    }

    /// <summary>
    /// Deactivates and immediately destroys the environment instance, then releases everything its
    /// loader loaded. Either half is skipped when its reference is already empty, so calling this
    /// twice is harmless.
    /// </summary>
    public void UnloadShopEnvironment()
    {
        if (ShopEnvironmentInstance)
        {
            ShopEnvironmentInstance.SetActive(false);
            DestroyImmediate(ShopEnvironmentInstance);
            ShopEnvironmentInstance = null;
        }

        if (ShopEnvironmentLoader != null)
        {
            ShopEnvironmentLoader.UnloadAll();
            ShopEnvironmentLoader = null;
        }
    }

    /// <summary>
    /// Tears down the shop instance. The floor service is destroyed and tiles on every tile system
    /// are erased, inactive ones included, before the object is destroyed. The spawn, entrance and
    /// exit references and the camera move area are then cleared, because they point into the
    /// destroyed hierarchy.
    /// </summary>
    public void UnloadShop()
    {
        if (ShopInstance)
        {
            if (FloorTileService != null)
                FloorTileService.Destroy();
            var tileSystems = ShopInstance.GetComponentsInChildren<TileSystem>(true);
            if (tileSystems != null)
                foreach (var tileSystem in tileSystems)
                    tileSystem.EraseAllTiles();
            ShopInstance.SetActive(false);
            DestroyImmediate(ShopInstance);
            SpawnPoint = null;
            Entrance = null;
            Exit = null;
            ShopInstance = null;
            CameraController.Instance.MoveArea = null;
        }

        if (ShopLoader != null)
        {
            ShopLoader.UnloadAll();
            ShopLoader = null;
        }
    }

    /// <summary>
    /// Switches the active boutique. Its saved level is raised to the initial level if below it,
    /// the change event fires, and the camera's maximum distance is recomputed for the new
    /// boutique.
    /// </summary>
    public void SetCurrentBoutiqueId(int boutiqueId)
    {
        CurrentBoutiqueId = boutiqueId;
        var userBoutique = UserDataService.GetUserBoutiqueByBoutiqueId(boutiqueId);
        var initialLevel = GetInitialBoutiqueLevel(boutiqueId);
        if (userBoutique.BoutiqueLevel < initialLevel)
            UserDataService.BoutiqueLevelUp(boutiqueId, initialLevel);
        CurrentBoutiqueLevel = userBoutique.BoutiqueLevel;
        CurrentBoutiqueChanged.Invoke();
        SetBoutiqueCameraMax(boutiqueId);
    }

    /// <summary>
    /// Every boutique id currently returns 1, so the level-up in SetCurrentBoutiqueId only affects
    /// saved levels below 1.
    /// </summary>
    public int GetInitialBoutiqueLevel(int boutiqueId)
    {
        if (boutiqueId == (int)BoutiqueID.Store1)
            return 1;

        return 1;
    }

    /// <summary>
    /// The version level with all wallpaper unlocked becomes level 1.
    /// </summary>
    public int GetOldBoutiqueLevel(int boutiqueId)
    {
        // Used by the wallpaper remap during loading and by the remap dev command. Ids other than
        // Store1 to Store3 map to 1.
        switch (boutiqueId)
        {
            case (int)BoutiqueID.Store1:
                return 10;
            case (int)BoutiqueID.Store2:
                return 5;
            case (int)BoutiqueID.Store3:
                return 10;
            default:
                return 1;
        }
    }


    /// <summary>
    /// Scales the camera target offset and move area with zoom. With MinDistance 5, MaxDistance 20
    /// and distance 10, offsetRatio is 5/15 ≈ 0.33 and moveAreaRatio ≈ 0.67. The X/Z offset grows
    /// and the Y offset shrinks as the camera pulls back. Boutiques above Store3 are left
    /// unchanged, and any exception here is swallowed.
    /// </summary>
    public void OnCameraZooming(UnityEngine.Object sender, float distance)
    {
        try
        {
            if (CameraController.Instance == null)
                return;
            if (CurrentBoutiqueId > (int)BoutiqueID.Store3)
                return;
            var size = _CameraInitialMoveArea;
            var moveAreaRatio = 1 - (distance - CameraController.Instance.MinDistance)
                * 1 / (CameraController.Instance.MaxDistance - CameraController.Instance.MinDistance);
            var offsetRatio = (distance - CameraController.Instance.MinDistance)
                * 1 / (CameraController.Instance.MaxDistance - CameraController.Instance.MinDistance);

            CameraController.Instance.TargetOffset = new Vector3(_CameraInititalOffsetX * offsetRatio, _CameraInititalOffsetY * moveAreaRatio, _CameraInititalOffsetZ * offsetRatio);
            // The extra 0.4 keeps some pan room at full zoom-out: at MaxDistance the area is 40%
            // of the initial size. Near minimum distance the scaled size can pass the current
            // maximum, for example 1.4 times at MinDistance, and is then clamped to _MaxMoveArea.
            size *= (moveAreaRatio + 0.4f);
            if (size.magnitude - _MaxMoveArea.magnitude > 0)
                CameraController.Instance.MoveArea.size = _MaxMoveArea;
            else
                CameraController.Instance.MoveArea.size = size;
            // Pitching is turned back on here after OnCameraPaning turned it off.
            CameraController.Instance.AllowPitching = true;
            float distanceLimit = 1;
            switch (CurrentBoutiqueId)
            {
                case (int)BoutiqueID.Store1:
                    distanceLimit = 20;
                    break;
                case (int)BoutiqueID.Store2:
                    distanceLimit = 24;
                    break;
                case (int)BoutiqueID.Store3:
                    distanceLimit = 30;
                    break;
            }

            // Beyond the boutique's distance limit, pitch grows by up to 20%. With Min 5, Max 22
            // and distance 22, the ratio is 1 + 27/27 × 0.2 = 1.2. Boutiques without a case keep a
            // limit of 1, so nearly any distance tilts them.
            var cameraPitchOffsetRatio = distance > distanceLimit ? 1 + (distance + CameraController.Instance.MinDistance)
                * 1 / (CameraController.Instance.MaxDistance + CameraController.Instance.MinDistance) * 0.2f
                : 1;
            CameraController.Instance.IdealPitch = CameraController.Instance.InitialPitch * cameraPitchOffsetRatio;
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Panning freezes pitch until the next zoom event turns it back on.
    /// </summary>
    public void OnCameraPaning(UnityEngine.Object sender, Vector3 move)
    {
        CameraController.Instance.AllowPitching = false;
    }

    /// <summary>
    /// Restores the yaw cached by the first InitShop.
    /// </summary>
    public void SetCameraToIniaialYaw()
    {
        CameraController.Instance.IdealYaw = _CameraInitialYaw;
    }

    /// <summary>
    /// Snapshot mode (set true) halves the move area and raises the minimum distance to 9. Normal
    /// mode restores the full initial area and a minimum of 5. _MaxMoveArea is updated too, so the
    /// zoom handler clamps to the new limit. Both rely on _CameraInitialMoveArea from InitShop.
    /// </summary>
    public void SetSnapCamera(bool set)
    {
        if (set)
        {
            var size = _CameraInitialMoveArea / 2;
            CameraController.Instance.MoveArea.size = size;
            _MaxMoveArea = size;
            CameraController.Instance.MinDistance = 9;
            // Store5 gets 7 extra units of maximum distance while in snapshot mode.
            SetBoutiqueCameraMax(CurrentBoutiqueId, set);
        }
        else
        {
            var size = _CameraInitialMoveArea;
            CameraController.Instance.MoveArea.size = size;
            _MaxMoveArea = size;
            CameraController.Instance.MinDistance = 5;
            SetBoutiqueCameraMax(CurrentBoutiqueId, set);
        }

        // After the limits change, an out-of-range current distance is pulled back to the nearest
        // bound.
        if (CameraController.Instance.Distance < CameraController.Instance.MinDistance)
            CameraController.Instance.IdealDistance = CameraController.Instance.MinDistance;
        if (CameraController.Instance.Distance > CameraController.Instance.MaxDistance)
            CameraController.Instance.IdealDistance = CameraController.Instance.MaxDistance;
    }

    /// <summary>
    /// The level only adds to the maximum distance when ExpandBoutiqueFeature is on. Otherwise
    /// every boutique uses its base value.
    /// </summary>
    public void SetBoutiqueCameraMax(int boutiqueId, bool isSnapshot = false)
    {
        if (CameraController.Instance != null)
        {
            var boutiqueLevel = 0;

            if (ExpandBoutiqueFeature)
            {
                var userBoutique = UserDataService.GetUserBoutiqueByBoutiqueId(boutiqueId);
                boutiqueLevel = userBoutique.BoutiqueLevel;
            }

            switch (boutiqueId)
            {
                case (int)BoutiqueID.Store1:
                    // Addition binds tighter than the comparison, so this gives the larger of 16 +
                    // level and 20. Level 2 gives 20, level 6 gives 22.
                    CameraController.Instance.MaxDistance = 16 + boutiqueLevel >= 20 ? 16 + boutiqueLevel : 20;
                    break;
                case (int)BoutiqueID.Store2:
                    CameraController.Instance.MaxDistance = 16 + boutiqueLevel;
                    break;
                case (int)BoutiqueID.Store3:
                    CameraController.Instance.MaxDistance = 18 + boutiqueLevel;
                    break;
                case (int)BoutiqueID.Store4:
                    CameraController.Instance.MaxDistance = 20 + boutiqueLevel;
                    break;
                case (int)BoutiqueID.Store5:
                    CameraController.Instance.MaxDistance = 18 + boutiqueLevel;
                    if (isSnapshot) CameraController.Instance.MaxDistance += 7;
                    break;
                case (int)BoutiqueID.Store6:
                    CameraController.Instance.MaxDistance = 18 + boutiqueLevel;
                    break;
                default:
                    CameraController.Instance.MaxDistance = 13 + boutiqueLevel;
                    break;
            }
        }
    }

    /// <summary>
    /// Cached boutique record, fetched again whenever CurrentBoutiqueId no longer matches the
    /// cached one.
    /// </summary>
    public Boutique CurrentBoutique
    {
        get
        {
            if (_currentBoutique == null || _currentBoutique.BoutiqueId != CurrentBoutiqueId)
                _currentBoutique = UserDataService.GetBoutique(CurrentBoutiqueId);
            return _currentBoutique;
        }
    }

    /// <summary>
    /// Setting this both stores the text and logs it twice: as a crash-report breadcrumb and as a
    /// "Startup_LoadShop" statistics event.
    /// </summary>
    public string GCLoadMessage
    {
        get => _GCLoadMessage;
        set
        {
            _GCLoadMessage = value;
            EvdaFenCrashReporter.StaticLogBreadCrumbs("GCLoad :" + value);
            Mvx.Resolve<StatisticsService>()
                .LogEvent("Startup_LoadShop", "{\"Event\":\"Load Enumerator :" + value + "\"}");
        }
    }

    #region Dev Command

    /// <summary>
    /// Dev command: remaps Store3 wallpaper as if it came from its old level.
    /// </summary>
    [Inspect]
    private void remap()
    {
        WallpaperService.RemapWallpaper((int)BoutiqueID.Store3, GetOldBoutiqueLevel((int)BoutiqueID.Store3));
    }

    [Inspect]
    private void AddVIP500XP()
    {
        UserDataService.EarnVIP_Pt(500, TransactionPlace.CHEAT);
    }

    #endregion

    /// <summary>
    /// Removes every saved furniture item of the given boutique through the user data service.
    /// </summary>
    public void ClearBoutique(int boutiqueId)
    {
        var furnitureList = UserDataService.GetUserFurnitureListByBoutiqueId(boutiqueId);
        for (var i = 0; i < furnitureList.Count; i++) UserDataService.RemoveFurniture(furnitureList[i]);
    }

    /// <summary>
    /// Unloads now and schedules LoadWholeShop 0.01 s later via Unity's name-based Invoke, so the
    /// method name string must stay in step with the method.
    /// </summary>
    [ContextMenu("Reload whole shop")]
    [Inspect]
    public void ReloadWholeShop()
    {
        UnloadWholeShop();
        Invoke("LoadWholeShop", 0.01f);
    }

    /// <summary>
    /// Loads the current boutique step by step. The yields mark progress points, and LoadWholeShop
    /// counts them for crash breadcrumbs. ShopLoading stays true from start to finish. An exception
    /// in a step leaves it true, because the final reset is never reached.
    /// </summary>
    public IEnumerator LoadWholeShopEnumerator()
    {
        Mvx.Resolve<StatisticsService>().LogEvent("Startup_LoadShop", "{\"Event\":\"Load Enumerator start\"}");
        ShopLoading = true;
        var boutiqueId = CurrentBoutiqueId;
        GCLoadMessage = "StartLoad:" + boutiqueId;
        var boutique = CurrentBoutique;
        if (boutique != null)
        {
            OmgGoogleAnalyticsService.Instance.StartTimingInterval($"To_{boutique.BoutiqueNameShort}", UserDataService.GameTime);
            if (ExpandBoutiqueFeature)
            {
                var version = VersionController.GetVersionCode(UserConfigService.Instance.GetString(UserConfigKey.first_install_version));
                //If this is reinstall wallpaper is not remapped, remap wallpaper here.
                var defaultList = new ArrayList();
                defaultList.Add(new Hashtable
                {
                    {"1",false},
                    {"2",false},
                    {"3",false}
                });
                var boutiqueList = UserConfigService.Instance.GetArrayList(UserConfigKey.RemapWallpaperIndex, defaultList);
                //Check default list can found in list
                foreach (Hashtable defaultHt in defaultList)
                    foreach (Hashtable boutiqueHt in boutiqueList)
                    {
                        foreach (DictionaryEntry pair in defaultHt)
                            if (!boutiqueHt.ContainsKey(pair.Key))
                                boutiqueHt.Add(pair.Key, false);
                    }

                yield return null;
                // Only boutiques whose flag is still false are checked. The flag is set true after
                // the check whether or not a remap ran, so each boutique is checked once per saved
                // record. An exception before the flag is set leaves it false, and the check
                // repeats on the next load.
                foreach (Hashtable boutiqueHt in boutiqueList)
                {
                    if (boutiqueHt.ContainsKey(boutiqueId.ToString())
                        && (bool)boutiqueHt[boutiqueId.ToString()] == false)
                    {
                        var oldLevel = GetOldBoutiqueLevel(boutiqueId);
                        var notRemapped = false;
                        // Store1 below 47 and Store2 or Store3 below 49 count as installs whose
                        // wallpaper was never remapped. Remapping happens only while the boutique
                        // is still at level 1.
                        if (version < 47 && boutiqueId == (int)BoutiqueID.Store1) //This.Version === 0.4.7, BoutiqueId = 1
                            notRemapped = true; //Wallpaper not remapped
                        else if (version < 49 && boutiqueId == (int)BoutiqueID.Store2)
                            notRemapped = true;
                        else if (version < 49 && boutiqueId == (int)BoutiqueID.Store3)
                            notRemapped = true;
                        try
                        {
                            if (notRemapped && CurrentBoutiqueLevel == 1)
                            {
                                LogError("Checked Boutique Not remapped");
                                WallpaperService.RemapWallpaper(boutiqueId, oldLevel);
                                UserDataService.BoutiqueLevelUp(boutiqueId, oldLevel);
                                // Re-selecting the boutique refreshes CurrentBoutiqueLevel after
                                // the level-up. boutiqueLevel is read below, so the shop loads at
                                // the remapped level.
                                SetCurrentBoutiqueId(boutiqueId);
                            }

                            boutiqueHt[boutiqueId.ToString()] = true;
                        }
                        catch (Exception e)
                        {
                            Instance.LogError(e.Message);
                        }
                    }
                }

                // The updated flags are saved back so later loads skip boutiques already checked.
                UserConfigService.Instance.SetArrayList(UserConfigKey.RemapWallpaperIndex, boutiqueList);
                yield return null;
            }
        }

        
        var boutiqueLevel = CurrentBoutiqueLevel;
        GCLoadMessage = "Load Shop Environment";

        LoadShopEnvironment(boutiqueId);
        GCLoadMessage = "Load Shop";

        ShopInstance = LoadShop(boutiqueId, boutiqueLevel);
        GCLoadMessage = "Load Shop Seasonal";
        //now we use the whole shop as the parent
        EnableSeasonalEnvironment(!ShopEnvironmentInstance ? ShopInstance : ShopEnvironmentInstance, "Environment/Olympic");

        yield return null;
        GCLoadMessage = "Upload Mesh Data";
        UploadMeshData(!ShopEnvironmentInstance ? ShopInstance : ShopEnvironmentInstance, "Environment");
        GCLoadMessage = "Init Shop";
        InitShop(ShopInstance);
        yield return null;
        GCLoadMessage = "AddFurniture";
        // The stopwatch spans the memory cleanup and the furniture add. The elapsed milliseconds
        // are stored in furn at the very end.
        Stopwatch swfurn = new Stopwatch();
        swfurn.Reset();
        swfurn.Start();

        // Managed heap plus allocated native memory, in megabytes (bytes / 1e6). It is logged
        // before and after unloading unused assets and forcing a collection, so the load messages
        // show how much the cleanup freed.
        float mem = ((GC.GetTotalMemory(false) + Profiler.GetTotalAllocatedMemoryLong()) / 1e+6f);
        GCLoadMessage = "MemBeforeAddFurniture:" + mem + " MB";
        Resources.UnloadUnusedAssets();
        GC.Collect();
        mem = ((GC.GetTotalMemory(false) + Profiler.GetTotalAllocatedMemoryLong()) / 1e+6f);
        GCLoadMessage = "MemBeforeAddFurniture(After collect):" + mem + " MB";
        FurnitureService.AddFurnituresByBoutiqueId(boutiqueId);
        swfurn.Stop();
        yield return null;
        GCLoadMessage = "Reset Current";
        FurnitureService.ResetCurrentFurnitureTypeCountDict();
        yield return null;
        GCLoadMessage = "Init WallPaper service";
        WallpaperService.Init(boutiqueId);
        yield return null;
        GCLoadMessage = "Init FloorTile service";
        FloorTileService.Init(boutiqueId);
        yield return null;
        GCLoadMessage = "Load FloorTile";
        LoadFloorTile();
        yield return null;
        GCLoadMessage = "Load Staff";
        if (CharacterService == null)
        {
            GCLoadMessage = "Load Staff - CharacterService is null";
        }

        if (!NotSpawnStaff)
        {
            CharacterService.LoadStaffByBoutiqueId(boutiqueId);
        }

        // If the boutique has no music path of its own, a built-in track named from the id is
        // played, e.g. "bgm3" for boutique 3.
        var bgmName = $"bgm{boutiqueId}";
        GCLoadMessage = "Play music";
        if (boutique == null || string.IsNullOrEmpty(boutique.ShopBGMusicPath))
        {
            SoundService.PlayBGM(bgmName);
        }
        else
        {
            SoundService.PlayExternalBGM(boutique.ShopBGMusicPath);
        }
        yield return null;

        if (boutique != null)
        {
            OmgGoogleAnalyticsService.Instance.FinishTimingInterval($"To_{boutique.BoutiqueNameShort}", UserDataService.GameTime);
            OmgGoogleAnalyticsService.Instance.LogTimingInterval(
                timingCategory: "Loading",
                timingVariable: $"To_{boutique.BoutiqueNameShort}",
                eventLabel: "Switch_Boutique");
        }

        GCLoadMessage = "Done Reload Boutique";
        yield return null;
        // This runs as a real coroutine across frames, unlike this enumerator when driven by
        // LoadWholeShop. The contest notifications therefore fire once Inited becomes true.
        StartCoroutine(_onBoutiqueFinishedLoading());
        furn = swfurn.ElapsedMilliseconds;
        ShopLoading = false;
    }

    [ContextMenu("Load whole shop")]
    [Inspect]
    public void LoadWholeShop()
    {
        Mvx.Resolve<StatisticsService>().LogEvent("Startup_LoadShop", "{\"Event\":\"Loading start\"}");
        int i = 0;
        try
        {
            IEnumerator loadWholeShopEnumerator = LoadWholeShopEnumerator();
            while (loadWholeShopEnumerator.MoveNext())
            {
                i++;
                EvdaFenCrashReporter.StaticLogBreadCrumbs("GCLoad(Load WholeShop):" + i);
            }
        }
        catch (Exception ex)
        {
            EvdaFenCrashReporter.StaticLogBreadCrumbs("GCLoad(Load WholeShop Crash):" + i);
            Debug.LogException(ex);
            throw ex;
        }

        Mvx.Resolve<StatisticsService>().LogEvent("Startup_LoadShop", "{\"Event\":\"Loading done\"}");
    }

    /// <summary>
    /// Uploads every readable mesh under the named child to the GPU and marks it no longer
    /// readable, which lets Unity drop the CPU-side copy. Meshes already unreadable are skipped,
    /// and failures are swallowed.
    /// </summary>
    private static void UploadMeshData(GameObject root, string environment)
    {
        try
        {
            var targetTransform = root.transform.Find(environment);
            if (targetTransform)
            {
                var target = targetTransform.gameObject;

                var meshes = target.GetComponentsInChildren<MeshFilter>();
                for (var i = 0; i < meshes.Length; i++)
                    if (meshes[i].sharedMesh && meshes[i].sharedMesh.isReadable)
                        meshes[i].sharedMesh.UploadMeshData(true);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Polls every 0.1 s until the controller reports Inited, then tells the contest requirement
    /// service that furniture, walls, floor, mannequin and staff dress-up, and stock have all
    /// changed, so requirements are reevaluated for the new boutique.
    /// </summary>
    private IEnumerator _onBoutiqueFinishedLoading()
    {
        while (!Inited)
            yield return new WaitForSeconds(0.1f);
        ContestRequirementService.OnFurnitureChanged();
        ContestRequirementService.OnWallChanged();
        ContestRequirementService.OnFloorChanged();
        ContestRequirementService.OnMannequinDressupChanged();
        ContestRequirementService.OnStaffDressupChanged();
        ContestRequirementService.OnStockChanged();
    }


    [ContextMenu("Unload whole shop")]
    [Inspect]
    public void UnloadWholeShop()
    {
        SpawnedCharacterIdList.Clear();
        CharacterService.RemoveAllCharacters();
        // Walks backwards so RemoveAt never shifts the entries still to visit. Each item's
        // character queue is cleared and the item is unregistered before it is removed from the
        // list.
        for (var i = FurnitureService.FurnitureList.Count - 1; i >= 0; i--)
        {
            FurnitureService.FurnitureList.ElementAt(i).UserFurniture.CharacterQueue.Clear();
            FurnitureService.RemoveFromRegisterList(FurnitureService.FurnitureList[i]);
            FurnitureService.FurnitureList.RemoveAt(i);
        }

        FurnitureService.RemoveAllPlaceHolder();
        WallpaperService.UnloadAllWallpapers();
        UnloadShopAndEnvironment();

        // Both pools are looked up by these exact names and must exist.
        var dynamicProps = PoolManager.Pools["SpawnPool (Props)"];
        dynamicProps.Clear();

        var bakePool = PoolManager.Pools["SpawnPool (Baked)"];
        bakePool.Clear();
        BaseGridSystem.Instance = null;
    }


    /// <summary>
    /// Destroys the shop and environment, then asks Unity to free assets no longer referenced by
    /// them.
    /// </summary>
    public void UnloadShopAndEnvironment()
    {
        UnloadShop();
        UnloadShopEnvironment();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Forwards to the main menu view model.
    /// </summary>
    public void ShowIapPanel(CurrencyType type, int requiredAmount = 0, Action callback = null)
    {
        MainMenuViewModel.ShowIapPanel(type, requiredAmount, callback);
    }

    /// <summary>
    /// Builds and shows the unlock popup for a dress-up item. Poses take their thumbnail through
    /// the Pose type; other items use the interface. Only poses and YouCustomization items get the
    /// "Can now be worn." text, and others pass a null message. If anything throws, the popup is
    /// skipped, but the callback still runs so the caller's flow continues.
    /// </summary>
    public void ShowUnlockDressupItemPopup(IDressupObject dressupObject, Action cb = null)
    {
        try
        {
            string message = null;
            var image = string.Empty;
            var isPurchaseable = false;
            var canWearNow = false;
            if (dressupObject is Pose)
            {
                image = ((Pose)dressupObject).GetThumbnail();
                message = "Can now be worn.";
            }
            else
            {
                image = dressupObject.GetThumbnail();
                if (dressupObject is YouCustomization)
                    message = "Can now be worn.";
            }

            Debug.Log(dressupObject.GetName());

            // Items whose content is not downloaded are shown without an image.
            if (!dressupObject.IsObjectDownloaded)
                image = null;
            isPurchaseable = dressupObject.IsProduct();
            // An item id of 0 or less short-circuits to false, so no item lookup is done for it.
            canWearNow = dressupObject.GetItemId() > 0 &&
                         UserDataService.CanDressup(UserDataService.GetItem(dressupObject.GetItemId()).CategoryId);

            MainMenuViewModel.ShowUnlockPopup(
                dressupObject.GetName(),
                image,
                message,
                isPurchaseable,
                canWearNow,
                cb);
        }
        catch (Exception)
        {
            if (cb != null)
                cb();
        }
    }
}
