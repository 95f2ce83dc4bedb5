// Loads the characters' efa assets (component added by GameController.Init). Members not written yet.
using System;
using System.Collections.Generic;
using System.Linq;
using SellaZo.Models.DB;
using UnityEngine;

namespace SellaZo.Services
{
    public class AssetEfaService : MonoBehaviour
    {
    }
}
