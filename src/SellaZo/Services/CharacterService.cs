// Spawns, shows and hides the customers and staff of the shop (GameController.CharacterService). Members not written yet.
using System;
using System.Collections.Generic;
using System.Linq;
using SellaZo.Models.DB;
using UnityEngine;

namespace SellaZo.Services
{
    public class CharacterService
    {
    }
}
