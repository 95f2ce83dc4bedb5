// The scene object of a customer or staff member. It registers itself with CharacterService
// (through GameController) while it is alive, steps a customer's visit, and hands a tap on it to the
// character collection view.
using SellaZo.Services;
using UnityEngine;

public class CharacterView : MonoBehaviour
{
    /// <summary>The character this object shows.</summary>
    public OmgCharacter Character;

    void Start()
    {
        if (GameController.Instance != null && GameController.Instance.CharacterService != null)
        {
            GameController.Instance.RegisterCharacterView(this);
        }
    }

    /// <summary>A shown customer goes on with its visit each frame.</summary>
    void Update()
    {
        if (Character != null && Character.IsCustomer() && GameController.Instance != null && GameController.Instance.CharacterService != null)
        {
            GameController.Instance.CharacterService.StepShopper(this);
        }
    }

    /// <summary>A tap on the character (UICamera sends OnClick to the object under the touch).</summary>
    void OnClick()
    {
        var collection = FindObjectOfType<CharacterCollectionView>();
        if (collection != null)
        {
            collection.OnCharacterTapped(this);
        }
    }

    void OnDestroy()
    {
        if (GameController.Instance != null && GameController.Instance.CharacterService != null)
        {
            GameController.Instance.UnregisterCharacterView(this);
        }
    }
}
