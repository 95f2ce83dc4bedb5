// Shows a product close up in the close-up camera (GameController.CloseUpCameraService). Members not written yet.
using System;
using System.Collections.Generic;
using System.Linq;
using SellaZo.Models.DB;
using UnityEngine;

namespace SellaZo.Services
{
    public class CloseUpCameraService
    {
    }
}
