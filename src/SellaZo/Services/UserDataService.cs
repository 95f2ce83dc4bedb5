/*
 * Holds the game's database link and its table caches, and warms those caches on background
 * threads. The Connection property hands out a FakeConnection until a real ISQLiteConnection is
 * assigned. At that point, actions queued on the fake's CallBackList are replayed on the real
 * link, each in its own transaction, and the list is reset. Two lazily built thread pools exist,
 * and the pre-init methods queue work items onto STP. Each item reads one cached property so its
 * getter runs off the caller's thread, and the result handles are collected in grouped lists. The
 * profiler helpers act only when the live link is a ProfilerConnection.
 */
using Amib.Threading;
using EvdaFen.Data;
using SellaZo.Models.DB;
using SQLite;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using UnityEngine;

/// <summary>
/// 用來呼叫取得db資料的服務
/// </summary>
    public partial class UserDataService : IDataAccessObject, INotifyPropertyChanged
    {
        #region Member
        /// <summary>
        /// One filter state per filter type (dress-up, order, deco), each created with the instance
        /// so it is non-null from construction, as is the sort state below.
        /// </summary>
        private FilterParm _DressupFilterParm = new FilterParm(FilterParm.FilterTypeEnum.DRESS_UP);
        private FilterParm _OrderFilterParm = new FilterParm(FilterParm.FilterTypeEnum.ORDER);
        private FilterParm _DecoFilterParm = new FilterParm(FilterParm.FilterTypeEnum.DECO);

        private SortParm _SortingParm = new SortParm();

        /// <summary>
        /// Never returns null. While _Connection is null, every read writes a FakeConnection note
        /// to the transaction log and returns the fake, so callers always get an object they can
        /// call before the real link is set.
        /// </summary>
        public SQLite.ISQLiteConnection Connection {
            get
            {
                if (_Connection == null)
                {
                    AppDelegate.DebugLog.LogToTransactionFile(
                        "\n" + string.Join(
                            ",",
                            new string[]
                            {
                                "FakeConnection",
                                string.Format("{0}\n{1}", "Using FakeConnection", string.Empty) + "\n======end=====\n\n"
                            }), true);
                    return _FakeConnection;
                }

                return _Connection;
            }
            // A non-null value replays the fake's queued callbacks in list order, one
            // RunInTransaction call per callback, so each runs in its own transaction rather than
            // one shared transaction.
            set {
                if (value != null)
                {
                    _Connection = value;
                    // The list is replaced only after the loop finishes. Callbacks are then not
                    // replayed again on a later assignment.
                    if (_FakeConnection.CallBackList.Count > 0)
                    {
                        // Example: with callbacks A then B queued, assigning the real link runs A
                        // in one transaction, then B in a second, then leaves CallBackList empty.
                        foreach (Action callback in _FakeConnection.CallBackList)
                        {
                            Action callback2 = callback;
                            _Connection.RunInTransaction(callback2);
                        }
                        // A new list is assigned rather than the old one cleared, so any other
                        // reference to the old list keeps its contents.
                        _FakeConnection.CallBackList = new List<Action>();
                    }
                }
                else
                {
                    // Assigning null stores the fake itself in _Connection. From then on the
                    // getter returns it without logging, and a later non-null assignment still
                    // replays whatever the fake queued in the meantime.
                    _Connection = _FakeConnection;
                }
            }
        }

        /// <summary>
        /// Created with the service so the getter always has a fallback. Its CallBackList holds the
        /// work captured before a real link exists.
        /// </summary>
        private FakeConnection _FakeConnection = new FakeConnection();
        private ISQLiteConnection _Connection;

        /// <summary>
        /// Set by the constructor, so it refers to the most recently constructed instance and is
        /// null until one is built.
        /// </summary>
        public static UserDataService Instance;

        public UserDataService()
        {
            Instance = this;
        }

        public int BASE_MAX_KEY = 12;
        private SmartThreadPool _STP;
        private SmartThreadPool _STP2;
        /// <summary>
        /// Handles of queued warm-up work, grouped by list: the pre-init methods put catalogue and
        /// user-furniture reads in ThreadWork, other user-data reads in ThreadWork2, and quest and
        /// task reads in QuestWork.
        /// </summary>
        private List<IWorkItemResult> ThreadWork = new List<IWorkItemResult>();
        private List<IWorkItemResult> ThreadWork2 = new List<IWorkItemResult>();
        private List<IWorkItemResult> ThreadWork3 = new List<IWorkItemResult>();
        private List<IWorkItemResult> QuestWork = new List<IWorkItemResult>();

        public int INIT_KEY;
        private IList<GeneralConfig> _GeneralConfigList;
        private List<BundleDownloadInfo> _BundleDownloadInfoList;
        private IDictionary<int, List<Product>> _productListByCategory;
        private IDictionary<int, Product> _vipShopProductList;
        private IDictionary<int, List<YouCustomization>> _youCustomtizationListByCategory;
        private IDictionary<int, YouCustomization> _vipShopYouCustomizationList;
        public Dictionary<int, Product> ProductListByItemKey;
        private IDictionary<int, YouCustomization> _youCustomizationDict;
        private IDictionary<int, YouCustomization> _youCustomizationByIdDict;
        private IDictionary<int, Product> _ProductList;
        public Item CurrentPreviewItem;
        private IList<CustomerName> _CustomerNameList;
        private AssetTagListGenerator _AssetTagListGenerator;
        private IDictionary<int, Furniture> _FurnitureDict;
        private List<UserFurniture> _UserFurnitureList;
        private IList<Wallpaper> _WallpaperList;
        private IList<Boutique> _BoutiqueList;
        private IList<UserBoutique> _UserBoutiqueList;
        private Dictionary<int, UserFurnitureInventory> _userInventoryDictionary;
        private IList<FurnitureColor> _FurnitureColorList;
        private IList<Slot> _SlotList;
        private ObservableCollection<UserSlot> _UserSlotList;
        private IDictionary<int, UserProduct> _UserAssetDict;
        public bool ChartboostAdsShown;
        private UserData _UserData;
        public Action<int> OnLevelUpAction;
        public bool IsInitVipComplete;
        private IList<LevelConfig> _LevelConfigList;
        private IList<VIPLevelConfig> _VIP_LevelConfigList;
        private IDictionary<int, MetaCategory> _MetaCategoryList;
        private IDictionary<int, Category> _CategoryList;
        private IList<Brand> _BrandList;
        private IList<Manufacturer> _manufacturerList;
        private IList<FurnitureLevelLimit> _FurnitureLevelLimitList;
        private IDictionary<int, SlideBG> _SlideBGList;
        private IList<RushSlot> _rushSlotList;
        private IList<FloorTile> _floorTileList;
        private IList<UserFloorTileInventory> _userFloorTileInventoryList;
        private IList<FurnitureType> _furnitureTypeList;
        private bool firstOrderDone;
        private IDictionary<int, ExpandBoutique> _ExpandBoutiqueList;
        /// <summary>
        /// Nullable, so these stay null until first recorded and an unset time is distinguishable
        /// from a recorded zero.
        /// </summary>
        private float? LastCustomerSpawnTime;
        private float? LastOnlineSellTime;
        private float? LastNUXStatSendTime;
        private bool IsSpawningCustomer;
        /// <summary>
        /// Compile-time constants, so their values are copied into any code that uses them when
        /// that code is built.
        /// </summary>
        public const int CurrentMaxLevelCap = 80;
        public const int CurrentMaxVIPLevelCap = 10;
        private List<UserMannequinWornItem> _userMannequinWornItemList;
        private List<SpecialDealContent> _SpecialDealContentList;
        private List<SpecialDeal> _SpecialDeals;
        private Dictionary<int, SpecialDeal> _userBoughtSpecialDealDict;
        private Dictionary<int, UserSpecialDeal> _userSpecialDealDict;
        private Dictionary<RewardDealSet, List<RewardDealSetContent>> _FullRewardDealSetDict;
        private List<RewardDealSet> _RewardDealSetList;
        private List<int> _userRewardDealList;
        private Dictionary<int, ColorTag> _colorTagDict;
        private Dictionary<int, FeatureTag> _featureTagDict;
        private System.Random _Random;
        public Dictionary<int, QuestEvent> _QuestEvent;
        public bool RandomDailyNewItemIfNoItemToday;
        private Dictionary<int, IDressupObject> _DailySpecialItems;
        public int DailySpecialItemVideoAdsNotAvailableCounter;
        /// <summary>
        /// Unlike most caches above, which start null, this dictionary and the slide-show
        /// dictionary start as empty dictionaries.
        /// </summary>
        private Dictionary<int, List<Product>> _productListByBrand = new Dictionary<int, List<Product>>();
        public int NUXLevel = 5;
        public int PolljoyLevel = 3;
        public int PushNotificationLevel = 4;
        public int ContestUnlockLevel = 5;
        public int MapUnlockLevel = 7;
        public int VIPUnlockLevel = 4;
        private int MaxCustomerCount = 10;
        /// <summary>
        /// Actions come out in the order they were enqueued; the queue is public, so other code can
        /// add to it.
        /// </summary>
        public Queue<Action> IapQueue = new Queue<Action>();
        private int _mysteryBoxPickBase = -1;
        private int _mysteryBoxExtraForWeek = -1;
        /// <summary>
        /// Format pattern of a two-digit day, two-digit month and four-digit year with no
        /// separators.
        /// </summary>
        private string dailySpecialDateFormat = "ddMMyyyy";

        /// <summary>
        /// Created on the first read with one to four worker threads and kept for the life of the
        /// service. Both warm-up methods below queue onto this pool.
        /// </summary>
        public SmartThreadPool STP
        {
            get
            {
                if (_STP == null)
                {
                    _STP = new SmartThreadPool(new STPStartInfo()
                    {
                        MinWorkerThreads = 1,
                        MaxWorkerThreads = 4,
                    });
                }

                return _STP;
            }
        }

        /// <summary>
        /// Same setup as STP but a separate pool, so work queued here does not compete for STP's
        /// four threads. Nothing shown here queues onto it.
        /// </summary>
        public SmartThreadPool STP2 {
            get
            {
                if (_STP2 == null)
                {
                    _STP2 = new SmartThreadPool(new STPStartInfo()
                    {
                        MinWorkerThreads = 1,
                        MaxWorkerThreads = 4,
                    });
                }

                return _STP2;
            }
        }

        /// <summary>
        /// Reads _Connection directly rather than Connection, so no fake-connection log line is
        /// written. Does nothing unless the live link is a ProfilerConnection, since a null or fake
        /// link fails the cast.
        /// </summary>
        public void ListAccess() {
            var profiler = _Connection as ProfilerConnection;
            if (profiler != null) {
                profiler.ListAccess();
            }
        }

        /// <summary>
        /// Same guard as ListAccess: starts the profiler's logging only on a ProfilerConnection,
        /// otherwise a no-op.
        /// </summary>
        public void StartLog() {
            var profiler = _Connection as ProfilerConnection;
            if (profiler != null) {
                profiler.StartLog();
            }
        }

        /// <summary>
        /// Same guard as ListAccess: stops the profiler's logging only on a ProfilerConnection,
        /// otherwise a no-op.
        /// </summary>
        public void StopLog() {
            var profiler = _Connection as ProfilerConnection;
            if (profiler != null) {
                profiler.StopLog();
            }
        }

        /// <summary>
        /// Readable by anyone but settable only inside this class.
        /// </summary>
        public bool IsInited { get; private set; }

        /// <summary>
        /// Queues one work item per player-data property. Each lambda reads the property and
        /// discards the value, so the property's getter runs on an STP worker thread. The method
        /// returns as soon as all items are queued, without waiting for any of them.
        /// </summary>
        private void PreInitThreadWorkUserDatabase()
        {
            // Each profiler scope closes right after QueueWorkItem returns, so it measures only
            // the queuing, not the load on the worker thread.
            using (new UnityAutoProfiler("DB-E04")) {

                using (new UnityAutoProfiler("DB-Q2"))
                {
                    // The user-task read goes into QuestWork, the user furniture read into
                    // ThreadWork, and the remaining user-data reads into ThreadWork2.
                    QuestWork.Add(STP.QueueWorkItem(() => {
                        var data = this.UserTaskDictionary;
                    }));
                }
                using (new UnityAutoProfiler("DB-30"))
                {
                    // Unlike the other user reads, this handle goes into ThreadWork, alongside the
                    // catalogue reads queued by PreInitThreadWork1.
                    ThreadWork.Add(STP.QueueWorkItem(() => { var a = UserFurnitureList; }));
                }
                using (new UnityAutoProfiler("DB-12"))
                {
                    ThreadWork2.Add(STP.QueueWorkItem(() => { var a = UserCharacterList; }));
                }
                using (new UnityAutoProfiler("DB-15"))
                {
                    ThreadWork2.Add(STP.QueueWorkItem(() => { var a = this.UserInventoryDictionary; }));
                }
                using (new UnityAutoProfiler("DB-16"))
                {
                    ThreadWork2.Add(STP.QueueWorkItem(() => { var a = this.UserSlotList; }));
                }
                using (new UnityAutoProfiler("DB-17"))
                {
                    ThreadWork2.Add(STP.QueueWorkItem(() => { var a = this.UserAssetDict; }));
                }
                using (new UnityAutoProfiler("DB-24"))
                {
                    ThreadWork2.Add(STP.QueueWorkItem(() => { var a = this.UserVIPRewardItemDict; }));
                }
                using (new UnityAutoProfiler("DB-25"))
                {
                    ThreadWork2.Add(STP.QueueWorkItem(() => { var a = this.UserUnlockItemDict; }));
                }
                using (new UnityAutoProfiler("DB-26"))
                {
                    ThreadWork2.Add(STP.QueueWorkItem(() => { var a = this.UserUnlockCharacterDict; }));
                }
            }
        }

        /// <summary>
        /// Same pattern as the user-database warm-up, for catalogue data: quests, furniture, VIP
        /// shop products and customizations, customizations by id, and items.
        /// </summary>
        private void PreInitThreadWork1()
        {
            using (new UnityAutoProfiler("DB-E01"))
            {
                using (new UnityAutoProfiler("DB-Q1"))
                {
                    // QuestDictionary is queued here for QuestWork and again below for ThreadWork,
                    // so each of those lists holds a handle for a QuestDictionary read.
                    QuestWork.Add(STP.QueueWorkItem(() => {
                        var data = this.QuestDictionary;
                    }));
                }
                using (new UnityAutoProfiler("DB-14"))
                {
                    // With up to four STP workers, several of these getters can run at the same
                    // time, both with each other and with the user-data items already queued.
                    ThreadWork.Add(STP.QueueWorkItem(() => { var a = FurnitureDict; }));
                }
                using (new UnityAutoProfiler("DB-02"))
                {
                    ThreadWork.Add(STP.QueueWorkItem(() => { var a = VipShopProductList; }));
                }
                using (new UnityAutoProfiler("DB-06"))
                {
                    ThreadWork.Add(STP.QueueWorkItem(() => { var a = YouCustomizationByIdDict; }));
                }
                using (new UnityAutoProfiler("DB-09"))
                {
                    ThreadWork.Add(STP.QueueWorkItem(() => { var a = ItemList; }));
                }
                using (new UnityAutoProfiler("DB-22"))
                {
                    ThreadWork.Add(STP.QueueWorkItem(() => { var a = QuestDictionary; }));
                }
                using (new UnityAutoProfiler("DB-04"))
                {
                    ThreadWork.Add(STP.QueueWorkItem(() => { var a = VipShopYouCustomizationList; }));
                }
            }
        }
        #endregion

    }
