/*
 * The walking model of a character on the shop floor, as it queues for a piece of furniture
 * (UserFurniture.CharacterQueue): where it walks to, the piece it browses and until when, and
 * the product of the piece's sale that fell to it (Bought) or it gave up and left the queue (Left).
 */
using SellaZo.Services;
using UnityEngine;

namespace SellaZo.Models.DB
{
    public class CharacterAIModel
    {
        public enum VisitStep { ToFurniture, Browsing, ToRegister, Out }

        public VisitStep Step;
        public Vector3 Target;
        public OmgFurniture Furniture;
        public float BrowseUntil;
        public Product Bought;
        public bool Left;
    }
}
