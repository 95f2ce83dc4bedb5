/*
 * Empty component whose only member is an empty constructor.
 */
using UnityEngine;

public class NormalMapTester : MonoBehaviour
{
	public NormalMapTester()
	{
	}
}
