// The scene object of a placed piece of furniture, registered with FurnitureService. Members not written yet.
using System;
using System.Collections.Generic;
using System.Linq;
using SellaZo.Models.DB;
using UnityEngine;

namespace SellaZo.Models.DB
{
    public class FurnitureView : MonoBehaviour
    {
    }
}
