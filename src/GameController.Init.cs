/*
 * Sets up the game controller at startup and provides helpers the rest of the game calls
 * afterwards. Init builds the services in a fixed order, starting with the quest service, whose
 * getter blocks until Init signals _questWait. It then wires the cameras, screen capturers, the
 * tile controller and the bundle-download callbacks. Init logs a statistics event between phases.
 * Asset loading is tracked by MaxInitCount/InitCount, which Inited compares, and video-ad timing
 * is drawn from remote config. The other members spawn and despawn prop objects through a pool,
 * Resources or bundle loaders, and derive occasion colours, names and assist tasks from user data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Diagnostics;
using EvdaFen.Simulation;
using EvdaFen.Loader;
using EvdaFen;
using SellaZo.Models;
using SellaZo.Services;
using SellaZo.Models.DB;
using SellaZo.Models.Action;


using SellaZo.Models.Repositories;
using EvdaFen.ObjectRelational;
using EvdaFen.ObjectRelational.Attributes;
using SellaZo.Services.Serialization;
using SellaZo.Mods;
using SellaZo.Serialization;
using SellaZo.Services.Serialization.Http;
using SellaZo.Services.Time;
using SellaZo.Services.Stats;
using SellaZo.Plugins;

using Cirrious.CrossCore;
using SellaZo.Services.Messages;
using SellaZo.Services.Notifications;
using SellaZo.ViewModels.Mail;
using SellaZo.Services.Mod;

using SellaZo.Services.Purchase;
using EvdaFen.CustomerService;
using EvdaFen.Threading;
using EvdaFen.WebService;
using SellaZo.Services.Network;
using SellaZo.Services.Types;
using EvdaFen.IO;
using Debug = UnityEngine.Debug;

public partial class GameController : MonoBehaviour
{
    public void Init(UserDataService userDataService) {
        Cirrious.CrossCore.Mvx.Resolve<StatisticsService>().LogEvent("Startup_GCInit", "{\"Event\":\"GC_Start\"}");

        UserDataService = userDataService;
        QuestService questService;

        using (new UnityAutoProfiler("service2"))
        {
            using (new UnityAutoProfiler("service2:1"))
            {
                using (new UnityAutoProfiler("service2:1:1"))
                {
                    // Created first because QuestService is passed to SpecialDealService and
                    // OmgGooglePlayGameServices and read again for DoPreload2ndStage.
                    questService = new QuestService(UserDataService); 
                    
                    // The analytics handlers are attached before Preload runs, so quest events
                    // raised from this point on reach them.
                    questService.OnQuestAdded += OmgGoogleAnalyticsService.Instance.OnQuestAdded;
                    questService.OnQuestCompleted += OmgGoogleAnalyticsService.Instance.OnQuestCompleted;

                    QuestService = questService;
                }
                using (new UnityAutoProfiler("service2:1:2"))
                {
                    questService.Preload();
                    // Releases any caller blocked in the QuestService getter. This must come
                    // before the getter read on the next statement, because that read waits on
                    // _questWait and would otherwise block here.
                    _questWait.Set();

                    SpecialDealService = new SpecialDealService(
                        UserDataService,
                        QuestService
                    );
                }
            }
            using (new UnityAutoProfiler("service2:2"))
            {
                // An existing ContestService is kept; only a missing one is created.
                if (ContestService == null)
                {
                    ContestService = new ContestService(UserDataService);
                }
                
                ContestRequirementService = new ContestRequirementService(UserDataService, this);
            }
        }
        
        PolljoyTag = CustomerService.Instance.PollUniqueTag;

        CanClickToClose = true;

        UserDataService = userDataService;

        AdsOfferService = new AdsOfferService();

       
        var itemTable = userDataService.UserUnlockItemDict;
        var enumerable = userDataService.UserUnlockCharacterDict;

        if(userDataService.Connection == null)
        {
            Debug.Log("User data service connection is null!!!");
        }

        CurrentBoutiqueId = 1;

        AmbientLight = RenderSettings.ambientLight;
        DialogLightMode = 0;

        var go = GameObject.FindGameObjectWithTag("DialogCamera");
        if( go == null )
        {
            Debug.Log("DialogCamera null");
        }

        go = GameObject.FindGameObjectWithTag("MainCamera");
        if (go == null) {
            Debug.Log("MainCamera null");
        }

        go = GameObject.FindGameObjectWithTag("RenderTransparentCamera");
        if (go == null) {
            Debug.Log("RenderTransparentCamera null");
        }


        // The tag checks above only log which camera is missing; these lookups then use the result
        // directly.
        DialogCamera = GameObject.FindGameObjectWithTag("DialogCamera").GetComponent<Camera>();
        MainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();

        RenderTransparentCamera = GameObject.FindGameObjectWithTag("RenderTransparentCamera").GetComponent<Camera>();
        RenderTransparentCamera.SetReplacementShader( Shader.Find( "Custom/RenderTransparentShader" ), "RenderType" );

        // DressupCamera resolves to the same "DialogCamera" object as DialogCamera.
        DressupCamera = GameObject.FindGameObjectWithTag("DialogCamera").GetComponent<Camera>();  

        using (new UnityAutoProfiler("nothing"))
        {

        }


        skinQuality = SkinQuality.Bone4;
        
        // Uses Unity's Object truth test, so a destroyed component counts as missing. The lookup
        // tries an existing component on this object first and adds a new one only if none is
        // found.
        if (!AssetEfaService) {
            AssetEfaService = GetComponent<AssetEfaService>();
        }
        if (!AssetEfaService) {
            AssetEfaService = gameObject.AddComponent<AssetEfaService>();
        }


        Cirrious.CrossCore.Mvx.Resolve<StatisticsService>().LogEvent("Startup_GCInit", "{\"Event\":\"GC_StartServices\"}");
        using (new UnityAutoProfiler("service1"))
        {
            CharacterService = new CharacterService(UserDataService, AssetEfaService);
            FurnitureService = new FurnitureService(UserDataService);
            WallpaperService = new WallpaperService(UserDataService);
            QueuePopupService = new QueuePopupService();
        }

      

       


        Cirrious.CrossCore.Mvx.Resolve<StatisticsService>().LogEvent("Startup_GCInit", "{\"Event\":\"GC_StartCapturers\"}");
        //screen capture
        ScreenCapturer = MainCamera.GetComponent<ScreenCapturer>();
        // The capturers are started explicitly here after being fetched from the main and
        // orthographic cameras.
        ScreenCapturer.Start();
        OthographicScreenCapturer = OrthographicCameraSetup.Camera.GetComponent<ScreenCapturer>();
        OthographicScreenCapturer.Start();


        Cirrious.CrossCore.Mvx.Resolve<StatisticsService>().LogEvent("Startup_GCInit", "{\"Event\":\"GC_StartTileControllers\"}");
        var tileController =  GameObject.Find("TileController").GetComponent<TileController>();
        tileController.Init(userDataService);
        FloorTileService = new FloorTileService(UserDataService, tileController);

        SoundService = new SoundService();

        CloseUpCameraService = new CloseUpCameraService(UserDataService, AssetEfaService);
        // Both cameras are disabled only after the services above have been constructed, leaving
        // them inactive until something enables them.
        DialogCamera.gameObject.SetActive(false);
        OrthographicCameraSetup.gameObject.SetActive(false);
       
        OmgBundleUpdateService = Mvx.Resolve<OmgBundleUpdateService>();
        // The legacy download callbacks are wired only when the new bundle updater is off.
        // OnDestroy clears all three callbacks again.
        if (!OmgBundleUpdateService.BundleUpdaterService.UseNewBundleUpdateService) {
            OmgBundleUpdateService.OnDownloadBundleCompleteCallback = OnBundleDownloadComplete;
            OmgBundleUpdateService.OnDownloadBundleErrorCallback = OnBundleDownloadErrorCallback;
            OmgBundleUpdateService.OnRecoveryDownloadBundleErrorCallback = OnRecoveryDownloadBundleErrorCallback;
        }


        Cirrious.CrossCore.Mvx.Resolve<StatisticsService>().LogEvent("Startup_GCInit", "{\"Event\":\"GC_StartServices2\"}");
        using (new UnityAutoProfiler("service3"))
        {
            
            QuestService.DoPreload2ndStage();
            OmgGooglePlayGameServices = new OmgGooglePlayGameServices(
                UserDataService, 
                QuestService
            );
            MysteryService = new MysteryService(UserDataService);
            SettingService = new SettingService(UserDataService);
        }
        Cirrious.CrossCore.Mvx.Resolve<StatisticsService>().LogEvent("Startup_GCInit", "{\"Event\":\"GC_StartServices3\"}");


        using (new UnityAutoProfiler("service4"))
        {
            // Either path keeps Inited reachable. LoadEfa adds one to MaxInitCount and its
            // callback adds one to InitCount later. The else branch counts the step as already
            // finished, so both counters are 1 at once.
            if (PreserveEfa)
            {
                LoadEfa();
            }
            else
            {
                MaxInitCount++;
                InitCount++;
            }
        }
       
        // GetConfig and the stat hook are queued to the main-thread dispatcher, while
        // GetAdvancedSettings below runs immediately. IsInitialized may therefore become true
        // before the queued work has executed.
        UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
            {
                GetConfig();
                Cirrious.CrossCore.Mvx.Resolve<StatisticsService>().SendTransactionStat = SendTransactionStat;
            }
        );
        GetAdvancedSettings();

        DeviceId = EvdaFen.SystemInfo.DeviceUniqueIdentifier;

        CameraController.Instance.Zooming += OnCameraZooming;
        CameraController.Instance.Panning += OnCameraPaning;

        InitVideoAdParameter();

        IsInitialized = true;
        Cirrious.CrossCore.Mvx.Resolve<StatisticsService>().LogEvent("Startup_GCInit", "{\"Event\":\"GC_Ended\"}");


    }


    /// <summary>
    /// ContextMenu also lets this method be run from the component's Inspector menu.
    /// </summary>
    [ContextMenu("Init VideoAd ")]
    void InitVideoAdParameter()
    {
        // When the remote flag is off, no parameters are read and no tick action is registered.
        if (!EableVideoAdByRemote)
        {
            return;
        }

        // int.Parse throws a FormatException if a config value is not an integer, which aborts the
        // rest of this setup.
        VideoRequestLevel = int.Parse(UserDataService.GetGeneralConfigValue(GeneralConfigType.VideoRequestLevel));

        VideoRequestGemReward =
            int.Parse(UserDataService.GetGeneralConfigValue(GeneralConfigType.VIdeoRequestGemReward));

        int videoAdRequestMinSlideCount =
            int.Parse(UserDataService.GetGeneralConfigValue(GeneralConfigType.VideoRequestMinSecond));

        int videoAdRequestMaxSlideCount =
            int.Parse(UserDataService.GetGeneralConfigValue(GeneralConfigType.VideoRequestMaxSecond));

        int PVideoRequestMinCount = 0;
        int PVideoRequestMaxCount = 99;


        string openDialogCode =
            UserDataService.GetGeneralConfigValue(GeneralConfigType.VideoRequestOpenDialogCode);

        string closeDialogCode =
            UserDataService.GetGeneralConfigValue(GeneralConfigType.VideoRequestCloseDialogCode);

        VideoAdOpeningDialogKey = string.Format("video_ad_opening_dialog_{0}",openDialogCode);
        VideoAdClosingDialogKey = string.Format("video_ad_closing_dialog_{0}",closeDialogCode);

        // The preference key embeds the configured code, so a changed code produces a new key. The
        // slide-show id is looked up only when no preference exists for that key.
        if (!Preferences.Instance.HasKey(VideoAdOpeningDialogKey))
        {
            VideoRequestOpenDialogId =
                UserDataService.GetSlideShowIdByCode(openDialogCode);
        }

        if (!Preferences.Instance.HasKey(VideoAdClosingDialogKey))
        {
            VideoRequestCloseDialogId =
                UserDataService.GetSlideShowIdByCode(closeDialogCode);
        }



        System.Random rand = new System.Random();
        // Random.Next excludes the upper bound. For example, a min of 30 and a max of 60 yields
        // 30–59. Equal bounds return the min, and min > max throws ArgumentOutOfRangeException.
        VideoAdRequestSecondCount = rand.Next(videoAdRequestMinSlideCount, videoAdRequestMaxSlideCount);
       
        // count limit
        if (CustomerService.Instance.HasUserPay())
        {
             PVideoRequestMinCount =
                int.Parse(UserDataService.GetGeneralConfigValue(GeneralConfigType.VideoRequestPaidUserMinCount));

            PVideoRequestMaxCount =
                int.Parse(UserDataService.GetGeneralConfigValue(GeneralConfigType.VideoRequestPaidUserMaxCount));
        }
        else
        {
            PVideoRequestMinCount =
                int.Parse(UserDataService.GetGeneralConfigValue(GeneralConfigType.VideoRequestFreeUserMinCount));

            PVideoRequestMaxCount =
                int.Parse(UserDataService.GetGeneralConfigValue(GeneralConfigType.VideoRequestFreeUserMaxCount));
        }
        // Both branches overwrite the 0/99 defaults, so the limit always comes from the paid or
        // free config pair.
        VideoRequestCountLimit = rand.Next(PVideoRequestMinCount, PVideoRequestMaxCount);



        // On each game tick, the flag is raised once enough game time has passed since the last
        // video-ad customer spawn. Nothing happens while the flag is already set or a spawn is in
        // progress. For example, last spawn 100, threshold 45 and gameTime 145.7 gives (int)45.7 =
        // 45 ≥ 45, so the flag is set.
        AddGameTickAction("video_ad", (gameTime) =>
        {
            if (CanSpawnVideoAdCustomer)
            {
                return;
            }
            if (IsSpawningVideoAdCustomer)
            {
                return;
            }
            int passedTime = (int)(gameTime - LastSpawnVideoAdCustomerGameTime);

            if (passedTime >= VideoAdRequestSecondCount)
            {
                CanSpawnVideoAdCustomer = true;
            }
        });
    }

    void MigratePerference()
    {
        
    }

    private void OnDestroy()
    {
        // Each check guards against services that were never created, for example when Init did
        // not run.
        if(FloorTileService != null)
        {
            FloorTileService.Destroy();
        }
        
        if(CharacterService != null)
        {
            CharacterService.Destroy();
        }
        
        if(FurnitureService != null)
        {
            FurnitureService.Destroy();
        }
        
        if(OmgBundleUpdateService != null)
        {
            OmgBundleUpdateService.OnDownloadBundleCompleteCallback = null;
            OmgBundleUpdateService.OnDownloadBundleErrorCallback = null;
            OmgBundleUpdateService.OnRecoveryDownloadBundleErrorCallback = null;
        }
    }

    public bool Inited
    {
        get
        {
            // True only after at least one load step was registered and every registered step has
            // reported back. For example, 1/1 is true, 2/1 is false and 0/0 is false.
            return MaxInitCount > 0 && MaxInitCount == InitCount;
        }
    }


    public QuestService QuestService
    {
        get
        {
            // The stopwatch runs only around the first wait, which firstwait tracks.
            Stopwatch sw =new Stopwatch();
            if(firstwait)
                sw.Start();
            // Blocks until Init signals _questWait after Preload, so callers on other threads
            // never see a quest service that has not been preloaded. The setter does not wait.
            _questWait.WaitOne();
            if(firstwait)
            {
                sw.Stop();
                firstwait = false;
            }
                
            return _questService;
        }
        set
        {
            _questService = value;
        }
    }


    void LoadFloorTile() {
		// Registers one pending step; LoadFloorTileCallback completes it whatever the outcome.
		MaxInitCount++;
        FloorTileService.PreloadTiles(LoadFloorTileCallback);
    }


    void LoadFloorTileCallback(bool success)
    {
        InitCount++;
    }

    void LoadEfa() {
        MaxInitCount++;
        sw = Stopwatch.StartNew();

        LabelText = "Load Efa";

        var preload = new List<string>();
        var lazyload = new List<string>();

        // Both lists are passed empty. Any file reported missing during the load is handed to the
        // bundle updater to download.
        AssetEfaService.PreloadEfa(preload, lazyload, LoadEfaCallback, (fileName)=>{
            GameController.Instance.OmgBundleUpdateService.DownloadMissingFile(fileName);
        });
    }

    void LoadEfaCallback(bool success)
    {
        // The elapsed milliseconds are stored in time and loadTime before display. InitCount is
        // incremented even when success is false.
        time = sw.ElapsedMilliseconds;
        loadTime = time;

        sw.Stop();
        DisplayInfo();

        InitCount++;
    }

    public void RegisterFurnitureView(FurnitureView furnitureView){
        FurnitureService.RegisterFurnitureView(furnitureView);
    }

    public void UnregisterFurnitureView(FurnitureView furnitureView){
        FurnitureService.UnregisterFurnitureView(furnitureView);
    }

    public void RegisterCharacterView(CharacterView characterView){
        CharacterService.RegisterCharacterView(characterView);
    }

    public void UnregisterCharacterView(CharacterView characterView){
        CharacterService.UnregisterCharacterView(characterView);
    }

   
    public Transform SpawnAnimationProps(string propsName)
    {
        Transform spawnInstance = null;
        if (Application.isPlaying)
        {
            // The first request for a name has no prefab pool yet, so the prefab is loaded and
            // spawned by reference. Later requests spawn by name. A missing prefab is logged and
            // null is returned.
            if(PathologicalGames.PoolManager.Pools["SpawnPool (Props)"].prefabPools.ContainsKey(propsName) == false)
            {
                var propsObj = GetPropsPrefab(propsName);
                if (propsObj)
                {
                    spawnInstance = PathologicalGames.PoolManager.Pools["SpawnPool (Props)"].Spawn(propsObj);
                }
                else
                {
                    Debug.LogFormat("missing propsName: {0}", propsName);
                }
            }
            else
            {
                spawnInstance = PathologicalGames.PoolManager.Pools["SpawnPool (Props)"].Spawn(propsName);
            }
            
        }
        else
        {
            // Outside play mode the pool is bypassed and a plain instance is created.
            GameObject propsPrefab = GetPropsPrefab(propsName);
            spawnInstance = Instantiate(propsPrefab).transform;
        }

        return spawnInstance;
    }

    public void DespawnAnimationProps(Transform props)
    {
        if (Application.isPlaying)
        {
            var pool = PathologicalGames.PoolManager.Pools["SpawnPool (Props)"];
            // In play mode the object goes back to the props pool, reparented under the pool's
            // transform.
            pool.Despawn(props, pool.transform);
        }
        else
        {
            // DestroyImmediate is used outside play mode, where Destroy cannot be used.
            DestroyImmediate(props.gameObject);
        }
    }

    static GameObject GetPropsPrefab(string propsName)
    {
        // Three Resources paths are tried in order: the bare name, then "Animations/" + name, then
        // "Props/" + name. Null is returned if none of them loads.
        GameObject propsObj = Resources.Load<GameObject>(propsName);
        if (propsObj == null)
        {
            propsObj = Resources.Load<GameObject>("Animations/" + propsName);
        }
        if (propsObj == null)
        {
            propsObj = Resources.Load<GameObject>("Props/" + propsName);
        }
        return propsObj;
    }
    
    /// <summary>
    /// spawn product's PropsPrefab from bundle resource.
    /// </summary>
    public Transform SpawnPropsProduct(string propsBundleName, string propsResourcePath)
    {
        // Draining the enumerator runs the load to completion synchronously before the prefab is
        // checked.
        PrefabLoader loader = PrefabLoader.GetOrCreate(propsBundleName, propsResourcePath);
        var enumerator = loader.Load(true);
        while (enumerator.MoveNext()) { };
        if (loader.Prefab) {
            Transform instance = Instantiate(loader.Prefab).transform;
            // The loader is remembered per instance so DespawnPropsProduct can unload it when that
            // instance is removed.
            _propsPrefabLoaders.Add(instance, loader);
            return instance;
        } else {
            return null;
        }
    }

    public void DespawnPropsProduct(Transform props)
    {
        PrefabLoader loader;
        // Instances not created by SpawnPropsProduct have no loader and are only destroyed.
        if (_propsPrefabLoaders.TryGetValue(props, out loader)) {
            _propsPrefabLoaders.Remove(props);
        }
        if (Application.isPlaying)
        {
            Destroy(props.gameObject);
        }
        else
        {
            DestroyImmediate(props.gameObject);
        }
        if (loader != null) {
            loader.Unload();
        }
    }

    public bool IsLowMemoryDevice() {
        // systemMemorySize is reported in megabytes, so devices with 1024 MB or less count as
        // low-memory.
        if(UnityEngine.SystemInfo.systemMemorySize <= 1024) {
            return true;
        } 
        return false;
    }

    public SellaZo.Models.DB.Occasions AssistMode {
        get { return _AssistMode; }
        set { _AssistMode = value; }
    }

    public bool NeedAssist {
        get { return _NeedAssist; }
        set { _NeedAssist = value; }
    }

    // get the occasion's stand designed bg color
    public Color GetOccasionBgColorById(int occasionID) {

        // IconRGB is parsed as hexadecimal. For example, "FFA9A9" gives 0xFFA9A9, which splits
        // into channels 255, 169 and 169, i.e. 1, ≈0.663 and ≈0.663. Non-hex text throws a
        // FormatException.
        int fRGB = Convert.ToInt32(UserDataService.GetOccasion(occasionID).IconRGB,16);
        
        float f1 =((fRGB & 0xFF0000) >> 16) / 255.0f ;
        float f2 =((fRGB & 0xFF00) >> 8) / 255.0f ;
        float f3 =((fRGB & 0xFF)) / 255.0f ;
        return new Color(f1,f2,f3);
    }


    public Color GetOccasionBgColor(string iconName) {
        // The id is taken from the third '/'-segment, up to its first '.'. For example,
        // "a/b/12.png" gives "12.png" and then id 12. A path with fewer than three segments throws
        // IndexOutOfRangeException.
        string[] splitIcon = iconName.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        string[] splitIconId = splitIcon[2].Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
        int id = 0;
        if (int.TryParse(splitIconId[0], out id)) {

            return GetOccasionBgColorById(id);
        }
        // A non-numeric id falls back to this fixed colour, which equals the colour derived from
        // hex "FFA9A9".
        return new Color (1, 0.663f, 0.663f);
    }

    public string GetOccasionName(string iconName) {
        string[] splitIcon = iconName.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        string[] splitIconId = splitIcon[2].Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
        int id = 0;
        if (int.TryParse(splitIconId[0], out id)) {
            // Id 1 and unparsable ids both produce "an event"; any other id uses the occasion's
            // name with "a".
            if (id == 1)
                return "an event";
            return string.Format( "a {0}", UserDataService.GetOccasion(id).OccasionName);
        }
        return "an event";
    }

    public List<Task> GetUserAssistTaskList() {
        List<Task> assistTaskList = new List<Task>();
        // The task table is copied to an array before looping.
        var utAr = UserDataService.GetUserTaskTable().ToArray();
        foreach (UserTask ut in utAr) {
            // HasTask is evaluated first, so GetTask is only called for ids that exist. A task
            // qualifies when its type string is "34", the user task is "started" and its
            // successful assist count is still below the task's VariableD.
            if (UserDataService.HasTask(ut.TaskId) && UserDataService.GetTask(ut.TaskId).TaskType == "34" && ut.State == "started" && ut.SuccessAssistTaskCount < UserDataService.GetTask(ut.TaskId).VariableD)
            {
                
                assistTaskList.Add (UserDataService.GetTask(ut.TaskId));
            }
        }
        return assistTaskList;
    }


    public bool AssistTask {
        get { return _AssistTask; }
        set { _AssistTask = value; }
    }
	
}
