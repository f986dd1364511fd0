// Stand-in for the in-app billing plug-in (store connection, inventory query, purchase, consume).
// It connects at once and answers unpaid: the inventory holds no purchase, and a purchase attempt
// fails through FailEvent on the next frame, as a store's answer would come.
using System;
using UnityEngine;

public class IAB : MonoBehaviour
{
    public event Action SuccessEvent;
    public event Action FailEvent;

    bool inventoryQueried;
    bool purchasePending;
    string labelMsg = "";

    public bool GetInitState() { return true; }

    public void IABqueryInventory()
    {
        inventoryQueried = true;
        labelMsg = "Query inventory finished: no purchase";
    }

    public bool DetectInventoryContent() { return inventoryQueried; }

    public bool IABHasPurchase() { return false; }

    public void IABpurchaseProduct()
    {
        purchasePending = true;
        labelMsg = "Purchasing";
    }

    public void IABconsumeProduct()
    {
        labelMsg = "Consume failed: no purchase to consume";
    }

    public string GetLabelMsg() { return labelMsg; }

    void Update()
    {
        if (!purchasePending) return;
        purchasePending = false;
        labelMsg = "Purchase failed";
        if (FailEvent != null) FailEvent();
    }
}
