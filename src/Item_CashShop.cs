/*
 * Exposes two Inspector-assigned Text fields and has no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class Item_CashShop : MonoBehaviour
{
    public Text txtRealMoney;
    public Text txtGameMoney;
}
