// The scene object of a customer or staff member. It registers itself with CharacterService
// (through GameController) while it is alive.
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

    void OnDestroy()
    {
        if (GameController.Instance != null && GameController.Instance.CharacterService != null)
        {
            GameController.Instance.UnregisterCharacterView(this);
        }
    }
}
