/*
 * The walking model of a character on the shop floor, as it queues for a piece of furniture
 * (UserFurniture.CharacterQueue).
 */
namespace SellaZo.Models.DB
{
    public class CharacterAIModel
    {
    }
}
