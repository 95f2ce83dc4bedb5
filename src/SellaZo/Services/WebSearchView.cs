// A temporary web view (GameController._TempWebView).
using System;
using System.Collections.Generic;
using System.Linq;
using SellaZo.Models.DB;
using UnityEngine;

namespace SellaZo.Services
{
    public class WebSearchView : MonoBehaviour
    {
    }
}
