// Stands in for the RAIN AI middleware's RAIN.Core.AI, of which the game reads only the body
// (the GameObject the AI drives).
using UnityEngine;

namespace RAIN.Core
{
    public class AI
    {
        public GameObject Body;
    }
}

