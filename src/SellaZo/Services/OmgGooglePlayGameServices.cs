// Google Play Games sign-in, achievements and leaderboards (host: not signed in). Members not written yet.
using System;
using System.Collections.Generic;
using System.Linq;
using SellaZo.Models.DB;
using UnityEngine;

namespace SellaZo.Services
{
    public class OmgGooglePlayGameServices
    {
    }
}
