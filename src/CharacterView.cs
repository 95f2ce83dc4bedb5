// The scene object of a customer or staff member, registered with CharacterService. Members not written yet.
using System;
using System.Collections.Generic;
using System.Linq;
using SellaZo.Models.DB;
using SellaZo.Services;
using UnityEngine;

public class CharacterView : MonoBehaviour
{
}
