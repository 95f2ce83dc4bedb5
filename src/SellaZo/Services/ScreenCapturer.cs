// Captures the screen from a camera (components on the main and orthographic cameras). Members not written yet.
using System;
using System.Collections.Generic;
using System.Linq;
using SellaZo.Models.DB;
using UnityEngine;

namespace SellaZo.Services
{
    public class ScreenCapturer : MonoBehaviour
    {
    }
}
