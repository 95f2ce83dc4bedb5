/*
 * A character shown outside the shop floor: in dialogs, in dress-up and in shared-outfit previews.
 * It carries the character's id and place on screen, the clothes it wears, its Efa model root,
 * the download of its item bundles and the animation it plays.
 */
using System.Collections.Generic;
using EvdaFen.Efa;
using EvdaFen.WebService;
using SellaZo.Models.DB;
using UnityEngine;

namespace SellaZo.Services
{
    public class DialogCharacter : MonoBehaviour
    {
        public enum DialogPosition
        {
            Dressup,
            Left,
            ShareOutfit
        }

        /// <summary>Asset id of the idle body animation ("idle" in the Animation sheet).</summary>
        public const int IdleBodyAnimationAssetId = 101;

        public int CharacterId;
        public DialogPosition Position;

        public EquipmentController EquipmentController = new EquipmentController();
        public CharacterComponent CharacterComponent;

        /// <summary>Download of the bundles the character's items need; null when none was started.</summary>
        public BundleDownloadProgress BundleDownloadProgress;
        public float DownloadProgress;
        public bool IsAllItemsDownloaded;

        /// <summary>Animation paths the character plays now (face and body).</summary>
        public string FaceAnimation { get; private set; }
        public string BodyAnimation { get; private set; }

        protected virtual void Awake()
        {
            if (CharacterComponent == null)
            {
                var model = new GameObject("Character");
                model.transform.SetParent(transform, false);
                CharacterComponent = model.AddComponent<CharacterComponent>();
            }
        }

        public bool IsYou()
        {
            return CharacterId == Character.YouCharacterId;
        }

        /// <summary>Shows another character in this place: the new one starts undressed.</summary>
        public void ChangeCharacter(int characterId, DialogPosition position)
        {
            CharacterId = characterId;
            Position = position;
            EquipmentController.UnequipAllItems(false);
        }

        /// <summary>Makes the character wear exactly the given items; every part needs a reload.</summary>
        public CosmeticPart SyncItems(IEnumerable<Item> items)
        {
            EquipmentController.UnequipAllItems(false);
            EquipmentController.EquipAllItems(items, false);
            return CosmeticPart.All;
        }

        public void PlayIdleAnimation(string faceAnimation, string bodyAnimation)
        {
            FaceAnimation = faceAnimation;
            BodyAnimation = bodyAnimation;
        }

        public void DoAction(string faceAnimation, string bodyAnimation)
        {
            FaceAnimation = faceAnimation;
            BodyAnimation = bodyAnimation;
        }
    }
}
