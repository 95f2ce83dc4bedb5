/*
 * Base of the scene's grid controllers (SceneUtils lists the loaded ones).
 */
using UnityEngine;

public class BaseGridController : MonoBehaviour
{
}
