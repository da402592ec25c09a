/*
 * Holds purchase data stamped with the player's identifier and API token at construction.
 * checkPurchase passes only when status is true and the stored token still matches the current
 * one.
 */
using UnityEngine;

public class purchaseClass {
    public string identifier;
    public string APITOKEN;

    public string receipt;
    public string json;
    public string signature;
    public int gold;
    public bool status;

    public purchaseClass() {
        identifier = GM.MyData.identifier;
        APITOKEN = GM.MyData.APITOKEN;
    }

    public bool checkPurchase() {
        if (!status || APITOKEN != GM.MyData.APITOKEN) {
            return false;
        }

        return true;
    }
}
