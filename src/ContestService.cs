// The fashion and boutique contests (GameController.ContestService). Members not written yet.
using System;
using System.Collections.Generic;
using System.Linq;
using SellaZo.Models.DB;
using SellaZo.Services;
using UnityEngine;

public class ContestService
{
}
