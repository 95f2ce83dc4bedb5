// Stands in for the UniFBX importer's UniFBXTexture2D component, which the game only finds and
// destroys.
using UnityEngine;

public class UniFBXTexture2D : MonoBehaviour
{
}
