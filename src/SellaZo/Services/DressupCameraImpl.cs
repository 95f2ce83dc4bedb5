/*
 * The camera a dress-up runs on (DialogCameraImpl: the dialog camera; OthoCameraImpl: the
 * orthographic one): the character it shows, its setup, the snapshot framing and closing.
 */
using UnityEngine;

namespace SellaZo.Services
{
    public interface DressupCameraImpl
    {
        DialogCharacter GetDialogCharacter();
        void SetupDressupCamera(Transform anchorUI);
        void PrepareSnapshot();
        void RestoreAfterSnapshot();
        void OnClose();
    }
}
