/*
 * Binds a furniture popover's arrow button to the view model's stock command and reveals the arrow
 * after a random delay between 0 and MaxDelay seconds.
 */
using System;
using System.Collections;
using Cirrious.MvvmCross.Unity.Views;
using UnityEngine;
using Cirrious.MvvmCross.Binding.BindingContext;

public class FurnitureStockPopover : BaseView<FurnitureViewModel> 
{
    public GameObject Arrow;
    public float MaxDelay;
    public UIButton ArrowButton;
    public UIFollow Follow;

    protected override void Awake()
    {
        base.Awake();

        this.DelayBind(() => {
            var bindingSet = this.CreateBindingSet<FurnitureStockPopover, FurnitureViewModel>();

            bindingSet.Bind(ArrowButton).To(vm => vm.StockCommand);

            bindingSet.Apply();
        });

        // The coroutine starts in Awake whether or not binding has happened yet. With MaxDelay 2,
        // the arrow appears somewhere within 0 to 2 seconds.
        StartCoroutine(ArrowSetActive(UnityEngine.Random.Range(0, MaxDelay)));
    }

    IEnumerator ArrowSetActive(float delay)
    {
        yield return new WaitForSeconds(delay);
        Arrow.SetActive(true);
    }
}
