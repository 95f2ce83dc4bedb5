// The placed furniture of the current boutique (GameController.FurnitureService). Members not written yet.
using System;
using System.Collections.Generic;
using System.Linq;
using SellaZo.Models.DB;
using SellaZo.Services;
using UnityEngine;

public class FurnitureService
{
}
