// A customer or staff member in the shop at run time. The sale bonus (UserDataService.VipGameTick) and the
// assist tasks (QuestService) read the occasion it asked help for and its reward factor. Its
// popovers follow it through property changes (CharacterId, Show, the normal-state flags).
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Models.DB;

namespace SellaZo.Services
{
    public class OmgCharacter : MvxNotifyPropertyChanged
    {
        private int _characterId;
        private bool _show = true;
        private bool _onNormalLeave;
        private bool _onNormalEnterAgain;

        public int CharacterId
        {
            get { return _characterId; }
            set { if (_characterId != value) { _characterId = value; RaisePropertyChanged("CharacterId"); } }
        }

        /// <summary>Which spawn this is: CharacterService numbers the characters it spawns 1, 2, 3 ...</summary>
        public int CharacterCount;

        /// <summary>The character's row in the catalogue.</summary>
        public Character CharacterInfo;

        /// <summary>The occasion the customer asked the staff's help for; null when none.</summary>
        public Occasions AssistMode;

        /// <summary>Whether the customer's visit is an assist task of a quest.</summary>
        public bool AssistTask;

        /// <summary>Whether the customer waits for a staff member's help.</summary>
        public bool NeedAssist;

        /// <summary>Set once a staff member has helped the customer.</summary>
        public bool Assisted;

        /// <summary>Set once the customer was given advice.</summary>
        public bool Adviced;

        /// <summary>While the player has sent a staff member and it has not started yet.</summary>
        public bool WaitForAssist;

        /// <summary>Set when a staff member starts helping the customer: the two act together.</summary>
        public bool Sync;

        /// <summary>Whether the customer came in for a rewarded video.</summary>
        public bool HasVideoAd;

        /// <summary>Multiplies the customer's sale bonus.</summary>
        public float RewardFactor = 1f;

        /// <summary>The style the customer likes and its score; none is set for the shop's characters.</summary>
        public string StyleName;
        public int StyleScore;

        /// <summary>A customer's visit on the shop floor (CharacterService.StepShopper).</summary>
        public CharacterAIModel Visit;

        /// <summary>The clothes the character wears.</summary>
        public EquipmentController EquipmentController = new EquipmentController();

        /// <summary>Whether the character is shown in the shop (CharacterService.ShowCharacters/HideCharacters).</summary>
        public bool Show
        {
            get { return _show; }
            set { if (_show != value) { _show = value; RaisePropertyChanged("Show"); } }
        }

        /// <summary>Set when the game leaves the normal state (the character's actions stop).</summary>
        public bool OnNormalLeave
        {
            get { return _onNormalLeave; }
            set { if (_onNormalLeave != value) { _onNormalLeave = value; RaisePropertyChanged("OnNormalLeave"); } }
        }

        /// <summary>Set when the game is back in the normal state.</summary>
        public bool OnNormalEnterAgain
        {
            get { return _onNormalEnterAgain; }
            set { if (_onNormalEnterAgain != value) { _onNormalEnterAgain = value; RaisePropertyChanged("OnNormalEnterAgain"); } }
        }

        /// <summary>"customer", "unique customer" or "staff", as the catalogue's CharacterType.</summary>
        public string CharacterTypeInCharacter
        {
            get { return CharacterInfo != null ? CharacterInfo.CharacterType : null; }
        }

        public string CharacterName
        {
            get { return CharacterInfo != null ? CharacterInfo.Name : null; }
        }

        public string DisplayName
        {
            get { return CharacterInfo != null ? CharacterInfo.DisplayName : null; }
        }

        public bool IsStaff()
        {
            return CharacterTypeInCharacter == "staff";
        }

        public bool IsCustomer()
        {
            return CharacterTypeInCharacter == "customer" || CharacterTypeInCharacter == "unique customer";
        }

        /// <summary>The player's own character.</summary>
        public bool IsYou()
        {
            return CharacterId == Character.YouCharacterId;
        }

        /// <summary>
        /// A dialog character stands for the character it shows, wearing what it wears (the quests
        /// check the dress-up preview this way: QuestService.UpdateDressUp).
        /// </summary>
        public static implicit operator OmgCharacter(DialogCharacter dialogCharacter)
        {
            if (dialogCharacter == null)
                return null;
            return new OmgCharacter
            {
                CharacterId = dialogCharacter.CharacterId,
                EquipmentController = dialogCharacter.EquipmentController,
            };
        }

        /// <summary>The customer wants an outfit for an occasion: a staff member has to come.</summary>
        public bool HasShopperAssist()
        {
            return NeedAssist && AssistMode != null;
        }

        /// <summary>The customer wants help but no occasion was drawn for it: advice is given on the spot.</summary>
        public bool HasShopperAdvice()
        {
            return NeedAssist && AssistMode == null;
        }
    }
}
