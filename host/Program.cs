// The Unity player's part: builds the first scene's objects in code (there is no scene file), runs
// the player loop and takes typed commands from standard input or a file.
//   dotnet run --project host [dataFolder] [commandFile]     (dataFolder defaults to ./run/data)
// Commands: run N | tap PATH | tapscreen | back | drag PATH DX DY | set PATH VALUE | submit PATH | screen | alert yes|no
// | pause | resume | away SECONDS | wait SECONDS [TEXT] | tool NAME [PATH] | menu PATH "NAME" | field PATH NAME VALUE
// | type GUI/LABEL TEXT | quit   (# starts a comment)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cirrious.MvvmCross.Plugins.UserInteraction.Unity;
using EvdaFen.IO;
using PathologicalGames;
using Rotorz.Tile;
using SellaZo.Services;
using UIKit;
using UnityEngine;

static class Program
{
    const float FrameTime = 1f / 30f;

    /// <summary>The game's log lines so far, which `wait` looks through.</summary>
    static readonly List<string> Logged = new List<string>();

    static int Main(string[] args)
    {
        var sheets = FindSheets();
        var dataFolder = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine("run", "data"));
        TextReader input = args.Length > 1 ? new StreamReader(args[1]) : Console.In;

        Directory.CreateDirectory(dataFolder);
        Application.SetDataFolder(dataFolder);
        // StoragePath's LocalData and the balancing sheets are found relative to the working directory.
        Directory.SetCurrentDirectory(dataFolder);
        BuildAppDb(sheets);
        // The setting that points the game's servers at this machine: the local server stand-in,
        // with the bundle server serving the bundles in the folder "bundles" beside the data folder and
        // the game's contest, profile, club and chat server keeping its state in the data folder.
        Server.LocalServer.Address = new Uri("http://localhost/");
        Server.BundleServer.Start(Path.Combine(Path.GetDirectoryName(dataFolder), "bundles"));
        Server.GameServer.Start("contest-api.example/dev/", Path.Combine(dataFolder, "game_server.json"),
            Path.GetFullPath(StoragePath.Instance.GetStreamingAssetsPath(ProjectPath.APP_DB)));
        // The config server beside it answers from the settings the game ships, copied into the data folder when absent.
        var remoteConfig = Path.Combine(dataFolder, "remote_config.json");
        if (!File.Exists(remoteConfig)) File.Copy(Path.Combine(Path.GetDirectoryName(sheets), "remote_config.json"), remoteConfig);
        Server.ConfigServer.Start("contest-api.example/dev/", remoteConfig);
        // The poll server answers from the polls the game ships.
        Server.PollServer.Start(Path.Combine(Path.GetDirectoryName(sheets), "Polljoy", "polls.json"));
        BuildArt();
        Application.logMessageReceivedThreaded += (condition, stackTrace, type) => { lock (Logged) Logged.Add(condition); };
        BuildScene();
        PlayerLoop.SceneBuilder = name => BuildScene();

        string line;
        Console.Write("> ");
        while (!PlayerLoop.QuitRequested && (line = input.ReadLine()) != null)
        {
            if (input != Console.In) Console.WriteLine(line);
            try { Command(line.Trim()); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
            if (!PlayerLoop.QuitRequested) Console.Write("> ");
        }
        return 0;
    }

    /// <summary>The editor's build step: app.db from the sheets into streaming assets, when absent
    /// or without content (a failed build rolls every table back).</summary>
    static void BuildAppDb(string sheets)
    {
        var appDb = Path.GetFullPath(StoragePath.Instance.GetStreamingAssetsPath(ProjectPath.APP_DB));
        if (File.Exists(appDb))
        {
            if (HasTables(appDb)) return;
            File.Delete(appDb);
        }
        var csv = StoragePath.Instance.GetApplicationPath("Assets", "Project", "CSV");
        Directory.CreateDirectory(csv);
        foreach (var file in Directory.GetFiles(sheets, "*.csv"))
            File.Copy(file, Path.Combine(csv, Path.GetFileName(file)), true);
        new DatabaseManager().CreateAppDb(appDb);
        if (!File.Exists(appDb)) throw new InvalidOperationException("CreateAppDb made no " + appDb);
    }

    static bool HasTables(string db)
    {
        using (var connection = new SQLite.SQLiteConnection(db))
            return connection.ExecuteScalar<int>("SELECT count(*) FROM sqlite_master WHERE type = 'table'") > 0;
    }

    /// <summary>The wardrobe's art (thumbnails, efa packages, prop bundles) is not in the repo: a blank
    /// file at each name the dress-up objects look for under streaming assets, when absent.</summary>
    static void BuildArt()
    {
        var names = new List<string>();
        using (var db = new SQLite.SQLiteConnection(StoragePath.Instance.GetStreamingAssetsPath(ProjectPath.APP_DB)))
        {
            foreach (var item in db.Table<SellaZo.Models.DB.Item>())
                names.AddRange(item.IsEfaAsset ? new[] { item.Thumbnail, item.EfaFileName } : new[] { item.Thumbnail });
            foreach (var props in db.Table<SellaZo.Models.DB.Props>())
                names.AddRange(new[] { props.Thumbnail, props.PropsBundleName1, props.PropsBundleName2, props.PropsBundleName3, props.PropsBundleName4 }
                    .Where(n => !string.IsNullOrEmpty(n)).Select((n, i) => i == 0 ? n : n + ".ggl.assetbundle"));
            foreach (var pose in db.Table<SellaZo.Models.DB.Pose>())
                names.AddRange(new[] { pose.GetThumbnail(), AssetEfaService.GetAnimationPath(pose.BodyAnimationAssetId) });
            foreach (var expression in db.Table<SellaZo.Models.DB.Expression>())
                names.AddRange(new[] { expression.GetThumbnail(), AssetEfaService.GetAnimationPath(expression.FaceAnimationAssetId) });
        }
        foreach (var path in names.Select(n => StoragePath.Instance.GetStreamingAssetsPath(n)).Where(p => !File.Exists(p)))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, new byte[0]);
        }
    }

    static string FindSheets()
    {
        foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                var sheets = Path.Combine(dir.FullName, "Assets", "Project", "CSV");
                if (Directory.Exists(sheets)) return sheets;
            }
        throw new DirectoryNotFoundException("Assets/Project/CSV not found above the working directory");
    }

    /// <summary>The first scene: what the game's code looks up by tag, name or component.</summary>
    static void BuildScene()
    {
        Camera TaggedCamera(string name, string tag)
        {
            var go = new GameObject(name) { tag = tag };
            return go.AddComponent<Camera>();
        }

        var mainCamera = TaggedCamera("Main Camera", "MainCamera");
        mainCamera.gameObject.AddComponent<ScreenCapturer>();
        var dialogCamera = TaggedCamera("DialogCamera", "DialogCamera");
        TaggedCamera("RenderTransparentCamera", "RenderTransparentCamera");
        TaggedCamera("WorldOverlayCamera", "WorldOverlayCamera");

        var ortho = new GameObject("OrthographicCamera").AddComponent<OrthographicCameraSetup>();
        ortho.Camera = new GameObject("Camera").AddComponent<Camera>();
        ortho.Camera.transform.SetParent(ortho.transform);
        ortho.Camera.gameObject.AddComponent<ScreenCapturer>();
        ortho.CharacterRoot = new GameObject("CharacterRoot").transform;
        ortho.CharacterRoot.SetParent(ortho.transform);

        new GameObject("TileController").AddComponent<TileController>();
        var cameraController = new GameObject("CameraController");
        cameraController.AddComponent<CameraController>();
        // The screen's taps that no widget takes reach the camera controller.
        cameraController.AddComponent<TapRecognizer>();
        new GameObject("SpawnPool (Props)").AddComponent<SpawnPool>();
        new GameObject("SpawnPool (Baked)").AddComponent<SpawnPool>();
        var uiRoot = new GameObject("UI Root");
        uiRoot.AddComponent<UIRoot>();
        uiRoot.AddComponent<UICamera>();
        new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
        new GameObject("GameTimeRunner").AddComponent<EvdaFen.GameTimeRunner>();
        // The developer menu's object; its debug console button is off until cheat mode turns it on.
        new GameObject("DevManager(NGUI)").AddComponent<DebugConsoleButton>().enabled = false;
        // The bench the editor's inspector runs its database, preferences and download tests from.
        new GameObject("DebugComponent").AddComponent<Debugging.DebugComponent>();
        // The engineering benches, each on its own object with what its inspector sets: a test
        // texture and three materials to show the results, a camera rendering into a texture, a
        // prefab to instantiate Count times.
        new GameObject("SceneUtils").AddComponent<SceneUtils>();
        new GameObject("ShaderCollection").AddComponent<ShaderCollection>();
        new GameObject("ProducerConsumerTester").AddComponent<ProducerConsumerTester>();
        var natives = new GameObject("NativePluginsDebugger").AddComponent<NativePluginsDebugger>();
        natives.TestTexture = new Texture2D(64, 64, TextureFormat.RGBA32, true);
        natives.TargetMat = new Material(Shader.Find("Unlit/Texture"));
        natives.TargetMat2 = new Material(natives.TargetMat);
        natives.TargetMat3 = new Material(natives.TargetMat);
        var reader = new GameObject("RenderTextureReader").AddComponent<RenderTextureReader>();
        reader.RTTexture = new RenderTexture(64, 64, 24, RenderTextureFormat.ARGB32);
        reader.TheCamera = Child<Camera>(reader.transform, "Camera");
        reader.TheCamera.targetTexture = (RenderTexture)reader.RTTexture;
        reader.TheBaseSkinTexture = new Texture2D(64, 64, TextureFormat.RGBA32, false);
        reader.QuadMaterial = new Material(natives.TargetMat);
        var prefabs = new GameObject("PrefabPerformanceTester").AddComponent<PrefabPerformanceTester>();
        prefabs.PrefabForTest = (GameObject)Resources.Load("Views/UI/FurnitureActionPopover");
        prefabs.Count = 10;
        new GameObject("NotificationController").AddComponent<NotificationController>();
        // Assets the build ships in Resources whose type the code reads back with a cast.
        foreach (var texture in new[] { "omg_splash", "omg_splash_comp", "new_bg_blue", "new_bg_green", "new_bg_pink", "new_bg_yellow" })
            Resources.Load<Texture2D>(texture);

        var gameController = new GameObject("GameController").AddComponent<GameController>();
        gameController.OrthographicCameraSetup = ortho;
        gameController.DialogCamera = dialogCamera;
        // The dialog and orthographic cameras' light mode 0 (the scene's colour is not known: white).
        gameController.DialogAmbientLights = new[] { Color.white };
        // The scene turns the daily special feature on.
        gameController.DailySpecialFeature = true;
        // The tile brushes: index 0 paints a free square.
        var brushes = new OccupiedBrushSettings();
        brushes.OccupiedBrushes = new List<Brush> { new Brush { tilesetIndex = 0, solid = false } };
        brushes.DecorationBrushes = new List<Brush>(brushes.OccupiedBrushes);
        brushes.ContainerBrushes = new List<Brush>(brushes.OccupiedBrushes);
        gameController.OccupiedBrushSettings = brushes;
        // Each boutique's shop, and its shop at each level of the expansion sheet.
        foreach (var shop in ShopPrefabs())
            BuildShopPrefab("Project/AssetBundles/" + shop);
        foreach (var poll in new[] { PolljoyConstants.POLLJOY_APP_UI_MANAGER_16X9, PolljoyConstants.POLLJOY_APP_UI_MANAGER_3X2, PolljoyConstants.POLLJOY_APP_UI_MANAGER_4X3 })
            BuildPollPrefab(poll);
        GameObject.PrefabBuilt -= BuildPrefab;
        GameObject.PrefabBuilt += BuildPrefab;
        new GameObject("AppDelegate").AddComponent<AppDelegate>();
        foreach (var component in Resources.FindObjectsOfTypeAll<MonoBehaviour>()) Deserialize(component);
    }

    /// <summary>The shop prefabs GameController.LoadShop loads: ShopNN/ShopNN and ShopNN/ShopNN_L0x for the sheets' boutiques.</summary>
    static IEnumerable<string> ShopPrefabs()
    {
        var appDb = Path.GetFullPath(StoragePath.Instance.GetStreamingAssetsPath(ProjectPath.APP_DB));
        using (var connection = new SQLite.SQLiteConnection(appDb, false))
        {
            foreach (var row in connection.Query("select boutique_id from boutique"))
                yield return string.Format("Shop{0:00}/Shop{0:00}", Convert.ToInt32(row[0]));
            foreach (var row in connection.Query("select boutique_id, boutique_level from expand_boutique"))
                yield return string.Format("Shop{0:00}/Shop{0:00}_L{1:00}", Convert.ToInt32(row[0]), Convert.ToInt32(row[1]));
        }
    }

    /// <summary>A boutique prefab (asset bundles are not in the repo): the placeholder loaded at the
    /// path gets the parts the shop code reads from fields or needs sized: the containers, the
    /// camera's move area, the grid and the floor and occupied tile systems (10 x 8 squares).</summary>
    static void BuildShopPrefab(string path)
    {
        const int Rows = 10, Columns = 8;
        var shop = Resources.Load<GameObject>(path).transform;
        var controller = shop.GetComponent<ShopController>();
        var container = shop.Find("ShopComponentContainer");
        shop.Find("ShopComponentContainer/Floor").GetComponent<TileSystem>().CreateSystem(Rows, Columns);
        controller.ShopComponentContainer = container.gameObject;
        controller.PreviewContainer = shop.Find("PreviewContainer").gameObject;
        controller.ExpandArea = shop.Find("PreviewContainer/ExpandArea").gameObject;
        controller.BoutiqueIndexer = container.Find("BoutiqueIndexer").GetComponent<EvdaFen.Simulation.BoutiqueIndexer>();
        controller.WallContainer = container.Find("BoutiqueIndexer/Walls").gameObject;
        container.Find("BoutiqueIndexer/Walls/Wall01");
        var moveArea = container.Find("BoutiqueIndexer/CameraMoveArea").GetComponent<BoxCollider>();
        moveArea.size = new Vector3(Rows, 4, Columns);
        moveArea.center = new Vector3(Rows / 2f, 0, Columns / 2f);
        container.GetComponent<GFRectGrid>().renderTo = new Vector3(Rows, 0, Columns);
        container.GetComponent<AstarPath>();
        var gridSystem = container.Find("GridSystem").GetComponent<BaseGridSystem>();
        gridSystem.OccupiedMatrix = container.Find("GridSystem/OccupiedMatrix").GetComponent<TileSystem>();
        gridSystem.OccupiedMatrix.CreateSystem(Rows, Columns);
    }

    /// <summary>The poll SDK's window prefab: the parts Polljoy finds by name (question, choices, close,
    /// reward and thank-you parts), the buttons taking taps through PollSelectScript.</summary>
    static void BuildPollPrefab(string path)
    {
        var ui = Resources.Load<GameObject>(path).transform;
        var parts = new List<string>
        {
            PolljoyConstants.POLL_MAIN_PANEL, PolljoyConstants.POLL_BG, PolljoyConstants.POLL_OVERLAY, PolljoyConstants.POLL_TEXTURE,
            PolljoyConstants.POLL_QUESTION_VIEW, PolljoyConstants.POLL_QUESTION, PolljoyConstants.POLL_OPEN_RESPONSE,
            PolljoyConstants.POLL_SUBMIT_BUTTON_SUBMIT, PolljoyConstants.POLL_CLOSE_BUTTON_COLOR, PolljoyConstants.POLL_CLOSE_BUTTON_TEXTURE,
            PolljoyConstants.POLL_REWARD_VIEW, PolljoyConstants.POLL_REWARD_BUTTON, PolljoyConstants.POLL_EARN_VIEW,
            PolljoyConstants.POLL_EARN_VIEW_EARN_LABEL, PolljoyConstants.POLL_COLLECT_EARN_VIEW, PolljoyConstants.POLL_COLLECT_EARN_COUNT,
            PolljoyConstants.POLL_DEFAULT_REWARD_ICON, PolljoyConstants.POLL_THANKS_BUTTON_LABEL,
        };
        var buttons = new List<string>
        {
            PolljoyConstants.POLL_CLOSE_BUTTON, PolljoyConstants.POLL_SUBMIT_BUTTON, PolljoyConstants.POLL_COLLECT_REWARD_BUTTON,
            PolljoyConstants.POLL_IMAGEPOLL_MAIN_TEXTURE, PolljoyConstants.POLL_IMAGEPOLL_CONFIRM_BUTTON,
        };
        for (var i = 1; i <= 4; i++)
            buttons.Add(PolljoyConstants.POLL_IMAGEPOLL_TEXTURE + i);
        foreach (var part in parts) ui.Find(part);
        foreach (var button in buttons) ui.Find(button).gameObject.AddComponent<PollSelectScript>();
        // A choice: its option takes the tap, its button shows the choice in its label.
        for (var i = 1; i <= 4; i++)
        {
            var option = ui.Find(PolljoyConstants.POLL_MC_OPTION_PREFIX + i);
            option.gameObject.AddComponent<PollSelectScript>();
            var button = option.Find(PolljoyConstants.POLL_MC_BUTTON_PREFIX + i);
            button.GetComponent<QuestionUIManger>().Label = button.Find(PolljoyConstants.POLL_MC_LABEL_PREFIX + i).gameObject;
        }
    }

    /// <summary>What a component's prefab holds beyond its fields that the code reads: children as a
    /// list or by name, an input's label, fields the code fills itself.</summary>
    static void BuildPrefab(Component view)
    {
        if (view is UIInput input)
            input.label = Child<UILabel>(input.transform, "Label");
        if (view is FurnitureEditView edit)
        {
            // One colour button (a toggle) and swatch per colour variation the view model offers.
            edit.ColorVariationButtons = Enumerable.Range(0, 4).Select(i => Child<UIButton>(edit.ColorVariationView.transform, "ColorVariation" + i)).ToArray();
            edit.ColorVariations = edit.ColorVariationButtons.Select(b => b.gameObject.AddComponent<UISprite>()).ToArray();
            foreach (var button in edit.ColorVariationButtons) button.gameObject.AddComponent<UIToggle>();
        }
        // The tab toggles sit in the tab strip's container, which reports the one switched on; the
        // order button in the product details' container, shown with a product.
        if (view is OrderView order)
        {
            order.ToggleGrid.transform.SetParent(order.AssetGroups.UIContainer.transform, false);
            foreach (var tab in new[] { "ToggleFashion", "ToggleAccessory", "ToggleBeauty", "ToggleSpecial" })
                Child<UIToggle>(order.ToggleGrid.transform, tab);
            order.OrderButton.transform.SetParent(order.AssetDetails.UIContainer.transform, false);
        }
        // The design popup's content sits in its panel, shown with a product to design.
        if (view is DesignPopupView design)
            foreach (var child in design.transform.Cast<Transform>().ToList())
                if (child.gameObject != design.Panel.gameObject) child.SetParent(design.Panel.transform, false);
        // A contest result's reward labels sit in their groups, shown for a reward won.
        if (view is ContestResultPanelView result)
        {
            result.RewardGems.transform.SetParent(result.RewardGemsGroup.transform, false);
            result.RewardCoins.transform.SetParent(result.RewardCoinsGroup.transform, false);
            foreach (var part in new Component[] { result.RewardItemName, result.RewardItemImage, result.HiddenImage })
                part.transform.SetParent(result.RewardItemGroup.transform, false);
        }
        // A filter option's name input sits in its name container, shown for the name option only.
        if (view is FilterSubElementView option)
            option.Input.transform.SetParent(option.NameContainer.transform, false);
        if (view is DecorateView decorate)
            foreach (var tab in new[] { "ToggleFurniture", "ToggleWallFloor", "ToggleDisplays" })
                Child<UIToggle>(decorate.FurnitureGroups.UIContainer.transform, tab);
        // These two instantiate their progress view themselves; the prefab leaves the field empty.
        if (view is StatusBarView status) ClearField(ref status.DownloadProgress);
        if (view is ProfilePanelView profile)
        {
            ClearField(ref profile.DownloadProgress);
            // The profile and portfolio tabs, the portfolio's category tabs, and its pages: the
            // entries' list or the category's empty message.
            Tabs(profile.MainToggles, false, "Profile", "Portfolio");
            Tabs(profile.PorfolioTypeToggles, false, "Dress", "Shop", "Makeup", "Daily");
            var pages = Tabs(profile.PorfolioContainerToggles, true, "HasPorfolio", "NoFashion", "NoBoutique", "NoMakeup", "NoDaily");
            foreach (var part in new Component[] { profile.PorfolioList, profile.PageContainer, profile.HasPorfolioGrid })
                part.transform.SetParent(pages[0].Container.transform, false);
        }
        // GameController builds the advice panel at the scene's root: it shows under the UI root, its parts in the container that Enabled shows.
        if (view is AskForAdviceView advice && advice.transform.parent == null)
        {
            advice.transform.SetParent(GameObject.Find("UI Root").transform, false);
            foreach (var part in new Component[] { advice.NameInput, advice.CloseBtn, advice.SendBtn, advice.EditNameBtn, advice.Title, advice.SendBtnText, advice.Texture })
                part.transform.SetParent(advice.SelfContainer.transform, false);
        }
        if (view is MainMenuView main)
        {
            // The menu bar prefab: its buttons and blocks sit in the top-right bar, which the view
            // moves under its MenuBarRoot; the prefab itself is an asset, not a child of the view.
            var bar = main.MenuBarContainerPrefabB;
            foreach (var child in bar.transform.Cast<Transform>().ToList())
                if (child.gameObject != bar.TopRightMenuBar) child.SetParent(bar.TopRightMenuBar.transform, false);
            bar.transform.SetParent(null, false);
            // The snapshot buttons sit in their panels: taking, then the preview of the picture.
            foreach (var button in new Component[] { main.TakeSnapshotBackButton, main.TakeBoutiqueSnapshotButton })
                button.transform.SetParent(main.TakeBoutiqueSnapshotPanel.transform, false);
            foreach (var part in new Component[] { main.SaveBoutiqueSnapshotButton, main.CancelBoutiqueSnapshotButton, main.ShareBoutiqueSnapshotButton, main.OkBoutiqueSnapshotButton, main.SnapshotBoutiqueTexture })
                part.transform.SetParent(main.ShowBoutiqueSnapshotPreviewPanel.transform, false);
        }
        if (view is QuestPanelView quests)
        {
            // Each page's list sits in its page's panel; the completed list's wrap content holds
            // the rows it recycles.
            quests.QuestList.transform.SetParent(quests.QuestPanel.transform, false);
            quests.TaskList.transform.SetParent(quests.TaskPanel.transform, false);
            quests.QuestCompletedList.transform.SetParent(quests.QuestCompletedPanel.transform, false);
            for (int i = 0; i < 4; i++) new GameObject("Row" + i).transform.SetParent(quests.QuestCompletedWrapContent.transform, false);
            RewardRows(quests.Grid, quests.LabelQuestRewardGems, quests.LabelQuestRewardCoins, quests.LabelQuestRewardTickets, quests.LabelQuestRewardExp);
        }
        if (view is Assets.Scripts.Mono.Views.UI.QuestRewardView reward)
            RewardRows(reward.Grid, reward.LabelQuestRewardGems, reward.LabelQuestRewardCoins, reward.LabelQuestRewardTickets, reward.LabelQuestRewardExp);
        if (view is DressupView dressup)
        {
            foreach (var tab in new[] { dressup.FashionTab, dressup.DailySpecialTab, dressup.BeautyTab, dressup.BrandTab, dressup.WornTab, dressup.ContestTab, dressup.VipShopTab })
                tab.transform.SetParent(dressup.TabGrid.transform, false);
            // The coin label sits in its own container, which the social dress-up hides.
            var coin = new GameObject("CoinContainer") { isPlaceholder = true };
            coin.transform.SetParent(dressup.transform, false);
            dressup.LabelCoin.transform.SetParent(coin.transform, false);
        }
    }

    /// <summary>Each reward label in its own row of the grid, the row hidden for a reward of nothing.</summary>
    static void RewardRows(UIGrid grid, params UILabel[] labels)
    {
        foreach (var label in labels)
        {
            var row = new GameObject(label.name.Replace("LabelQuest", ""));
            row.transform.SetParent(grid.transform, false);
            label.transform.SetParent(row.transform, false);
        }
    }

    static T Child<T>(Transform parent, string name) where T : Component
    {
        var child = new GameObject(name).AddComponent<T>();
        child.transform.SetParent(parent, false);
        return child;
    }

    /// <summary>A toggle group's toggles: tabs (a button each), or pages (a container each, with its label).</summary>
    static List<ToggleItem> Tabs(ToggleManager tabs, bool pages, params string[] names)
    {
        foreach (var name in names)
        {
            var page = pages ? new GameObject(name) : null;
            page?.transform.SetParent(tabs.transform, false);
            tabs.AddToggleItem(new ToggleItem { Name = name, Button = pages ? null : Child<UIButton>(tabs.transform, name), Label = pages ? Child<UILabel>(page.transform, "Label") : null, Container = page }, false);
        }
        return tabs.ToggleItemList;
    }

    static void ClearField<T>(ref T field) where T : Component
    {
        UnityEngine.Object.DestroyImmediate(field.gameObject);
        field = null;
    }

    /// <summary>What loading a scene does to a component's serialized fields: a public field left
    /// null that Unity serializes (string, array, list, UnityEvent, [Serializable] class) is made empty.</summary>
    static void Deserialize(MonoBehaviour component)
    {
        foreach (var field in component.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
        {
            var type = field.FieldType;
            if (field.IsInitOnly || field.GetValue(component) != null || typeof(UnityEngine.Object).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface) continue;
            if (type == typeof(string)) field.SetValue(component, "");
            else if (type.IsArray) field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
            else if ((type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) || type.Namespace == "UnityEngine.Events"
                     || (type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null))
                field.SetValue(component, Activator.CreateInstance(type));
        }
    }

    static void Command(string line)
    {
        if (line.Length == 0 || line.StartsWith("#")) return;
        var parts = line.Split(' ', 2);
        var rest = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "run":
                for (var frames = rest.Length > 0 ? int.Parse(rest) : 1; frames > 0; frames--) RunFrame();
                break;
            case "wait":
                // Frames run in real time (the downloads run on worker threads) for that many seconds, or
                // until a log line holds the text after them or the object at that path shows.
                var until = rest.Split(' ', 2);
                for (var frames = (int)(float.Parse(until[0], System.Globalization.CultureInfo.InvariantCulture) / FrameTime); frames > 0 && (until.Length < 2 || !Shown(until[1])); frames--)
                {
                    RunFrame();
                    System.Threading.Thread.Sleep((int)(FrameTime * 1000));
                }
                break;
            case "tap" when rest.StartsWith("GUI/"):
                // A button of the last OnGUI pass, by its text (line breaks as spaces).
                GUILayout.Press(GUILayout.Drawn.FirstOrDefault(b => b.Replace('\n', ' ') == rest.Substring(4)) ?? throw new ArgumentException("no GUI button " + rest));
                RunFrame();
                RunFrame();
                break;
            case "type":
                // Text typed into a text field of the last OnGUI pass, named by the label before it.
                var typedAt = rest.LastIndexOf(' ');
                var field = rest.Substring(4, typedAt - 4);
                GUILayout.Type(GUILayout.Fields.Contains(field) ? field : throw new ArgumentException("no GUI text field " + field), rest.Substring(typedAt + 1));
                RunFrame();
                break;
            case "field":
                // The inspector sets a public field of a component on the object: field PATH NAME VALUE.
                var words = rest.Split(' ');
                var owner = Find(string.Join(" ", words.Take(words.Length - 2)));
                var member = owner.GetComponentsInChildren<MonoBehaviour>(true).Where(c => c.gameObject == owner).Select(c => (c, f: c.GetType().GetField(words[words.Length - 2])))
                    .FirstOrDefault(x => x.f != null);
                if (member.f == null) throw new ArgumentException("no public field " + words[words.Length - 2]);
                member.f.SetValue(member.c, Convert.ChangeType(words[words.Length - 1], member.f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "tap":
                // A disabled button, or one whose collider is off, takes no tap.
                var tapped = Find(rest);
                var tappedButton = Own<UIButton>(tapped.transform);
                var tappedCollider = Own<Collider>(tapped.transform);
                if ((tappedButton == null || tappedButton.isEnabled) && (tappedCollider == null || tappedCollider.enabled)) UICamera.Notify(tapped, "OnClick", null);
                PlayerLoop.RunFrame(FrameTime);
                break;
            case "tool":
                // The editor's database tools, as its menu runs them: the file they work on
                // (default: app.db in the streaming assets, or a new file in the data folder), then
                // the files they wrote.
                var tool = rest.Split(' ', 2);
                var appDb = Path.GetFullPath(StoragePath.Instance.GetStreamingAssetsPath(ProjectPath.APP_DB));
                var target = Path.GetFullPath(tool.Length > 1 ? tool[1] : tool[0] == "CreateAppDb" ? "app_tool.db" : tool[0] == "CreateUserDb" ? "user_tool.db" : appDb);
                var before = Directory.GetFiles(".", "*", SearchOption.AllDirectories).ToDictionary(f => Path.GetFullPath(f), File.GetLastWriteTimeUtc);
                var manager = new DatabaseManager();
                switch (tool[0])
                {
                    case "CreateAppDb": manager.CreateAppDb(target); break;
                    case "CreateUserDb": manager.CreateUserDb(target); break;
                    case "CheckUserDB": (Cirrious.CrossCore.Mvx.CanResolve<DatabaseManager>() ? Cirrious.CrossCore.Mvx.Resolve<DatabaseManager>() : manager).CheckUserDB(); break;
                    case "GeneratingContestToolSql": manager.GeneratingContestToolSql(target); break;
                    case "ExportProductTime": manager.ExportProductTime(target); break;
                    default: throw new ArgumentException("tools: CreateAppDb | CreateUserDb | CheckUserDB | GeneratingContestToolSql | ExportProductTime");
                }
                // A failed content build rolled back all it wrote (its exception is logged).
                if (tool[0] == "CreateAppDb" && !HasTables(target)) break;
                foreach (var file in Directory.GetFiles(".", "*", SearchOption.AllDirectories).Select(Path.GetFullPath))
                    if (!before.TryGetValue(file, out var time) || time != File.GetLastWriteTimeUtc(file)) Console.WriteLine("wrote " + file);
                break;
            case "menu":
                // The inspector's context menu: the action of that name on a component of the object
                // (or an [Inspect] method's button, by the method's name).
                var quote = rest.IndexOf('"');
                var item = rest.Substring(quote).Trim('"');
                var holder = Find(rest.Substring(0, quote).Trim());
                var actions = holder.GetComponentsInChildren<MonoBehaviour>(true).Where(c => c.gameObject == holder)
                    .SelectMany(c => c.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                        .Where(m => m.GetCustomAttributes(typeof(ContextMenu), true).Cast<ContextMenu>().Any(a => a.menuItem == item)
                            || (m.Name == item && m.IsDefined(typeof(AdvancedInspector.InspectAttribute), true))).Select(m => (c, m))).ToList();
                if (actions.Count == 0) throw new ArgumentException("no context menu item \"" + item + "\"");
                // An action's own exception is reported as the inspector shows it (a native library this
                // machine lacks: DllNotFoundException).
                try { actions[0].m.Invoke(actions[0].c, null); }
                catch (System.Reflection.TargetInvocationException e)
                {
                    throw new InvalidOperationException(e.InnerException.GetType().Name + ": " + e.InnerException.Message.Split('\n')[0].Trim());
                }
                RunFrame();
                break;
            case "tapscreen":
                // A finger taps the empty screen: the gesture library recognizes it.
                foreach (var recognizer in UnityEngine.Object.FindObjectsOfType<TapRecognizer>()) recognizer.Recognize();
                PlayerLoop.RunFrame(FrameTime);
                break;
            case "back":
                // Android's back key.
                Input.ReleaseKey(KeyCode.Escape);
                PlayerLoop.RunFrame(FrameTime);
                break;
            case "set":
                var at = rest.LastIndexOf(' ');
                var go = Find(rest.Substring(0, at));
                var value = rest.Substring(at + 1);
                if (value == "\"\"") value = ""; // an empty value
                var toggle = Own<UIToggle>(go.transform); // not one made by the lookup on a placeholder input
                if (toggle != null) toggle.value = bool.Parse(value);
                else go.GetComponent<UIInput>().value = value;
                PlayerLoop.RunFrame(FrameTime);
                break;
            case "drag":
                // A finger drags over the object by DX, DY pixels and lifts (the gesture library's OnDrag).
                var drag = rest.Split(' ');
                var dragged = Find(string.Join(" ", drag.Take(drag.Length - 2)));
                var delta = new Vector2(float.Parse(drag[drag.Length - 2]), float.Parse(drag[drag.Length - 1]));
                dragged.SendMessage("OnDrag", new DragGesture { State = GestureRecognitionState.InProgress, DeltaMove = delta }, SendMessageOptions.DontRequireReceiver);
                dragged.SendMessage("OnDrag", new DragGesture { State = GestureRecognitionState.Ended }, SendMessageOptions.DontRequireReceiver);
                PlayerLoop.RunFrame(FrameTime);
                break;
            case "submit":
                // The return key on an input.
                Own<UIInput>(Find(rest).transform).Submit();
                PlayerLoop.RunFrame(FrameTime);
                break;
            case "screen":
                foreach (var view in Views()) Print(view.transform, view.GetType().Name, FullPath(view.transform));
                if (Polljoy.polljoyUI != null) Print(Polljoy.polljoyUI.transform, "Polljoy", Polljoy.polljoyUI.name);
                if (GUILayout.Drawn.Count + GUILayout.Fields.Count > 0) Console.WriteLine("[GUI]");
                foreach (var button in GUILayout.Drawn) Console.WriteLine("  GUI/" + button.Replace('\n', ' ') + ": button");
                foreach (var textField in GUILayout.Fields) Console.WriteLine("  GUI/" + textField + ": text field");
                break;
            case "alert":
                var alert = Views().OfType<MvxAlertController>().LastOrDefault() ?? throw new InvalidOperationException("no alert shown");
                // "no" is the Cancel button where the alert offers one, else its close button.
                var answer = rest == "yes" ? alert.ConfirmButton : alert.CancelButton.gameObject.activeInHierarchy ? alert.CancelButton : alert.CloseButton;
                UICamera.Notify(answer.gameObject, "OnClick", null);
                PlayerLoop.RunFrame(FrameTime);
                break;
            case "pause":
                // The app goes to the background.
                PlayerLoop.SendApplicationPause(true);
                break;
            case "resume":
                // The app comes back to the foreground.
                PlayerLoop.SendApplicationPause(false);
                PlayerLoop.RunFrame(FrameTime);
                break;
            case "away":
                // The device's clock moves on, as when the player is away that long.
                DeviceClock.MoveOn(double.Parse(rest));
                break;
            case "quit":
                // The player leaves the app: it goes to the background, then ends.
                PlayerLoop.SendApplicationPause(true);
                Application.Quit();
                break;
            default:
                Console.WriteLine("commands: run N | tap PATH | tapscreen | back | drag PATH DX DY | set PATH VALUE | submit PATH | screen | alert yes|no | pause | resume | away SECONDS | wait SECONDS [TEXT] | tool NAME [PATH] | menu PATH \"NAME\" | field PATH NAME VALUE | type GUI/LABEL TEXT | quit");
                break;
        }
    }

    /// <summary>A frame. The start's bundle update steps run on worker threads, which on a device have
    /// real time between frames: while the start view shows, a frame first lets them finish (up to 1 s).</summary>
    static void RunFrame()
    {
        if (GameObject.Find("UI Root") != null && Views().OfType<StartView>().Any())
            System.Threading.SpinWait.SpinUntil(() => EvdaFen.Threading.ThreadService.SmartThreadPool.IsIdle, 1000);
        PlayerLoop.RunFrame(FrameTime);
    }

    /// <summary>Whether a log line so far holds text, or text is the path of an active object.</summary>
    static bool Shown(string text)
    {
        lock (Logged) if (Logged.Any(line => line.Contains(text))) return true;
        try { return Find(text) != null; }
        catch (Exception) { return false; }
    }

    /// <summary>The active views: view controllers under the UI root not inside another view.</summary>
    static IEnumerable<UIViewController> Views()
    {
        var root = GameObject.Find("UI Root");
        return root.GetComponentsInChildren<UIViewController>()
            .Where(v => v.transform.parent == null || v.transform.parent.GetComponentInParent<UIViewController>() == null);
    }

    /// <summary>A hierarchy path from a root object, e.g. "UI Root/StartView/StartButton"; among
    /// siblings of the same name, "Name#2" is the second.</summary>
    static GameObject Find(string path)
    {
        var parts = path.Split('/');
        var t = GameObject.Find("/" + parts[0])?.transform;
        foreach (var part in parts.Skip(1))
        {
            if (t == null) break;
            var at = part.LastIndexOf('#');
            var name = at < 0 ? part : part.Substring(0, at);
            var index = at < 0 ? 1 : int.Parse(part.Substring(at + 1));
            t = t.Cast<Transform>().Where(c => c.name == name && c.gameObject.activeInHierarchy).Skip(index - 1).FirstOrDefault();
        }
        return t != null && t.gameObject.activeInHierarchy ? t.gameObject : throw new ArgumentException("no active object " + path);
    }

    /// <summary>The name a path gives the child: with "#k" when siblings share its name.</summary>
    static string PathName(Transform child)
    {
        var same = child.parent.Cast<Transform>().Where(c => c.name == child.name && c.gameObject.activeInHierarchy).ToList();
        return same.Count > 1 ? child.name + "#" + (same.IndexOf(child) + 1) : child.name;
    }

    static string FullPath(Transform t)
    {
        return t.parent == null ? t.name : FullPath(t.parent) + "/" + PathName(t);
    }

    /// <summary>The component of type T on t itself, without making one on a placeholder.</summary>
    static T Own<T>(Transform t) where T : Component
    {
        return t.GetComponentsInChildren<T>(true).FirstOrDefault(c => c.transform == t);
    }

    /// <summary>Prints the active widgets under t, one line each with its full path.</summary>
    static void Print(Transform t, string title, string path)
    {
        if (title != null) Console.WriteLine("[" + title + "] " + path);
        if (!t.gameObject.activeInHierarchy) return;
        var shown = new List<string>();
        var label = Own<UILabel>(t);
        if (label != null && !string.IsNullOrEmpty(label.text)) shown.Add("\"" + label.text + "\"");
        var sprite = Own<UISprite>(t);
        if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) shown.Add("sprite " + sprite.spriteName);
        var toggle = Own<UIToggle>(t);
        if (toggle != null) shown.Add("toggle " + (toggle.value ? "on" : "off"));
        var inputField = Own<UIInput>(t);
        if (inputField != null) shown.Add("input \"" + inputField.value + "\"");
        var button = Own<UIButton>(t);
        if (button != null) shown.Add(button.isEnabled ? "button" : "button (disabled)");
        if (shown.Count > 0) Console.WriteLine("  " + path + ": " + string.Join(", ", shown));
        foreach (Transform child in t)
            Print(child, null, path + "/" + PathName(child));
    }
}
