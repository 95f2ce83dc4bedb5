/*
 * Root component of a character's Efa model (a dialog character or a mannequin): its transform is
 * what dress-up turns and the snapshot camera frames; Body is the model's body, which a mannequin
 * turns against its start pose.
 */
using UnityEngine;

namespace EvdaFen.Efa
{
    public class CharacterComponent : MonoBehaviour
    {
        public GameObject Body;

        void Awake()
        {
            if (Body == null)
            {
                Body = new GameObject("Body");
                Body.transform.SetParent(transform, false);
            }
        }
    }
}
