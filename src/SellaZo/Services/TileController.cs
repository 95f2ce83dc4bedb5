// The scene's "TileController" object: GameController initialises it with the save, then hands
// it to the FloorTileService that lays the floor tiles.
using UnityEngine;

namespace SellaZo.Services
{
    public class TileController : MonoBehaviour
    {
        public UserDataService UserDataService { get; private set; }

        public void Init(UserDataService userDataService)
        {
            UserDataService = userDataService;
        }
    }
}
