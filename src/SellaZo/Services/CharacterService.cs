// Spawns the customers and the staff of the loaded boutique (GameController.CharacterService):
// one OmgCharacter and one scene object (CharacterView) each. A customer takes over the assist
// need GameController chose for it when it spawns. It shows and hides them, sends the staff on
// the tasks the player asks for (assist a shopper, stock or clean furniture), pays the assist
// reward, and makes the single characters of the dialog and orthographic cameras.
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Models.DB;
using UnityEngine;

namespace SellaZo.Services
{
    public class CharacterService : MvxNotifyPropertyChanged
    {
        private readonly UserDataService _userDataService;
        private readonly AssetEfaService _assetEfaService;
        private int _boutiqueId;
        private int _characterCount;
        private bool _canDoNormalAction;

        /// <summary>The characters in the loaded boutique.</summary>
        public List<OmgCharacter> CharacterList = new List<OmgCharacter>();

        /// <summary>Their scene objects, as they registered.</summary>
        public List<CharacterView> CharacterViewList = new List<CharacterView>();

        public CharacterService(UserDataService userDataService, AssetEfaService assetEfaService)
        {
            _userDataService = userDataService;
            _assetEfaService = assetEfaService;
        }

        /// <summary>The staff member who helps the shoppers: the first staff member in the boutique.</summary>
        public StaffCharacter AssistStaff
        {
            get { return CharacterList.OfType<StaffCharacter>().FirstOrDefault(); }
        }

        /// <summary>Whether the characters' actions may be used: in the normal state only.</summary>
        public bool CanDoNormalAction
        {
            get { return _canDoNormalAction; }
            set { if (_canDoNormalAction != value) { _canDoNormalAction = value; RaisePropertyChanged("CanDoNormalAction"); } }
        }

        /// <summary>Whether the customers and staff are shown in the shop.</summary>
        public bool IsShowingChataracter { get; private set; } = true;

        /// <summary>The characters can be tapped while they are shown.</summary>
        public bool CanSelectCharacter
        {
            get { return IsShowingChataracter; }
        }

        /// <summary>How the last assist of a shopper, and of a quest's assist task, ended.</summary>
        public bool LastAssistSuccessful { get; set; }
        public bool LastAssistTaskSuccessful { get; set; }

        /// <summary>Developer switch: whether shoppers ask for assistance at all.</summary>
        public bool CheatAssistEnabled
        {
            get { return GameController.Instance == null || GameController.Instance.ShopperAssistEnabled; }
        }

        /// <summary>Developer switch: assist bubbles cycle through every occasion's icon.</summary>
        public bool CheckIconEnabled
        {
            get { return GameController.Instance != null && GameController.Instance.IconChangeEnabled; }
        }

        public void RegisterCharacterView(CharacterView characterView)
        {
            if (characterView != null && !CharacterViewList.Contains(characterView))
            {
                CharacterViewList.Add(characterView);
            }
        }

        /// <summary>A scene object that is destroyed takes its character out of the boutique.</summary>
        public void UnregisterCharacterView(CharacterView characterView)
        {
            CharacterViewList.Remove(characterView);
            CharacterList.Remove(characterView.Character);
        }

        public int GetCustomerCount()
        {
            return CharacterList.Count(x => x.IsCustomer());
        }

        /// <summary>A customer may come in while the boutique has room for one more.</summary>
        public bool CanSpawnCustomer()
        {
            Boutique boutique = _userDataService.GetBoutique(_boutiqueId);
            return boutique == null || GetCustomerCount() < boutique.CustomerCapacity;
        }

        /// <summary>
        /// The next customer asks for help when there is a staff member to help and no customer
        /// already waiting for help: for a quest's assist task while one is started (then
        /// GameController.AssistTask is set), else while today's assists are under the level's
        /// cap, raised by the VIP level.
        /// </summary>
        public bool NeedAssist(int assistTaskCount)
        {
            if (!CheatAssistEnabled || AssistStaff == null || CharacterList.Any(x => x.NeedAssist && !x.Assisted))
            {
                return false;
            }
            if (assistTaskCount > 0)
            {
                GameController.Instance.AssistTask = true;
                return true;
            }
            return _userDataService.UserData.SuccessfulAssistCount < _userDataService.getVipAssistCap(_userDataService.CurrentVIPLevelConfig.VipLevel, _userDataService.CurrentLevelConfig.MaxAssistCap);
        }

        /// <summary>Spawns the customer at the shop's spawn point with the assist need GameController chose.</summary>
        public void AddCustomer(Character character, bool useVideoAd)
        {
            var gameController = GameController.Instance;
            var customer = new OmgCharacter
            {
                CharacterId = character.CharacterId,
                CharacterInfo = character,
                RewardFactor = character.RewardFactor > 0 ? character.RewardFactor : 1f,
                HasVideoAd = useVideoAd,
            };
            if (gameController != null)
            {
                customer.NeedAssist = gameController.NeedAssist;
                customer.AssistMode = gameController.AssistMode;
                customer.AssistTask = gameController.AssistTask;
            }
            Spawn(customer, gameController != null ? gameController.SpawnPoint : null);
        }

        public bool HasUserUnlockStaff(int characterId)
        {
            return _userDataService.HasUserUnlockCharacter(characterId);
        }

        /// <summary>Unlocks the staff member in the save and, when it works in the loaded boutique, spawns it.</summary>
        public void CreateStaff(int characterId)
        {
            Character character = _userDataService.GetCharacter(characterId);
            if (character == null)
            {
                return;
            }
            if (!_userDataService.HasUserUnlockCharacter(characterId))
            {
                _userDataService.AddUserUnlockCharacter(character);
                _userDataService.UpdateUnlockedCharacterState(characterId, UserUnlockCharacter.ACTIVATED);
                _userDataService.UpdateUnlockedCharacterBoutiqueId(characterId, character.BoutiqueId);
            }
            if ((character.BoutiqueId == 0 || character.BoutiqueId == _boutiqueId) && GetStaffByCharacterId(characterId) == null)
            {
                SpawnStaff(character);
            }
        }

        /// <summary>Spawns the unlocked staff of the boutique (staff of boutique 0 work everywhere).</summary>
        public void LoadStaffByBoutiqueId(int boutiqueId)
        {
            _boutiqueId = boutiqueId;
            foreach (Character character in _userDataService.CharacterList.Where(x => x.CharacterType == "staff").ToList())
            {
                UserUnlockCharacter unlock;
                if (!_userDataService.UserUnlockCharacterDict.TryGetValue(character.CharacterId, out unlock)
                    || unlock.State != UserUnlockCharacter.ACTIVATED
                    || (unlock.BoutiqueId != 0 && unlock.BoutiqueId != boutiqueId)
                    || GetStaffByCharacterId(character.CharacterId) != null)
                {
                    continue;
                }
                SpawnStaff(character);
            }
        }

        public StaffCharacter GetStaffByCharacterId(int characterId)
        {
            return CharacterList.OfType<StaffCharacter>().FirstOrDefault(x => x.CharacterId == characterId);
        }

        private void SpawnStaff(Character character)
        {
            var staff = new StaffCharacter
            {
                CharacterId = character.CharacterId,
                CharacterInfo = character,
                UserCharacter = _userDataService.GetUserCharacterByCharacterId(character.CharacterId),
                DefaultItems = _userDataService.GetItemListForCharacter(character.CharacterId),
            };
            if (staff.UserCharacter != null)
            {
                staff.EquipmentController.EquipAllItems(_userDataService.GetUserCharacterWornItemList(staff.UserCharacter).Select(x => _userDataService.GetItem(x.ItemId)), false);
            }
            Spawn(staff, GameController.Instance != null ? GameController.Instance.SpawnPoint : null);
            // The staff waits on a free square of the shop's floor, from where it walks to the shoppers.
            CharacterView view = CharacterViewList.LastOrDefault();
            if (BaseGridSystem.Instance != null && view != null && view.Character == staff)
            {
                view.transform.position = BaseGridSystem.Instance.GetRandomFreePosition();
            }
        }

        private void Spawn(OmgCharacter character, Transform spawnPoint)
        {
            character.CharacterCount = ++_characterCount;
            character.Show = IsShowingChataracter;
            CharacterList.Add(character);
            var go = new GameObject(character.CharacterInfo.Name);
            if (spawnPoint)
            {
                go.transform.position = spawnPoint.position;
            }
            go.SetActive(IsShowingChataracter);
            var view = go.AddComponent<CharacterView>();
            view.Character = character;
            RegisterCharacterView(view);
        }

        /// <summary>Shows (or, with false, hides) the customers and staff with their scene objects.</summary>
        public void ShowCharacters(bool show = true)
        {
            IsShowingChataracter = show;
            foreach (var character in CharacterList)
            {
                character.Show = show;
            }
            foreach (var view in CharacterViewList)
            {
                if (view)
                {
                    view.gameObject.SetActive(show);
                }
            }
        }

        public void HideCharacters()
        {
            ShowCharacters(false);
        }

        /// <summary>The staff's walking speed in the shop, in squares a second.</summary>
        private const float StaffWalkSpeed = 4f;

        /// <summary>
        /// Sends the assist staff on the task: it fails when the shop has no staff or the shopper
        /// to assist has left; otherwise the staff walks to the shopper (the furniture's own
        /// timing covers stocking and cleaning), then starts and finishes it (at once while the
        /// staff is not shown).
        /// </summary>
        public void RequestStaffTask(StaffTask task)
        {
            CharacterView shopper = task.ActionType == HandleActionType.Assist ? CharacterViewList.FirstOrDefault(x => x && x.Character.CharacterCount == task.CharacterCount) : null;
            if (AssistStaff == null || (task.ActionType == HandleActionType.Assist && shopper == null))
            {
                task.Fail();
                return;
            }
            CharacterView staff = CharacterViewList.FirstOrDefault(x => x && x.Character == AssistStaff);
            Transform target = shopper != null ? shopper.transform : null;
            if (staff == null || !staff.gameObject.activeInHierarchy || target == null)
            {
                task.Start();
                task.Succeed();
                return;
            }
            staff.StartCoroutine(WalkAndDo(staff.transform, target, task));
        }

        private System.Collections.IEnumerator WalkAndDo(Transform staff, Transform target, StaffTask task)
        {
            while (target && staff.position != target.position)
            {
                staff.position = Vector3.MoveTowards(staff.position, target.position, StaffWalkSpeed * UnityEngine.Time.deltaTime);
                yield return null;
            }
            if (!target)
            {
                task.Fail();
                yield break;
            }
            task.Start();
            task.Succeed();
        }

        /// <summary>
        /// Each frame of a shown customer's visit: it walks to a stocked piece (to a free square when
        /// nothing is stocked) and browses it in the piece's queue for one round of the online sales,
        /// whose sales (FurnitureService.OnlineRemoveAsset) fall to the shoppers there first come first
        /// served; a buyer takes its piece to the register. Then it walks out at the spawn point and
        /// is gone, which makes room for the next customer. A shopper waiting for help stays.
        /// </summary>
        public void StepShopper(CharacterView view)
        {
            OmgCharacter shopper = view.Character;
            CharacterAIModel visit = shopper.Visit;
            if (visit == null)
            {
                shopper.Visit = visit = new CharacterAIModel();
                visit.Furniture = GameController.Instance.FurnitureService.FurnitureList.Where(x => x.IsOwnedFurniture && x.OnSaleProductId > 0 && x.OnSaleQuantity > 0).GetRandomElement();
                visit.Target = visit.Furniture != null ? FrontOf(visit.Furniture.UserFurniture)
                    : BaseGridSystem.Instance != null ? BaseGridSystem.Instance.GetRandomFreePosition() : view.transform.position;
            }
            Transform body = view.transform;
            if (body.position != visit.Target)
            {
                body.position = Vector3.MoveTowards(body.position, visit.Target, StaffWalkSpeed * UnityEngine.Time.deltaTime);
                return;
            }
            switch (visit.Step)
            {
                case CharacterAIModel.VisitStep.ToFurniture:
                    visit.BrowseUntil = _userDataService.GameTime + _userDataService.GetOnlineSellTimeInterval();
                    if (visit.Furniture != null)
                    {
                        visit.Furniture.UserFurniture.CharacterQueue.Join(visit, 0);
                    }
                    visit.Step = CharacterAIModel.VisitStep.Browsing;
                    break;
                case CharacterAIModel.VisitStep.Browsing:
                    if (visit.Bought == null && (_userDataService.GameTime < visit.BrowseUntil || (shopper.NeedAssist && !shopper.Assisted) || shopper.WaitForAssist))
                    {
                        break;
                    }
                    visit.Left = visit.Bought == null;
                    OmgFurniture register = GameController.Instance.FurnitureService.FurnitureList.FirstOrDefault(x => x.IsOwnedFurniture && x.FurnitureTypeId == (int)FurnitureType.TypeIds.RegisterCounter);
                    visit.Step = visit.Bought != null && register != null ? CharacterAIModel.VisitStep.ToRegister : CharacterAIModel.VisitStep.Out;
                    visit.Target = visit.Step == CharacterAIModel.VisitStep.ToRegister ? FrontOf(register.UserFurniture) : ExitPosition(body);
                    break;
                case CharacterAIModel.VisitStep.ToRegister:
                    visit.Step = CharacterAIModel.VisitStep.Out;
                    visit.Target = ExitPosition(body);
                    break;
                default:
                    Debug.LogFormat("Customer {0} ({1}) leaves {2}", shopper.CharacterCount, shopper.CharacterName,
                        visit.Bought != null ? "with " + visit.Bought.Name : "without buying");
                    UnityEngine.Object.Destroy(view.gameObject);
                    break;
            }
        }

        /// <summary>The square in front of a piece, where a character stands to use it.</summary>
        private static Vector3 FrontOf(UserFurniture piece)
        {
            return new Vector3(piece.PositionX, piece.PositionY, piece.PositionZ) + Quaternion.Euler(0, piece.RotationY, 0) * Vector3.back;
        }

        private static Vector3 ExitPosition(Transform body)
        {
            return GameController.Instance.SpawnPoint ? GameController.Instance.SpawnPoint.position : body.position;
        }

        /// <summary>
        /// The reward for helping the shopper. The kind is drawn by the character's chances:
        /// 0 cash, 1 gems, 2 XP, 3 tickets (gems and tickets are paid by the caller's panels,
        /// so only cash and XP are in the returned reward).
        /// </summary>
        public UserDataService.Reward HelpShopper(OmgCharacter character, out int assistTypeNumber)
        {
            var reward = new UserDataService.Reward();
            var info = character.CharacterInfo;
            float[] chances = info != null ? new[] { info.CashChance, info.GemChance, info.XPChance, info.TicketChance } : new float[] { 1f, 0f, 0f, 0f };
            float total = chances.Sum();
            float roll = UnityEngine.Random.Range(0f, total);
            assistTypeNumber = 0;
            for (float sum = chances[0]; total > 0f && roll >= sum && assistTypeNumber < chances.Length - 1; sum += chances[assistTypeNumber])
            {
                assistTypeNumber++;
            }
            if (assistTypeNumber == 0)
            {
                reward.ShopperAssistCoinGain = _userDataService.assistCoinsBonus(character);
            }
            else if (assistTypeNumber == 2)
            {
                reward.ShopperAssistXpGain = _userDataService.assistXPBonus(character);
            }
            return reward;
        }

        /// <summary>The character of the dialog camera (dress-up), wearing its saved outfit.</summary>
        public DialogCharacter CreateDialogCharacter(int characterId, DialogCharacter.DialogPosition position)
        {
            return CreateCameraCharacter<DialogCharacter>(characterId, position);
        }

        /// <summary>The character of the orthographic camera (dress-up, shared outfits), wearing its saved outfit.</summary>
        public OrthographicCharacter CreateOthographicCharacter(int characterId, DialogCharacter.DialogPosition position)
        {
            OrthographicCharacter character = CreateCameraCharacter<OrthographicCharacter>(characterId, position);
            character.transform.SetParent(GameController.Instance.OrthographicCameraSetup.CharacterRoot, false);
            return character;
        }

        public void RemoveDialogCharacter(DialogCharacter character)
        {
            if (character)
            {
                UnityEngine.Object.Destroy(character.gameObject);
            }
        }

        public void RemoveOrthographicCharacter(OrthographicCharacter character)
        {
            RemoveDialogCharacter(character);
        }

        private T CreateCameraCharacter<T>(int characterId, DialogCharacter.DialogPosition position) where T : DialogCharacter
        {
            var character = new GameObject(typeof(T).Name).AddComponent<T>();
            character.CharacterId = characterId;
            character.Position = position;
            UserCharacter userCharacter = _userDataService.GetUserCharacterByCharacterId(characterId);
            if (userCharacter != null)
            {
                character.SyncItems(_userDataService.GetUserCharacterWornItemList(userCharacter).Select(x => _userDataService.GetItem(x.ItemId)));
            }
            return character;
        }

        /// <summary>Each game tick: forgets scene objects that were destroyed, and their characters.</summary>
        public void UpdateCharacterViewModelState()
        {
            foreach (var view in CharacterViewList.Where(x => !x).ToList())
            {
                CharacterViewList.Remove(view);
                CharacterList.Remove(view.Character);
            }
        }

        /// <summary>Removes every customer and staff member with their scene objects.</summary>
        public void RemoveAllCharacters()
        {
            foreach (var view in CharacterViewList.ToList())
            {
                if (view)
                {
                    UnityEngine.Object.Destroy(view.gameObject);
                }
            }
            CharacterViewList.Clear();
            CharacterList.Clear();
        }

        public void Destroy()
        {
            RemoveAllCharacters();
        }
    }
}
